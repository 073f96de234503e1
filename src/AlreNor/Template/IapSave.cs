/*
 * Plain data class holding a NoAds flag, with SAVE_KEY naming its save entry.
 */
using UnityEngine;
using UnityEngine.Events;
using AlreNor.Services.CustomUserData;

namespace AlreNor.Template{
	public class IapSave{
		//Save
		public const string SAVE_KEY = "KEY_IAP_SAVE";
		public bool NoAds;
	}
}
