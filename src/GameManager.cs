/*
 * Runs one gameplay session. It places the player at a spawn point, sets health from a saved
 * level, tracks damage and death, and drives missions from the briefing dialog to the win or lose
 * screen. Other scripts reach it through the static instance set in Start. A mission runs as
 * ActiveMissionDailog, then StartMission (or DeActiveMissionDailog to decline), then
 * updateSubObjective calls until the objective group is empty. Death and victory both end in
 * GameOver, and only the first of them reaches the UI.
 */
using UnityEngine;
using System.Collections;
using UnityStandardAssets.Utility;
using System.Collections.Generic;
using UnityStandardAssets.Characters.ThirdPerson;
using UnityStandardAssets.CrossPlatformInput;

using UnityEngine.UI;

public class GameManager : MonoBehaviour
{



	public Transform spawnPoints;

	public Transform player;
	public float playerHealth;
	public float totalHealth;
	public float barHealth;

	public Image playerHealthSlider;


	public Transform mainCam;


	public static GameManager instance;


	public GameObject[] disableControlles;
		
	public GameObject missionDailog;
	public Text missionText;
	public GameObject timerObj;
	public GameObject missionStartPoints;
	public GameObject blast;
	public GameObject[] objectives;
	public GameObject[] disableFireControlles;
	public GameObject[] disableShoot;
	public AudioSource source;
	public AudioClip tick;
	public AudioClip hitPlayer;

	public GameObject Buttons;



	[HideInInspector] public bool gameOver;
	[HideInInspector] public Timer TimerRef;
	[HideInInspector] public UIManager1 UIRef;
	[HideInInspector] public int currentMissionNumb;


	/// <summary>
	/// Guards the death sequence so that hits landing after health reaches zero do not replay it.
	/// </summary>
	bool deadOnce=true;
	bool callOnce=true;
	/// <summary>
	/// Keeps the low-health popup to at most one showing per session.
	/// </summary>
	bool callHealthOnce=true;



	void Awake()
	{
		PlayerPrefs.SetInt ("CurrentGun",0);
		// On the first run the saved Start flag is 0, so the player spawns at the first child and
		// the flag is set to 1. Every later load picks a random child instead.
		if (PlayerPrefs.GetInt ("Start") == 0) {

			player.position=spawnPoints.GetChild(0).position;
				player.rotation=spawnPoints.GetChild(0).rotation;


			PlayerPrefs.SetInt ("Start", 1);
			return;
		}

		// Random.Range with ints excludes the upper bound, so with 4 spawn children this yields 0
		// to 3.
		int childNumb=Random.Range(0,spawnPoints.childCount);
		player.position=spawnPoints.GetChild(childNumb).position;
		player.rotation=spawnPoints.GetChild(childNumb).rotation;


	}


	void Start ()
	{
		
		instance = this;

		gameOver = false;

		TimerRef =  GetComponent<Timer>();
		UIRef = GetComponent<UIManager1>();

		SetHealthValue ();
		totalHealth = playerHealth;
	}
	void SetHealthValue ()
	{
		// Levels 3, 2 and 1 give 100, 85 and 65 health. Any other saved value keeps the inspector
		// values.
		if (PlayerPrefs.GetInt ("healthLevel") == 3) {
			playerHealth = 100;
			totalHealth = 100;
		} else if (PlayerPrefs.GetInt ("healthLevel") == 2) {
			playerHealth = 85;
			totalHealth = 85;
		} else if (PlayerPrefs.GetInt ("healthLevel") == 1) {
			playerHealth = 65;
			totalHealth = 65;
		}

	}

	public void ChangeCamTarget(Transform newTarget)
	{
		mainCam.GetComponent<SmoothFollow>().target=newTarget;
		// The new target must carry a CamStats component, whose distance, height and damping
		// values replace the follow camera's.
		mainCam.GetComponent<SmoothFollow>().distance=newTarget.GetComponent<CamStats>().distance;
		mainCam.GetComponent<SmoothFollow>().height=newTarget.GetComponent<CamStats>().height;
		mainCam.GetComponent<SmoothFollow>().rotationDamping=newTarget.GetComponent<CamStats>().rotationDamping;
		mainCam.GetComponent<SmoothFollow>().heightDamping=newTarget.GetComponent<CamStats>().heightDamping;

	}

