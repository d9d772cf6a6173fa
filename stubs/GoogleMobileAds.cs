// Stand-in for AdMob (GoogleMobileAds.Api): a banner that loads on the next frame when the machine
// counts as online (the WWW address is set) and fails to load when not. Show, Hide and Destroy print
// its state; a destroyed banner raises no more events.
using System;
using UnityEngine;
using UnityEngine.Networking;

namespace GoogleMobileAds.Api
{
    public enum AdPosition { Top }

    public class AdSize { public static readonly AdSize Banner = new(); }

    public class AdRequest
    {
        public class Builder { public AdRequest Build() => new(); }
    }

    public class AdFailedToLoadEventArgs : EventArgs { public string Message; }

    public class BannerView
    {
        public event EventHandler<EventArgs> OnAdLoaded;
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;

        public BannerView(string adUnitId, AdSize adSize, AdPosition position) { }

        bool destroyed;

        public void LoadAd(AdRequest request) => Engine.later.Add(() =>
        {
            if (destroyed)
                return;
            if (string.IsNullOrEmpty(UnityWebRequest.address))
                OnAdFailedToLoad?.Invoke(this, new AdFailedToLoadEventArgs { Message = "Network error" });
            else
            {
                Debug.Log("Banner loaded");
                OnAdLoaded?.Invoke(this, EventArgs.Empty);
            }
        });

        public void Show() => Debug.Log("Banner shown");
        public void Hide() => Debug.Log("Banner hidden");

        public void Destroy()
        {
            destroyed = true;
            Debug.Log("Banner destroyed");
        }
    }
}
