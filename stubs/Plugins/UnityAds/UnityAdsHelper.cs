// Stand-in for the Unity Ads helper: there is no ad service here, so no ad is ever ready or shown (a test may play the service's part).
using UnityEngine;

public class UnityAdsHelper
{
    public delegate void AdsAction(string placementId);

    /// <summary>Set only by a test playing the ad service: an ad is ready and watched to the end.</summary>
    public static bool WatchedByTest;

    public static void Init()
    {
    }

    public static bool IsReady(string placementId)
    {
        return WatchedByTest;
    }

    /// <summary>No ad can be shown: answers onFailed (onFinished when a test plays the service).</summary>
    public static void ShowAd(string userId, string placementId, AdsAction onFinished, AdsAction onSkipped, AdsAction onFailed)
    {
        Debug.Log("[UnityAds] " + (WatchedByTest ? "ad watched: " : "no ad for ") + placementId);
        AdsAction answer = WatchedByTest ? onFinished : onFailed;
        if (answer != null)
        {
            answer(placementId);
        }
    }
}
