using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Threading;
using AlreNor.Services.GamingCloud;
using GameServerStandIn;
using UnityEngine;
using UnityHost;

namespace Example
{
    /// <summary>The example's commands, for the console and for the tests.</summary>
    public static class Runner
    {
        public const string Help = "commands: frames N | seconds S | touch X | move X | release | key escape | click NAME | consent yes|no | screen | scene NAME | quit";

        /// <summary>Wipes the engine, starts the server stand-in, registers the scenes and loads one. Dispose the result to stop the server.</summary>
        public static GameServer Start(string dataPath, string scene)
        {
            // The data folder is created before Host.Reset receives it, so a new path works on the
            // first run.
            Directory.CreateDirectory(dataPath);
            Host.Reset(dataPath);
            // The port comes from ServerSettings.BaseUrl; the state file's path reads
            // Application.persistentDataPath only after Host.Reset has run.
            var server = new GameServer(new Uri(ServerSettings.BaseUrl).Port, Path.Combine(Application.persistentDataPath, "server.json"));
            Scenes.RegisterAll();
            // An unknown name falls back to Game, matching the message Program prints.
            Host.LoadScene(Scenes.Find(scene) ?? "Game");
            return server;
        }

        /// <summary>
        /// Frames keep pace with the clock (60 a second), as on a device: the server's answers arrive on worker threads
        /// in real time while the scripts wait for them frame by frame. False runs them as fast as possible.
        /// </summary>
        public static bool Paced = true;

        public static void Frames(int n)
        {
            var clock = Stopwatch.StartNew();
            for (var i = 1; i <= n; i++)
            {
                Host.Frames(1);
                // Frame i is due i/60 s after the start, so sleeping to that fixed deadline keeps
                // drift from adding up, and when behind, wait is negative and the next frame runs
                // at once. Example: frame 3 is due at 50 ms; at 45 ms elapsed it sleeps 5 ms. An n
                // of zero or less runs no frame.
                var wait = i * 1000.0 / 60 - clock.Elapsed.TotalMilliseconds;
                if (Paced && wait > 0)
                {
                    Thread.Sleep(TimeSpan.FromMilliseconds(wait));
                }
            }
        }

        /// <summary>Runs one command line; false on quit.</summary>
        public static bool Execute(string line, TextWriter output)
        {
            // The line splits at most once, so all text after the command word is one argument;
            // the Trim below drops extra spaces between them.
            var parts = line.Trim().Split(new[] { ' ' }, 2, StringSplitOptions.RemoveEmptyEntries);
            var arg = parts.Length > 1 ? parts[1].Trim() : "";
            // The invariant culture reads "0.5" the same in every locale; commands guarded by
            // number fall through to the help text when parsing fails.
            var number = float.TryParse(arg, NumberStyles.Float, CultureInfo.InvariantCulture, out var n);
            switch (parts.Length > 0 ? parts[0].ToLowerInvariant() : "")
            {
                case "frames" when number:
                    // The cast truncates: "frames 2.9" runs 2 frames.
                    Frames((int)n);
                    break;
                case "seconds" when number:
                    // The small tolerance keeps a product a hair above a whole number from adding
                    // a frame: 1.5 gives 90 frames, 0.51 gives 30.6, rounded up to 31.
                    Frames((int)Math.Ceiling(n * 60 - 1e-4));
                    break;
                case "touch" when number:
                    // The argument is the x position; y is the middle of the screen.
                    Host.Touch(n, Screen.height / 2f);
                    break;
                case "move" when number:
                    Host.Move(n, Screen.height / 2f);
                    break;
                case "release":
                    Host.Release();
                    break;
                case "key" when arg.ToLowerInvariant() == "escape":
                    Host.Key(KeyCode.Escape);
                    break;
                // The button name keeps its case, unlike the command word.
                case "click" when arg != "":
                    if (!Host.Click(arg))
                    {
                        output.WriteLine("no clickable button " + arg);
                    }
                    break;
                // Only lowercase yes or no match; "Yes" falls to the help text.
                case "consent" when arg == "yes" || arg == "no":
                    if (!MoPubManager.AnswerConsentDialog(arg == "yes"))
                    {
                        output.WriteLine("no consent dialog on screen");
                    }
                    break;
                case "screen":
                    output.Write(Host.ReadScreen());
                    break;
                case "scene" when Scenes.Find(arg) != null:
                    Host.LoadScene(Scenes.Find(arg));
                    break;
                // Reached when the guarded case above fails, an empty name included, so an unknown
                // scene lists the choices rather than the help.
                case "scene":
                    output.WriteLine("no scene " + arg + " (scenes: " + string.Join(", ", Scenes.Names) + ")");
                    break;
                case "":
                    break;
                case "quit":
                    // False ends Program's read loop, which then disposes the server.
                    return false;
                default:
                    output.WriteLine(Help);
                    break;
            }
            return true;
        }
    }
}
