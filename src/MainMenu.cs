/*
 * Drives the main menu. On start it raises the static FromMenu flag, sends an analytics
 * progression event and keeps the screen awake. On mobile without the remove-ads purchase, it also
 * loads and shows ads. Its buttons play a click sound and then start a purchase, restore
 * purchases, open a store page, or load the gameplay scene behind a loading dialog whose bar
 * Update fills from the load progress.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using GameAnalyticsSDK;

using UnityEngine.EventSystems;

public class MainMenu : MonoBehaviour
{

	public Transform LoadingDailog;

	public AudioClip startBtnSound;

	public Image loadingSlider;


    public static bool FromMenu;

	[HideInInspector] public AsyncOperation asyncLevelLoad;
	AudioSource myAudio;
	
	void OnEnable()
	{

		

	}


	void Start()
	{
		FromMenu = true;
		myAudio =GetComponent<AudioSource> ();

		if (Application.platform == RuntimePlatform.Android||Application.platform == RuntimePlatform.IPhonePlayer) 
		{
			// A saved RemoveAds value of 0 means the purchase was not made, so ads are requested.
			if (PlayerPrefs.GetInt ("RemoveAds") == 0) 
			{
				ConsoliAds.Instance.LoadInterstitial(1);
				ConsoliAds.Instance.LoadInterstitial(2);
				ConsoliAds.Instance.LoadInterstitial(3);
				ConsoliAds.Instance.LoadRewarded(5);
				ConsoliAds.Instance.LoadNativeAd(4);
				ConsoliAds.Instance.Show(0);
				ConsoliAds.Instance.LoadInterstitial(0);
				ConsoliAds.Instance.ShowNativeAd();
			}
		}
		
			GameAnalytics.NewProgressionEvent(GAProgressionStatus.Start,"Main Menu");

		Screen.sleepTimeout=SleepTimeout.NeverSleep;
	}

	void Update()
	{
		try{
			if(asyncLevelLoad!=null)
			{
				// Load progress is clamped to the 0 to 1 range before it fills the bar.
				loadingSlider.fillAmount=Mathf.Clamp01(asyncLevelLoad.progress);
			}
		}
		catch(System.NullReferenceException){
			Debug.Log("Async not loaded!");
		}
	}

	void PlayButtonSound()
	{
		myAudio.Play ();
	}



	public void PlayButton()
	{


		myAudio.PlayOneShot (startBtnSound);
		StartCoroutine(LoadAsynchrously());
	
	}

	public void RestoreButton()
	{
		PlayButtonSound();
		GSF_InAppController.Instance.RestorePurchases();
	}
	public void RemoveAdsButton()
	{
		PlayButtonSound();
		// Product index 0 removes ads, while GunSelection uses 1 and 2 for guns.
		GSF_InAppController.Instance.BuyInAppProduct(0);
	}

	public void MoreGamesButton()
	{
		PlayButtonSound();
		Application.OpenURL("https://play.google.com/store/apps/developer?id=Garderix+Studio+Inc");
	}

	public void RateUsButton()
	{
		PlayButtonSound();
		Application.OpenURL("https://play.google.com/store/apps/details?id=com.garderix.transforming.robot.shark");
	}


	IEnumerator Loading(string LevelName)
	{
		asyncLevelLoad = Application.LoadLevelAsync(LevelName);
		yield return asyncLevelLoad;
	}

	IEnumerator LoadAsynchrously()
	{
		// Starts loading GamePlay, then shows the dialog. Update follows asyncLevelLoad from then
		// on to fill the bar.
		asyncLevelLoad = SceneManager.LoadSceneAsync ("GamePlay"); 
		LoadingDailog.gameObject.SetActive (true);
		yield return null;
	}
}
