using System;
using System.Linq;
using AlreNor.Services.MetaGame.HubApps;
using AlreNor.Services.MetaGame.Shop;
using UnityEngine;
using UnityEngine.UI;

namespace AlreNor.Services.MetaGame.CrossPromotion
{
    /// <summary>
    /// Shows the featured app's image, loaded from the server when this starts. IsLoading stays true
    /// until the image has come or failed to.
    /// </summary>
    public class CrossPromotionBehaviour : MonoBehaviour
    {
        public Image Image;

        public bool IsLoading { get; private set; } = true;

        private void Start()
        {
            GlobalAppManager.GetOtherApps().Then(apps =>
            {
                var featured = apps.FirstOrDefault(app => app.FeatureImage != null);
                if (featured == null)
                {
                    throw new Exception("no app to feature among the other apps");
                }
                return Media.GetSprite(featured.FeatureImage);
            }).Then(sprite =>
            {
                IsLoading = false;
                if (this)
                {
                    Image.sprite = sprite;
                }
            }).Catch(error =>
            {
                IsLoading = false;
                Debug.LogError(error);
            });
        }
    }
}
