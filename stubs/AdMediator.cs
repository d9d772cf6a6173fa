// Stand-in for the ad mediation service (AdMediator): no ad network is reached. Once its networks are
// started its ads count as ready, and showing one prints it.
using UnityEngine;

public static class AdMediator
{
    static bool ready;

    public static void initAdNetworks()
    {
        ready = true;
        Debug.Log("AdMediator: ad networks started");
    }

    public static void showInterstitial() => Show("interstitial");
    public static void showVideo() => Show("video");
    public static void showRewardVideo() => Show("reward video");

    static void Show(string ad) => Debug.Log(ready ? $"AdMediator: {ad} shown" : $"AdMediator: no {ad} ready yet");
}
