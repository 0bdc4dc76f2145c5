// Stand-in for the Unity Ads helper: there is no ad service here, so no ad is ever ready or shown.
using UnityEngine;

public class UnityAdsHelper
{
    public delegate void AdsAction(string placementId);

    public static void Init()
    {
    }

    public static bool IsReady(string placementId)
    {
        return false;
    }

    /// <summary>No ad can be shown: answers onFailed.</summary>
    public static void ShowAd(string userId, string placementId, AdsAction onFinished, AdsAction onSkipped, AdsAction onFailed)
    {
        Debug.Log("[UnityAds] no ad for " + placementId);
        if (onFailed != null)
        {
            onFailed(placementId);
        }
    }
}
