// The start does the engine's part: this is the scene list of the build settings, with the root objects and
// the game behaviours each scene holds. What else a scene holds is not written: the engine stand-in makes it
// blank where the game looks it up.
using System;
using NorvaDex.Utils;
using UnityEngine;

public static class ScenesList
{
    public static void Register()
    {
        Scene("Splash", () => Root("Splash", typeof(Splash), typeof(AsyncLoader), typeof(InitTaltetix)));
        Scene("SplashTV", () => Root("SplashTV", typeof(SplashTV), typeof(AsyncLoader)));
        Scene("SplashYiDongJiDi", () => Root("SplashYiDongJiDi", typeof(SplashYiDongJiDi), typeof(AsyncLoader)));
        Scene("MainMenu", () => Root("MainMenu", typeof(MainMenu)));
        Scene("SelectLevel", () => Root("SelectLevel", typeof(SelectLevel)));
        Scene("Shop", () => Root("Shop", typeof(Shop)));
        Scene("lv0", () =>
        {
            Root("UIRoot/Camera/Anchor/GameUI", typeof(GameUI));
            Root("Game", typeof(Game));
        });
        Scene("Payment", () => Root("Payment/Camera/Anchor/Payment", typeof(PaymentDlg)));
    }

    /// <summary>Every scene also holds the sound root.</summary>
    static void Scene(string name, Action build)
    {
        Engine.AddScene(name, () =>
        {
            Root("SoundManager", typeof(SoundManager));
            build();
        });
    }

    static void Root(string path, params Type[] behaviours)
    {
        GameObject go = Engine.SceneObject(path);
        foreach (Type t in behaviours) go.AddComponent(t);
    }
}
