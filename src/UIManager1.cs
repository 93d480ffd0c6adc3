/*
 * Runs the gameplay scene's dialogs, stored progress and ads. Coins, gun and health upgrade
 * levels, unlocked and current level all live in PlayerPrefs keys, which Start reflects in the UI
 * and the upgrade and reward methods update. GameOverUI freezes time and shows the win or lose
 * dialog with an analytics event and, on mobile without RemoveAds, an interstitial. Pausing slows
 * time and disables stopAudios, and every scene change first restores timeScale to 1 and then
 * loads asynchronously. Rewarded videos subscribe a single handler to ConsoliAds' static
 * completion event; it grants coins, refilled health or 60 more seconds.
 */
using UnityEngine;
using System.Collections;
using GameAnalyticsSDK;
using UnityEngine.SceneManagement;
using GameAnalyticsSDK.Events;
using UnityEngine.UI;

public class UIManager1 : MonoBehaviour
{
    public Transform LoadingDailog, pauseDailog, gameLoseDailog, gameWinDailog, helpDailog, storyDailog, moreTimeDailog, moreHealthDailog;
    public GameObject upgradeBtnHealth, upgradeBtnShoot;
    public AudioClip gameWin, gameLose;
    /// <summary>
    /// GameOverUI unmutes element 0 and ResumeGame plays element 3, so the array needs at least
    /// four sources in that order.
    /// </summary>
    public AudioSource[] stopAudios;
    [HideInInspector]
    public AsyncOperation asyncLevelLoad;
    private AudioSource myAudio;
    public Text coinsText;
    public GameObject[] gunLevels, healthLevels;
    public AudioClip buyUpgrade, notEnoughMoney;
    public AudioSource pauseAudio;
    public GameObject Dragon;
    public Text levelCash;
    public GameObject HealthBar, timeBar, player;


    void Start()
    {
        myAudio = GetComponent<AudioSource>();
        // A missing "score" key reads as 0.
        coinsText.text = PlayerPrefs.GetInt("score").ToString();
        SetGunLevels();
        SetHealthLevels();
        if (MainMenu.FromMenu)
        {
            // The flag is cleared so the story dialog appears only on arrival from the menu, not
            // on a restart or next level.
            MainMenu.FromMenu = false;
            storyDailog.gameObject.SetActive(true);
        }
        ConsoliAds.Instance.HideNativeAd();
    }

    void Update()
    {
        try
        {
            if (asyncLevelLoad != null)
            {
            }

        }
        catch (System.NullReferenceException)
        {
            Debug.Log("Async not loaded!");
        }
    }


    private void PlayButtonSound()
    {
        myAudio.Play();
    }

    public void GameOverUI(bool status)
    {
        Time.timeScale = 0f;
        if (status)
        {
            SetLevelScore();
            gameWinDailog.gameObject.SetActive(true);
            myAudio.PlayOneShot(gameWin);
            // The mission index is zero-based, so mission 0 is reported as "Level: 1 Cleared".
            GameAnalytics.NewProgressionEvent(GAProgressionStatus.Start, "Level: " + (GameManager.instance.currentMissionNumb + 1) + " Cleared");
            if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
            {
                // An unset RemoveAds key reads as 0, so ads show until it is set to another value.
                if (PlayerPrefs.GetInt("RemoveAds") == 0)
                {
                    ConsoliAds.Instance.Show(2);
                    ConsoliAds.Instance.LoadInterstitial(2);
                }
            }
        }
        else
        {
            gameLoseDailog.gameObject.SetActive(true);
            myAudio.PlayOneShot(gameLose);
            GameAnalytics.NewProgressionEvent(GAProgressionStatus.Start, "Level: " + (GameManager.instance.currentMissionNumb + 1) + " Failed");
            if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
            {
                if (PlayerPrefs.GetInt("RemoveAds") == 0)
                {
                    ConsoliAds.Instance.Show(3);
                    ConsoliAds.Instance.LoadInterstitial(3);
                }

            }
        }
        // Every listed source is muted, then element 0 is unmuted again.
        foreach (AudioSource source in stopAudios)
        {
            source.mute = true;
        }
        stopAudios[0].mute = false;
    }


