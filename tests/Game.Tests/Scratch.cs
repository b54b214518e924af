using System;
using System.IO;
using UnityEngine;
using Xunit;
public class Scratch
{
    [Fact]
    public void Run()
    {
        var old = Console.Out;
        for (int b = 0; b < 3; b++) for (int s = 0; s < 15; s++) {
            var sw = new StringWriter(); Console.SetOut(sw);
            Play.Start("SelectLevel", () => { PlayerPrefs.SetInt(".bigLevel.", 2); PlayerPrefs.SetInt(".subLevel.", 14); PlayerPrefs.SetInt("Scene1", 1); PlayerPrefs.SetInt("Scene2", 1); });
            Play.Do("wait 2", "click " + b + "_" + s, "wait 3", "click OnlyCarWeapon/StartGame", "wait 3", "click TaskDlg/CloseBtn", "wait 25");
            Console.SetOut(old);
            string o = sw.ToString();
            Console.WriteLine("LV " + b + "_" + s + " " + Application.loadedLevelName + " complete=" + (Play.Active("Popup/Complete") != null || Play.Active("Popup/GiftDlg") != null) + " " + (o.Contains("Error") ? o.Substring(o.IndexOf("Error"), 150) : ""));
        }
    }
}
