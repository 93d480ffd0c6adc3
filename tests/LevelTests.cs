using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class LevelTests : Play
{
    [Fact]
    public void J8_LevelStartsAtSpawnPointWithHealthScoreUpgradesAndStory()
    {
        PlayerPrefs.SetInt("score", 1500);
        PlayerPrefs.SetInt("healthLevel", 2);
        PlayerPrefs.SetInt("gunLevel", 1);
        Load("MainMenu");
        Do("click MainMenu.PlayButton", "wait 0.2");

        Assert.Equal(new Vector3(0, 20, 0).ToString(), Obj("Player").transform.position.ToString());
        Assert.Equal(85, GameManager.instance.playerHealth);
        Assert.Equal(85, GameManager.instance.totalHealth);
        Assert.Equal("1500", Part<Text>("Coins").text);
        Assert.True(Shown("GunLevel1") || Obj("GunLevel1").activeSelf);
        Assert.False(Obj("GunLevel2").activeSelf);
        Assert.True(Obj("HealthLevel2").activeSelf);
        Assert.True(Shown("StoryDialog"));
        Assert.Equal(1, PlayerPrefs.GetInt("Start"));
    }
}
