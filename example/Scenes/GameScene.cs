using System.Collections.Generic;
using AlreNor.Services.ExternalServices.Ads;
using FX;
using Gameplay;
using Gameplay.Player;
using LevelDesign;
using UnityEngine;
using static Example.Build;

namespace Example
{
    /// <summary>
    /// The Game scene (the race): the player and three bots, HiveMind, LevelBuilder and its resources, the camera,
    /// the effects, the ads start and the UI (GameSceneUi.cs). Riders go along +z; the track's ground tops are at
    /// y 0 and below, the riders' collider centres 0.9 above them.
    /// </summary>
    public static partial class GameScene
    {
        /// <summary>Half the track's width: HiveMind ends the race when the player goes past it.</summary>
        private const float HalfWidth = 15f;

        private static int RiderLayer => LayerMask.NameToLayer("Rider");

        private static int ObstacleLayer => LayerMask.NameToLayer("Obstacle");

        /// <summary>Triggers (coins, boosters, the finish) are kept out of raycasts, as Unity's "Ignore Raycast" layer does.</summary>
        private const int TriggerLayer = 2;

        public static void Build()
        {
            if (Resources.Load("CoinPrefab") == null)
            {
                RegisterResources();
            }

            AdsTestScene.AddMoPubProvider();
            Add<AdsStarter>(Obj("AdsStarter"));

            var impactFx = PrefabObj("ImpactFx").AddComponent<ParticleSystem>();
            var player = Rider("Player", false, 0f, 20f, Color.white, impactFx);
            Rider("Bot1", true, -5f, 25f, Color.red, impactFx);
            Rider("Bot2", true, 5f, 23f, Color.blue, impactFx);
            Rider("Bot3", true, 2.5f, 18f, Color.green, impactFx);

            Add<HiveMind>(Obj("HiveMind"), ("maximumContenderLagDistance", 30f), ("maximumContenderLeadDistance", 15f),
                ("hiddenSpawnDistance", 10f), ("levelHalfWidth", HalfWidth), ("bonusSpeedAfterCheating", new Vector2(10f, 30f)),
                ("slowDownMalus", new Vector2(10f, 30f)), ("dontCheatAfterRaceCompletion", 80f));
            Add<LevelBuilder>(Obj("LevelBuilder"));

            var camera = Obj("Main Camera");
            camera.transform.position = player.transform.position + new Vector3(0f, 3.5f, -7f);
            camera.AddComponent<Camera>().fieldOfView = 75f;
            camera.AddComponent<DirectionalBlur>();
            Add<GameCamera>(camera, ("positionSmoothing", 0.15f), ("RotationSmoothing", 0.1f), ("cameraTilt", 0.05f),
                ("minFov", 75f), ("maxFov", 100f), ("fovSmooth", 0.5f));
            Add<CameraOrientationOffseter>(camera, ("maxOffset", 2f), ("xFakeGyroValue", 0.3f), ("yFakeGyroValue", 0.1f));

            var sun = Obj("Sun");
            sun.transform.position = new Vector3(0f, 60f, 150f);
            Add<Sun>(sun, ("zOffset", 150f));
            Add<Weather>(Obj("Weather"), ("startDuration", 5f), ("startConfig", Fog("Start", 0f, 40f)),
                ("weathers", new List<WeatherConfig> { Fog("Clear", 60f, 400f), Fog("Mist", 10f, 120f), Fog("Snow", 20f, 200f) }),
                ("interpolationCurve", AnimationCurve.Linear(0f, 0f, 1f, 1f)));
            Add<TimeStopper>(Obj("TimeStopper"), ("freezeDuration", 1f),
                ("curve", new AnimationCurve(new Keyframe(0f, 0.05f), new Keyframe(1f, 1f))));
            Add<GameOverTrigger>(Obj("GameOverTrigger"), ("slowMo", 0.3f), ("fieldOfView", 60), ("positionOffset", new Vector3(2f, 1.5f, 3f)),
                ("photoWaitTime", 1f), ("slowmoWaitTime", 0.5f), ("gameOverPosition", new Vector3(4f, 1f, 4f)));
            var endParticles = Obj("EndGameParticles").AddComponent<ParticleSystem>();
            Set(endParticles, ("m_PlayOnAwake", false), ("m_EmissionEnabled", false));
            endParticles.gameObject.AddComponent<EndGameParticles>();
            var crown = Obj("Crown");
            crown.AddComponent<MeshRenderer>();
            Add<Crown>(crown, ("smoothTime", 0.2f), ("isFollowingHeadRotation", true), ("snapDistance", 0.3f));

            BuildUi();
        }

        private static WeatherConfig Fog(string name, float start, float end)
        {
            var config = ScriptableObject.CreateInstance<WeatherConfig>();
            config.name = name;
            config.fogStart = start;
            config.fogEnd = end;
            return config;
        }

        /// <summary>A particle effect object (no art: the stand-in keeps its play state).</summary>
        private static ParticleSystem Fx(string name, Transform parent, bool active = true) =>
            Obj(name, parent, active).AddComponent<ParticleSystem>();

        private static GameObject At(GameObject go, float x, float y, float z)
        {
            go.transform.localPosition = new Vector3(x, y, z);
            return go;
        }
    }
}
