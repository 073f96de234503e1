using System;
using System.IO;
using System.Reflection;
using AlreNor.Services.ExternalServices.Ads;
using AlreNor.Services.ExternalServices.Analytics;
using AlreNor.Services.GamingCloud;
using Example;
using GameServerStandIn;
using UnityEngine;
using UnityHost;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>
    /// Starts the example as a fresh app run in its own data folder, with its own server stand-in on a free port,
    /// and acts through the example's commands.
    /// </summary>
    public abstract class SceneTest : IDisposable
    {
        protected readonly string DataPath = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
        protected GameServer Server;

        protected void Start(string scene, bool paced = false)
        {
            NewProcess();
            Server?.Dispose();
            ServerSettings.BaseUrl = "http://127.0.0.1:" + GameServer.FreePort() + "/";
            Runner.Paced = paced;
            Server = Runner.Start(DataPath, scene);
        }

        /// <summary>
        /// What a new process would start with: the ads and analytics singletons are not built yet.
        /// </summary>
        protected static void NewProcess()
        {
            typeof(AdsCenter).GetProperty("Instance").SetValue(null, null);
            typeof(AnalyticsCenter).GetField("_instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
            AdsCenter.SetCustomGDPR(null, null);
            AdsCenter.SetLoadingScreen(null, null);
        }

        /// <summary>Runs example commands; returns what they printed.</summary>
        protected static string Do(params string[] commands)
        {
            var output = new StringWriter();
            foreach (var command in commands)
            {
                Runner.Execute(command, output);
            }
            return output.ToString();
        }

        protected static string Screen => Host.ReadScreen();

        protected string Log => File.Exists(LogPath) ? File.ReadAllText(LogPath) : "";

        private string LogPath => Path.Combine(DataPath, "log.txt");

        /// <summary>Runs frames until the condition holds; fails after maxFrames.</summary>
        protected static void Until(Func<bool> condition, int maxFrames = 1200)
        {
            for (var i = 0; i < maxFrames && !condition(); i++)
            {
                Runner.Frames(1);
            }
            Assert.True(condition(), "condition not reached in " + maxFrames + " frames\n" + Host.ReadScreen());
        }

        public virtual void Dispose()
        {
            Server?.Dispose();
            Runner.Paced = true;
            (MoPubManager.NoFill, MoPubManager.LoadSeconds, AdsCenter.TimeOutSecond) = (false, 1f, 10);
        }
    }
}
