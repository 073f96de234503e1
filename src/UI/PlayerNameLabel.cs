/*
 * Shows a floating name label for bot snowboarders. On Awake it copies the bot's name and material
 * color into the child Text. Each frame it refreshes the name, hides the canvas beyond
 * maxDisplayDistance from the camera and turns to face the camera. On the player's own snowboarder
 * the label deactivates itself.
 */
using Gameplay;
using Gameplay.Player;
using UE = UnityEngine;
using UnityUI = UnityEngine.UI;

namespace UI
{
    public class PlayerNameLabel : UE.MonoBehaviour
    {

        [UE.SerializeField]
        private float maxDisplayDistance;
        private GameCamera gameCamera;
        private Snowboarder snowboarder;

        private void Awake()
        {
            snowboarder = GetComponentInParent<Snowboarder>();
            var playerName = snowboarder.name;
            if (snowboarder.IsBot)
            {
                var graphic = GetComponentInChildren<UnityUI.Text>();
                var renderer = snowboarder.GetComponentInChildren<UE.SkinnedMeshRenderer>();
                var rendererMaterialColor = renderer.material.color;
                graphic.text = playerName;
                graphic.color = rendererMaterialColor;
                gameCamera = FindObjectOfType<GameCamera>();
            }
            else
            {
                // A deactivated object gets no Update, so the camera reference left unset on this
                // path is never read.
                gameObject.SetActive(false);
            }
        }

        private void Update()
        {
            UpdateDisplay();
            UpdateRotation();
        }

        private void UpdateDisplay()
        {
            var text = GetComponentInChildren<UnityUI.Text>();
            text.text = snowboarder.name;
            var distance = UE.Vector3.Distance(gameCamera.transform.position, transform.position);
            // With maxDisplayDistance 30, a label 31 units from the camera hides its canvas and
            // shows it again once back within 30.
            var enabled = distance <= maxDisplayDistance;
            GetComponent<UE.Canvas>().enabled = enabled;
        }

        private void UpdateRotation()
        {
            transform.LookAt(gameCamera.transform.position);
        }
    }
}
