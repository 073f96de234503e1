/*
 * Builds the level in Awake from assets loaded from Resources. It picks a Level by the saved level
 * index and turns it into a sequence of Pattern prefabs. Each instance is placed so its start
 * meets the previous instance's end, and one random coin group per tag is kept in it. A win
 * reported through the "victory" event advances the saved index, so a later build picks the next
 * level.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Entities.LevelDesign;
using AlreNor.Tools.Extensions;
using UnityEngine;


namespace LevelDesign
{
    public class LevelBuilder : MonoBehaviour
    {
        public static int CurrentLevelIndex
        {
            // Kept in persistent user data under "current_level", starting at 0 when nothing has
            // been saved.
            get => AlreNor.Services.CustomUserData.DataSave.Get("current_level", 0);
            private set => AlreNor.Services.CustomUserData.DataSave.Set("current_level", value);
        }

        [SerializeField] private Level testLevel;
        private List<Level> startLevels;
        private List<Level> randomLevels;
        private List<Pattern> allPatterns;
        private Coin coinPrefab;

        private void Awake()
        {
            LoadResources();
            InstantiateLevel();
            AlreNor.Services.DevTools.EventListener.EventListenerCenter.Default.SubscribeUntilDestroy<bool>("victory",
                gameObject,
                (win) =>
                {
                    if (win)
                    {
                        // Only wins advance the index; a loss leaves it unchanged.
                        CurrentLevelIndex++;
                    }
                });
        }

        private void InstantiateLevel()
        {
            Level currentLevel = GetCurrentLevel();
            Debug.Log($"Loading {currentLevel.name}");
            // The first pattern starts at the world origin, and each later one starts at the
            // previous instance's end point.
            var nextPosition = Vector3.zero;
            foreach (var pattern in GetLevelContent(currentLevel))
            {
                var patternInstance = Instantiate(pattern);
                patternInstance.SetStartPoint(nextPosition);
                SetupCoinGroups(patternInstance);
                nextPosition = patternInstance.GetEndPoint();
            }
        }

        private void SetupCoinGroups(Pattern patternInstance)
        {
            var allGroups = patternInstance.GetComponentsInChildren<CoinGroup>().ToList();
            var instantiatedGroups = new List<CoinGroup>();

            var allUniqueGroupTags =
                new HashSet<string>(allGroups.Select(g => g.GroupTag));

            // Example: groups tagged A, A and B keep one of the two A groups, chosen at random,
            // plus the B group; the other A group is destroyed below.
            foreach (var groupTag in allUniqueGroupTags)
            {
                CoinGroup selectedGroup = allGroups.FindAll(g => g.GroupTag == groupTag).ToList()
                    .RandomElement();
                instantiatedGroups.Add(selectedGroup);
                allGroups.Remove(selectedGroup);
            }

            allGroups.ForEach(g => Destroy(g.gameObject));

            foreach (var coinGroup in instantiatedGroups)
            {
                var coinSpawns = coinGroup.GetComponentsInChildren<CoinSpawn>();

                foreach (var coinSpawn in coinSpawns)
                {
                    // Each coin is parented to its spawn point, so it belongs to the placed
                    // pattern.
                    Instantiate(coinPrefab, coinSpawn.transform);
                }
            }
        }

        private void LoadResources()
        {
            coinPrefab = Resources.Load<Coin>("CoinPrefab");
            startLevels = Resources.LoadAll<Level>("Levels/StartLevels").ToList();
            randomLevels = Resources.LoadAll<Level>("Levels/RandomLevels").ToList();
            allPatterns = Resources.LoadAll<Pattern>("Patterns").ToList();
        }

        private Level GetCurrentLevel()
        {
            int currentLevelIndex = CurrentLevelIndex;
            // Seeded before any choice, even when the test level is returned, so the same index
            // repeats the same draws from Unity's generator.
            UnityEngine.Random.InitState(currentLevelIndex);
            if (Application.isEditor && testLevel != null)
            {
                return testLevel;
            }

            // With three start levels, indices 0 to 2 load them in order, and index 3 onward draws
            // from the random pool.
            return currentLevelIndex >= startLevels.Count
                ? randomLevels.RandomElement()
                : startLevels[currentLevelIndex];
        }

        private IEnumerable<Pattern> GetLevelContent(Level currentLevel)
        {
            // An iterator, so each pattern is chosen only when InstantiateLevel asks for the next
            // one.
            Pattern lastPattern = null;

            if (currentLevel.HasFixedComposition)
            {
                foreach (var pattern in currentLevel.FixedComposition)
                {
                    lastPattern = pattern;
                    yield return pattern;
                }
            }
            else
            {
                foreach (var difficulty in currentLevel.DifficultyComposition)
                {
                    lastPattern = GetPatternByDifficulty(difficulty);
                    yield return lastPattern;
                }
            }

            // A Finish pattern is appended unless the last one already is one, so an empty
            // composition still yields a finish.
            if (lastPattern == null || lastPattern.Difficulty != Difficulty.Finish)
            {
                yield return GetPatternByDifficulty(Difficulty.Finish);
            }
        }

        private Pattern GetPatternByDifficulty(Difficulty difficulty)
        {
            var chosenPatterns = allPatterns.FindAll(p => p.Difficulty == difficulty);
            return chosenPatterns.RandomElement();
        }
    }
}
