using System;
using System.Collections.Generic;
using System.Linq;
using Entities.LevelDesign;
using Gameplay;
using LevelDesign;
using UnityEngine;
using UnityHost;
using static Example.Build;

namespace Example
{
    public static partial class GameScene
    {
        /// <summary>Thickness of a pattern's ground slab: a pattern starts at its top and ends at its bottom, so each
        /// pattern's ground is that much lower than the one before (a small step down the slope).</summary>
        private const float Slab = 0.05f;

        private const float CliffDrop = 5f;

        /// <summary>
        /// LevelBuilder's resources: "CoinPrefab", the patterns under "Patterns" (two a difficulty and a finish), the
        /// start levels (in order) under "Levels/StartLevels" and the random ones under "Levels/RandomLevels".
        /// </summary>
        public static void RegisterResources()
        {
            var coin = PrefabObj("Coin");
            coin.layer = TriggerLayer;
            coin.AddComponent<BoxCollider>().isTrigger = true;
            Fx("Sparkles", coin.transform);
            Anim(coin, ("Idle", 1f), ("OnCollected", 0.3f));
            coin.AddComponent<Coin>();
            coin.AddComponent<CollectibleCoin>();
            Host.RegisterResource("CoinPrefab", coin);

            // Riding straight down x = 0 meets boosters and coins and none of the rocks (the bots start at x = -5, 2.5 and 5).
            var easy1 = PatternPrefab("Easy1", Difficulty.Easy, 120f, 0f, (p, y) =>
            {
                Booster(p, y, 0f, 30f);
                Coins(p, "middle", y, Line(0f, 45f), ZigZag(0f, 45f));
                Coins(p, "side", y, Line(-5f, 20f), Line(5f, 20f));
                Rock(p, y, -5f, 70f);
                Rock(p, y, 5f, 90f);
                Booster(p, y, -5f, 100f);
            });
            var cliff1 = PatternPrefab("Medium1", Difficulty.Medium, 120f, 50f, (p, y) =>
            {
                Booster(p, y, 0f, 20f);
                Rock(p, y, 5f, 30f);
                Coins(p, "landing", y, Line(0f, 80f), Line(0f, 86f, 4, 5f));
                Rock(p, y, -5f, 95f);
            });
            PatternPrefab("Easy2", Difficulty.Easy, 120f, 0f, (p, y) =>
            {
                Coins(p, "middle", y, Line(0f, 20f), ZigZag(0f, 20f));
                Rock(p, y, -6f, 40f);
                Booster(p, y, 0f, 50f);
                Rock(p, y, 6f, 70f);
                Booster(p, y, 5f, 95f);
            });
            PatternPrefab("Medium2", Difficulty.Medium, 120f, 0f, (p, y) =>
            {
                Coins(p, "gap", y, Line(0f, 50f, 4, 3f), ZigZag(0f, 50f));
                Rock(p, y, -3f, 65f);
                Rock(p, y, 3f, 65f);
                Booster(p, y, 0f, 90f);
            });
            PatternPrefab("Hard1", Difficulty.Hard, 150f, 0f, (p, y) =>
            {
                foreach (var (x, z) in new[] { (-4f, 40f), (4f, 40f), (-8f, 80f), (8f, 80f), (-2.5f, 120f), (2.5f, 120f) })
                {
                    Rock(p, y, x, z);
                }
                Coins(p, "slalom", y, Line(0f, 55f), ZigZag(0f, 55f));
                Booster(p, y, 0f, 100f);
            });
            PatternPrefab("Hard2", Difficulty.Hard, 150f, 60f, (p, y) =>
            {
                Booster(p, y, 0f, 30f);
                Rock(p, y, -4f, 35f);
                Rock(p, y, 4f, 35f);
                Coins(p, "landing", y, Line(0f, 100f), ZigZag(0f, 100f));
                Rock(p, y, -3f, 125f);
                Rock(p, y, 3f, 125f);
            });
            // The finish line is near the pattern's end (past 90% of the race); the run-out ground after it is a
            // BoxCollider, so the MeshCollider alone still gives the pattern's end point.
            PatternPrefab("Finish1", Difficulty.Finish, 60f, 0f, (p, y) =>
            {
                Coins(p, "prize", y, Line(0f, 10f), ZigZag(0f, 10f));
                Trigger(At(Obj("FinishLine", p), 0f, 0.5f, 45f), "Finish", new Vector3(2f * HalfWidth, 1f, 1f));
                var runOut = Obj("RunOut", p).AddComponent<BoxCollider>();
                runOut.center = new Vector3(0f, -Slab / 2f, 160f);
                runOut.size = new Vector3(2f * HalfWidth, Slab, 200f);
            });
            Host.RegisterResource("Levels/StartLevels/Level01", LevelAsset("Level01", new List<Difficulty>(), easy1, cliff1));
            Host.RegisterResource("Levels/StartLevels/Level02", LevelAsset("Level02", Difficulty.Easy, Difficulty.Medium, Difficulty.Hard));
            Host.RegisterResource("Levels/RandomLevels/Random01",
                LevelAsset("Random01", Difficulty.Medium, Difficulty.Hard, Difficulty.Hard, Difficulty.Finish));
            Host.RegisterResource("Levels/RandomLevels/Random02", LevelAsset("Random02", Difficulty.Easy, Difficulty.Hard, Difficulty.Medium, Difficulty.Hard));
        }

