/*
 * Keeps this object's z a fixed zOffset ahead of the player's every frame, leaving x and y
 * unchanged.
 */
using Gameplay.Player;
using AlreNor.Tools.Extensions;
using UnityEngine;

namespace FX {
    public class Sun : MonoBehaviour {
        private Snowboarder player;

        [SerializeField]
        private float zOffset;

        private void Start() {
            player = Snowboarder.FindPlayer();
        }

        void Update() {
            transform.SetPosition(z: player.transform.position.z + zOffset);
        }
    }
}
