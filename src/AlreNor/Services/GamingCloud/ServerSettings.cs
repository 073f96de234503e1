using System;

namespace AlreNor.Services.GamingCloud
{
    /// <summary>
    /// Where the game's server is: GAME_SERVER_URL, else port 8765 of this machine.
    /// </summary>
    public static class ServerSettings
    {
        public static string BaseUrl { get; set; } = string.IsNullOrEmpty(Environment.GetEnvironmentVariable("GAME_SERVER_URL"))
            ? "http://127.0.0.1:8765/"
            : Environment.GetEnvironmentVariable("GAME_SERVER_URL");

        internal static string Url(string relativeUrl)
        {
            return BaseUrl.TrimEnd('/') + "/" + relativeUrl.TrimStart('/');
        }
    }
}
