using UnityEngine.Networking;
using UnityEngine;
using GoogleMobileAds.Api;
using UnityEngine.SceneManagement;

public class AdController : MonoBehaviour
{
    /// <summary>
    /// Static and shared, so each RequestBanner call destroys the banner this points to and replaces it.
    /// </summary>
    public static BannerView bannerView;
    private bool firstload = true;
    // Use this for initialization
    void Start()
    {
        AdMediator.initAdNetworks();
        RequestBanner();
    }
    void OnApplicationPause(bool paused)
    {
        // Paused is false when the app resumes, so an interstitial is requested on every return.
        if (!paused)
        {
            AdMediator.showInterstitial();

        }
    }

    // Update is called once per frame
    void LateUpdate()
    {
        // On Android the back key arrives as Escape.
        if (Input.GetKeyUp(KeyCode.Escape))
        {
            Application.Quit();
        }
    }


    public void showAd()
    {
        AdMediator.showInterstitial();
    }

    public void showVideoAd()
    {
        AdMediator.showVideo();
    }
    public void showRewardVideoAd()
    {
        AdMediator.showRewardVideo();
    }



    void testmethod(string message)
    {
        Debug.Log("testmethod: " + message);
    }

    public void RequestBanner()
    {
        string adUnitId = "YOUR_BANNER_AD_UNIT_ID";
        if (bannerView != null)
            bannerView.Destroy();
        bannerView = new BannerView(adUnitId, AdSize.Banner, AdPosition.Top);
        // Load the banner with the request.
        bannerView.LoadAd(new AdRequest.Builder().Build());
        // Called when an ad request has successfully loaded.
        bannerView.OnAdLoaded += HandleOnAdLoaded;
        // Called when an ad request failed to load.
        bannerView.OnAdFailedToLoad += HandleOnAdFailedToLoad;

    }

    public static void LoadBanner()
    {
        // Uses the static banner, so it must run after RequestBanner has set it or it throws.
        bannerView.LoadAd(new AdRequest.Builder().Build());
    }

    public void HandleOnAdLoaded(object sender, System.EventArgs args)
    {
        MonoBehaviour.print("HandleAdLoaded event received");
        if (firstload)
        {

            // Only the first successful load hides the banner; later loads leave its visibility as
            // it is.
            bannerView.Hide();
            firstload = false;
        }

    }
    public void HandleOnAdFailedToLoad(object sender, AdFailedToLoadEventArgs args)
    {
        MonoBehaviour.print("HandleFailedToReceiveAd event received with message: "
                            + args.Message);

    }
}
