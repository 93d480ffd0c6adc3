// Stand-in for the ConsoliAds ad service: nothing is fetched or shown; each request is logged,
// and a rewarded video that is shown counts as watched on the next frame.
using System;
using UnityEngine;

public class ConsoliAds : MonoBehaviour
{
    static ConsoliAds instance;

    public static ConsoliAds Instance => instance ? instance : instance = new GameObject("ConsoliAds").AddComponent<ConsoliAds>();

    public static event Action onRewardedVideoAdCompletedEvent;

    public void LoadInterstitial(int sceneIndex) => Debug.Log("Ads: load interstitial " + sceneIndex);
    public void LoadRewarded(int sceneIndex) => Debug.Log("Ads: load rewarded " + sceneIndex);
    public void LoadNativeAd(int sceneIndex) => Debug.Log("Ads: load native " + sceneIndex);
    public void Show(int sceneIndex) => Debug.Log("Ads: show " + sceneIndex);
    public void ShowNativeAd() => Debug.Log("Ads: show native");
    public void HideNativeAd() => Debug.Log("Ads: hide native");

    public void ShowRewardedVideo(int sceneIndex)
    {
        Debug.Log("Ads: show rewarded video " + sceneIndex);
        Invoke("Watched", 0);
    }

    void Watched()
    {
        Debug.Log("Ads: rewarded video watched");
        onRewardedVideoAdCompletedEvent?.Invoke();
    }
}