    void WinDelay()
    {
    }

    void LoseDelay()
    {
    }


    public void UnlockNextLevel()
    {
        // UnlockLevels advances only when the player is on the highest unlocked level: with
        // UnlockLevels 3, CurrentLevel 3 makes it 4, while replaying CurrentLevel 1 changes
        // nothing. From CurrentLevel 8 upward, FreeKill is set instead.
        if (PlayerPrefs.GetInt("CurrentLevel") < 8)
        {
            if (PlayerPrefs.GetInt("UnlockLevels") == PlayerPrefs.GetInt("CurrentLevel"))
            {
                PlayerPrefs.SetInt("UnlockLevels", PlayerPrefs.GetInt("UnlockLevels") + 1);
            }
        }
        else
        {
            PlayerPrefs.SetInt("FreeKill", 1);
        }
    }

    public void StoryOK()
    {
        PlayButtonSound();
        storyDailog.gameObject.SetActive(false);
        helpDailog.gameObject.SetActive(true);
    }

    public void HelpOK()
    {
        PlayButtonSound();
        helpDailog.gameObject.SetActive(false);
        // Saved at once so the flag survives the app closing.
        PlayerPrefs.SetInt("showHelp", 1);
        PlayerPrefs.Save();
    }

    public void PauseGame()
    {
        // The coin count is reread because rewards or upgrades may have changed it since Start.
        coinsText.text = PlayerPrefs.GetInt("score").ToString();
        pauseAudio.Play();
        if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
        {
            if (PlayerPrefs.GetInt("RemoveAds") == 0)
            {
                ConsoliAds.Instance.Show(1);
                ConsoliAds.Instance.LoadInterstitial(1);
            }
        }
        PlayButtonSound();
        // Time is slowed to 0.001 rather than stopped.
        Time.timeScale = 0.001f;
        foreach (AudioSource source in stopAudios)
        {
            // ResumeGame re-enables these sources.
            source.enabled = false;
        }
        pauseDailog.gameObject.SetActive(true);
    }

    public void ResumeGame()
    {
        PlayButtonSound();
        Time.timeScale = 1f;
        foreach (AudioSource source in stopAudios)
        {
            source.enabled = true;
        }
        if (Dragon.activeInHierarchy)
        {
            // Element 3 is explicitly played again if the Dragon object is active in the
            // hierarchy.
            stopAudios[3].Play();
        }
        pauseDailog.gameObject.SetActive(false);
    }

    public void RestartGame()
    {
        PlayButtonSound();
        Time.timeScale = 1f;
        pauseDailog.gameObject.SetActive(false);
        LoadingDailog.gameObject.SetActive(true);
        // CurrentLevel is left unchanged, so the same level reloads.
        StartCoroutine(Loading("GamePlay"));
    }

    public void FreeKillRestart()
    {
        PlayButtonSound();
        Time.timeScale = 1f;
        pauseDailog.gameObject.SetActive(false);
        LoadingDailog.gameObject.SetActive(true);
        StartCoroutine(Loading("FreeKillMode"));
    }

    public void MainMenu1()
    {
        PlayButtonSound();
        Time.timeScale = 1f;
        pauseDailog.gameObject.SetActive(false);
        LoadingDailog.gameObject.SetActive(true);
        StartCoroutine(Loading("MainMenu"));
    }

    public void NextLevel()
    {
        PlayButtonSound();
        Time.timeScale = 1f;
        gameWinDailog.gameObject.SetActive(false);
        LoadingDailog.gameObject.SetActive(true);
        // CurrentLevel rises by one before GamePlay reloads; UnlockNextLevel is not called here.
        PlayerPrefs.SetInt("CurrentLevel", PlayerPrefs.GetInt("CurrentLevel") + 1);
        StartCoroutine(Loading("GamePlay"));
    }


