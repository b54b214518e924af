/*
 * Plays whole runs of a level through the host's commands and checks the dialogs, car movement,
 * items, pausing, failing and saved progress. Level reaches the level scene through the menu and
 * the pre-game shop, with salted gold and a random seed. Drive then closes the task dialog and
 * waits until the car is ready. Fall drops the car below the track to fail the run.
 */
using System;
using UnityEngine;
using Xunit;

public class LevelTest
{
    /// <summary>A level started from the pre-game shop, as the player gets there, with that much real gold.</summary>
    static void Level(string level, int gold = 300, Action save = null, int seed = 0)
    {
        Play.Start("MainMenu", () =>
        {
            PlayerPrefs.SetString(".loginDate", DateTime.Today.ToString());
            PlayerPrefs.SetInt(".changeDataWay.", 0);
            // Gold is stored with LocalDB.SALT added, so the test writes SALT plus the real amount
            // and reads it back the same way.
            PlayerPrefs.SetInt(".gold.", LocalDB.SALT + gold);
            PlayerPrefs.SetInt(".subLevel.", 14);
            // The save callback runs after the defaults, so a test can override them, for example
            // ".subLevel." back to 0.
            if (save != null) save();
        });
        Play.Do("wait 3", "click Play", "wait 3", "click " + level, "wait 3");
        // Seeding just before StartGame makes the level's random draws repeat. The CheatDlg test
        // depends on this: seed 1 shows the cheat dialog and the default seed 0 does not.
        UnityEngine.Random.seed = seed;
        Play.Do("click OnlyCarWeapon/StartGame", "wait 3");
        Assert.Equal("lv0", Application.loadedLevelName);
    }

    static void Drive()
    {
        // Closing the task dialog starts the run. The 10 s wait covers the countdown until the car
        // is ready.
        Play.Do("click TaskDlg/CloseBtn", "wait 10");
        Assert.True(PlayerCar.isReady);
    }

    static float Z { get { return PlayerCar.instance.transform.position.z; } }

    /// <summary>The car falls off the track, as the engine's physics would drop it.</summary>
    static void Fall()
    {
        Vector3 p = PlayerCar.instance.transform.position;
        p.y = -30;
        PlayerCar.instance.transform.position = p;
        Play.Do("wait 2");
    }

    [Fact]
    public void TaskDialogThenCountdownThenTheCarDrivesToTheEnd()
    {
        Level("0_0", save: () => PlayerPrefs.SetInt(".subLevel.", 0));
        Assert.NotNull(Play.Active("Popup/TaskDlg"));
        Assert.Equal("18", Play.Active("TaskDlg/Content/Detail/Detail1/Num").GetComponent<UILabel>().text);
        Play.Do("wait 5");
        // While the task dialog is still open, the car has not left z 0, even after 5 s.
        Assert.Equal(0, Z);
        Drive();
        float z = Z;
        Play.Do("wait 1");
        Assert.True(Z > z + 50);
        Assert.True(GameUI.curSugar > 0);
        Assert.Equal(GameUI.curSugar + "/36", Play.Active("GameUI/SugarNum").GetComponent<UILabel>().text);
        Assert.True(GameUI.score > 0);
        Assert.Equal(GameUI.score.ToString(), Play.Active("GameUI/ScoreNum").GetComponent<UILabel>().text);

        Play.Do("wait 15");
        Assert.NotNull(Play.Active("Popup/Complete"));
        // Finishing 0_0 with 2 stars raises gold from 300 to 400 and moves the saved sub-level
        // from 0 to 1.
        Assert.Equal(2, LocalDB.levelStars[0, 0]);
        Assert.Equal(400, LocalDB.gold - LocalDB.SALT);
        Assert.Equal(2, PlayerPrefs.GetInt(".star.00", 0));
        Assert.Equal(LocalDB.SALT + 2, LocalDB.totalStar);
        Assert.Equal(1, LocalDB.maxSubLevel);
        Assert.Equal(1, PlayerPrefs.GetInt(".subLevel.", 0));
    }

