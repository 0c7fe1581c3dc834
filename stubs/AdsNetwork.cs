// Plain stand-in of the ad networks, which are not rebuilt: shows no ad, only says which network was asked.
using UnityEngine;

public static class AdsNetwork
{
    public static void ShowNonIncentiveAd(string network) { Debug.Log("Non-incentive ad asked of " + network); }
}
