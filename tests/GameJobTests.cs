/*
 * Plays the Game scene through scripted input and checks the results: the text on screen, the log,
 * the saved money, the analytics events, and where riders, the camera and effects end up.
 * GameSceneTest seeds UnityEngine.Random before the scene starts, so the bots' choices repeat from
 * run to run. It can also write saved values and load the scene again, so the game starts as it
 * would after an earlier session. Each test in GameJobTests then sends commands through Do
 * (clicks, touches, drags, keys, frames or seconds to run). Where an event takes a varying time,
 * such as a fall or an ad loading, the test waits for a condition with Until.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using AlreNor.Services.CustomUserData;
using Gameplay;
using Gameplay.Player;
using LevelDesign;
using UI.InGame;
using UI.Upgrade;
using UnityEngine;
using Object = UnityEngine.Object;
using Xunit;
using GA = GameAnalyticsSDK.GameAnalytics;

namespace Tests
{
    /// <summary>The Game scene as the example builds it, with the helpers the Game tests share.</summary>
    public abstract class GameSceneTest : SceneTest
    {
        /// <summary>The seed Random starts from: the bots draw their steering side in Awake, before LevelBuilder seeds it.</summary>
        protected int Seed;

        /// <summary>
        /// The saved balance, or 0 when the key has never been written; tests compare it with what
        /// a menu has just paid out.
        /// </summary>
        protected static int Money => DataSave.Get("money", 0);

        /// <summary>
        /// Looked up on every read rather than stored, which matters because several tests load the
        /// scene again.
        /// </summary>
        protected static Snowboarder Player => Snowboarder.FindPlayer();

        /// <summary>
        /// ToArray takes a snapshot, so a test can hold these bots and read their positions again
        /// later.
        /// </summary>
        protected static Snowboarder[] Bots => Snowboarder.FindContenders().ToArray();

        /// <summary>Starts the Game scene; saved values, when given, are written as an earlier run left them and the
        /// scene is loaded again.</summary>
        protected void Game(params (string key, object value)[] saved)
        {
            // Seed is 0 unless a subclass sets it. Seeding comes before Start so that the draws
            // made in Awake come from the same sequence every run.
            UnityEngine.Random.InitState(Seed);
            Start("Game");
            // With no saved values, the scene from Start is used as it is. Otherwise the values
            // are written after the first load and the scene is loaded a second time, so its
            // scripts read them on start-up.
            if (saved.Length > 0)
            {
                foreach (var (key, value) in saved)
                {
                    DataSave.Set(key, value);
                }
                Do("scene Game");
            }
            // Runs one frame so the scene has updated before the test reads Screen.
            Do("frames 1");
        }

        /// <summary>Answers yes to the ad network's consent dialog (~1.5 s after the first start); runs until the
        /// rewarded ad has loaded.</summary>
        protected void ConsentUntilRewardedLoads()
        {
            // Waits for the dialog rather than a fixed time, so the answer is not sent before the
            // dialog exists.
            Until(() => MoPubManager.ConsentDialogShown);
            Do("consent yes");
            // Tests that need the rewarded button to be usable call this first.
            Until(() => Log.Contains("rewarded REWARDED_ID loaded"));
        }
    }

    public class GameJobTests : GameSceneTest
    {
        [Fact] // 1
        public void Track_WinAdvancesTheRace_LossKeepsIt()
        {
            // A fresh save starts at race 1 and loads Level01.
            Game();
            Assert.Contains("StartMenu/Race: \"竞赛 1\"", Screen);
            Assert.Contains("Loading Level01", Log);
            // Moves the Easy1 prefab away from the origin and reloads the scene. At least one
            // placed pattern must still start at the origin, so the layout does not take the
            // prefab's saved position. The prefab is put back straight after the load.
            var easy1 = Resources.Load<Pattern>("Patterns/Easy1");
            easy1.transform.position = new Vector3(3f, 0f, 5f); // a prefab saved away from the origin
            Do("scene Game", "frames 1");
            easy1.transform.position = Vector3.zero;
            Assert.Contains(Object.FindObjectsOfType<Pattern>(), p => Vector3.Distance(Vector3.zero, p.GetStartPoint()) < 0.01f);
            // Twelve seconds after Start, the seeded run has finished with a win, as
            // Finish_MenuShowsTheResultAndCollectPays also shows. Restart therefore moves on to
            // race 2 and Level02.
            Do("click Start", "seconds 12", "click Restart", "frames 1");
            Assert.Contains("StartMenu/Race: \"竞赛 2\"", Screen);
            Assert.Contains("Loading Level02", Log);
            Do("click Start", "frames 1");
            Assert.Contains("Hud/Race: \"2\"", Screen);
            // 540 is the centre of a 1080-pixel-wide screen (the shared photo is 1080x1920), so
            // this drags half a screen to the edge. Within 3 seconds the player falls.
            Do("touch 540", "move 1080", "seconds 3");
            Assert.Contains("FallMenu/Title", Screen);
            Do("click Restart", "frames 1");
            // Restarting after a loss stays on race 2.
            Assert.Contains("StartMenu/Race: \"竞赛 2\"", Screen);
        }

        [Fact] // 2, 18
        public void WelcomeBack_RewardedCollectPaysDoubleAfterTheAd()
        {
            // With the last collect three hours back, the welcome-back panel offers $60, and the
            // rewarded button offers double that, $120.
            Game(("LastCollectedTime", DateTime.Now.AddHours(-3)));
            Assert.Contains("WelcomeBack/Amount: \"$60\"", Screen);
            Assert.Contains("WelcomeCollectX2/Price: \"$120\"", Screen);
            ConsentUntilRewardedLoads();
            // Five frames after the click, the balance is exactly the doubled 120, the panel is
            // closed and the device has vibrated.
            Do("click WelcomeCollectX2", "frames 5");
            Assert.Equal(120, Money);
            Assert.DoesNotContain("WelcomeBack/", Screen);
            Assert.Contains("[Device] Vibrate", Log);
        }

        [Fact] // 3, 19 (MoneyFormatter)
        public void UpgradeShop_BuysAnAffordableUpgrade()
        {
            // Counts the events recorded before this test, so that Skip(sent) below looks only at
            // events from this test.
            var sent = GA.Recorded.Count;
            Game(("money", 1234));
            // 1234 is shown with a thousands separator, as $1,234.
            Assert.Contains("Wallet/Money: \"$1,234\"", Screen);
            Assert.Contains("SpeedPage/Value: \"30.0 km/h\"", Screen);
            Assert.Contains("Tabs/BoostTab/Badge (image", Screen);
            Assert.DoesNotContain("Tabs/SpeedTab/Badge (image", Screen);
            // The purchase costs $50 (1234 - 50 = 1184). The screen shows level 2 and 30.6 km/h,
            // up from 30.0, while the saved key holds 1: the displayed level is the saved level
            // plus one.
            Do("click BuySpeed", "frames 3");
            Assert.Contains("Wallet/Money: \"$1,184\"", Screen);
            Assert.Contains("SpeedPage/Level: \"LVL 2\"", Screen);
            Assert.Contains("SpeedPage/Value: \"30.6 km/h\"", Screen);
            // After the purchase the button no longer shows the $50 price.
            Assert.DoesNotContain("BuySpeed/Price: \"$50\"", Screen);
            Assert.Equal(1, DataSave.Get("upgrade_Speed_level", 0));
            // The analytics event carries the saved level, 1, not the displayed level, 2.
            Assert.Contains(GA.Recorded.Skip(sent), e => e.Name == "upgrade:Speed:1");
        }

        [Fact] // 3, 19 (RewardedLoaderBehaviour)
        public void UpgradeShop_FreeUpgradeAfterARewardedAd()
        {
            // With $10 the free upgrade cannot be used until a rewarded ad has loaded.
            Game(("money", 10));
            Assert.Contains("FreeSpeed [button, not clickable]", Screen);
            ConsentUntilRewardedLoads();
            // RewardedLoaderBehaviour refreshes the button in the frame the ad loads.
            Assert.Contains("FreeSpeed [button, clickable]", Screen);
            // Reloading with the ad already loaded must make the button clickable again and must
            // log no exception.
            Do("scene Game", "frames 1");
            Assert.Contains("FreeSpeed [button, clickable]", Screen);
            Assert.DoesNotContain("Exception", Log);
            // The free upgrade raises the level and leaves the $10 untouched.
            Do("click FreeSpeed", "frames 5");
            Assert.Contains("SpeedPage/Level: \"LVL 2\"", Screen);
            Assert.Contains("Wallet/Money: \"$10\"", Screen);
        }

        [Fact] // 3
        public void UpgradeTutorial_PlaysOnce()
        {
            // On the first load with $50, the upgrade menu plays its show animation.
            Game(("money", 50));
            var menu = Object.FindObjectOfType<UpgradeMenu>().GetComponent<Animator>();
            Assert.True(menu.GetCurrentAnimatorStateInfo(0).IsName("show"));
            Do("scene Game");
            menu = Object.FindObjectOfType<UpgradeMenu>().GetComponent<Animator>();
            // After a reload it does not play again, so the tutorial runs only once.
            Assert.False(menu.GetCurrentAnimatorStateInfo(0).IsName("show"));
        }

        [Theory] // 18
        [InlineData(true, 1)]
        [InlineData(false, 0)]
        public void Haptic_PurchaseVibratesUnlessSwitchedOff(bool on, int vibrations)
        {
            // The haptic setting is saved as a bool before the scene loads.
            Game(("money", 50), ("haptic", on));
            Do("click BuySpeed", "frames 1");
            // Counts every vibrate line in the log: one purchase gives one line when haptic is on
            // and none when it is off.
            Assert.Equal(vibrations, Regex.Matches(Log, @"\[Device\] Vibrate").Count);
        }

        [Fact] // 4
        public void RaceStart_SwapsMenusAppliesUpgradesAndStartsEveryRider()
        {
            // Saved speed level 20 is applied at race start, as the logged ForwardMaximumSpeed of
            // 45 shows.
            Game(("upgrade_Speed_level", 20));
            var camera = Object.FindObjectOfType<GameCamera>().transform;
            Do("seconds 1");
            // Before the race, the fog ends at 40 and the camera sits left of the track, at x
            // below -0.5.
            Assert.Equal(40f, RenderSettings.fogEndDistance);
            Assert.True(camera.position.x < -0.5f);
            // One second into the race, both menus are gone and the in-game HUD shows.
            Do("click Start", "seconds 1");
            Assert.DoesNotContain("Canvas/StartMenu", Screen);
            Assert.DoesNotContain("Canvas/UpgradeMenu", Screen);
            Assert.Contains("Canvas/InGame/Hud/Speed", Screen);
            // Every rider is past z 10, the fog distance has changed and the camera is centred to
            // within 0.1.
            Assert.Contains("ForwardMaximumSpeed = 45", Log);
            Assert.All(Object.FindObjectsOfType<Snowboarder>(), s => Assert.True(s.transform.position.z > 10));
            Assert.NotEqual(40f, RenderSettings.fogEndDistance);
            Assert.InRange(camera.position.x, -0.1f, 0.1f);
        }

        [Fact] // 5
        public void Steering_DragSteersThePlayer_BotsSteerThemselves()
        {
            // The seeded start keeps the bots' draws and the player's path the same from run to
            // run.
            Game();
            var bots = Bots;
            // Each bot's x before the start, used below to see whether the bot moved by itself.
            var lanes = bots.Select(b => b.transform.position.x).ToArray();
            // Drags toward 1000 (460 right of centre) for 45 frames, then back to the centre.
            Do("click Start", "frames 30", "touch 540", "move 1000", "frames 45", "move 540", "seconds 2");
            Assert.InRange(Player.transform.position.x, 6f, 9f);
            // At least one bot ends more than 1 unit away from its starting x without any input.
            Assert.Contains(bots.Select((b, i) => Math.Abs(b.transform.position.x - lanes[i])), moved => moved > 1f);
        }

        [Fact] // 6
        public void Riding_BoosterSpeedsUpAndCoinsAreCounted()
        {
            // Sixty frames after Start, the HUD reads 20 km/h.
            Game();
            Do("click Start", "frames 60");
            Assert.Contains("Hud/Speed: \"20 km/h\"", Screen);
            // A booster raises the speed to 35 km/h within a bound of 60; a coin pickup then shows
            // +5 within 120.
            Until(() => Screen.Contains("Hud/Speed: \"35 km/h\""), 60);
            Until(() => Screen.Contains("Player/MoneyCollection/CoinWon/Text: \"+5\""), 120);
        }

        [Theory] // 6
        [InlineData(27, "Player/FlipBoost/Text: \"翻转助推 x1\"", 40, 50)]
        [InlineData(60, "Player/FlipFail/Text: \"Fail!\"", 18, 25)]
        public void Riding_FlipLandedGivesABoost_HeadFirstSlowsDown(int holdFrames, string shown, int minSpeed, int maxSpeed)
        {
            // After 335 frames of riding, holding the touch for 27 frames lands the flip, giving a
            // boost and 40 to 50 km/h. Holding for 60 frames lands head first, showing Fail and 18
            // to 25 km/h.
            Game();
            Do("click Start", "frames 335", "touch 540", "frames " + holdFrames, "release");
            Until(() => Screen.Contains(shown), 180);
            // Reads the first run of digits after Hud/Speed as the current speed.
            Assert.InRange(int.Parse(Regex.Match(Screen, "Hud/Speed: \"(\\d+)").Groups[1].Value), minSpeed, maxSpeed);
        }

        [Fact] // 6, 7
        public void HittingABot_KillsItFreezesTime_HiveMindRespawnsIt()
        {
            // Bot names come from the seeded start; none is Bot1, and each bot's name shows on its
            // label.
            Game();
            var names = Bots.Select(b => b.name).ToList();
            Assert.DoesNotContain("Bot1", names);
            Assert.All(names, n => Assert.Contains("NameLabel/Text: \"" + n + "\"", Screen));
            // Dragging to 810, a quarter screen right of the 540 centre, steers into a bot.
            Do("click Start", "touch 540", "move 810");
            Until(() => Log.Contains(" falls !"), 120);
            // The first "falls !" line names the bot that was hit; time is then slowed below half
            // speed.
            var victim = Regex.Match(Log, @"\[Log\] (.+) falls !").Groups[1].Value;
            Assert.True(Time.timeScale < 0.5f);
            // Four seconds after release, time runs at 1 again, and the bot with the victim's name
            // is alive.
            Do("move 540", "release", "seconds 4");
            Assert.Equal(1f, Time.timeScale);
            var respawned = Bots.Single(b => b.name == victim);
            Assert.False(respawned.IsDead);
            // The bot comes back less than 20 units behind the player and not invincible.
            Assert.True(respawned.transform.position.z > Player.transform.position.z - 20);
            Assert.False(respawned.IsInvincible); // behind the player: obstacles can kill it
            // The player first pulls more than 25 units ahead, and then the bot is brought back to
            // within 15.
            Until(() => Player.transform.position.z - respawned.transform.position.z > 25f, 300);
            Until(() => Player.transform.position.z - respawned.transform.position.z < 15f, 60); // brought back again
        }

        [Fact] // 8
        public void Hud_ShowsTheRace_TheViewFollowsAndWidensInTheAir()
        {
            // 370 frames gives a race timer of 6.17, the same as 370 frames at 1/60 s each.
            Game();
            Do("click Start", "frames 370");
            var z = Player.transform.position.z;
            Assert.Matches("Hud/Rank: \"第.\"", Screen);
            // The rank text starts with the character before any single character; the timer reads
            // 6.17.
            Assert.Contains("Hud/Time: \"6.17\"", Screen);
            // Progress is z divided by a track length between 290 and 310.
            Assert.InRange(RaceProgressIndicator.CurrentProgress, z / 310f, z / 290f);
            Assert.True(Object.FindObjectOfType<InGameGui>().transform.localPosition.y < -0.5f);
            var camera = Object.FindObjectOfType<GameCamera>();
            // In the air the camera stays 5 to 15 units behind the player, with a field of view
            // above 85 and directional blur above 0.4.
            Assert.InRange(camera.transform.position.z, z - 15f, z - 5f);
            Assert.True(camera.Camera.fieldOfView > 85f);
            Assert.True(camera.GetComponent<FX.DirectionalBlur>().Progress > 0.4f);
            // The sun is kept 150 units ahead of the player, checked to one decimal place.
            Assert.Equal(z + 150f, Object.FindObjectOfType<FX.Sun>().transform.position.z, 1);
            // The crown sits within 0.5 units sideways of the leader's slot and up to 10 units
            // behind it.
            var crown = Object.FindObjectOfType<Crown>().transform.position;
            var slot = RankIndicator.GetFirst().GetComponentInChildren<CrownSlot>().transform.position;
            Assert.InRange(crown.x - slot.x, -0.5f, 0.5f);
            Assert.InRange(slot.z - crown.z, 0f, 10f);
        }

        [Fact] // 9
        public void Finish_MenuShowsTheResultAndCollectPays()
        {
            // Twelve seconds is enough for the seeded run to reach the finish line.
            Game();
            Do("click Start", "seconds 12");
            // The finish slows time to 0.3. The player ranks first and earns $396.
            Assert.Equal(0.3f, Time.timeScale);
            Assert.Contains("FinishLineMenu/Rank: \"1\"", Screen);
            Assert.Contains("FinishLineMenu/Leaderboard/1: \"你\"", Screen);
            Assert.Contains("FinishLineMenu/Earning: \"$396\"", Screen);
            Assert.Contains("ChallengePopup/Title", Screen);
            // Collect pays exactly 396 onto the empty balance and returns to the start menu.
            Do("click Collect", "frames 1");
            Assert.Equal(396, Money);
            Assert.Contains("StartMenu/Start", Screen);
        }

        [Fact] // 6, 9
        public void Fall_OnARockShowsThePhotoToShare()
        {
            // Dragging to 405, 135 left of centre, 60 frames after Start steers into a rock.
            Game();
            Do("click Start", "frames 60", "touch 540", "move 405");
            Until(() => Screen.Contains("FallMenu/Title: \"Wiped out!\""), 120);
            Assert.Contains("[Log] Player falls !", Log);
            // Two seconds after the fall, Share logs a 1080x1920 image with a hashtag.
            Do("seconds 2", "click Share");
            Assert.Matches(@"\[Device\] Share .+ #StickmanSnowRide \(1080x1920 image\)", Log);
        }

        [Fact] // 10
        public void BackKey_CallsTheAndroidExit()
        {
            Game();
            // Escape stands for the back key; the test checks the exit call that the device layer
            // logs.
            Do("key escape", "frames 1");
            Assert.Contains("[Device] com.shadow.ShadowManager.Exit()", Log);
        }

        [Fact] // 11
        public void HubButton_OpensThePortraitHub()
        {
            // Two frames after the click, a canvas titled Hub is shown.
            Game();
            Do("click Hub", "frames 2");
            Assert.Contains("Canvas/Title: \"Hub\"", Screen);
        }
    }
}
