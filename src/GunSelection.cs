/*
 * Lets the player browse three guns one at a time, then loads the gameplay or main menu scene. A
 * locked gun shows a buy button and an unlocked one shows a select button. currentGun is 1-based,
 * so the gun on display is guns[currentGun - 1]. The arrow methods hide the gun just left, and
 * SetGunLocks shows the new one. Purchases unlock a gun by writing its saved flag, which
 * GunAttributes reads in Awake.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using GameAnalyticsSDK;

public class GunSelection : MonoBehaviour 
{
	public GameObject[] guns;

	public Button leftButton;
	public Button rightButton;
	public Button buyBtn;
	public Button selectButton;
	public Text priceText;
	public AudioClip errorSound;
	public Transform LoadingDailog;

	[HideInInspector] public AsyncOperation asyncLevelLoad;


	AudioSource myAudio;
	

	int currentGun=1;

	bool click=true;
	void OnEnable()
	{
		if(Application.platform!=RuntimePlatform.WindowsEditor && PlayerPrefs.GetInt("RemoveAds")==0)
		{

		}

		currentGun = 1;
		
		myAudio =GetComponent<AudioSource> ();

		SetGunLocks();
	}

	void Update()
	{
		try{
			if(asyncLevelLoad!=null)
			{
			}
		}
		catch(System.NullReferenceException){
			Debug.Log("Async not loaded!");
		}
	}

	void SetGunLocks()
	{
		guns[currentGun-1].SetActive(true);

		// Swaps the buy button for the select button according to the gun's locked flag, and puts
		// the price in the label only for locked guns.
		if (guns [currentGun-1].GetComponent<GunAttributes> ().locked) 
		{
			priceText.text = "$" + guns [currentGun-1].GetComponent<GunAttributes> ().price;
			buyBtn.gameObject.SetActive (true);
			selectButton.gameObject.SetActive (false);
		} 
		else 
		{
			buyBtn.gameObject.SetActive (false);
			selectButton.gameObject.SetActive (true);
		}
	}

	void PlayButtonSound()
	{
		myAudio.Play ();
	}



	public void RightButton()
	{

		currentGun++;
		currentGun = Mathf.Clamp (currentGun, 1, 3);
		if (currentGun == 3)
			rightButton.interactable = false;


		// After the increment, currentGun - 2 is the gun just left: moving from 1 to 2 hides
		// guns[0].
		guns [currentGun - 2].SetActive (false);



		SetGunLocks ();
		leftButton.interactable = true;
	}


	public void LeftButton()
	{

		currentGun--;
		currentGun = Mathf.Clamp (currentGun, 1, 3);
		if (currentGun == 1)
			leftButton.interactable = false;
  


		// After the decrement, guns[currentGun] is the gun just left: moving from 3 to 2 hides
		// guns[2].
		guns [currentGun].SetActive (false);



		SetGunLocks ();
		rightButton.interactable = true;
	}
		

	public void MoneyGun()
	{
		// Gun 2 maps to store product 1 and gun 3 to product 2. The first gun has no purchase.
		if (currentGun == 2) 
		{
			GSF_InAppController.Instance.BuyInAppProduct(1);
		} 
		else if (currentGun == 3) 
		{
			GSF_InAppController.Instance.BuyInAppProduct(2);
		}

	}
	public void UnlockGunViaMoney()
	{
		if (currentGun == 2) 
		{
			// Saving Gun2 as 1 keeps the gun unlocked on later loads, when GunAttributes reads
			// this flag.
			PlayerPrefs.SetInt ("Gun2",1);
			PlayerPrefs.Save ();
			buyBtn.gameObject.SetActive (false);
			selectButton.gameObject.SetActive (true);
			guns [currentGun-1].GetComponent<GunAttributes> ().locked=false;
		} 
		else if(currentGun==3)
		{
			PlayerPrefs.SetInt ("Gun3",1);
			PlayerPrefs.Save ();
			buyBtn.gameObject.SetActive (false);
			selectButton.gameObject.SetActive (true);
			guns [currentGun-1].GetComponent<GunAttributes> ().locked=false;
		}
	}



	public void SelectGun()
	{
		PlayButtonSound();
		// The gun is stored zero-based, so gun 2 is saved as 1.
		PlayerPrefs.SetInt ("CurrentGun",currentGun-1);
		PlayerPrefs.Save ();
		guns[currentGun-1].SetActive(false) ;

		LoadingDailog.gameObject.SetActive (true);
		StartCoroutine(Loading("GamePlay"));
	}

	public void BackButton()
	{
		PlayButtonSound();
		guns[currentGun-1].SetActive(false) ;

		LoadingDailog.gameObject.SetActive (true);
		StartCoroutine(Loading("MainMenu"));
	}

	IEnumerator Loading(string LevelName)
	{
		asyncLevelLoad = Application.LoadLevelAsync(LevelName);
		yield return asyncLevelLoad;
	}
}