    /// <summary>
    /// The scene switch destroys this object, and OnDestroy then drops any waiting video handlers.
    /// </summary>
    IEnumerator Loading(string LevelName)
    {
        asyncLevelLoad = SceneManager.LoadSceneAsync(LevelName);
        yield return asyncLevelLoad;
    }

    public void gunUpgrade()
    {
        // An upgrade costs 1200 coins up to level 3: score 1500 at gunLevel 1 becomes 300 at
        // gunLevel 2. With enough coins but level 3 already reached, nothing happens and no sound
        // plays.
        if (PlayerPrefs.GetInt("score") >= 1200)
        {
            if (PlayerPrefs.GetInt("gunLevel") < 3)
            {
                PlayerPrefs.SetInt("score", PlayerPrefs.GetInt("score") - 1200);
                coinsText.text = PlayerPrefs.GetInt("score").ToString();
                PlayerPrefs.SetInt("gunLevel", PlayerPrefs.GetInt("gunLevel") + 1);
                PlayerPrefs.Save();
                SetGunLevels();
                myAudio.PlayOneShot(buyUpgrade);
            }
        }
        else
        {
            myAudio.PlayOneShot(notEnoughMoney);
        }
    }

    public void healthUpgrade()
    {
        // Same price and cap as gunUpgrade, applied to healthLevel.
        if (PlayerPrefs.GetInt("score") >= 1200)
        {
            if (PlayerPrefs.GetInt("healthLevel") < 3)
            {
                PlayerPrefs.SetInt("score", PlayerPrefs.GetInt("score") - 1200);
                coinsText.text = PlayerPrefs.GetInt("score").ToString();
                PlayerPrefs.SetInt("healthLevel", PlayerPrefs.GetInt("healthLevel") + 1);
                PlayerPrefs.Save();
                SetHealthLevels();
                myAudio.PlayOneShot(buyUpgrade);
            }
        }
        else
        {
            myAudio.PlayOneShot(notEnoughMoney);
        }
    }

    public void SetGunLevels()
    {

        // Only the first gunLevel indicators are switched on; none are switched off. Reaching the
        // third hides the upgrade button, so gunLevels needs at least three entries.
        for (int i = 0; i < PlayerPrefs.GetInt("gunLevel"); i++)
        {
            gunLevels[i].SetActive(true);
            if (i == 2)
            {
                upgradeBtnShoot.SetActive(false);
            }
        }
    }

    public void SetHealthLevels()
    {
        // Mirrors SetGunLevels for healthLevels and the health upgrade button.
        for (int i = 0; i < PlayerPrefs.GetInt("healthLevel"); i++)
        {
            healthLevels[i].SetActive(true);
            if (i == 2)
            {
                upgradeBtnHealth.SetActive(false);
            }
        }
    }


    public void ShowRewardedVideoForCoins()
    {
        if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
        {
            // Clearing older handlers before subscribing leaves exactly one reward waiting for the
            // next completed video.
            ConsoliAds.Instance.ShowRewardedVideo(5);
            RemoveRewardedVideoCallBacks();
            ConsoliAds.onRewardedVideoAdCompletedEvent += RewardedVideoCallBackForCoins;
        }
    }

    public void RewardedVideoCallBackForCoins()
    {
        // Each completed video adds 100 coins, and the handler unsubscribes itself so a later
        // video cannot pay it again.
        PlayerPrefs.SetInt("score", PlayerPrefs.GetInt("score") + 100);
        PlayerPrefs.Save();
        coinsText.text = PlayerPrefs.GetInt("score").ToString();
        ConsoliAds.onRewardedVideoAdCompletedEvent -= RewardedVideoCallBackForCoins;
    }

