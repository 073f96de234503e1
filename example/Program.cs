using System;
using System.IO;
using UnityEngine;

namespace Example
{
    /// <summary>
    /// Plays Unity's part for the game's scripts: `dotnet run --project example -- [SCENE]` loads the scene
    /// (default Game), then runs the commands typed on standard input, one a line (see Runner).
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            var dataPath = Environment.GetEnvironmentVariable("GAME_DATA_PATH");
            if (string.IsNullOrEmpty(dataPath))
            {
                dataPath = Path.Combine(Directory.GetCurrentDirectory(), ".gamedata");
            }
            var scene = args.Length > 0 ? args[0] : "Game";
            if (Scenes.Find(scene) == null)
            {
                Console.WriteLine("no scene " + scene + " (scenes: " + string.Join(", ", Scenes.Names) + "); loading Game");
            }
            using (Runner.Start(dataPath, scene))
            {
                Console.WriteLine("Log: " + Path.Combine(Application.persistentDataPath, "log.txt"));
                Console.WriteLine("Saved data: " + Application.persistentDataPath);
                string line;
                while ((line = Console.ReadLine()) != null && Runner.Execute(line, Console.Out))
                {
                }
            }
            return 0;
        }
    }
}
