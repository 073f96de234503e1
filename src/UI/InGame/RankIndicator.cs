/*
 * Ranks all snowboarders by how far along z they are and shows the player's place, playing a bump
 * animation whenever it changes. The contender list is static and shared: it is rebuilt on Start
 * and on each snowboarder_death event, re-sorted every frame in Update, and read by the static
 * helpers so other code can query names and the leader.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Gameplay.Player;
using AlreNor.Services.DevTools.EventListener;
using UE = UnityEngine;
using UnityUI = UnityEngine.UI;

namespace UI.InGame
{
    public class RankIndicator : UE.MonoBehaviour
    {
        /// <summary>
        /// Starts at -1, which no real rank takes, so the first Update always writes the label.
        /// </summary>
        public static int LastPlayerRank { get; private set; } = -1;

        private static List<Snowboarder> contenders;

        private Snowboarder player;

        /// <summary>
        /// Holds entries for ranks 1 to 5; other ranks use the fallback format in GetRankString.
        /// </summary>
        private readonly List<string> rankStrings = new List<string> { "第一", "第二", "第三", "第四", "第五" };

        private void Start()
        {
            player = Snowboarder.FindPlayer();
            LastPlayerRank = -1;
            FindSnowboarders(null);
            EventListenerCenter.Default.SubscribeUntilDestroy<Snowboarder>("snowboarder_death", gameObject,
                                                              FindSnowboarders
                                                             );
        }

        /// <summary>
        /// The parameter is unused; the signature matches the death event so the same method serves
        /// as its handler.
        /// </summary>
        private static void FindSnowboarders(Snowboarder obj)
        {
            contenders = UE.Object.FindObjectsOfType<Snowboarder>().ToList();
        }

        private void Update()
        {
            SortContenders();
            var currentRank = CurrentPlayerRank();
            if (currentRank != LastPlayerRank)
            {
                UpdatePlayerRank(currentRank);
            }
        }

        private void UpdatePlayerRank(int playerRank)
        {
            GetComponent<UE.Animator>().Play("bump", 0, 0f);
            GetComponentInChildren<UnityUI.Text>().text = GetRankString(playerRank);
            LastPlayerRank = playerRank;
        }

        private string GetRankString(int playerRank)
        {
            // Converts the 1-based rank to a list index, so rank 3 reads entry 2, while rank 7
            // falls through to the format and shows 7 after the prefix.
            playerRank--;
            if (playerRank >= 0 && playerRank < rankStrings.Count) return rankStrings[playerRank];
            return string.Format("第{0}", playerRank + 1);
        }

        private int CurrentPlayerRank()
        {
            // IndexOf gives -1 when the player is not in the list, which makes the rank 0.
            return contenders.IndexOf(player) + 1;
        }

        private static void SortContenders()
        {
            // Compares s2 to s1 so the list runs in descending z, putting the rider farthest along
            // first.
            contenders.Sort((s1, s2) => s2.transform.position.z.CompareTo(s1.transform.position.z));
        }

        public static string GetRankByIndex(int index)
        {
            if (index >= contenders.Count || index < 0) return string.Empty;
            return contenders[index].name;
        }

        public static bool IsFirst(Snowboarder snowboarder)
        {
            if (contenders == null || contenders.Count == 0 || contenders[0] == null) return false;
            var first = contenders[0];
            // Matching by name as well lets a different instance with the same name count as
            // first.
            return first == snowboarder || first.name == snowboarder.name;
        }

        public static Snowboarder GetFirst()
        {
            if (contenders == null || contenders.Count == 0 || contenders[0] == null) return null;

            // Re-sorts before reading so the answer reflects current positions even between Update
            // calls.
            SortContenders();
            return contenders[0];
        }
    }
}