    public void ShowRewardedVideoForHealth()
    {
        if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
        {
            ConsoliAds.Instance.ShowRewardedVideo(5);
            RemoveRewardedVideoCallBacks();
            ConsoliAds.onRewardedVideoAdCompletedEvent += RewardedVideoCallBackForHealth;
            moreHealthDailog.gameObject.SetActive(false);
            // ShowHealthPopUp had slowed time to 0.01; normal speed returns while the video plays.
            Time.timeScale = 1f;
        }
    }

    public void RewardedVideoCallBackForHealth()
    {
        HealthBar.GetComponent<Image>().fillAmount = 1f;
        // Health is set to 50 and the bar shown full, then the Reborn trigger plays and the lose
        // dialog closes.
        GameManager.instance.playerHealth = 50;
        ConsoliAds.onRewardedVideoAdCompletedEvent -= RewardedVideoCallBackForHealth;

        player.GetComponent<Animator>().SetTrigger("Reborn");
        gameLoseDailog.gameObject.SetActive(false);
    }

    // A video that is skipped or fails leaves its handler subscribed, so each new video and the
    // scene's end drop the handlers still waiting.
    void RemoveRewardedVideoCallBacks()
    {
        ConsoliAds.onRewardedVideoAdCompletedEvent -= RewardedVideoCallBackForCoins;
        ConsoliAds.onRewardedVideoAdCompletedEvent -= RewardedVideoCallBackForHealth;
        ConsoliAds.onRewardedVideoAdCompletedEvent -= RewardedVideoCallBackForTime;
    }

    void OnDestroy()
    {
        RemoveRewardedVideoCallBacks();
    }

    public void ShowHealthPopUp()
    {
        // Time is slowed to 0.01 rather than stopped while the offer is shown.
        Time.timeScale = 0.01f;
        moreHealthDailog.gameObject.SetActive(true);
    }

    public void ShowRewardedVideoForTime()
    {
        if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
        {
            ConsoliAds.Instance.ShowRewardedVideo(5);
            RemoveRewardedVideoCallBacks();
            ConsoliAds.onRewardedVideoAdCompletedEvent += RewardedVideoCallBackForTime;
            moreTimeDailog.gameObject.SetActive(false);
            Time.timeScale = 1f;
        }
    }

    public void RewardedVideoCallBackForTime()
    {
        // The timer restarts with 60 seconds and its bar is shown full.
        GameManager.instance.TimerRef.StartTimer(60f);
        timeBar.GetComponent<Image>().fillAmount = 1f;
        ConsoliAds.onRewardedVideoAdCompletedEvent -= RewardedVideoCallBackForTime;

    }

    public void ShowTimePopUp()
    {
        Time.timeScale = 0.01f;
        moreTimeDailog.gameObject.SetActive(true);
    }

    /// <summary>
    /// Declining either offer closes both popups and returns time to normal speed.
    /// </summary>
    public void RewardedVideoNo()
    {
        Time.timeScale = 1f;
        moreTimeDailog.gameObject.SetActive(false);
        moreHealthDailog.gameObject.SetActive(false);
    }


    void SetLevelScore()
    {
        // Only the displayed reward text is set here; no coins are added. CurrentLevel 7 shows
        // "800", and values outside 0 to 9 leave the previous text in place.
        int currentLevel = PlayerPrefs.GetInt("CurrentLevel");

        if (currentLevel == 0)
        {
            levelCash.text = "300";
        }
        else if (currentLevel == 1)
        {
            levelCash.text = "400";
        }
        else if (currentLevel == 2)
        {
            levelCash.text = "400";
        }
        else if (currentLevel == 3)
        {
            levelCash.text = "400";
        }
        else if (currentLevel == 4)
        {
            levelCash.text = "500";
        }
        else if (currentLevel == 5)
        {
            levelCash.text = "600";
        }
        else if (currentLevel == 6)
        {
            levelCash.text = "600";
        }
        else if (currentLevel == 7)
        {
            levelCash.text = "800";
        }
        else if (currentLevel == 8)
        {
            levelCash.text = "400";
        }
        else if (currentLevel == 9)
        {
            levelCash.text = "600";
        }
    }

}
