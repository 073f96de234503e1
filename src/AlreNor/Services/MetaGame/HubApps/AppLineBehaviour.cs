using AlreNor.Services.MetaGame.Shop;
using UnityEngine;
using UnityEngine.UI;

namespace AlreNor.Services.MetaGame.HubApps
{
    /// <summary>
    /// One app of the hub's list: its name, and its icon once loaded.
    /// </summary>
    public class AppLineBehaviour : MonoBehaviour
    {
        public Text Name;
        public Image Icon;

        public void Init(AppModel model)
        {
            gameObject.name = model.Name;
            Name.text = model.Name;
            Media.GetSprite(model.Icon).Then(sprite =>
            {
                if (this)
                {
                    Icon.sprite = sprite;
                }
            }).Catch(Debug.LogError);
        }
    }
}
