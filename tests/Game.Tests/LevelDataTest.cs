/*
 * For one level of each of the three worlds, the test unlocks every world through saved prefs and
 * goes from level select through the pre-game shop into the level scene. It then checks the end
 * distance, the task targets and the scene roots the level spawns.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

public class LevelDataTest
{
    [Fact]
    public void ALevelOfEachWorldLoadsItsTrackOrnamentsPropsAndTasks()
    {
        string[] worlds = { "Sand", "Ice", "Cake" };
        foreach (string level in new[] { "0_3", "1_7", "2_14" })
        {
            // Splits a level name such as "2_14" into world 2 and sub-level 14.
            int big = level[0] - '0', sub = int.Parse(level.Substring(2));
            Play.Start("SelectLevel", () =>
            {
                PlayerPrefs.SetInt(".bigLevel.", 2);
                PlayerPrefs.SetInt(".subLevel.", 14);
                PlayerPrefs.SetInt("Scene1", 1);
                PlayerPrefs.SetInt("Scene2", 1);
            });
            Play.Do("wait 2", "click " + level, "wait 3", "click OnlyCarWeapon/StartGame", "wait 3");
            Assert.Equal("lv0", Application.loadedLevelName);
            Assert.Equal(800, Game.endSceneZ);
            // The sugar target is half of the table entry at 15 * world + sub-level. For "1_7"
            // that is entry 22.
            Assert.Equal(new[] { 0, Global.LEVEL_SUGAR_COUNT[15 * big + sub] / 2, 60 }, Game.taskNums);
            Assert.Contains(Engine.Roots, r => r.name == Global.BOSS_SCENE_NAME[big]);
            Assert.Contains(Engine.Roots, r => r.name == worlds[big] + "Orna");
            Assert.Contains(Engine.Roots, r => r.name == "Sugar");
        }
    }
}