    [Fact]
    public void StarsFromACompletedLevelUnlockTheNextWorld()
    {
        Level("0_14", save: () =>
        {
            // Levels 0_0 to 0_13 at 2 stars each give 28 stars. Finishing 0_14 with 2 more makes
            // the 30 checked below, and that total unlocks world 1.
            for (int i = 0; i < 14; i++) PlayerPrefs.SetInt(".star.0" + i, 2);
        });
        Assert.False(LocalDB.sceneUnlocked[1]);
        Drive();
        // From a fifth of the level's speed of 100 up to it, 0.3 a step.
        Play.Do("wait 2");
        Assert.Equal(Game.carSpeed, PlayerCar.moveSpeed);
        Play.Do("wait 15");
        Assert.Equal(LocalDB.SALT + 30, LocalDB.totalStar);
        Assert.True(LocalDB.sceneUnlocked[1]);
        Assert.Equal(1, PlayerPrefs.GetInt("Scene1", 0));
    }

    [Fact]
    public void ItemsOnTheTrackTakeEffectAndCountForTheCupAndLifeTasks()
    {
        // 0_4 holds a banana, three cups, a fence and a speed pickup on the car's lane; seed 4 gives the task
        // dialog and then the complete dialog.
        Level("0_4", seed: 4);
        // The 8.1 s wait is timed so the car has just reached the banana on its lane.
        Play.Do("click TaskDlg/CloseBtn", "wait 8.1");
        Assert.True(PlayerCar.bananaState);
        Play.Do("press LeftBtn", "wait 0.2", "release LeftBtn");
        Assert.True(PlayerCar.instance.transform.position.x > 0.5f);
        Play.Do("press RightBtn", "wait 0.2", "release RightBtn", "wait 3.5");
        Assert.False(PlayerCar.bananaState);
        Assert.Equal("3/3", Play.Active("GameUI/Task/Task1/Num").GetComponent<UILabel>().text);
        // Hitting the fence costs one life, leaving 2, and the third life icon shows as missed.
        Assert.Equal(2, GameUI.life);
        Assert.NotNull(Play.Active("GameUI/Life/Missed/Icon3"));
        Play.Do("wait 5.5");
        // The speed pickup raises the car to 1.5 times the level speed.
        Assert.Equal(Game.carSpeed * 1.5f, PlayerCar.moveSpeed);
        Play.Do("wait 5");
        Assert.NotNull(Play.Active("Popup/Complete"));
        Assert.Equal(2, LocalDB.levelStars[0, 4]);
    }

    [Fact]
    public void PauseByButtonOrEscapeThenResumeRestartOrMenu()
    {
        Level("0_1");
        Drive();
        Play.Do("press LeftBtn", "wait 0.5");
        float x = PlayerCar.instance.transform.position.x;
        // Holding left for 0.5 s moves the car more than 2 units to the left of the lane centre.
        Assert.True(x < -2);
        Play.Do("release LeftBtn", "press RightBtn", "wait 0.3", "release RightBtn");
        Assert.True(PlayerCar.instance.transform.position.x > x + 2);
        Play.Do("click GameUI/Pause", "wait 1");
        Assert.NotNull(Play.Active("Popup/Pause"));
        float z = Z;
        Play.Do("wait 1");
        // While the pause popup is open, the car's z does not change.
        Assert.Equal(z, Z);
        Play.Do("click Pause/Content/Resume", "wait 1");
        Assert.Null(Play.Active("Popup/Pause"));
        Assert.True(Z > z);

        Play.Do("key Escape", "wait 1");
        Assert.NotNull(Play.Active("Popup/Pause"));
        PlayerCar car = PlayerCar.instance;
        Play.Do("click Pause/Content/Restart", "wait 3");
        Assert.Equal("lv0", Application.loadedLevelName);
        // Restart reloads the level, so a new car exists and starts again at z 0.
        Assert.NotSame(car, PlayerCar.instance);
        Assert.Equal(0, Z);

        Drive();
        Play.Do("key Escape", "wait 1", "click Pause/Content/Menu", "wait 3");
        Assert.Equal("SelectLevel", Application.loadedLevelName);
    }

