/*
 * Keeps the AI contenders close to the player during a race. Start finds the player and the bots,
 * gives each bot a random name and stores an inactive copy of it under that name. Every frame it
 * ends the race as a loss once the player leaves the level's width. Bots that trail too far are
 * moved just behind the player with a speed above the player's, and bots that lead too far have
 * their speed capped. A destroyed bot is replaced from its stored copy, and the "victory" event
 * disables the component, which stops all of this.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FX;
using JetBrains.Annotations;
using AlreNor.Services.DevTools.EventListener;
using AlreNor.Services.GameTools;
using AlreNor.Tools.Extensions;
using NaughtyAttributes;
using UI.InGame;
using UnityEngine;
using Random = UnityEngine.Random;

namespace Gameplay.Player
{
    public class HiveMind : MonoBehaviour
    {
        private Snowboarder player;
        /// <summary>
        /// Holds bots only; dead ones are removed and respawned copies are added in
        /// OnSnowboarderDestroyed.
        /// </summary>
        private List<Snowboarder> contenders;

        /// <summary>
        /// Distance along z a bot may trail the player before Cheat moves it up.
        /// </summary>
        [SerializeField] private float maximumContenderLagDistance = 50;
        /// <summary>
        /// Distance along z a bot may lead before SlowDown caps its speed; the absolute value is
        /// used, so a negative setting acts the same.
        /// </summary>
        [SerializeField] private float maximumContenderLeadDistance = 10;
        [SerializeField] private float hiddenSpawnDistance = 10;

        /// <summary>
        /// Largest absolute x the player may reach before the race is lost.
        /// </summary>
        [SerializeField] private float levelHalfWidth = 100;

        /// <summary>
        /// Percent range added to the player's maximum speed for a bot moved by Cheat; a value
        /// between x and y is drawn on each call.
        /// </summary>
        [MinMaxSlider(0, 100)]
        public Vector2 bonusSpeedAfterCheating;

        /// <summary>
        /// Inactive templates keyed by each bot's new name; a later bot drawing the same name
        /// replaces the earlier entry.
        /// </summary>
        private readonly Dictionary<string, Snowboarder> clones = new Dictionary<string, Snowboarder>();

        /// <summary>
        /// Percent range taken off the player's maximum speed when a leading bot is slowed.
        /// </summary>
        [MinMaxSlider(0, 100)]
        public Vector2 slowDownMalus;

        /// <summary>
        /// Race progress in percent from which Cheat leaves bots alone; 80 is compared as 0.8
        /// against RaceProgressIndicator.CurrentProgress.
        /// </summary>
        [SerializeField]
        [Range(0, 100)]
        private float dontCheatAfterRaceCompletion = 80;

        private void Start()
        {
            RandomNames.Init(8);

            player = Snowboarder.FindPlayer();
            contenders = Snowboarder.FindContenders();

            EventListenerCenter.Default.SubscribeUntilDestroy<bool>("gamestart", gameObject, OnGameStart);
            // Disabling stops Update and makes OnSnowboarderDestroyed ignore deaths, so no bot is
            // respawned once the race has ended.
            EventListenerCenter.Default.SubscribeUntilDestroy<bool>("victory", gameObject, b => enabled = false);
            EventListenerCenter.Default.SubscribeUntilDestroy<Snowboarder>("snowboarder_death", gameObject, OnSnowboarderDestroyed);


            // Must follow the lookups above, since it walks the contenders list.
            CloneContenders();
        }

        private void CloneContenders()
        {
            foreach (Snowboarder contender in contenders)
            {
                // Renaming first means the template is stored under the name the live bot keeps,
                // which is how OnSnowboarderDestroyed finds it again.
                RandomizeName(contender);
                Snowboarder clone = Instantiate(contender);
                // Kept inactive so the template stays out of the race and only serves as a source
                // for Instantiate.
                clone.gameObject.SetActive(false);
                clones[contender.name] = clone;
            }
        }

        private void RandomizeName(Snowboarder contender)
        {
            string randomName;
            try
            {
                randomName = RandomNames.GetRandomName();
            }
            catch (Exception)
            {
                // Any exception from the name service falls back to a random entry of the list
                // below.
                randomName = fallback.RandomElement();
            }

            // Keeps at most 10 characters: a 13-character name keeps its first 10, and a shorter
            // one is kept whole.
            contender.name = randomName.Substring(0, Mathf.Min(randomName.Length, 10));
        }

        /// <summary>
        /// Fallback names, used only when RandomNames.GetRandomName throws.
        /// </summary>
        private readonly List<string> fallback = new List<string>()
        {
            "擦擦某",
            "假亲",
            "这次袭击",
            "暴风69",
            "汉姆汹涌",
            "里那多欧石头    丽丽踢死他",
            "艾米如阿一刻_木",
            "阿门特欧战吧",
            "呦吼",
            "马修_990",
            "啊哟啊费普斯    斯",
            "口积极",
            "黄金",
            "他手特",
            "我自己",
            "黑.马坝",
            "火油",
            "楼斯帕普",
            "典幻枫",
            "伊道罡宫_酷",
            "道消印断秋",
            "雨累么",
            "则不不",
            "忍者973    ",
            "茹米图",
            "宣殿文",
            "加纳_0206",
            "我没有伤害",
            "黑暗",
            "终极秋天",
            "米阿斯塑壳",
            "墨就是",
            "不不不",
            "机比斯特568",
            "艾泰美乐",
            "艾瑞格了",
            "瑞赛口",
            "    杀手34",
            "所向披靡",
            "必然",
            "细胞6282",
            "[管理]搜那",
            "高高",
            "比例思恩斯",
            "阿酷呜呜",
            "打满特然",
            "穆拉",
            "贼不特",
            "埃里克1124",
            "你那额"
        };

        private void OnGameStart(bool obj)
        {
            StartAllSnowBoarders();
        }

        private void StartAllSnowBoarders()
        {
            player.Race();
            contenders.ForEach(c => c.Race());
        }

        private void Update()
        {
            EnsurePlayerIsWithinLevelBounds();
            AdaptContendersDifficulty();
        }

        private void EnsurePlayerIsWithinLevelBounds()
        {
            // With levelHalfWidth 100, x = 101 or x = -101 is out; the loss event is raised each
            // frame until the victory handler disables this component.
            bool isPlayerOutOfLevelLimits = Mathf.Abs(player.transform.position.x) > levelHalfWidth;
            if (isPlayerOutOfLevelLimits)
            {
                EventListenerCenter.Default.Trigger<bool>("victory", false);
            }
        }

        private void AdaptContendersDifficulty()
        {
            // FindAll iterates a copy, and bots already dead and waiting for Destroy are skipped.
            foreach (Snowboarder contender in contenders.FindAll(c => !c.IsDead))
            {
                // Positive lag means the bot has a lower z than the player. Example: player at z
                // 200 and bot at z 140 give lag 60, above 50, so Cheat runs; a bot at z 215 gives
                // -15, below -10, so it is slowed.
                float lag = GetLag(contender);
                bool isContenderBehindPlayer = lag > 0;
                // Bots level with or ahead of the player cannot die on obstacles; only those
                // behind can.
                contender.IsInvincible = !isContenderBehindPlayer;
                if (lag > maximumContenderLagDistance)
                {
                    Cheat(contender);
                }

                if (lag < -Mathf.Abs(maximumContenderLeadDistance))
                {
                    SlowDown(contender);
                }
            }
        }

        private void SlowDown(Snowboarder contender)
        {
            // A new value is drawn every frame for as long as the bot stays ahead.
            float slowDownForce = Random.Range(slowDownMalus.x, slowDownMalus.y);
            // Example: a player maximum of 30 and a draw of 20 give a cap of 24.
            float cappedSpeed = player.ForwardMaximumSpeed * (1 - (slowDownForce / 100));
            // The minimum is lowered when needed so that it stays at or below the new maximum in
            // GoForward's clamp.
            contender.ForwardMinimumSpeed = Mathf.Min(contender.ForwardMinimumSpeed, cappedSpeed);
            contender.ForwardMaximumSpeed = cappedSpeed;
        }

        private float GetLag(Component contender)
        {
            return player.transform.position.z - contender.transform.position.z;
        }

        private void Cheat(Snowboarder contender)
        {
            if (RaceProgressIndicator.CurrentProgress >= (dontCheatAfterRaceCompletion / 100))
            {
                return;
            }

            Vector3 cheatedPosition = player.transform.position;
            cheatedPosition.z -= hiddenSpawnDistance;
            cheatedPosition.y = ComputeMinimumAltitude(cheatedPosition);

            float cheatedSpeed = Random.Range(bonusSpeedAfterCheating.x, bonusSpeedAfterCheating.y);
            // Example: a player maximum of 30 and a draw of 20 give 36, so the bot closes in from
            // behind.
            float contenderClonedSpeed = player.ForwardMaximumSpeed * (1 + (cheatedSpeed / 100));
            contender.ForwardMinimumSpeed = Mathf.Min(contender.ForwardMinimumSpeed, contenderClonedSpeed);
            contender.ForwardMaximumSpeed = contenderClonedSpeed;

            contender.Body.MovePosition(cheatedPosition);
        }

        private float ComputeMinimumAltitude(Vector3 position)
        {
            // Casts straight down from 100 units above with no length limit; the first collider
            // hit sets the height, and the given y is kept when nothing is hit.
            Vector3 origin = position + Vector3.up * 100;
            if (Physics.Raycast(origin, position - origin, out RaycastHit hit))
            {
                return hit.point.y;
            }

            return position.y;
        }

        private void OnSnowboarderDestroyed(Snowboarder deadSnowboarder)
        {
            if (!enabled)
            {
                return;
            }

            contenders.Remove(deadSnowboarder);

            // Only bots have templates, so the player's death ends here.
            if (!clones.TryGetValue(deadSnowboarder.name, out Snowboarder clone))
            {
                return;
            }

            Snowboarder newSnowboarder = Instantiate(clone);
            // Instantiate adds a suffix to the copy's name; restoring it keeps the key matching
            // for this bot's next death.
            newSnowboarder.name = deadSnowboarder.name;
            newSnowboarder.gameObject.SetActive(true);
            contenders.Add(newSnowboarder);
            // The copy starts like any other bot, then Cheat places it behind the player with
            // bonus speed, unless the race is past the cutoff.
            newSnowboarder.Race();
            Cheat(newSnowboarder);
        }
    }
}
