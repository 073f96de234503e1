using UnityEngine;

namespace AlreNor.Services.ExternalServices.Ads
{
    /// <summary>
    /// Starts AdsCenter in a scene without AdsTest. Start runs after every Awake of the scene, so
    /// MoPubProvider.Instance, which AdsCenter's constructor reads, is set by then. The check skips
    /// the repeated Init of a reloaded scene, since AdsCenter lives for the whole run.
    /// </summary>
    public class AdsStarter : MonoBehaviour
    {
        private void Start()
        {
            if (!AdsCenter.IsInitialized)
            {
                AdsCenter.Init();
            }
        }
    }
}
