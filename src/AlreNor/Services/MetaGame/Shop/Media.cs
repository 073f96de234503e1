using System;
using AlreNor.Services.GamingCloud;
using RSG;
using UnityEngine;

namespace AlreNor.Services.MetaGame.Shop
{
    /// <summary>
    /// Images, from the game's server: a url is fetched by its path under the server's /media/, so an
    /// absolute url (another host's) never leaves for that host.
    /// </summary>
    public static class Media
    {
        private const string MediaPath = "/media/";

        public static IPromise<Sprite> GetSprite(string url)
        {
            Uri uri;
            var path = Uri.TryCreate(url, UriKind.Absolute, out uri) && uri.Scheme.StartsWith("http") ? uri.AbsolutePath : url;
            if (!path.StartsWith(MediaPath))
            {
                path = MediaPath + path.TrimStart('/');
            }
            return DataLoader.Send("GET", path).Then(response =>
            {
                var texture = new Texture2D(2, 2);
                if (!texture.LoadImage(response.Bytes))
                {
                    throw new Exception("GET " + path + ": the answer is not an image");
                }
                return Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));
            });
        }
    }
}
