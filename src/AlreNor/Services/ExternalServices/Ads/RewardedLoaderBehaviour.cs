/*
 * Invokes RewardedReady each time a rewarded ad finishes loading, for as long as this GameObject
 * exists.
 */
using AlreNor.Services.DevTools.EventListener;
using UnityEngine;
using UnityEngine.Events;

namespace AlreNor.Services.ExternalServices.Ads
{
	public class RewardedLoaderBehaviour : MonoBehaviour {

		public UnityEvent RewardedReady;
        
		void Awake()
		{
			EventListenerCenter.Default.SubscribeUntilDestroy(AdsCenter.Notif_Rewarded_Loaded, gameObject, result => { RewardedReady.Invoke(); });
		}

	}
}
