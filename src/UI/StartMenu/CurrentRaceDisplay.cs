/*
 * On Awake, writes the one-based race number (the index plus one) after a fixed prefix into the
 * sibling Text.
 */
using LevelDesign;
using UnityEngine;

namespace UI.StartMenu
{
    public class CurrentRaceDisplay : MonoBehaviour
    {
        void Awake()
        {
            GetComponent<UnityEngine.UI.Text>().text = $"竞赛 {LevelBuilder.CurrentLevelIndex+1}";
        }

    }
}
