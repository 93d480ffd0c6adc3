/*
 * Checks the main menu and the gun selection screen: what opening the menu logs and sets, the
 * loading bar for GamePlay, in-app purchases and the store buttons. Purchases are checked through
 * the paid flag of the in-app controller, which the base class resets to false. Gun unlocks are
 * checked through the Gun1 to Gun3 prefs, which decide whether the select or the buy button shows.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MenuTests : Play
{
    [Fact]
    public void J1_MainMenuOpensWithAnalyticsAdsOnPhoneAndNoSleep()
    {
        // On Android the menu also loads and shows ads. The expected lines are read from the
        // captured console log.
        Application.platform = RuntimePlatform.Android;
        Load("MainMenu");

        Assert.True(Logged("Analytics: Start Main Menu"));
        Assert.True(Logged("Ads: load interstitial 1"));
        Assert.True(Logged("Ads: load rewarded 5"));
        Assert.True(Logged("Ads: show native"));
        Assert.Equal(SleepTimeout.NeverSleep, Screen.sleepTimeout);
        Assert.True(MainMenu.FromMenu);
    }

    [Fact]
    public void J2_PlayLoadsGamePlayWhileTheBarFollowsProgress()
    {
        Load("MainMenu");
        // After 0.04 seconds the scene is still loading, so the bar must equal the async progress
        // and lie between 0.2 and 0.9.
        Do("click MainMenu.PlayButton", "wait 0.04");

        Assert.Contains(Find<MainMenu>().startBtnSound, Part<AudioSource>("Menu").played);
        Assert.True(Shown("LoadingDialog"));
        Assert.Equal(Find<MainMenu>().asyncLevelLoad.progress, Part<Image>("LoadingBar").fillAmount);
        Assert.InRange(Part<Image>("LoadingBar").fillAmount, 0.2f, 0.9f);
        Do("wait 0.1");
        Assert.NotNull(Find<GameManager>());
    }

    [Fact]
    public void J3_RemoveAdsAndRestoreStayUnpaidUnlessPaid()
    {
        Application.platform = RuntimePlatform.Android;
        Load("MainMenu");
        Do("click MainMenu.RemoveAdsButton", "click MainMenu.RestoreButton");
        // Neither button removes ads without payment.
        Assert.Equal(0, PlayerPrefs.GetInt("RemoveAds"));
        Assert.True(Logged("In-app: product 0 not paid"));

        GSF_InAppController.Instance.paid = true;
        Do("click MainMenu.RestoreButton");
        Assert.Equal(1, PlayerPrefs.GetInt("RemoveAds"));
        // The log is cleared so that the reload check sees only new lines. With RemoveAds saved,
        // no ad load is logged.
        log.GetStringBuilder().Clear();
        Load("MainMenu");
        Assert.False(Logged("Ads: load"));
    }

    [Fact]
    public void J4_MoreGamesAndRateUsOpenTheStorePages()
    {
        Load("MainMenu");
        Do("click MainMenu.MoreGamesButton", "click MainMenu.RateUsButton");

        Assert.True(Logged("Open URL: https://play.google.com/store/apps/developer?id="));
        Assert.True(Logged("Open URL: https://play.google.com/store/apps/details?id="));
    }

    [Fact]
    public void J5_GunScreenShowsOneGunAtATimeWithLocksAndEnds()
    {
        // Gun3 is unlocked through its pref and Gun2 is not. Locked guns show the buy button and a
        // price, and unlocked guns show the select button.
        PlayerPrefs.SetInt("Gun3", 1);
        Load("MainMenu");
        Do("click GunPanel.SetActive true", "wait 0.02");
        Assert.True(Shown("Gun1") && !Shown("Gun2") && !Shown("Gun3"));
        Assert.True(Shown("SelectButton") && !Shown("BuyButton"));

        Do("click GunSelection.RightButton");
        Assert.True(!Shown("Gun1") && Shown("Gun2"));
        Assert.Equal("$2", Part<Text>("Price").text);
        Assert.True(Shown("BuyButton") && !Shown("SelectButton"));

        Do("click GunSelection.RightButton");
        Assert.True(!Shown("Gun2") && Shown("Gun3"));
        Assert.True(Shown("SelectButton") && !Shown("BuyButton"));
        // At the last gun the right arrow is disabled, and at the first gun the left arrow is
        // disabled.
        Assert.False(Part<Button>("RightButton").interactable);

        Do("click GunSelection.LeftButton", "click GunSelection.LeftButton");
        Assert.True(Shown("Gun1") && !Shown("Gun2") && !Shown("Gun3"));
        Assert.False(Part<Button>("LeftButton").interactable);
        Assert.True(Part<Button>("RightButton").interactable);
    }

    [Fact]
    public void J6_BuyingAGunUnlocksItOnlyWhenPaid()
    {
        Load("MainMenu");
        Do("click GunPanel.SetActive true", "click GunSelection.RightButton", "click GunSelection.MoneyGun");
        Assert.Equal(0, PlayerPrefs.GetInt("Gun2"));
        Assert.True(Shown("BuyButton") && !Shown("SelectButton"));
        Assert.True(Logged("In-app: product 1 not paid"));

        GSF_InAppController.Instance.paid = true;
        // Once paid, buying Gun3 saves its unlock, clears its locked flag and swaps in the select
        // button.
        Do("click GunSelection.RightButton", "click GunSelection.MoneyGun");
        Assert.Equal(1, PlayerPrefs.GetInt("Gun3"));
        Assert.True(Shown("SelectButton") && !Shown("BuyButton"));
        Assert.False(Part<GunAttributes>("Gun3").locked);
    }

    [Fact]
    public void J7_SelectSavesTheGunAndLoadsGamePlayBackLoadsMainMenu()
    {
        PlayerPrefs.SetInt("Gun2", 1);
        Load("MainMenu");
        Do("click GunPanel.SetActive true", "click GunSelection.RightButton", "click GunSelection.SelectGun");
        // Selecting the second gun saves CurrentGun as 1, so the saved index counts from zero.
        Assert.Equal(1, PlayerPrefs.GetInt("CurrentGun"));
        Assert.True(Shown("GunLoadingDialog"));
        Do("wait 0.1");
        Assert.NotNull(Find<GameManager>());

        Load("MainMenu");
        Do("click GunPanel.SetActive true", "click GunSelection.BackButton", "wait 0.1");
        Assert.NotNull(Find<MainMenu>());
        Assert.False(Shown("GunPanel"));
    }
}
