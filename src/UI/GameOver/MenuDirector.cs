/*
 * Runs the end-of-race screens. Awake hides the finish menu, fall menu and challenge popup, and
 * riders are recorded in the order their "finished" events arrive. On the first "victory" event,
 * the finish menu is shown for a win or the fall menu for a loss. That menu gets the filled
 * leaderboard and an earning computed by the upgrade menu from progress, rank and result, and its
 * collect buttons are wired to that earning.
 */
using System.Collections.Generic;
using Gameplay.Player;
using AlreNor.Services.DevTools.EventListener;
using UI.InGame;
using UI.Upgrade;
using UnityEngine;
using UnityEngine.UI;


namespace UI.GameOver
{
    public class MenuDirector : MonoBehaviour
    {
        [SerializeField] private List<Text> leaderBoardLabels;
        [SerializeField] private UpgradeMenu upgradeMenu;
        [SerializeField] private Animator leaderBoardAnimator;
        private bool isGameOver;

        private readonly List<string> finishers = new List<string>();
        private FinishLineMenu finishLineMenu;
        private FallMenu fallMenu;
        private Challenges.ChallengePopup challengePopup;

        void Awake()
        {
            // The includeInactive lookups find these children even when they are already inactive
            // in the scene.
            finishLineMenu = GetComponentInChildren<FinishLineMenu>(true);
            finishLineMenu.gameObject.SetActive(false);
            fallMenu = GetComponentInChildren<FallMenu>(true);
            fallMenu.gameObject.SetActive(false);
            challengePopup = GetComponentInChildren<Challenges.ChallengePopup>(true);
            challengePopup.gameObject.SetActive(false);
            
            EventListenerCenter.Default.SubscribeUntilDestroy<bool>("victory", this.gameObject, OnGameOver);
            EventListenerCenter.Default.SubscribeUntilDestroy<bool>("gamestart", this.gameObject, OnGameStart);
            EventListenerCenter.Default.SubscribeUntilDestroy<Snowboarder>("finished", this.gameObject, OnCrossedLine);
            EventListenerCenter.Default.SubscribeUntilDestroy<Challenges.Challenge>("on_challenge_completed", gameObject,
                (challenge) => { challengePopup.isCompleted = true; });
        }

        private void OnGameStart(bool obj)
        {
        }

        private void OnValidate()
        {
        }

        private void OnGameOver(bool isVictory)
        {
            // Later "victory" events are ignored, so the menu and rewards are set up only once.
            if (isGameOver)
            {
                return;
            }

            var currentMenu = isVictory ? finishLineMenu.gameObject : fallMenu.gameObject;
            SetupMenu(currentMenu, isVictory);
            isGameOver = true;
        }

        private void SetupMenu(GameObject menu, bool isVictory)
        {
            menu.SetActive(true);
            FillLeaderBoard();
            int earning = upgradeMenu.ComputeEarning(RaceProgressIndicator.CurrentProgress,
                RankIndicator.LastPlayerRank, isVictory);
            SetupCollectButton(menu, earning);
        }

        private static void SetupCollectButton(GameObject menu, int earning)
        {
            // The earning display is optional on a menu, but both collect buttons must be present.
            var display = menu.GetComponentInChildren<EndOfRaceEarningDisplay>();
            if (display != null)
            {
                display.SetReward(earning);
            }
            var collectButton = menu.GetComponentInChildren<CollectButton>();
            collectButton.SetReward(earning);
            
            var rewardedCollectButton = menu.GetComponentInChildren<RewardedCollectButton>();
            rewardedCollectButton.SetReward(earning);
            
        }

        private void FillLeaderBoard()
        {
            // The leaderboard animator's object must carry a FinishLineMenu, which passes the rank
            // on to its Animator.
            leaderBoardAnimator.GetComponent<FinishLineMenu>().Rank = RankIndicator.LastPlayerRank;

            for (var i = 0; i < leaderBoardLabels.Count; i++)
            {
                var label = leaderBoardLabels[i];
                string riderName = GetPlayerNameByIndex(i);
                label.text = riderName;

                // Ranks are 1-based. Example: with one finisher recorded and rank 2, label 0 shows
                // that finisher, label 1 shows the player's text, and label 2 comes from
                // RankIndicator.
                bool isPlayerRank = i == RankIndicator.LastPlayerRank - 1;
                if (isPlayerRank)
                {
                    label.text = "你";
                }
            }
        }


        private void OnCrossedLine(Snowboarder rider)
        {
            // Arrival order is the order FillLeaderBoard uses as the finishing order.
            finishers.Add(rider.name);
        }

        private string GetPlayerNameByIndex(int index)
        {
            if (index < finishers.Count && index >= 0)
            {
                return finishers[index];
            }

            return RankIndicator.GetRankByIndex(index);
        }

        public void Collect(int amount)
        {
            upgradeMenu.CollectAndReloadScene(amount);
        }
    }
}
