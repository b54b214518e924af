/*
 * A test that builds a throwaway project folder holding the Data subfolders and a copy of
 * Task.txt, then moves the working directory there. It defines scene 0_0, whose exporter roots
 * hold track, ornament and prop children placed along z, loads it and reads back Scene0_0.txt. It
 * then loads lv0 and checks what was built from those files: the end z, the track order, the prop
 * count and the ornament position. A second scene with a stray child checks that its prop entry
 * comes out as null.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class ExportInfoTest
{
    [Fact]
    public void ExportedLevelIsWhatTheLevelLoaderBuilds()
    {
        string folder = Path.Combine(Path.GetTempPath(), "export-" + System.Guid.NewGuid());
        string data = Path.Combine(folder, "Assets", "Resources", "Data");
        foreach (string d in new[] { "Scene", "Ornament", "Prop" }) Directory.CreateDirectory(Path.Combine(data, d));
        // Task.txt comes from the real resources (Resources.folder if set, else found upward)
        // before Resources.folder is pointed at the temp folder.
        File.Copy(Path.Combine(Resources.folder ?? FindResources(), "Data", "Task.txt"), Path.Combine(data, "Task.txt"));
        string cwd = Directory.GetCurrentDirectory();
        try
        {
            Directory.SetCurrentDirectory(folder);
            Play.Start("Payment");
            // From here on, Resources.Load reads the temp folder's Assets/Resources.
            Resources.folder = Path.Combine(folder, "Assets", "Resources");
            // The author's level scene: the track, ornaments and props laid out under exporters.
            Engine.AddScene("0_0", () =>
            {
                Export("Track", ExportInfo.Type.SCENE, "Start_1:0", "Sand1_2:40", "End_3:80");
                Export("Ornaments", ExportInfo.Type.ORNAMENT, "SandOrna_1:10");
                Export("Props", ExportInfo.Type.PROP, "Sugar_1:20", "Sugar_2:30");
                Engine.SceneObject("Main Camera/Bg");
            });
            Application.LoadLevel("0_0");
            Play.Do("wait 0.1");
            string scene = File.ReadAllText(Path.Combine(data, "Scene", "Scene0_0.txt"));
            // "Start_1:0" must come out as an entry named Start at z 0.
            Assert.StartsWith("[{\"name\":\"Start\",\"x\":0.0,\"y\":0.0,\"z\":0.0}", scene);

            Application.LoadLevel("lv0");
            Play.Do("wait 0.1");
            // End_3 was placed at z 80, so the level's end must be there.
            Assert.Equal(80, Game.endSceneZ);
            Assert.Equal(new[] { "Start", "Sand1", "End" }, Engine.Roots.Where(r => r.GetComponents<Scene>().Length > 0).Select(r => r.name));
            // Sugar_1 and Sugar_2 must both come back as roots named Sugar.
            Assert.Equal(2, Engine.Roots.Count(r => r.name == "Sugar"));
            Assert.Equal(10, Engine.Roots.Single(r => r.name == "SandOrna").transform.position.z);

            // A child that is neither an item nor on the layer leaves its entry empty.
            Engine.AddScene("0_1", () =>
            {
                Export("Props", ExportInfo.Type.PROP, "Sugar_1:20");
                // Marker has no Item and is not on the Ornament layer.
                new GameObject("Marker").transform.parent = Engine.SceneObject("Props").transform;
            });
            Application.LoadLevel("0_1");
            Play.Do("wait 0.1");
            Assert.EndsWith("},null]", File.ReadAllText(Path.Combine(data, "Prop", "Props0_1.txt")).Trim());
        }
        finally
        {
            Directory.SetCurrentDirectory(cwd);
            Resources.folder = null;
        }
    }

    static string FindResources()
    {
        // Walks up the parent directories to the first one that holds Assets/Resources.
        for (DirectoryInfo d = new DirectoryInfo(Directory.GetCurrentDirectory()); ; d = d.Parent)
            if (Directory.Exists(Path.Combine(d.FullName, "Assets", "Resources"))) return Path.Combine(d.FullName, "Assets", "Resources");
    }

    /// <summary>
    /// Each child is "name:z": "Sand1_2:40" finds child Sand1_2 and sets its world position to (0,
    /// 0, 40).
    /// </summary>
    static void Export(string root, ExportInfo.Type type, params string[] children)
    {
        GameObject go = Engine.SceneObject(root);
        foreach (string child in children)
        {
            string[] c = child.Split(':');
            Transform t = go.transform.Find(c[0]);
            t.position = new Vector3(0, 0, float.Parse(c[1]));
            if (type == ExportInfo.Type.ORNAMENT) t.gameObject.layer = LayerMask.NameToLayer("Ornament");
            // Called only for its effect: on a placeholder, a missing Item is added.
            if (type == ExportInfo.Type.PROP) t.GetComponent<Item>();
        }
        // Added last, after every child has its position, layer or Item.
        go.AddComponent<ExportInfo>().type = type;
    }
}
