/*
 * Rewrites the Text on this object every frame with RankIndicator.LastPlayerRank as a plain
 * number.
 */
using UI.InGame;
using UnityEngine;
using UnityEngine.UI;


namespace UI.GameOver
{
    [RequireComponent(typeof(Text))]
    public class RankDisplay : MonoBehaviour
    {
        private void Update()
        {
            GetComponent<Text>().text = $"{RankIndicator.LastPlayerRank}";
        }
    }
}
