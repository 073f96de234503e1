/*
 * Drives the ad service from a test scene. Start hands the custom consent popup and loading screen
 * to AdsCenter, calls Init, then shows the loading screen through a Sequence. Update recolours two
 * ready indicators. The public methods trigger rewarded, interstitial, banner and consent displays
 * and log the promise results.
 */
using AlreNor.Services.DevTools;
using AlreNor.Services.ExternalServices.Ads;
using RSG;
using UnityEngine;
using UnityEngine.UI;

public class AdsTest : MonoBehaviour
{
    public Image RewardedReady;
    public Image InterstitialReady;

    public GDPRPopup customPopUp;
    public Transform canvasPopUp;

    public GameObject CustomLoadingScreen;
    public Transform CustomLoadingScreenParent;
	
	private bool isBannerHidden;

    void Start()
    {
        AdsCenter.SetCustomGDPR(customPopUp, canvasPopUp);
        AdsCenter.SetLoadingScreen(CustomLoadingScreen, CustomLoadingScreenParent);
        AdsCenter.Init();
        Sequence.Create()
          .AddAction(() => { AdsCenter.Instance.ShowLoadingScreen(); })
          .Run();
    }

    void Update()
    {
        if (!AdsCenter.IsInitialized) return;
        if (AdsCenter.Instance == null) return;
        // Polls once every 30 frames, for example frames 30, 60 and 90. The two checks above keep
        // it from reading Instance before initialisation.
        if (Time.frameCount % 30 != 0) return;
        InterstitialReady.color = AdsCenter.Instance.IsInterstitialReady ? Color.green : Color.red;
        RewardedReady.color = AdsCenter.Instance.IsRewardedReady ? Color.green : Color.red;
    }

    public void DisplayRewarded()
    {
        AdsCenter.Instance.DisplayRewarded()
          .Then(res =>
          {
              // A null result is logged as "null" instead of being serialised.
              Debug.Log("Rewarded Done : " + (res == null ? "null" : res.ToJSON()));
          })
          .Catch(err => { Debug.LogError(err); });
    }

    public void DisplayIntertitial()
    {
        AdsCenter.Instance.DisplayInterstitial()
          .Then(res => { Debug.Log("Inter Done : " + res); });
    }

    /// <summary>
    /// Toggles the banner. isBannerHidden starts false, so the first call hides the banner and the
    /// second shows it.
    /// </summary>
    public void DisplayBanner()
    {

		if(isBannerHidden)
		{
			AdsCenter.Instance.DisplayBanner();
		}
		else
		{
			AdsCenter.Instance.HideBanner();
		}
		isBannerHidden = !isBannerHidden;
    }
	
    public void DisplayGDPRPopUp()
    {
        // The public entry forces the popup. The private overload defaults force to false, but its
        // only caller here passes true.
        DisplayGDPRPopUp(true);
    }
	

    private void DisplayGDPRPopUp(bool force = false)
    {
        AdsCenter.Instance.ShowGDPRPopUp(force).Then(result =>
          {
              Debug.Log("DONE : " + result);
          })
          .Catch(error => { Debug.LogError("Error : " + error); });
    }
}
