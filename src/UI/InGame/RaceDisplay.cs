/*
 * On Awake, writes the current level index plus the inspector offset into the child Text, so an
 * offset of 1 turns index 0 into 1.
 */
using LevelDesign;
using UnityUI = UnityEngine.UI;
using UE = UnityEngine;

namespace UI.InGame
{
    public class RaceDisplay : UE.MonoBehaviour
    {
        [UE.SerializeField]
        private int offset;

        private void Awake()
        {
            var index = LevelBuilder.CurrentLevelIndex;
            GetComponentInChildren<UnityUI.Text>().text = string.Format("{0}", index + offset);
        }
    }
}
