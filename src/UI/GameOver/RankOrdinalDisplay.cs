/*
 * Every frame writes the suffix for the player's rank, taken from a four-entry list, into the Text
 * on this object.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


namespace UI.GameOver
{
    [RequireComponent(typeof(Text))]
    public class RankOrdinalDisplay : MonoBehaviour
    {
        private List<string> ordinalStrings = new List<string>()
        {
            "名", "名", "名", "名"
        };

        private void Update()
        {
            int rank = InGame.RankIndicator.LastPlayerRank;
            // Rank 1 uses index 0; ranks above 4 use the last entry, and ranks below 1 use the
            // first.
            int ordinalIndex = Mathf.Clamp(rank - 1, 0, ordinalStrings.Count - 1);
            GetComponent<Text>().text = $"{ordinalStrings[ordinalIndex]}";
        }
    }
}
