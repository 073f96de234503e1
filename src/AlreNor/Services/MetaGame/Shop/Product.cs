using RSG;
using UnityEngine;

namespace AlreNor.Services.MetaGame.Shop
{
    /// <summary>
    /// Something the player can be given: a name and an icon served by the game's server.
    /// </summary>
    public class Product
    {
        private readonly string _name;
        private readonly string _iconUrl;

        public Product(string name, string iconUrl)
        {
            _name = name;
            _iconUrl = iconUrl;
        }

        public IPromise<string> GetName()
        {
            return Promise<string>.Resolved(_name);
        }

        public IPromise<Sprite> GetIcon()
        {
            return Media.GetSprite(_iconUrl);
        }
    }
}
