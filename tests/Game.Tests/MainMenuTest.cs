/*
 * Checks the main menu scene: its animated background, the dialogs behind its buttons, the
 * settings, the exit flow, the SDK buttons, the daily login reward and the free coins. Menu stores
 * today's date as the last login, so the reward dialog stays closed unless a test leaves that date
 * out.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

public class MainMenuTest
{
    /// <summary>The main menu on a day whose login reward was already taken.</summary>
    static void Menu(bool keepSave = false)
    {
        // keepSave reuses the previous save file, so a second start shows what the first one
        // wrote.
        Play.Start("MainMenu", () => PlayerPrefs.SetString(".loginDate", DateTime.Today.ToString()), keepSave);
        Play.Do("wait 3");
    }

    [Fact]
    public void TheBackgroundRunsAndButtonsOpenTheirDialogs()
    {
        Menu();
        SceneRun run = Play.Active("MainMenu/sceneRun").GetComponent<SceneRun>();
        foreach (Transform tile in run.scenes.Concat(run.ornaments))
            Assert.True(tile.position.z > run.move.position.z - 60);
        Assert.NotEqual(0, run.car.localPosition.x);
        Assert.NotEqual(Quaternion.identity.eulerAngles, run.wheels[0].eulerAngles);
        foreach (var button in new[] { "Box:GiftDlg", "NewPlayerGift:NewPlayerGiftDlg", "Review:ReviewDlg" })
        {
            string[] pair = button.Split(':');
            Play.Do("click " + pair[0], "wait 1");
            Assert.NotNull(Play.Active(pair[1]));
            // Play does nothing while a dialog is open, so the scene stays on the main menu.
            Play.Do("click Play", "wait 1");
            Assert.Equal("MainMenu", Application.loadedLevelName);
            // The review dialog closes with No; the others close with Cancel.
            Play.Do("click " + pair[1] + "/" + (pair[0] == "Review" ? "No" : "Cancel"), "wait 1");
            Assert.Null(Play.Active(pair[1]));
        }
    }

    [Fact]
    public void PlayOpensLevelSelectAndShopOpensTheShopWithAllTabs()
    {
        Menu();
        Play.Do("click Play", "wait 3");
        Assert.Equal("SelectLevel", Application.loadedLevelName);

        Menu();
        Play.Do("click Shop", "wait 3");
        Assert.Equal("Shop", Application.loadedLevelName);
        Assert.Equal("MainMenu", Global.shopFromScene);
        Assert.NotNull(Play.Active("ShowAllBtn/BankBtn"));
    }

    [Fact]
    public void SettingsKeepTheVolumesAndSwitchTheControl()
    {
        Menu();
        Play.Do("click Setting", "wait 1");
        // The sliders are set directly. The asserts show that the values reach PlayerPrefs and the
        // music channel at once.
        Play.Active("Setting/Content/MusicBar").GetComponent<UISlider>().sliderValue = 0.25f;
        Play.Active("Setting/Content/SoundBar").GetComponent<UISlider>().sliderValue = 0f;
        Assert.Equal(0.25f, PlayerPrefs.GetFloat("music", 1));
        Assert.Equal(0f, PlayerPrefs.GetFloat("sound", 1));
        IceSoundManager sound = Play.Active("SoundManager").GetComponent<IceSoundManager>();
        Assert.Equal(0.25f, sound.GetChannel("music").volume);

        Play.Do("click Setting/Content/Gravity", "wait 0.1");
        Assert.True(LocalDB.useGravitySensor);
        Play.Do("click Setting/Content/Slip", "wait 0.1");
        Assert.False(LocalDB.useGravitySensor);
        Play.Do("click Setting/Content/Slip", "click Setting/Content/CloseBtn", "wait 1");
        Assert.Null(Play.Active("Popup/Setting"));

        // Leaving the menu before restarting on the same save shows that the settings were written
        // to it.
        Play.Do("click Play", "wait 3");
        Menu(true);
        Assert.Equal(1, PlayerPrefs.GetInt(".gravity.", 0));
        Assert.Equal(0.25f, LocalDB.musicVolume);
    }

    [Fact]
    public void ExitAsksFirstAndYesQuitsWithTheSaveWritten()
    {
        Play.Start("MainMenu");
        // No login date is set, so the reward dialog opens and Buy takes it. Then Gravity is
        // switched on before exiting.
        Play.Do("wait 3", "click LoginRewardDlg/Buy", "click Setting", "wait 1", "click Setting/Content/Gravity", "click Setting/Content/CloseBtn", "wait 1");
        Play.Do("click Exit", "wait 1");
        Assert.NotNull(Play.Active("ExitDlg"));
        Play.Do("click ExitDlg/No", "wait 1");
        Assert.Null(Play.Active("ExitDlg"));
        Play.Do("key Escape", "wait 1");
        Assert.NotNull(Play.Active("ExitDlg"));
        // The quit happens between 0.2 s and 0.5 s after Yes.
        Play.Do("click ExitDlg/Yes", "wait 0.2");
        Assert.False(Engine.quit);
        Play.Do("wait 0.3");
        Assert.True(Engine.quit);

        Play.Start("MainMenu", keepSave: true);
        Play.Do("wait 3");
        Assert.Null(Play.Active("LoginRewardDlg"));
        Assert.True(LocalDB.useGravitySensor);
        // The second start shows that the reward (300 to 600 gold) and the gravity setting were
        // saved before quitting.
        Assert.Equal(600, LocalDB.gold - LocalDB.SALT);
    }

    [Fact]
    public void SdkButtonsShowAboutAchievementsAndLeaderboards()
    {
        Menu();
        Play.Sdk.UnlockAchievement("ACHIEVEMENT_ID_CLEARANCE_ONE");
        // Achieve is clicked twice. Each click shows achievements, but they load only once.
        Play.Do("click About", "click Rank", "click Achieve", "wait 0.1", "click Achieve", "wait 0.1");
        Assert.Contains("alert ABOUT: Drive the candy car, collect the sugar and reach the end of each level. [OK]", Play.Sdk.Asked);
        Assert.Contains("leaderboards", Play.Sdk.Asked);
        Assert.Equal(2, Play.Sdk.Asked.FindAll(a => a == "achievements").Count);
        Assert.Single(Play.Sdk.Asked.FindAll(a => a == "load achievements"));
        Assert.True(LocalDB.clearanceOne);
        Assert.Equal(1, PlayerPrefs.GetInt(".clearOne", 0));
    }

    [Fact]
    public void LoginRewardPaysOncePerDay()
    {
        Play.Start("MainMenu");
        Play.Do("wait 3");
        Assert.NotNull(Play.Active("LoginRewardDlg"));
        Play.Do("click LoginRewardDlg/Buy", "wait 1");
        Assert.Null(Play.Active("LoginRewardDlg"));
        Assert.Equal(600, LocalDB.gold - LocalDB.SALT);
        // The login date is saved in the invariant culture's format.
        Assert.Equal(DateTime.Today.ToString(System.Globalization.CultureInfo.InvariantCulture), PlayerPrefs.GetString(".loginDate", ""));

        Play.Do("click Play", "wait 3");
        Menu(true);
        Assert.False(LocalDB.hasLoginReward);
        Assert.Null(Play.Active("LoginRewardDlg"));

        // A date saved in another culture's form, before the device's changed.
        Play.Start("MainMenu", () => PlayerPrefs.SetString(".loginDate", new DateTime(2026, 11, 30).ToString(new System.Globalization.CultureInfo("de-DE"))));
        // The reward dialog opens again for the older date, and the menu still leads on to level
        // select.
        Play.Do("wait 3", "click LoginRewardDlg/Buy", "wait 1", "click Play", "wait 3");
        Assert.Equal("SelectLevel", Application.loadedLevelName);
    }

    [Fact]
    public void FreeCoinsAddGoldAndRefreshTheNumbers()
    {
        Menu();
        Play.Do("click FreeGold");
        Assert.Contains("offer wall (grants nothing here)", Play.Sdk.Asked);
        // Stands in for the SDK callback that grants 500 free coins, taking gold from 300 to 800.
        FacadeListener.GetFreeGoldSuccessEvent(500);
        Assert.Equal(800, LocalDB.gold - LocalDB.SALT);
        Assert.Contains("toast get free coins success, 500", Play.Sdk.Asked);
    }
}