        /// <summary>A level by difficulty (LevelBuilder picks a pattern of each).</summary>
        private static Level LevelAsset(string name, params Difficulty[] composition) => LevelAsset(name, composition.ToList());

        /// <summary>A level of fixed patterns when some are given.</summary>
        private static Level LevelAsset(string name, List<Difficulty> composition, params Pattern[] fixedComposition)
        {
            var level = ScriptableObject.CreateInstance<Level>();
            level.name = name;
            level.HasFixedComposition = fixedComposition.Length > 0;
            level.DifficultyComposition = composition;
            level.FixedComposition = fixedComposition.ToList();
            return level;
        }

        /// <summary>
        /// A pattern prefab, registered under "Patterns": its ground is a MeshCollider slab (top at y 0) whose bounds give
        /// the start and end points; with a cliff at cliffZ the ground drops by CliffDrop there (a jump) and manual start
        /// and end points are set instead. content gets the root and the ground top at a z.
        /// </summary>
        private static Pattern PatternPrefab(string name, Difficulty difficulty, float length, float cliffZ,
            Action<Transform, Func<float, float>> content)
        {
            var root = PrefabObj(name);
            var pattern = root.AddComponent<Pattern>();
            pattern.Difficulty = difficulty;
            if (cliffZ > 0f)
            {
                Ground("Ground", root.transform, 0f, 0f, cliffZ);
                Ground("GroundBelowCliff", root.transform, -CliffDrop, cliffZ, length);
                Set(pattern, ("manualStartPoint", Obj("Start", root.transform).transform),
                    ("manualEndPoint", At(Obj("End", root.transform), 0f, -CliffDrop - Slab, length).transform));
            }
            else
            {
                Ground("Ground", root.transform, 0f, 0f, length);
            }
            content(root.transform, z => cliffZ > 0f && z >= cliffZ ? -CliffDrop : 0f);
            Host.RegisterResource("Patterns/" + name, root);
            return pattern;
        }

        private static void Ground(string name, Transform parent, float top, float fromZ, float toZ)
        {
            var ground = Obj(name, parent).AddComponent<MeshCollider>();
            Set(ground, ("center", new Vector3(0f, top - Slab / 2f, (fromZ + toZ) / 2f)), ("size", new Vector3(2f * HalfWidth, Slab, toZ - fromZ)));
        }

        private static void Rock(Transform parent, Func<float, float> groundTop, float x, float z)
        {
            var rock = At(Obj("Rock", parent), x, groundTop(z) + 1.5f, z);
            rock.tag = "Obstacle";
            rock.layer = ObstacleLayer;
            rock.AddComponent<BoxCollider>().size = new Vector3(3f, 3f, 3f);
        }

        private static void Booster(Transform parent, Func<float, float> groundTop, float x, float z)
        {
            var booster = At(Obj("Booster", parent), x, groundTop(z) + 0.5f, z);
            Trigger(booster, "Booster", new Vector3(4f, 1f, 4f));
            Fx("Glow", booster.transform);
        }

        /// <summary>A trigger no higher than 1 above the ground: the rider's box enters it, not the head above it (the
        /// head is a trigger too, and its messages also reach the rider's Snowboarder).</summary>
        private static void Trigger(GameObject go, string tag, Vector3 size)
        {
            go.tag = tag;
            go.layer = TriggerLayer;
            var box = go.AddComponent<BoxCollider>();
            box.size = size;
            box.isTrigger = true;
        }

        /// <summary>Alternative coin groups sharing a tag (LevelBuilder keeps one); each spawn is 0.7 above the ground.</summary>
        private static void Coins(Transform parent, string groupTag, Func<float, float> groundTop, params Vector2[][] groups)
        {
            foreach (var spawns in groups)
            {
                var group = Obj($"CoinGroup({groupTag})[{spawns.Length}]", parent);
                Set(group.AddComponent<CoinGroup>(), ("groupTag", groupTag));
                foreach (var xz in spawns)
                {
                    At(Obj("CoinSpawn", group.transform), xz.x, groundTop(xz.y) + 0.7f, xz.y).AddComponent<CoinSpawn>();
                }
            }
        }

        private static Vector2[] Line(float x, float z, int count = 5, float step = 4f) =>
            Enumerable.Range(0, count).Select(i => new Vector2(x, z + i * step)).ToArray();

        private static Vector2[] ZigZag(float x, float z) =>
            Enumerable.Range(0, 5).Select(i => new Vector2(x + (i % 2 == 0 ? -0.5f : 0.5f), z + i * 4f)).ToArray();
    }
}