	public void ReducePlayerHealth(float damage)
	{
		Debug.Log ("valuee of total health " + totalHealth + " total damage " + damage);
		playerHealth -= damage;
		// Damage becomes a fraction of full health taken off the bar. With totalHealth 85 and
		// damage 17, the fill drops by 0.2.
		barHealth = damage / totalHealth;
		playerHealthSlider.fillAmount -= barHealth;
		if(playerHealth <= 0 && deadOnce)
		{
			deadOnce = false;
			gameOver = true;
			DisableAllControlles ();
			DisableFireControlles ();
			DisableShoots ();
			player.GetComponent<Animator> ().SetTrigger ("Dead");
			player.GetComponent<ThirdPersonUserControl>().enabled=false;
			player.GetComponent<ThirdPersonCharacter>().enabled=false;
			player.GetComponent<PlayerController>().enabled=false;
			player.GetComponent<PlaneController>().enabled=false;
			// The blast effect and the player object are both removed after 2 seconds. The lose
			// screen follows a second later through LoseDelay.
			GameObject blast1=Instantiate(blast,player.position,player.rotation);
			Destroy(blast1,2);
			Invoke ("LoseDelay", 3f);
			Destroy(player.gameObject,2f);
		}

		// On mobile only, the first time health falls below 10 a health popup is offered.
		if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android) {

			if (playerHealth < 10 && callHealthOnce) {
				callHealthOnce = false;
				UIRef.ShowHealthPopUp ();
			}
		}
	}

	void DisableShoots()
	{
		foreach (GameObject o in disableShoot) {
			o.SetActive(false);
		}
	}


	void DisableAllControlles()
	{
		foreach (GameObject ctrl in disableControlles)
		{
			ctrl.SetActive(false);
		}
	}
	void DisableFireControlles()
	{	
		foreach (GameObject ctrl in disableFireControlles)
		{
			// Fire buttons stay active; each is put back through its ButtonHandler's SetUpState
			// instead.
			ctrl.GetComponent<ButtonHandler>().SetUpState();
		}

	}
	public void EnableAllControlles()
	{
		foreach (GameObject ctrl in disableControlles)
		{
			ctrl.SetActive(true);
		}
	}




	public void ActiveMissionDailog(int missionObj,string missionDesc)
	{
		currentMissionNumb = missionObj;
		missionText.text = string.Empty;
		// The choice buttons appear 7.5 seconds after the dialog opens, however far the typing has
		// got.
		Invoke ("EnableDelay",7.5f);
		StartCoroutine (Typer (missionDesc));
		missionDailog.SetActive (true);
	}
	void EnableDelay()
	{
		
			Buttons.SetActive (true);
	

	}
	/// <summary>
	/// Types one character every 0.02 seconds with a tick sound, so a 100-character description
	/// takes about 2 seconds.
	/// </summary>
	IEnumerator Typer(string instruction)
	{
		yield return new WaitForSeconds (0.02f);
		foreach (char c in instruction) 
		{
			missionText.text += c;
			source.PlayOneShot (tick);
			yield return new WaitForSeconds (.02f);
		}
	}
	public void DeActiveMissionDailog()
	{
		currentMissionNumb = 0;
		missionText.text = " ";
		missionDailog.SetActive (false);
		Buttons.SetActive (false);
		// Declining releases the player's Rigidbody and restores normal time.
		player.GetComponent<Rigidbody> ().isKinematic = false;
		Time.timeScale=1;


	}
	public void StartMission()
	{
		missionDailog.SetActive (false);
		Time.timeScale=1;
		// Gives the mission 300 seconds and activates the objective group picked by the stored
		// mission number.
		TimerRef.StartTimer (300f);
		objectives [currentMissionNumb].SetActive (true);
		missionStartPoints.SetActive (false);
		player.GetComponent<Rigidbody> ().isKinematic = false;

	}
	public void updateSubObjective()
	{
		// Cancelling first restarts the 2-second wait on each call. Several objectives finished
		// close together therefore lead to a single check.
		CancelInvoke ("checkAfterWait");
		Invoke ("checkAfterWait", 2f);
	}
	void checkAfterWait()
	{
		// The mission is won once its objective group has no children left. The timer stops and
		// the win screen shows 3 seconds later.
		if (objectives [currentMissionNumb].transform.childCount <= 0) 
		{

			TimerRef.stop = true;


			Invoke ("WinDelay", 3f);
		}

	}
	void LoseDelay()
	{
		GameOver (false);
	}
	void WinDelay()
	{
		GameOver (true);
	}

	public void GameOver(bool status)
	{
		if (callOnce) {
			callOnce = false;
			UIRef.GameOverUI (status);
		}
	}
}
