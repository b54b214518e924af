/*
 * Runs each paid purchase through the scene that sells it: gift and starter packs in the main
 * menu, gold, car and skill in the shop, revive and secret car in a level, and the full game in
 * the payment scene. Menu starts the main menu with salted gold and then turns on PayForTests, so
 * billing requests succeed until a test turns it off.
 */
using System;
using NorvaDex.Patterns;
using UnityEngine;
using Xunit;

/// <summary>Paid purchases, through the SDK stand-in's test-only switch, in the scene that asks for them.</summary>
public class PurchaseTest
{
    static void Menu(int gold = 300)
    {
        Play.Start("MainMenu", () =>
        {
            PlayerPrefs.SetString(".loginDate", DateTime.Today.ToString());
            PlayerPrefs.SetInt(".changeDataWay.", 0);
            PlayerPrefs.SetInt(".gold.", LocalDB.SALT + gold);
            PlayerPrefs.SetInt(".subLevel.", 14);
        });
        Play.Do("wait 3");
        // Set after the scene has started, because Play.Start resets the statics, the SDK's
        // included.
        Play.Sdk.PayForTests = true;
    }

    static int Gold { get { return LocalDB.gold - LocalDB.SALT; } }

    [Fact]
    public void GiftPackageAndStarterPackInTheMainMenu()
    {
        Menu();
        Play.Do("click Box", "wait 1", "click GiftDlg/Buy", "wait 0.1");
        Assert.Contains("billing 4", Play.Sdk.Asked);
        // The gift package adds 100000 gold to 300 and brings magnets to 11.
        Assert.Equal(100300, Gold);
        Assert.Equal(11, LocalDB.magnetCount - LocalDB.SALT);
        Play.Do("click GiftDlg/Cancel", "wait 1", "click NewPlayerGift", "wait 1", "click NewPlayerGiftDlg/Buy", "wait 0.1");
        // The starter pack adds 5000 more gold, brings shields to 13 and unlocks weapon 0. Its
        // button then leaves the menu.
        Assert.Equal(105300, Gold);
        Assert.Equal(13, LocalDB.shieldCount - LocalDB.SALT);
        Assert.True(LocalDB.weaponUnlocked[0]);
        Assert.False(LocalDB.hasNewPlayerGift);
        Assert.Null(Play.Active("MainMenu/NewPlayerGift"));
    }

    [Fact]
    public void GoldPackCarAndCarSkillInTheShop()
    {
        Menu(100);
        Play.Do("click Shop", "wait 3", "click ShowAllBtn/BankBtn", "wait 0.5", "click Shop/bankContent/Item1/Bank1", "wait 0.1");
        // Bank pack 1 adds 10000 to the starting 100.
        Assert.Equal(10100, Gold);
        // Two RightSign clicks move from car 0 to car 2, which is bought through billing item 5.
        Play.Do("click ShowAllBtn/CarBtn", "wait 1", "click Shop/CarWeaponCommon/RightSign", "wait 1",
            "click Shop/CarWeaponCommon/RightSign", "wait 1", "click Shop/CarGoldBuy", "wait 0.1");
        Assert.Contains("billing 5", Play.Sdk.Asked);
        Assert.True(LocalDB.carUnlocked[2]);
        Assert.Equal(2, LocalDB.curCarIdx);
        Play.Do("click CarSkill/ActiveSkill", "wait 0.1");
        Assert.Contains("billing 8", Play.Sdk.Asked);
        Assert.Equal(Global.CAR_SECOND_SKILL_ID[2], LocalDB.carSkill2Id[2]);
        Assert.Equal(Global.CAR_SECOND_SKILL_ID[2], PlayerPrefs.GetInt(".carActiveSkill2.2", -1));
    }

    static void Fall()
    {
        Vector3 p = PlayerCar.instance.transform.position;
        PlayerCar.instance.transform.position = new Vector3(p.x, -30, p.z);
        Play.Do("wait 2.5");
    }

    [Fact]
    public void ReviveAndSecretCarInTheLevel()
    {
        Menu();
        // Goes from the menu through level select and the pre-game shop into 0_1, then closes the
        // task dialog and waits until the car drives.
        Play.Do("click Play", "wait 3", "click 0_1", "wait 3", "click OnlyCarWeapon/StartGame", "wait 3", "click TaskDlg/CloseBtn", "wait 10");
        Fall();
        // With payment on, the fall goes straight to a revive purchase and counts one revive. The
        // car is back driving a few seconds later.
        Assert.Contains("billing " + Global.BUY_REVIVE, Play.Sdk.Asked);
        Assert.Equal(1, ReviveDlg.reviveCount);
        Play.Do("wait 3");
        Assert.False(PlayerCar.dying);
        Assert.Null(Play.Active("Popup/Failed"));

        Menu();
        // With payment off, the fall ends at the Failed dialog. Payment is turned on again only
        // for the secret car purchase.
        Play.Sdk.PayForTests = false;
        Play.Do("click Play", "wait 3", "click 0_1", "wait 3", "click OnlyCarWeapon/StartGame", "wait 3", "click TaskDlg/CloseBtn", "wait 10");
        Fall();
        Play.Do("click Failed/Content/Restart", "wait 1");
        Play.Sdk.PayForTests = true;
        // Buying the secret car unlocks car 5, selects it and reloads the level.
        Play.Do("click SecretCarDlg/Buy", "wait 0.1");
        Assert.True(LocalDB.secretCarUnlocked);
        Assert.True(LocalDB.carUnlocked[5]);
        Assert.Equal(5, LocalDB.curCarIdx);
        Play.Do("wait 3");
        Assert.Equal("lv0", Application.loadedLevelName);
    }

    /// <summary>Nothing in the game sends SHOW_PAYMENT_DLG; level select's mediator handles it by loading
    /// the payment scene, so the test sends it there.</summary>
    static void Payment()
    {
        Play.Do("click Play", "wait 3");
        Facade.Instance.SendNotification(Notifications.SHOW_PAYMENT_DLG);
        Play.Do("wait 3");
        Assert.Equal("Payment", Application.loadedLevelName);
    }

    [Fact]
    public void PaymentScenePaysForTheFullGameAndReturnsToLevelSelect()
    {
        Menu();
        Play.Sdk.PayForTests = false;
        Payment();
        Play.Do("wait 6", "click SecondPage/Pay", "wait 0.1");
        Assert.Contains("billing " + Global.BUY_ACTIVE, Play.Sdk.Asked);
        Play.Do("wait 3");
        Assert.Equal("SelectLevel", Application.loadedLevelName);
        // The unpaid request returns to level select without activating the game.
        Assert.False(LocalDB.gameActive());

        Play.Sdk.PayForTests = true;
        Payment();
        Play.Do("wait 6", "click SecondPage/Pay", "wait 3");
        Assert.True(LocalDB.gameActive());
        // Paying for the full game activates it and adds 5000 to the 300 gold.
        Assert.Equal(5300, Gold);
        Assert.Equal("SelectLevel", Application.loadedLevelName);
    }
}
