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
        Scene("MainMenu", () =>
        {
            // The background run, set up before the menu wakes as a loaded scene is: track tiles along z,
            // each with a Body as deep as the tile is long plus the overlap, an ornament with each,
            // the car's wheels and the range the car turns in.
            GameObject root = Engine.SceneObject("MainMenu");
            root.SetActive(false);
            SceneRun run = ((MainMenu)Root("MainMenu", typeof(MainMenu))[0]).sceneRun;
            run.scenes = Slots<Transform>(run.transform, "Scene", 4).ToList();
            run.ornaments = Slots<Transform>(run.transform, "Ornament", 4).ToList();
            for (int i = 0; i < run.scenes.Count; i++)
            {
                run.scenes[i].position = run.ornaments[i].position = new Vector3(0, 0, i * 30);
                run.scenes[i].Find("Body").localScale = new Vector3(1, 1, 31);
            }
            run.wheels = Slots<Transform>(run.car, "Wheel", 4);
            run.car_move_x_range = new Vector2(-3, 3);
            root.SetActive(true);
        });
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
            // The camera behind and above the car, its background anchor far ahead: the track and the
            // props are spawned up to that anchor.
            Engine.SceneObject("Main Camera").transform.position = new Vector3(0, 12, -15);
            Engine.SceneObject("Main Camera/Bg").transform.localPosition = new Vector3(0, 0, 100);
            // The track pieces' width, and each car's bullet prefab for each weapon.
            foreach (string world in new[] { "Sand", "Ice", "Cake" })
                foreach (string piece in new[] { "Start", "End", world + "1" })
                    Prefab<Scene>("Scenes/" + world + "/" + piece).boundWidth = 12;
            Transform[] bullets = Enumerable.Range(0, Global.TOTAL_WEAPON).Select(i => Prefab<Bullet>("Bullets/Bullet" + i).transform).ToArray();
            for (int i = 0; i < Global.TOTAL_CAR; i++) Prefab<PlayerCar>("Cars/Car" + i).Bullets = bullets;
            // The type of each prop that the level data names besides sugar. The car's changed bodies are
            // Props/Bottle and Props/Oreo, so the pickups that change it have names of their own.
            var props = new[] { ("Banana", Item.ITEM_TYPE.BANANA), ("Speed", Item.ITEM_TYPE.SPEED), ("Cup", Item.ITEM_TYPE.CUP),
                ("Fence", Item.ITEM_TYPE.FENCE), ("Tomato", Item.ITEM_TYPE.TOMATO), ("Balloon", Item.ITEM_TYPE.BALLOON),
                ("SceneTurn", Item.ITEM_TYPE.SCENE_TURN_TRIGGER), ("Magnet", Item.ITEM_TYPE.MAGNET), ("HelpTrigger", Item.ITEM_TYPE.HELP_TRIGGER),
                ("ChangeSmall", Item.ITEM_TYPE.CHANGE_SMALL), ("ChangeBottle", Item.ITEM_TYPE.CHANGE_BOTTLE), ("ChangeOreo", Item.ITEM_TYPE.CHANGE_AREO) };
            foreach (var (name, type) in props) Prefab<Item>("Props/" + name).type = type;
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
        // The rarest first: the pick takes the first reward whose 100 - chance the roll reaches.
        slot.itemReward = new[] { SlotDlg.ITEM_TYPE.goldX5000, SlotDlg.ITEM_TYPE.magnetX2, SlotDlg.ITEM_TYPE.shieldX2, SlotDlg.ITEM_TYPE.goldX1000,
            SlotDlg.ITEM_TYPE.magnetX1, SlotDlg.ITEM_TYPE.shieldX1, SlotDlg.ITEM_TYPE.goldX500, SlotDlg.ITEM_TYPE.goldX100 };
        slot.itemProb = new[] { 5, 10, 10, 10, 20, 20, 25, 40 };
        slot.itemList = Slots<Transform>(items, "Item", slot.itemReward.Length).Select(t => t.gameObject).ToArray();
        slot.initPosItem = Slots<Transform>(items, "Pos", 5);
    }

    static Component[] Root(string path, params Type[] behaviours)
    {
        GameObject go = Engine.SceneObject(path);
        return behaviours.Select(t => go.AddComponent(t)).ToArray();
    }

    /// <summary>The behaviour of that type on the prefab at a Resources path.</summary>
    static T Prefab<T>(string path) where T : Component
    {
        return ((GameObject)Resources.Load(path)).GetComponent<T>();
    }

    static T[] Slots<T>(Transform parent, string name, int count) where T : Component
    {
        return Enumerable.Range(0, count).Select(i => parent.Find(name + i).GetComponent<T>()).ToArray();
    }
}
