// Stand-in for the ad service: it writes which ad it would show, and a rewarded video counts as watched.
using System;
using System.Collections;
using UnityEngine;

public enum Location
{
    Loading,
    MissionEnd
}

public class AdsManager : MonoBehaviour
{
    public static AdsManager Instance;

    void Awake()
    {
        Instance = this;
        DontDestroyOnLoad(gameObject);
    }

    public void ShowAds(Location location) => Console.WriteLine("Ad: interstitial at " + location);

    public void ShowMoreGames() => Console.WriteLine("Ad: more games");

    public bool ShowAdsReward()
    {
        Console.WriteLine("Ad: rewarded video");
        StartCoroutine(GrantReward());
        return true;
    }

    // The video ends on the next frame, and its reward is the heal.
    IEnumerator GrantReward()
    {
        yield return null;
        GameController.instance.RewardedHeal();
    }
}
