/*
 * Plays the game scene through the GameSceneTest helpers and checks gameplay rules: how level
 * tracks are built and chained, upgrade prices, race earnings, welcome-back payouts, the rewarded
 * multiplier, bot catch-up and capping, and the rank display. Game seeds saved values, Do feeds
 * input commands, and Screen, Log and Money read the result. Each test seeds data, drives input,
 * then compares screen text or live object values with numbers it works out from the rule itself,
 * such as an earning from the rank or from the progress reached.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using AlreNor.Services.CustomUserData;
using AlreNor.Services.ExternalServices.Ads;
using Example;
using LevelDesign;
using UI.InGame;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class GameRuleTests : GameSceneTest
    {
        /// <summary>
        /// Levels 0 and 1 load fixed named levels, and from index 2 a random level is loaded; index
        /// 2 gives Random02 and index 3 gives Random01, so the random picks do not follow index
        /// order.
        /// </summary>
        [Theory]
        [InlineData(0, "Level01", "Easy1 Medium1 Finish1")]
        [InlineData(1, "Level02", "Easy1 Medium2 Hard1 Finish1")]
        [InlineData(2, "Random02", "Easy1 Hard1 Medium2 Hard1 Finish1")]
        [InlineData(3, "Random01", "Medium2 Hard1 Hard1 Finish1")] // ends with its finish
        public void LevelBuilder_BuildsStartLevelsThenRandomOnes(int level, string name, string patterns)
        {
            Game(("current_level", level));
            // Only the last Loading entry in the log is checked, so loads logged earlier in the
            // run do not matter.
            Assert.EndsWith("Loading " + name, Regex.Matches(Log, @"\[Log\] Loading \w+").Last().Value);
            // Sorting by z gives the order along the track; the names drop the "(Clone)" suffix
            // that Unity adds to instantiated objects.
            var track = UnityEngine.Object.FindObjectsOfType<Pattern>().OrderBy(p => p.transform.position.z).ToList();
            Assert.Equal(patterns, string.Join(" ", track.Select(p => p.name.Replace("(Clone)", ""))));
            for (var i = 1; i < track.Count; i++)
            {
                // Consecutive patterns must join, with each end point within 0.01 units of the
                // next start point.
                Assert.True(Vector3.Distance(track[i - 1].GetEndPoint(), track[i].GetStartPoint()) < 0.01f);
            }
            foreach (var groups in track.Select(p => p.GetComponentsInChildren<CoinGroup>()))
            {
                // Within one pattern no two CoinGroups share a tag, because the number of distinct
                // tags must equal the number of groups.
                Assert.Equal(groups.Length, groups.Select(g => g.GroupTag).Distinct().Count());
                // Each group must hold exactly one Coin for each CoinSpawn under it.
                Assert.All(groups, g => Assert.Equal(g.GetComponentsInChildren<CoinSpawn>().Length, g.GetComponentsInChildren<Coin>().Length));
            }
        }

        /// <summary>
        /// The price follows the Speed upgrade level and is printed with a thousands separator ($50
        /// at level 0, $1,000 at level 10). The button is clickable only when the money covers the
        /// price, so 49 against 50 is not clickable.
        /// </summary>
        [Theory]
        [InlineData(0, 50, "$50", true)]
        [InlineData(0, 49, "$50", false)]
        [InlineData(10, 1000, "$1,000", true)]
        public void UpgradePrice_FollowsTheLevel_BuyableWhenAffordable(int level, int money, string price, bool buyable)
        {
            Game(("upgrade_Speed_level", level), ("money", money));
            Assert.Contains("BuySpeed/Price: \"" + price + "\"", Screen);
            Assert.Contains("BuySpeed [button, " + (buyable ? "clickable]" : "not clickable]"), Screen);
        }

        /// <summary>
        /// Each riding script is a list of commands: frames waits, touch and move steer with a
        /// horizontal screen position, and release lifts the touch.
        /// </summary>
        [Theory]
        [InlineData(0, "frames 450;touch 540;move 890;frames 30;move 190;frames 30;move 540;release")] // rank 2
        [InlineData(0, "frames 30;touch 540;move 1000;frames 45;move 540")] // rank 3
        [InlineData(1, "frames 30;touch 540;move 1000;frames 45;move 540")] // rank 4
        [InlineData(0, "touch 540;move 1080")] // off the track early
        [InlineData(0, "frames 455;touch 540;move 1080")] // off the track past 90%
        public void Earning_ByRankOnAWin_ByProgressUnder90PercentOnAFall(int seed, string riding)
        {
            Seed = seed;
            Game();
            Do("click Start");
            Do(riding.Split(';'));
            Do("seconds 14");
            // A win shows a rank digit on FinishLineMenu, and its absence means the player fell.
            var won = Regex.Match(Screen, "FinishLineMenu/Rank: \"(\\d)\"");
            var progress = RaceProgressIndicator.CurrentProgress;
            // The earning is paid at the level reached: a win has already advanced it to 1 (reward 39.6), a fall keeps 0 (20).
            var rank = won.Success ? int.Parse(won.Groups[1].Value) : 0;
            // Worked values: rank 2 gives 39.6×5 = 198, shown as $198; rank 3 gives 79.2,
            // truncated to $79; a fall at 50% gives $10; a fall at 95% counts as 1 and gives $20.
            var earning = won.Success ? 39.6f * (rank == 1 ? 10 : rank == 2 ? 5 : rank == 3 ? 2 : 1) : 20f * (progress < 0.9f ? progress : 1f);
            Assert.Contains("Earning: \"$" + (int)earning + "\"", Screen);
        }

        /// <summary>
        /// The rows fit 20 per hour capped at 6 hours: 1.5 h gives $30 and 10 h gives 6×20 = $120,
        /// while under an hour nothing is shown.
        /// </summary>
        [Theory]
        [InlineData(0, null)] // first run
        [InlineData(0.9, null)]
        [InlineData(1.5, "$30")]
        [InlineData(10, "$120")] // 6 hours at most
        public void WelcomeBack_PaysTheHoursAway(double hours, string amount)
        {
            // With zero hours no LastCollectedTime is saved, which is the first-run case.
            if (hours > 0)
            {
                Game(("LastCollectedTime", DateTime.Now.AddHours(-hours)));
            }
            else
            {
                Game();
            }
            if (amount == null)
            {
                Assert.DoesNotContain("WelcomeBack/", Screen);
                // Even when nothing is paid, LastCollectedTime is rewritten to about now, within
                // one minute.
                Assert.InRange(DateTime.Now - DataSave.Get<DateTime>("LastCollectedTime"), TimeSpan.Zero, TimeSpan.FromMinutes(1));
                return;
            }
            Assert.Contains("WelcomeBack/Amount: \"" + amount + "\"", Screen);
            // The single frame lets the collect be applied before Money is read.
            Do("click WelcomeCollect", "frames 1");
            Assert.Equal(int.Parse(amount.Trim('$')), Money);
            Assert.DoesNotContain("WelcomeBack/", Screen);
        }

        [Theory]
        [InlineData(false)] // no ad ready: no token
        [InlineData(true)] // the ad times out behind a loading screen: the display fails
        public void WelcomeBack_RewardedCollectWithoutAnAdPaysHalf(bool timesOut)
        {
            // Three hours away give the plain amount of 60. The doubled collect fails in both rows
            // and pays 60, half of the doubled 120.
            Game(("LastCollectedTime", DateTime.Now.AddHours(-3)));
            if (timesOut)
            {
                (MoPubManager.LoadSeconds, AdsCenter.TimeOutSecond) = (5f, 1);
                // With a loading screen set, the ad is awaited behind it, and that is where the
                // timeout happens.
                AdsCenter.SetLoadingScreen(new GameObject("LoadingScreen"), null);
            }
            Do("click WelcomeCollectX2");
            // Allows up to 120 frames for the payment to land.
            Until(() => Money > 0, 120);
            Assert.Equal(60, Money);
            Assert.DoesNotContain("WelcomeBack/", Screen);
        }

        /// <summary>
        /// The shown count picks the multiplier: 0 gives x2 and 4 gives x5.
        /// </summary>
        [Theory]
        [InlineData(0, 2)]
        [InlineData(4, 5)]
        public void RewardedCollect_MultiplierGrowsUpToFive(int shownBefore, int bonus)
        {
            Game(("double_reward_display_count", shownBefore));
            // Steering straight off the track ends the run quickly on the FallMenu.
            Do("click Start", "touch 540", "move 1080", "seconds 3");
            var earning = int.Parse(Regex.Match(Screen, "FallMenu/Earning: \"\\$(\\d+)\"").Groups[1].Value);
            Assert.Contains("RewardedCollect/Bonus: \"x" + bonus + "\"", Screen);
            Do("click RewardedCollect", "frames 1");
            Assert.Equal(earning * bonus, Money);
            // After collecting, the count is saved as 0; the default of -1 would show up if the
            // key were missing.
            Assert.Equal(0, DataSave.Get("double_reward_display_count", -1));
        }

        /// <summary>
        /// The first riding leaves bots lagging, and the second lets bots get far ahead.
        /// </summary>
        [Theory]
        [InlineData("frames 90;touch 540;move 900;frames 70;move 540", true)] // the player rides past the bots
        [InlineData("frames 30;touch 540;move 1000;frames 45;move 540", false)] // the player misses the boosters
        public void HiveMind_BringsBackLaggingBots_CapsLeadingOnes(string riding, bool lagging)
        {
            Game();
            Do("click Start");
            Do(riding.Split(';'));
            int teleported = 0, capped = 0;
            while (Player.IsRacing)
            {
                var progress = RaceProgressIndicator.CurrentProgress;
                // Each bot's distance behind the player is recorded before the frame runs, so it
                // can be compared with the distance after it.
                var lag = Bots.ToDictionary(b => b, b => Player.transform.position.z - b.transform.position.z);
                Runner.Frames(1);
                // Bots destroyed during the frame (null in Unity) and dead bots are skipped.
                foreach (var (bot, before) in lag.Where(l => l.Key != null && !l.Key.IsDead))
                {
                    var after = Player.transform.position.z - bot.transform.position.z;
                    // A drop of more than 5 units in one frame counts as a teleport. It may happen
                    // only below 80% progress, must put the bot 8 to 12 units behind, and must set
                    // its top speed between 33 and 39.
                    if (before - after > 5f)
                    {
                        teleported++;
                        Assert.True(progress < 0.8f);
                        Assert.InRange(after, 8f, 12f);
                        Assert.InRange(bot.ForwardMaximumSpeed, 33f, 39f);
                    }
                    else if (progress < 0.8f)
                    {
                        // Below 80% progress, no bot that was not teleported may be 32 or more
                        // units behind.
                        Assert.True(after < 32f, bot.name + " left " + after + " behind");
                    }
                    // A bot more than 16 units ahead must have a top speed between 70% and 90% of
                    // the player's.
                    if (after < -16f)
                    {
                        capped++;
                        Assert.InRange(bot.ForwardMaximumSpeed, 0.7f * Player.ForwardMaximumSpeed, 0.9f * Player.ForwardMaximumSpeed);
                    }
                }
            }
            // The first row needs at least one teleport and the second at least one capped bot.
            Assert.True((lagging ? teleported : capped) > 0);
        }

        [Fact]
        public void Rank_CountsTheRidersAhead_LeaderboardListsThemFirst()
        {
            Game();
            Do("click Start", "frames 30", "touch 540", "move 1000", "frames 45", "move 540");
            while (Player.IsRacing)
            {
                Do("frames 1");
                // The HUD rank is chosen by indexing a four-character string with the number of
                // bots ahead, so between zero and three bots can be ahead.
                var ahead = Bots.Count(b => b.transform.position.z > Player.transform.position.z);
                // IsRacing is checked again because the frame just run may have ended the race and
                // removed the HUD.
                if (Player.IsRacing)
                {
                    Assert.Contains("Hud/Rank: \"第" + "一二三四"[ahead] + "\"", Screen);
                }
            }
            var order = Bots.OrderByDescending(b => b.transform.position.z).Select(b => b.name).ToList();
            var rank = int.Parse(Regex.Match(Screen, "FinishLineMenu/Rank: \"(\\d)\"").Groups[1].Value);
            // The player's label goes in at index rank − 1 among the bots sorted front to back,
            // and leaderboard rows 1 and up must follow that order.
            order.Insert(rank - 1, "你");
            for (var i = 0; i < order.Count; i++)
            {
                Assert.Contains($"Leaderboard/{i + 1}: \"{order[i]}\"", Screen);
            }
        }
    }
}
