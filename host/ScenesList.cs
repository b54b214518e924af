// The start does the engine's part: this is the scene list of the build settings, with the root objects and
// the game behaviours each scene holds. What else a scene holds is not written: the engine stand-in makes it
// blank where the game looks it up.
using System;
using System.Linq;
using NorvaDex.Utils;
using UnityEngine;

public static class ScenesList
{
    public static void Register()
    {
        Engine.AddScene("Splash", () => Root("Splash", typeof(Splash), typeof(AsyncLoader), typeof(InitTaltetix)));
        Engine.AddScene("SplashTV", () => Root("SplashTV", typeof(SplashTV), typeof(AsyncLoader)));
        Engine.AddScene("SplashYiDongJiDi", () => Root("SplashYiDongJiDi", typeof(SplashYiDongJiDi), typeof(AsyncLoader)));
        Scene("MainMenu", () => Root("MainMenu", typeof(MainMenu)));
        Scene("SelectLevel", () => Root("SelectLevel", typeof(SelectLevel)));
        Scene("Shop", () =>
        {
            // The carousels the scene fills in its inspector: the five cars (the secret car is added
            // when unlocked) and the weapons with a slot on either side.
            Shop shop = (Shop)Root("Shop", typeof(Shop))[0];
            shop.cars = Slots<UIAutoRotate>(shop.carContent.transform, "Car", Global.TOTAL_CAR - 1).ToList();
            shop.weapons = Slots<UIAutoRotate>(shop.weaponContent.transform, "Weapon", Global.TOTAL_WEAPON + 2);
            SlotMachine();
        });
        Scene("lv0", () =>
        {
            Root("UIRoot/Camera/Anchor/GameUI", typeof(GameUI));
            Root("Game", typeof(Game));
            SlotMachine();
        });
        Scene("Payment", () => Root("Payment/Camera/Anchor/Payment", typeof(PaymentDlg)));
    }

    /// <summary>Every scene that plays sound also holds the sound root. It comes after the scene's own
    /// roots, whose Awake loads the save, so that it applies the saved volumes.</summary>
    static void Scene(string name, Action build)
    {
        Engine.AddScene(name, () =>
        {
            build();
            Root("SoundManager", typeof(SoundManager));
        });
    }

    /// <summary>The slot machine popup as its inspector sets it up: a reward icon of each kind with its
    /// chance in percent, and five stops for the marker.</summary>
    static void SlotMachine()
    {
        SlotDlg slot = (SlotDlg)Root("Popup/Camera/Anchor/Popup/SlotDlg", typeof(SlotDlg))[0];
        Transform items = slot.transform.Find("Content/Items");
        slot.itemReward = (SlotDlg.ITEM_TYPE[])Enum.GetValues(typeof(SlotDlg.ITEM_TYPE));
        slot.itemProb = new[] { 10, 20, 10, 20, 5, 10, 25, 40 };
        slot.itemList = Slots<Transform>(items, "Item", slot.itemReward.Length).Select(t => t.gameObject).ToArray();
        slot.initPosItem = Slots<Transform>(items, "Pos", 5);
    }

    static Component[] Root(string path, params Type[] behaviours)
    {
        GameObject go = Engine.SceneObject(path);
        return behaviours.Select(t => go.AddComponent(t)).ToArray();
    }

    static T[] Slots<T>(Transform parent, string name, int count) where T : Component
    {
        return Enumerable.Range(0, count).Select(i => parent.Find(name + i).GetComponent<T>()).ToArray();
    }
}
