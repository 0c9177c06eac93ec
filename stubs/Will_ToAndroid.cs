// A plain stand-in for the game's bridge to its Android side. Ads, the exit dialog and the "more
// games" page live in the Android host, which is not here, so each call only logs what it would
// show. It grants no reward: the Android side calls MainMenu.Reward back when a video is watched.
using UnityEngine;

public static class Will_ToAndroid
{
    public static void ShowAd()
    {
        Debug.Log("Will_ToAndroid.ShowAd: banner ad");
    }

    public static void ShowInter()
    {
        Debug.Log("Will_ToAndroid.ShowInter: interstitial ad");
    }

    public static void ShowVideoAD()
    {
        Debug.Log("Will_ToAndroid.ShowVideoAD: rewarded video");
    }

    public static void ExitGame()
    {
        Debug.Log("Will_ToAndroid.ExitGame: exit dialog");
    }

    public static void MoreGame()
    {
        Debug.Log("Will_ToAndroid.MoreGame: more games page");
    }
}
