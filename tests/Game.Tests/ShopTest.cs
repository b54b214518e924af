/*
 * Drives the shop opened from the main menu with a chosen amount of salted gold. The tests buy
 * cars and weapons with gold, upgrade a weapon, buy props, spin the slot machine and leave the
 * shop. They check that a short balance leads to billing or the gold dialog. PayForTests stays off
 * here, so billing requests fail.
 */
using System;
using UnityEngine;
using Xunit;

public class ShopTest
{
    /// <summary>The shop opened from the main menu, with that much real gold.</summary>
    static void Shop(int gold)
    {
        Play.Start("MainMenu", () =>
        {
            PlayerPrefs.SetString(".loginDate", DateTime.Today.ToString());
            PlayerPrefs.SetInt(".gold.", LocalDB.SALT + gold);
            PlayerPrefs.SetInt(".changeDataWay.", 0);
        });
        Play.Do("wait 3", "click Shop", "wait 3");
        Assert.Equal("Shop", Application.loadedLevelName);
    }

    static int Gold { get { return LocalDB.gold - LocalDB.SALT; } }

    [Fact]
    public void BrowseCarsAndBuyOneWithGoldOrAskBillingWhenShort()
    {
        Shop(20000);
        Play.Do("click Shop/CarWeaponCommon/RightSign", "wait 1");
        Assert.False(LocalDB.carUnlocked[1]);
        Play.Do("click Shop/CarGoldBuy");
        Assert.True(LocalDB.carUnlocked[1]);
        Assert.Equal(1, LocalDB.curCarIdx);
        // Car 1 costs 15000, taking gold from 20000 to 5000.
        Assert.Equal(5000, Gold);

        Play.Do("wait 1", "click Shop/CarWeaponCommon/RightSign", "wait 1", "click Shop/CarGoldBuy", "wait 0.1");
        Assert.False(LocalDB.carUnlocked[2]);
        // Car 2 costs more than the 5000 left, so it asks billing item 5. That purchase fails, and
        // the failure toast is the last request.
        Assert.Equal("billing 5", Play.Sdk.Asked[Play.Sdk.Asked.Count - 2]);
        Assert.Equal("toast PURCHASE FAILED", Play.Sdk.Asked[Play.Sdk.Asked.Count - 1]);
    }

    [Fact]
    public void BuySelectAndUpgradeAWeaponOrHearThatGoldIsShort()
    {
        Shop(4500);
        Play.Do("click ShowAllBtn/WeaponBtn", "wait 1", "click Shop/WeaponGoldBuy");
        Assert.True(LocalDB.weaponUnlocked[0]);
        Assert.Equal(0, LocalDB.curWeaponIdx);
        // Weapon 0 costs 3000 and its first upgrade 300, leaving 1200.
        Assert.Equal(1500, Gold);
        Play.Do("click WeaponUpgrade/UpgradeBtn");
        Assert.Equal(1, LocalDB.weaponLevel[0]);
        Assert.Equal(1200, Gold);

        Play.Do("wait 1", "click Shop/CarWeaponCommon/RightSign", "wait 1", "click Shop/WeaponGoldBuy", "wait 0.5");
        Assert.False(LocalDB.weaponUnlocked[1]);
        // Weapon 1 costs more than 1200. Yes in the gold dialog then opens the bank tab.
        Assert.NotNull(Play.Active("Popup/GoldNoEnough"));
        Play.Do("click GoldNoEnough/Yes", "wait 0.5");
        Assert.Null(Play.Active("Popup/GoldNoEnough"));
        Assert.NotNull(Play.Active("Shop/bankContent"));

        Play.Do("click Shop/bankContent/Item2/Bank2", "wait 0.1");
        Assert.Contains("billing 2", Play.Sdk.Asked);
        // The unpaid bank request leaves gold unchanged.
        Assert.Equal(1200, Gold);
    }

    [Fact]
    public void MagnetShieldAndTheSlotMachineSpendTheirPrice()
    {
        Shop(3600);
        Play.Do("click ShowAllBtn/PropBtn", "wait 1", "click Shop/PropContent/Magnet/MagnetBuy", "click Shop/PropContent/Shield/ShieldBuy");
        Assert.Equal(2, LocalDB.magnetCount - LocalDB.SALT);
        Assert.Equal(2, LocalDB.shieldCount - LocalDB.SALT);
        // The magnet and the shield together cost 3300 of the 3600, and each count ends at 2.
        Assert.Equal(300, Gold);
        Play.Do("click Shop/PropContent/SlotBox/BoxBuy", "wait 1");
        Assert.NotNull(Play.Active("Popup/SlotDlg"));
        // Opening the slot machine spends the last 300.
        Assert.Equal(0, Gold);
        Play.Do("click SlotDlg/Content/StartGo", "wait 15");
        Assert.True(Gold > 0 || LocalDB.magnetCount - LocalDB.SALT > 2 || LocalDB.shieldCount - LocalDB.SALT > 2);
        int won = Gold;
        Play.Do("click SlotDlg/Content/StartGo", "wait 0.5");
        // A second spin costs another 300 when the winnings cover it; otherwise the gold dialog
        // opens.
        if (won >= 300) Assert.Equal(won - 300, Gold);
        else Assert.NotNull(Play.Active("Popup/GoldNoEnough"));
    }

    [Fact]
    public void StartGameLoadsTheLevelAndBackReturns()
    {
        Shop(300);
        Play.Do("click Shop/Back", "wait 3");
        Assert.Equal("MainMenu", Application.loadedLevelName);

        // A fresh start in level select goes through the pre-game shop straight into the level.
        Play.Start("SelectLevel");
        Play.Do("wait 2", "click 0_0", "wait 3", "click OnlyCarWeapon/StartGame", "wait 3");
        Assert.Equal("lv0", Application.loadedLevelName);
    }
}
