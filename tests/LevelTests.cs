/*
 * Plays whole levels through menus, briefings, timers, wins, losses, upgrades and rewarded videos,
 * and checks the saved prefs and the UI. Tests seed PlayerPrefs before Load, because the scenes
 * read score, upgrade levels and flags as they start. Setting Application.platform to Android
 * before loading turns on the phone-only offers: more time, more health and coin videos. Timings
 * assume a 300-second mission timer and a player health of 50 at health level 0, 65 at level 1 and
 * 85 at level 2. DestroyTargets clears all five mission targets in one step for the win tests.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class LevelTests : Play
{
    [Fact]
    public void J8_LevelStartsAtSpawnPointWithHealthScoreUpgradesAndStory()
    {
        // The prefs are read when the scenes start: 1500 coins appear as "1500", health level 2
        // gives 85 health, and gun level 1 shows only the GunLevel1 marker.
        PlayerPrefs.SetInt("score", 1500);
        PlayerPrefs.SetInt("healthLevel", 2);
        PlayerPrefs.SetInt("gunLevel", 1);
        Load("MainMenu");
        Do("click MainMenu.PlayButton", "wait 0.2");

        Assert.Equal(new Vector3(0, 20, 0).ToString(), Obj("Player").transform.position.ToString());
        Assert.Equal(85, GameManager.instance.playerHealth);
        Assert.Equal(85, GameManager.instance.totalHealth);
        Assert.Equal("1500", Part<Text>("Coins").text);
        Assert.True(Obj("GunLevel1").activeSelf);
        Assert.False(Obj("GunLevel2").activeSelf);
        Assert.True(Obj("HealthLevel2").activeSelf);
        Assert.True(Shown("StoryDialog"));
        // Starting play from the menu saves Start as 1.
        Assert.Equal(1, PlayerPrefs.GetInt("Start"));
        Load("GamePlay");
        // Loading GamePlay directly afterwards may place the player at either of the two spawn
        // points, so both strings are accepted.
        Assert.Contains(Obj("Player").transform.position.ToString(), new[] { "(0.0, 20.0, 0.0)", "(5.0, 20.0, -5.0)" });
    }

    [Fact]
    public void J9_StoryTypesInWithTicksThenHelpThenSavesShowHelp()
    {
        Load("MainMenu");
        Do("click MainMenu.PlayButton", "wait 0.2");
        var story = Part<Text>("StoryText");
        var text = Find<TextMove>().textContent;
        // After 0.2 seconds the story is only partly typed, so its text must be a proper prefix of
        // the full textContent.
        Assert.InRange(story.text.Length, 1, text.Length - 1);
        Assert.StartsWith(story.text, text);
        Do("wait 3");
        Assert.Equal(text, story.text);
        // One tick sound is played for each character, so the count of played clips equals the
        // text length.
        Assert.Equal(text.Length, Part<AudioSource>("GameManager").played.Count);

        Do("click UIManager1.StoryOK");
        Assert.True(!Shown("StoryDialog") && Shown("HelpDialog"));
        Do("click UIManager1.HelpOK");
        Assert.False(Shown("HelpDialog"));
        // Closing the help dialog saves showHelp as 1.
        Assert.Equal(1, PlayerPrefs.GetInt("showHelp"));
    }

    [Fact]
    public void J10_FlyingIntoTheStartPointOpensTheBriefingAndStartBeginsTheMission()
    {
        Load("GamePlay");
        var body = Part<Rigidbody>("Player");
        // A throttle of 0.01 drifts the plane into the mission start point within 1.5 seconds. The
        // player is held kinematic while the briefing is open.
        Do("click PlaneController.PlaneForward 0.01", "wait 1.5");
        Assert.True(Shown("MissionDialog"));
        Assert.True(body.isKinematic);
        Do("wait 6");
        Assert.False(Shown("MissionButtons"));
        Assert.Equal(Find<MissionStartPoint>().missionDesc, Part<Text>("MissionText").text);
        Do("wait 1.5");
        // The mission text is typed before the buttons appear, which happens between 7.5 and 9
        // seconds after the dialog opens.
        Assert.True(Shown("MissionButtons"));

        Do("click GameManager.StartMission", "wait 3");
        Assert.False(Shown("MissionDialog"));
        Assert.False(body.isKinematic);
        Assert.True(Shown("Objective1"));
        Assert.False(Shown("MissionStartPoints"));
        // The check uses 2 decimal places. Three seconds after the start, the timer bar reads
        // 297/300, which matches J11, where 150 seconds leaves 0.5.
        Assert.Equal(297f / 300, Part<Image>("TimeBar").fillAmount, 2);
    }

    [Fact]
    public void J10_CancelClosesTheBriefingAndFreesThePlayer()
    {
        Load("GamePlay");
        Do("click PlaneController.PlaneForward 0.01", "wait 1.5", "click GameManager.DeActiveMissionDailog", "wait 1");
        Assert.False(Shown("MissionDialog"));
        Assert.False(Part<Rigidbody>("Player").isKinematic);
        Assert.False(Shown("Objective1"));
        Assert.True(Shown("MissionStartPoints"));
    }

    [Fact]
    public void J11_OnAPhoneLowTimeOffersMoreTimeAndAVideoGivesAFresh60Seconds()
    {
        Application.platform = RuntimePlatform.Android;
        Load("GamePlay");
        // After 150 of 300 seconds the bar is at half. At 291 seconds, with 9 seconds left, the
        // more-time dialog is up and time runs at 0.01.
        Do("click GameManager.StartMission", "wait 150");
        Assert.Equal(0.5f, Part<Image>("TimeBar").fillAmount, 2);
        Do("wait 141");
        Assert.True(Shown("MoreTimeDialog"));
        Assert.Equal(0.01f, Time.timeScale);

        // A watched video closes the offer, restores normal time and refills the bar to a
        // 60-second budget: half is left after 30 seconds, and the level is lost after 31 more.
        Do("click UIManager1.ShowRewardedVideoForTime", "wait 0.02");
        Assert.False(Shown("MoreTimeDialog"));
        Assert.Equal(1, Time.timeScale);
        Assert.Equal(1, Part<Image>("TimeBar").fillAmount, 2);
        Do("wait 30");
        Assert.Equal(0.5f, Part<Image>("TimeBar").fillAmount, 2);
        Do("wait 31");
        Assert.True(Shown("LoseDialog"));
    }

    [Fact]
    public void J11_OnTheDesktopTimeRunsOutWithNoOfferAndLoses()
    {
        Load("GamePlay");
        // On the desktop no offer appears. The level is still going at 299 seconds and lost by 301
        // seconds.
        Do("click GameManager.StartMission", "wait 299");
        Assert.False(Shown("LoseDialog"));
        Do("wait 2");
        Assert.False(Shown("MoreTimeDialog"));
        Assert.True(Shown("LoseDialog"));
        Assert.True(Logged("Analytics: Start Level: 1 Failed"));
    }

    [Fact]
    public void J11_NoClosesTheTimeOfferAndPlayGoesOn()
    {
        Application.platform = RuntimePlatform.Android;
        Load("GamePlay");
        Do("click GameManager.StartMission", "wait 291");
        // Refusing the offer at 291 seconds restores time, and the 9 remaining seconds run out
        // within the 10-second wait.
        Do("click UIManager1.RewardedVideoNo");
        Assert.False(Shown("MoreTimeDialog"));
        Assert.Equal(1, Time.timeScale);
        Do("wait 10");
        Assert.True(Shown("LoseDialog"));
    }

    [Fact]
    public void J12_NoTargetsLeftStopsTheTimerAndWinsThenNextLevel()
    {
        Load("GamePlay");
        Do("click GameManager.StartMission", "wait 0.02");
        DestroyTargets();
        // The objective is empty and the timer has stopped by 4.2 seconds. The win dialog appears
        // between 6.9 and 7.3 seconds, and the bar is frozen at the value captured in between.
        Do("wait 4.2");
        Assert.Equal(0, Obj("Objective1").transform.childCount);
        Assert.True(GameManager.instance.TimerRef.stop);
        float bar = Part<Image>("TimeBar").fillAmount;
        Do("wait 2.7");
        Assert.False(Shown("WinDialog"));
        Do("wait 0.4");
        Assert.True(Shown("WinDialog"));
        Assert.Equal(bar, Part<Image>("TimeBar").fillAmount);
        // The level pays 300 cash on the win screen.
        Assert.Equal("300", Part<Text>("LevelCash").text);
        Assert.True(Logged("Analytics: Start Level: 1 Cleared"));
        var sounds = Find<UIManager1>().stopAudios;
        Assert.False(sounds[0].mute);
        // On the win screen only the first of the stopAudios stays audible.
        Assert.True(sounds[1].mute && sounds[2].mute && sounds[3].mute);

        // Unlocking and then moving on saves level 1 both as unlocked and as current, and reloads
        // GamePlay.
        Do("click UIManager1.UnlockNextLevel", "click UIManager1.NextLevel");
        Assert.Equal(1, PlayerPrefs.GetInt("UnlockLevels"));
        Assert.Equal(1, PlayerPrefs.GetInt("CurrentLevel"));
        Do("wait 0.1");
        Assert.True(Logged("Scene loaded: GamePlay"));
        Assert.False(Shown("WinDialog"));
        // With CurrentLevel at 8, unlocking saves FreeKill as 1 instead.
        PlayerPrefs.SetInt("CurrentLevel", 8);
        Do("click UIManager1.UnlockNextLevel");
        Assert.Equal(1, PlayerPrefs.GetInt("FreeKill"));
    }

    [Fact]
    public void J12_AWreckedRoadsideCarDoesNotHoldBackAWinInTheLastSeconds()
    {
        Load("GamePlay");
        // The copy of CarGroup marked forEnvironment is not a mission target. Wrecking it at 298.5
        // seconds, just before the 300-second limit, must not stop the win.
        var roadside = Object.Instantiate(Obj("CarGroup"), Vector3.zero, Quaternion.identity).transform.GetComponentInChildren<CarDamage>();
        roadside.forEnvironment = true;
        Do("click GameManager.StartMission", "wait 295");
        DestroyTargets();
        Do("wait 3.5");
        roadside.ReduceCarHealth(20);
        Do("wait 5");
        Assert.True(Shown("WinDialog"));
    }

    /// <summary>
    /// Each damage amount is enough to finish its target. Examples are 150 for the shooter, which
    /// J19 reads at 130 after one missile pair, and 100 for the dragon, whose bar is out of 100.
    /// The shark dies from any hit, and the barrels are destroyed outright.
    /// </summary>
    static void DestroyTargets()
    {
        Find<EnemyShooter>().ReduceEnemyHealth(150);
        Find<CarDamage>().ReduceCarHealth(20);
        Find<DragonHealth>().GetDamage(100);
        Find<EnemyShark>().GetDamage();
        Find<Barrels>().Destroy();
    }

    [Fact]
    public void J13_HitsLowerHealthAndAtZeroThePlayerIsLost()
    {
        Load("GamePlay");
        // The fire button is held first so that the test can check that death releases it.
        Do("press FireBullets", "wait 0.1");
        GameManager.instance.ReducePlayerHealth(10);
        Assert.Equal(40, GameManager.instance.playerHealth);
        // 40 of the 50 starting health fills 0.8 of the bar.
        Assert.Equal(0.8f, Part<Image>("HealthBar").fillAmount, 3);

        // The remaining 40 brings health to zero. The controls and bullets are hidden, the Dead
        // trigger is set and a blast spawns. On the desktop no health offer is made.
        GameManager.instance.ReducePlayerHealth(40);
        Assert.False(Shown("PlaneControls") || Shown("RobotButton"));
        Assert.False(UnityStandardAssets.CrossPlatformInput.CrossPlatformInputManager.GetButton("FireBullets"));
        Assert.False(Shown("Bullets0") || Shown("Bullets1"));
        Assert.True(Part<Animator>("Player").parameters.ContainsKey("Dead"));
        Assert.False(Find<PlaneController>().enabled);
        Assert.Contains(Engine.roots, g => g.name == "Blast");
        Assert.False(Shown("MoreHealthDialog"));
        Do("wait 2.1");
        // The player object is removed within 2.1 seconds, and the lose dialog follows within
        // another second.
        Assert.Null(Obj("Player"));
        Assert.False(Shown("LoseDialog"));
        Do("wait 1");
        Assert.True(Shown("LoseDialog"));
        Assert.True(Logged("Analytics: Start Level: 1 Failed"));
    }

    [Fact]
    public void J13_OnAPhoneLowHealthOffersAVideoThatRevives()
    {
        Application.platform = RuntimePlatform.Android;
        Load("GamePlay");
        // Taking 45 of 50 health leaves 5. On a phone this opens the health offer and slows time
        // to 0.01.
        GameManager.instance.ReducePlayerHealth(45);
        Assert.True(Shown("MoreHealthDialog"));
        Assert.Equal(0.01f, Time.timeScale);

        Do("click UIManager1.ShowRewardedVideoForHealth", "wait 0.02");
        Assert.False(Shown("MoreHealthDialog"));
        Assert.Equal(50, GameManager.instance.playerHealth);
        // The revive video restores the full 50 health and sets the Reborn trigger.
        Assert.Equal(1, Part<Image>("HealthBar").fillAmount);
        Assert.True(Part<Animator>("Player").parameters.ContainsKey("Reborn"));
    }

    [Fact]
    public void J14_PauseSlowsTimeAndStopsSoundsResumeUndoesItScenesReload()
    {
        PlayerPrefs.SetInt("score", 700);
        Load("GamePlay");
        var sounds = Find<UIManager1>().stopAudios;
        Do("click GameManager.StartMission", "click UIManager1.PauseGame");
        Assert.Equal("700", Part<Text>("Coins").text);
        // Pausing shows the saved coins, slows time to 0.001, plays the pause music and disables
        // every one of the stopAudios.
        Assert.Equal(0.001f, Time.timeScale);
        Assert.True(Shown("PauseDialog"));
        Assert.True(Part<AudioSource>("PauseAudio").isPlaying);
        Assert.All(sounds, s => Assert.False(s.enabled));

        Do("click UIManager1.ResumeGame");
        Assert.Equal(1, Time.timeScale);
        Assert.False(Shown("PauseDialog"));
        Assert.All(sounds, s => Assert.True(s.enabled));
        Assert.True(sounds[3].isPlaying);

        // Each pause-menu button resets the time scale to 1, shows the loading dialog and loads
        // its scene within 0.1 seconds.
        foreach (var (button, scene) in new[] { ("RestartGame", "GamePlay"), ("FreeKillRestart", "FreeKillMode"), ("MainMenu1", "MainMenu") })
        {
            Do("click UIManager1.PauseGame", "click UIManager1." + button);
            Assert.Equal(1, Time.timeScale);
            Assert.True(Shown("LoadingDialog"));
            Do("wait 0.1");
            Assert.True(Logged("Scene loaded: " + scene));
        }
    }

    [Fact]
    public void J15_UpgradesCost1200UpToLevel3AndTakeEffect()
    {
        PlayerPrefs.SetInt("score", 2500);
        Load("GamePlay");
        var ui = Find<UIManager1>();
        // Upgrades cost 1200 each. Two gun upgrades take 2500 down to 100, so the health upgrade
        // fails and plays notEnoughMoney.
        Do("click UIManager1.gunUpgrade", "click UIManager1.gunUpgrade", "click UIManager1.healthUpgrade");
        Assert.Equal(2, PlayerPrefs.GetInt("gunLevel"));
        Assert.Equal(0, PlayerPrefs.GetInt("healthLevel"));
        Assert.Equal("100", Part<Text>("Coins").text);
        Assert.True(Obj("GunLevel2").activeSelf && !Obj("GunLevel3").activeSelf);
        Assert.Equal(new[] { ui.buyUpgrade, ui.buyUpgrade, ui.notEnoughMoney }, Part<AudioSource>("GameManager").played);

        PlayerPrefs.SetInt("score", 2400);
        Load("GamePlay");
        // The gun level of 2 saved above gives bullet damage 6.
        Assert.Equal(6, Part<BulletScript>("Bullets0").damage);
        Do("click UIManager1.gunUpgrade", "click UIManager1.healthUpgrade");
        Assert.True(Obj("GunLevel3").activeSelf);
        // Reaching gun level 3 hides the gun upgrade button. A further click changes neither the
        // level nor the 0 coins left after spending 2400.
        Assert.False(Obj("GunUpgrade").activeSelf);
        Do("click UIManager1.gunUpgrade");
        Assert.Equal(3, PlayerPrefs.GetInt("gunLevel"));
        Assert.Equal(0, PlayerPrefs.GetInt("score"));

        Load("GamePlay");
        Assert.Equal(8, Part<BulletScript>("Bullets0").damage);
        // On reload, gun level 3 gives damage 8 and health level 1 gives 65 health.
        Assert.Equal(65, GameManager.instance.playerHealth);
    }

    [Fact]
    public void J16_OnAPhoneAWatchedVideoGives100CoinsOnce()
    {
        Application.platform = RuntimePlatform.Android;
        Load("GamePlay");
        Do("click UIManager1.ShowRewardedVideoForCoins", "wait 0.1");
        Assert.Equal(100, Score);
        Assert.Equal("100", Part<Text>("Coins").text);
        Do("click UIManager1.ShowRewardedVideoForHealth", "wait 0.1");
        Assert.Equal(100, Score);
        Do("click UIManager1.ShowRewardedVideoForCoins");
        // Cancelling the pending Watched invoke skips the video, which must pay nothing.
        ConsoliAds.Instance.CancelInvoke("Watched"); // the video is skipped
        Do("click UIManager1.ShowRewardedVideoForHealth", "wait 0.1");
        Assert.Equal(100, Score);
        Do("click UIManager1.ShowRewardedVideoForCoins");
        ConsoliAds.Instance.CancelInvoke("Watched");
        Load("GamePlay");
        Do("click UIManager1.ShowRewardedVideoForCoins", "wait 0.1");
        // After a reload a coins video pays again, taking the score from 100 to 200.
        Assert.Equal(200, Score);
    }
}