    [Fact]
    public void AWeaponFiresAndMagnetAndShieldUseTheirCountsThenAskBilling()
    {
        Level("0_1", save: () =>
        {
            // A shield count equal to SALT means no shields. Clicking Shield then asks billing
            // item 3 instead of raising the shield.
            PlayerPrefs.SetInt(".shield.", LocalDB.SALT);
            PlayerPrefs.SetInt(".currentWeapon.", 0);
        });
        Drive();
        Transform bullet = Play.Active("Bullet").transform;
        float z = bullet.position.z;
        Assert.True(z > Z);
        Play.Do("wait 0.1");
        Assert.True(bullet.position.z > z);
        Play.Do("click GameUI/Magnet");
        // One magnet click brings the count to 0, so the default save holds one magnet.
        Assert.Equal(0, LocalDB.magnetCount - LocalDB.SALT);
        Assert.True(PlayerCar.magnetState);
        Assert.Equal("X 0", Play.Active("GameUI/Magnet/Num").GetComponent<UILabel>().text);
        Assert.DoesNotContain("billing 3", Play.Sdk.Asked);
        Play.Do("click GameUI/Shield");
        Assert.False(PlayerCar.shieldState);
        Assert.Contains("billing 3", Play.Sdk.Asked);
    }

    [Fact]
    public void AFailedRunOpensReviveWithEnoughGoldElseAsksBilling()
    {
        // 6000 gold covers one revive. Buying it leaves 1000, so the revive costs 5000.
        Level("0_1", 6000);
        Drive();
        Fall();
        Assert.NotNull(Play.Active("Popup/Revive"));
        Play.Do("click Revive/Buy", "wait 2");
        Assert.Equal(1000, LocalDB.gold - LocalDB.SALT);
        Assert.False(PlayerCar.dying);

        // With only 1000 gold left, the second fall skips the Revive popup and asks billing for a
        // revive. The Failed popup follows about a second later.
        Fall();
        Assert.Null(Play.Active("Popup/Revive"));
        Assert.Contains("billing " + Global.BUY_REVIVE, Play.Sdk.Asked);
        Play.Do("wait 1");
        Assert.NotNull(Play.Active("Popup/Failed"));
    }

    [Fact]
    public void FailedDialogOffersTheSecretCarThenGoesOn()
    {
        Level("0_1", 6000);
        Drive();
        Fall();
        Play.Do("click Revive/Close", "wait 1");
        Assert.NotNull(Play.Active("Popup/Failed"));
        Play.Do("click Failed/Content/Restart", "wait 1");
        // Without the secret car, Restart from the Failed dialog first offers it. Cancel then goes
        // on to reload the level.
        Assert.NotNull(Play.Active("Popup/SecretCarDlg"));
        Play.Do("click SecretCarDlg/Cancel", "wait 3");
        Assert.Equal("lv0", Application.loadedLevelName);
        Assert.Null(Play.Active("Popup/Failed"));

        // With the secret car saved as unlocked, this run leaves through Menu to level select.
        Level("0_1", 6000, () => PlayerPrefs.SetString(".secretCarUnlocked.", "True"));
        Drive();
        Fall();
        Play.Do("click Revive/Close", "wait 1", "click Failed/Content/Menu", "wait 3");
        Assert.Equal("SelectLevel", Application.loadedLevelName);
    }

    [Fact]
    public void CheatDialogLeadsToTheTaskDialog()
    {
        Level("0_1");
        Assert.False(GameUI.cheatShowed);
        Assert.NotNull(Play.Active("Popup/TaskDlg"));

        // Seed 1 makes the level open the cheat dialog in place of the task dialog. The task
        // dialog appears once the cheat dialog is closed.
        Level("0_1", seed: 1);
        Assert.True(GameUI.cheatShowed);
        Assert.NotNull(Play.Active("Popup/CheatDlg"));
        Assert.Null(Play.Active("Popup/TaskDlg"));
        Play.Do("click CheatDlg/CloseBtn", "wait 1");
        Assert.NotNull(Play.Active("Popup/TaskDlg"));
    }
}
