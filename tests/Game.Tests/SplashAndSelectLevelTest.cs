/*
 * Checks that each splash scene leads to the main menu and starts the SDK once per run. In level
 * select it checks page turning, world and level locks, the pre-game shop, score submission and
 * Back. Select starts level select with the highest world and sub-level unlocked, and saves a
 * score of 1200 for level 0_0.
 */
using System;
using UnityEngine;
using Xunit;

public class SplashAndSelectLevelTest
{
    [Fact]
    public void EachSplashLeadsToTheMainMenuAndTheSdkStartsOnce()
    {
        foreach (string splash in new[] { "Splash", "SplashTV", "SplashYiDongJiDi" })
        {
            Play.Start(splash);
            Play.Do("wait 8");
            Assert.NotNull(Play.Active("MainMenu/Play"));
            Assert.Null(Play.Active(splash));
        }
        Play.Start("Splash");
        Play.Do("wait 8");
        // Loading the splash again in the same run does not start the SDK a second time; only one
        // "init" is asked.
        Application.LoadLevel("Splash");
        Play.Do("wait 8");
        Assert.Single(Play.Sdk.Asked.FindAll(a => a == "init"));
    }

    static void Select(int maxBigLevel, int maxSubLevel)
    {
        Play.Start("SelectLevel", () =>
        {
            PlayerPrefs.SetInt(".bigLevel.", maxBigLevel);
            PlayerPrefs.SetInt(".subLevel.", maxSubLevel);
            // The 1200 saved for level 0_0 is the total score that Submit sends.
            PlayerPrefs.SetInt(".score.00", 1200);
        });
        Play.Do("wait 2");
    }

    [Fact]
    public void PagesTurnAndALockedWorldStaysLockedBelowItsStars()
    {
        Select(1, 0);
        Play.Do("click SelectLevel/Right", "wait 1");
        Assert.Equal(1, SelectLevel.curBigLevel);
        // World 1 is unlocked by the saved progress but still shows its lock, so clicking 1_0
        // stays in level select.
        Assert.NotNull(Play.Active("SelectLevel/SceneLock"));
        Play.Do("click 1_0", "wait 2");
        Assert.Equal("SelectLevel", Application.loadedLevelName);
        // After two Right clicks from world 1, the page is on world 2.
        Play.Do("click SelectLevel/Right", "click SelectLevel/Right", "wait 1");
        Assert.Equal(2, SelectLevel.curBigLevel);
        Play.Do("click SelectLevel/Left", "wait 1");
        Assert.Equal(1, SelectLevel.curBigLevel);
    }

    [Fact]
    public void AnUnlockedLevelOpensThePreGameShopWithThatLevel()
    {
        Select(0, 2);
        // 0_5 is beyond the highest unlocked sub-level 2, so the click stays in level select.
        Play.Do("click 0_5", "wait 2");
        Assert.Equal("SelectLevel", Application.loadedLevelName);
        Play.Do("click 0_2", "wait 2");
        Assert.Equal("Shop", Application.loadedLevelName);
        Assert.Equal(2, SelectLevel.curSubLevel);
        Assert.False(Global.shopShowAllBtn);
        Assert.NotNull(Play.Active("Shop/OnlyCarWeapon/StartGame"));

        Select(0, 3);
        Play.Do("click 0_3", "wait 1");
        // At sub-level 3, the gift dialog opens before the shop. Cancel then goes on to the shop.
        Assert.NotNull(Play.Active("Popup/GiftDlg"));
        Play.Do("click GiftDlg/Cancel", "wait 2");
        Assert.Equal("Shop", Application.loadedLevelName);
    }

    [Fact]
    public void BackReturnsToTheMenuAndSubmitSendsTheTotalScore()
    {
        Select(0, 0);
        Play.Do("click SelectLevel/Submit");
        Assert.Contains("score YOUR_LEADERBOARD_ID 1200", Play.Sdk.Asked);
        Play.Do("click SelectLevel/Back", "wait 2");
        Assert.Equal("MainMenu", Application.loadedLevelName);
    }
}
