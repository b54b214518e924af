/*
 * Runs one level of a scrolling track. Awake reads the chosen level key and calls init, initScenes
 * and createCar in that order, then loads the three star tasks. initScenes reads the level's
 * scene, ornament and prop JSON lists. It instantiates entries that lie within reach of the
 * background and stores the rest as info records. FixedUpdate then pools objects that pass behind
 * the camera and spawns stored ones, from the pools where possible, as the camera advances. During
 * a boss fight a separate ring of boss tiles is shuffled forward instead; readyFightBoss builds it
 * and bossDie takes it down. Pause, resume, failure and revive move the camera with tweens and
 * coordinate with PlayerCar and GameUI through shared static flags.
 */
using UnityEngine;
using System.Collections.Generic;
using LitJsonX;
using NorvaDex.Patterns;
using NorvaDex.Interfaces;
using NorvaDex.Utils;

/// <summary>
/// Driven by Unity's Awake and FixedUpdate. Setting enabled to false stops FixedUpdate, which is
/// how pause, failure and the revive sequence freeze streaming.
/// </summary>
public class Game : MonoBehaviour
{
    public static Game instance = null;
    /// <summary>
    /// True while no pause/resume camera tween is running; pause only starts a new raise when this
    /// is true.
    /// </summary>
    public static bool camComplete = true;
    /// <summary>
    /// True once the camera has reached the raised pause pose (pitch 38, height 42); resume lowers
    /// the camera when this is set or a tween is still running.
    /// </summary>
    public static bool camUped = false;
    /// <summary>
    /// Z of the End scene and, on the next line, its HalfLength, both captured in initScenes from
    /// the level data.
    /// </summary>
    public static float endSceneZ = 0;
    public static float endSceneHalf = 0;
    /// <summary>
    /// Distance from the Start scene's z to the End scene's z; e.g. Start at 0 and End at 900 gives
    /// 900. The value is also copied to GameUI.
    /// </summary>
    public static float levelTotalDis = 0;
    /// <summary>
    /// Half the boundWidth of the first regular scene prefab loaded; stays -1 until initScenes
    /// finds one.
    /// </summary>
    public static float sceneHalfW = -1;

    /// <summary>
    /// Full-screen sprite used for fades: black for revive, white flashes for boss start and end.
    /// Its color is set back to black after each white flash.
    /// </summary>
    public UISprite gameMask;
    public int testBigLevel = -1;
    /// <summary>
    /// Child of the main camera named Bg, found in init. Its world z marks how far ahead objects
    /// are spawned.
    /// </summary>
    [HideInInspector]
    public Transform camBg;
    /// <summary>
    /// Live, active regular scene tiles. FixedUpdate pools those behind the camera, while
    /// readyFightBoss hides them without removing them.
    /// </summary>
    [HideInInspector]
    public List<Scene> scenes = new List<Scene>();
    [HideInInspector]
    public List<Transform> ornaments = new List<Transform>();
    [HideInInspector]
    public List<Item> items = new List<Item>();
    /// <summary>
    /// Scene, ornament and prop records not yet instantiated, in file order. FixedUpdate scans them
    /// from the end so RemoveAt keeps the remaining indices valid.
    /// </summary>
    [HideInInspector]
    public List<BaseInfo> sceneInfo = new List<BaseInfo>();
    [HideInInspector]
    public List<OrnamentInfo> ornamentInfo = new List<OrnamentInfo>();
    [HideInInspector]
    public List<ItemInfo> propInfo = new List<ItemInfo>();
    /// <summary>
    /// Ring of boss tiles, built by readyFightBoss from highest to lowest z. bossOrnaments is kept
    /// index-aligned with it, so each ornament sits on the tile at the same index.
    /// </summary>
    [HideInInspector]
    public List<Scene> bossScenes = new List<Scene>();
    [HideInInspector]
    public List<Transform> bossOrnaments = new List<Transform>();

    Transform camTrans;
    /// <summary>
    /// Half the length of a regular scene tile, taken from the first regular prefab. Spawn and
    /// despawn thresholds and boss tile spacing all derive from it.
    /// </summary>
    float sceneHalfLen = -1;
    /// <summary>
    /// rotateScene and rotateAngle drive the camera roll started by rotateScenes and advanced by
    /// updateState.
    /// </summary>
    bool rotateScene = false;
    float rotateAngle = 0;

    /// <summary>
    /// Y of the last ornament instantiated during initScenes, returned by getOrnamentY.
    /// </summary>
    float ornamentY = 0;

    /// <summary>
    /// Prefab caches keyed by the name in the level data; each prefab is loaded from Resources
    /// once.
    /// </summary>
    Dictionary<string, Transform> sceneRes = new Dictionary<string, Transform>();
    Dictionary<string, Transform> ornamentRes = new Dictionary<string, Transform>();
    Dictionary<string, Transform> propRes = new Dictionary<string, Transform>();

    /// <summary>
    /// Inactive objects keyed by GameObject name. Spawned instances are renamed to their data name
    /// so they land back in the matching pool, since Instantiate otherwise adds a (Clone) suffix.
    /// </summary>
    Dictionary<string, List<Scene>> scenePool = new Dictionary<string, List<Scene>>();
    Dictionary<string, List<Transform>> ornamentPool = new Dictionary<string, List<Transform>>();
    Dictionary<string, List<Item>> itemPool = new Dictionary<string, List<Item>>();
    
    /// <summary>
    /// Boss scene and ornament names picked at random in readyFightBoss; bossDie pools the boss
    /// tiles under these same names.
    /// </summary>
    string curBossSceneName = string.Empty;
    string curBossOrnaName = string.Empty;

    /// <summary>
    /// Names of loaded prefabs flagged bossScene or bossOrna. Each name is added once, when its
    /// prefab is first cached.
    /// </summary>
    List<string> bossSceneNames = new List<string>();
    List<string> bossOrnaNames = new List<string>();
    string bossSceneName;
    string bossOrnaName;
    string bossSceneName1;
    string bossOrnaName1;

    /// <summary>
    /// Task id and required count for stars 1 to 3, filled in Awake from Data/Task.
    /// </summary>
    public static int[] taskIds = new int[3];
    public static int[] taskNums = new int[3];
    /// <summary>
    /// While true, FixedUpdate does nothing; it is set during the boss start and end flashes.
    /// </summary>
    public static bool bossCamChanging = false;
    // Use this for initialization
    void Awake()
	{
        Application.targetFrameRate = 30;
		    // The clicked level key has the form big_sub; e.g. 1_4 gives big level 1 and sub level
		    // 4. The same string is the suffix of the level's data file names.
		    string[] s = LevelItem.clickedItemName.Split(new char[]{'_'} );
                if (s.Length == 2)
                {
                    int bigLevel = int.Parse(s[0]);
                    int subLevel = int.Parse(s[1]);

                    if (SelectLevel.curBigLevel != bigLevel)
                    {
                        SelectLevel.curBigLevel = bigLevel;
                    }
                    if (SelectLevel.curSubLevel != subLevel)
                    {
                        SelectLevel.curSubLevel = subLevel;
                    }
                }
        // Order matters: init sets camTrans, camBg and carSpeed, which initScenes reads to decide
        // what to spawn immediately.
        init();
        initScenes();
        createCar();

        // Same index that init uses, with 15 sub-levels per big level, so big 1 sub 4 is entry 19.
        int idx = 15 * SelectLevel.curBigLevel + SelectLevel.curSubLevel;
        List<JsonData> l = JsonMapper.ToObject<List<JsonData>>(((TextAsset)Resources.Load("Data/Task")).text);
        JsonData d = l[idx];
        JsonData sd = null;
        // Keys star1 to star3 map to array slots 0 to 2.
        for (int i=1; i<4; ++i)
        {
            sd = d["star" + i];
            taskIds[i-1] = int.Parse(sd["id"].ToString());
            taskNums[i-1] = int.Parse(sd["num"].ToString());
        }
        enabled = true;
    }

    /// <summary>
    /// On each fixed step, recycles what is behind the camera, spawns what the background has
    /// reached, then advances the camera roll. Nothing runs until the car is ready, or while a boss
    /// transition plays.
    /// </summary>
    void FixedUpdate()
    {
        if (!PlayerCar.isReady || bossCamChanging)
        {
            return;
        }
        float bgZ = camBg.position.z;
        float camZ = camTrans.position.z;
        int cnt = 0;
        List<Scene> platList = null;
        Scene scene = null;
        // The despawn line is half a tile behind the camera and the spawn line half a tile beyond
        // the background, so whole tiles appear and vanish off screen. E.g. camera at 100,
        // background at 300 and half length 10 give 90 and 310.
        float camHalf = camZ - sceneHalfLen;
        float bgHalf = bgZ + sceneHalfLen;
        // In a boss fight only the boss ring moves, and regular streaming and updateState are
        // skipped. bossScenes must already be filled by readyFightBoss.
        if (PlayerCar.fightingBoss)
        {
            int bossCount = bossScenes.Count;
            // Once the upper edge of the lowest-z boss tile drops below the background z, the ring
            // is rotated by one.
            if (bossScenes[bossCount - 1].transform.position.z + sceneHalfLen < camBg.position.z)
            {
                Scene tmpS = null;
                Transform tmpT = null;
                Transform tmp = null;
                Vector3 tmpP = Vector3.zero;
                cnt = 0;
                // Rotates both lists right by one: the last tile moves to index 0, placed 2*half-1
                // past the old first tile, and every other entry shifts up one index. E.g. tiles
                // at 19, 0, -19 with half 10 become 38, 19, 0, with the old last tile now at 38.
                for (; cnt < bossCount; ++cnt)
                {
                    if (cnt == 0)
                    {
                        scene = bossScenes[0];
                        bossScenes[0] = bossScenes[bossCount - 1];
                        tmpP = scene.transform.position;
                        tmpP.z += sceneHalfLen * 2 - 1;
                        bossScenes[0].transform.position = tmpP;
                        // tmp carries the displaced ornament through the same shift that scene
                        // carries the tiles through.
                        tmp = bossOrnaments[0];
                        bossOrnaments[0] = bossOrnaments[bossCount - 1];
                        bossOrnaments[0].position = tmpP;
                        Transform yRot = bossOrnaments[0];
                        Vector3 yAR = yRot.localEulerAngles;
                        // About 49% of the time the moved ornament faces one way, otherwise the
                        // opposite way. Big levels 2 and up use 90/-90 instead of 0/180, matching
                        // the 90 degree yaw set in readyFightBoss.
                        if (Random.Range(0f, 1f) < 0.49f)
                        {
                            if (SelectLevel.curBigLevel < 2)
                            {
                                yAR.y = 0;
                            }
                            else 
                            {
                                yAR.y = 90;
                            }
                        }
                        else 
                        {
                            if (SelectLevel.curBigLevel < 2)
                            {
                                yAR.y = 180;
                            }
                            else
                            {
                                yAR.y = -90;
                            }
                        }
                        yRot.localEulerAngles = yAR;
                    }
                    else
                    {
                        tmpS = bossScenes[cnt];
                        bossScenes[cnt] = scene;
                        scene = tmpS;

                        tmpT = bossOrnaments[cnt];
                        bossOrnaments[cnt] = tmp;
                        tmp = tmpT;
                    }
                }
            }
            return;
        }
        // The loops run backwards so RemoveAt does not skip entries.
        cnt = scenes.Count - 1;
        for (; cnt >= 0; --cnt)
        {
            scene = scenes[cnt];
            if (scene.transform.position.z < camHalf)
            {
                scenes.RemoveAt(cnt);
                // Deactivated and kept, keyed by name, for reuse instead of being destroyed.
                CommonUtil.SetActiveRecursively(scene.gameObject, false);
                if (scenePool.ContainsKey(scene.name))
                {
                    scenePool[scene.name].Add(scene);
                }
                else
                {
                    platList = new List<Scene>();
                    platList.Add(scene);
                    scenePool.Add(scene.name, platList);
                }
            }
        }

        Transform p = null;
        List<Transform> pList = null;
        cnt = ornaments.Count - 1;
        for (; cnt >= 0; --cnt)
        {
            p = ornaments[cnt];
            if (p.position.z < camHalf)
            {
                ornaments.RemoveAt(cnt);
                CommonUtil.SetActiveRecursively(p.gameObject, false);
                if (ornamentPool.ContainsKey(p.name))
                {
                    ornamentPool[p.name].Add(p);
                }
                else
                {
                    pList = new List<Transform>();
                    pList.Add(p);
                    ornamentPool.Add(p.name, pList);
                }
            }
        }

        Item item = null;
        List<Item> itemList = null;
        cnt = items.Count - 1;
        for (; cnt >= 0; --cnt)
        {
            item = items[cnt];
            // Items leave by checkHit against the camera z rather than by the half-tile line. The
            // Contains check keeps an item from entering its pool twice if recycleItem already
            // pooled it.
            if (item.checkHit(camZ))
            {
                items.RemoveAt(cnt);
                CommonUtil.SetActiveRecursively(item.gameObject, false);
                if (itemPool.ContainsKey(item.name))
                {
                    if (!itemPool[item.name].Contains(item))
                    {
                        itemPool[item.name].Add(item);
                    }
                }
                else
                {
                    itemList = new List<Item>();
                    itemList.Add(item);
                    itemPool.Add(item.name, itemList);
                }
            }
        }

        BaseInfo info = null;
        Vector3 position = Vector3.zero;
        cnt = sceneInfo.Count - 1;
        for (; cnt >= 0; --cnt)
        {
            info = sceneInfo[cnt];
            if (info.z < bgHalf)
            {
                sceneInfo.RemoveAt(cnt);
                // Reuse takes the last pooled instance; a new one is instantiated only when the
                // pool for that name is empty or missing.
                if (scenePool.ContainsKey(info.name) && scenePool[info.name].Count > 0)
                {
                    platList = scenePool[info.name];
                    scene = platList[platList.Count - 1];
                    CommonUtil.SetActiveRecursively(scene.gameObject, true);
                    scenes.Add(scene);
                    platList.RemoveAt(platList.Count - 1);
                }
                else
                {
                    // The clone is renamed to the data name so it returns to the right pool later.
                    scene = ((Transform)Instantiate(sceneRes[info.name])).GetComponent<Scene>();
                    scene.name = info.name;
                    scenes.Add(scene);
                }
                position.x = (float)info.x;
                position.y = (float)info.y;
                position.z = (float)info.z;
                scene.transform.position = position;
                // Rotation is cleared because a pooled instance keeps whatever rotation it last
                // had.
                scene.transform.eulerAngles = Vector3.zero;
            }
        }

        Vector3 angle = Vector3.zero;
        OrnamentInfo o = null;
        cnt = ornamentInfo.Count - 1;
        for (; cnt >= 0; --cnt)
        {
            o = ornamentInfo[cnt];
            if (o.z < bgHalf)
            {
                ornamentInfo.RemoveAt(cnt);
                if (ornamentPool.ContainsKey(o.name) && ornamentPool[o.name].Count > 0)
                {
                    pList = ornamentPool[o.name];
                    p = pList[pList.Count - 1];
                    CommonUtil.SetActiveRecursively(p.gameObject, true);
                    ornaments.Add(p);
                    pList.RemoveAt(pList.Count - 1);
                }
                else
                {
                    p = (Transform)Instantiate(ornamentRes[o.name]);
                    p.name = o.name;
                    ornaments.Add(p);
                }
                position.x = (float)o.x;
                position.y = (float)o.y;
                position.z = (float)o.z;
                p.position = position;
                angle.x = (float)o.aX;
                angle.y = (float)o.aY;
                angle.z = (float)o.aZ;
                p.eulerAngles = angle;
            }
        }

        ItemInfo pro = null;
        cnt = propInfo.Count - 1;
        for (; cnt >= 0; --cnt)
        {
            pro = propInfo[cnt];
            // Props spawn only once their z is below the background z itself, not half a tile past
            // it.
            if (pro.z < bgZ)
            {
                propInfo.RemoveAt(cnt);
                if (itemPool.ContainsKey(pro.name) && itemPool[pro.name].Count > 0)
                {
                    itemList = itemPool[pro.name];
                    item = itemList[itemList.Count - 1];
                    items.Add(item);
                    itemList.RemoveAt(itemList.Count - 1);
                }
                else
                {
                    item = ((Transform)Instantiate(propRes[pro.name])).GetComponent<Item>();
                    item.name = pro.name;
                    items.Add(item);
                }
                position.x = (float)pro.x;
                position.y = (float)pro.y;
                position.z = (float)pro.z;
                // Placement and id are applied through Item.reset rather than by setting the
                // transform here.
                item.reset(position, pro.id);
            }
        }


        // The roll only advances on steps that reach this point, so it stops while disabled or
        // during a boss fight.
        updateState();
    }

    /// <summary>
    /// Resets the camera pose, per-level speed and sugar count, the UI and bullets, both at level
    /// start and, with isRevive true, after a revive. Only a non-revive call clears distance and
    /// score, sets instance and looks up the camera, so the first call must not be a revive.
    /// </summary>
    public void init(bool isRevive=false)
    {
        if (!isRevive)
        {
            Global.distance = 0;
            Global.score = 0;
            instance = this;
            camTrans = Camera.mainCamera.transform;
            camBg = camTrans.Find("Bg");
            enabled = true;
        }

        gameMask.color = Color.black;
        bossCamChanging = false;
        camUped = false;
        camComplete = true;
        rotateScene = false;
        rotateAngle = 0;
        // Pitch 8 is the play pose; yaw is 180 only when reviving during a boss fight.
        camTrans.eulerAngles = new Vector3(8, isRevive && PlayerCar.fightingBoss ? 180 : 0, 0);
        Vector3 v = camTrans.position;
        v.y = 12;
        camTrans.position = v;

        // Level index big*15+sub; e.g. big 2 sub 0 gives 30. It indexes the per-level sugar and
        // speed tables.
        int pos = SelectLevel.curBigLevel * 3 * 5 + SelectLevel.curSubLevel;
        int sugarCount = 0;

        sugarCount = Global.LEVEL_SUGAR_COUNT[pos];
        // carSpeed also widens the initial spawn range in initScenes.
        carSpeed = Global.LEVEL_CAR_SPEED[pos];

        GameUI.instance.reset(sugarCount, isRevive);
        Bullet.lvStart();

        // Boss names for the current big level, read from Global tables.
        bossSceneName = Global.BOSS_SCENE_NAME[SelectLevel.curBigLevel];
        bossOrnaName = Global.BOSS_ORNA_NAME[SelectLevel.curBigLevel];
        bossSceneName1 = Global.BOSS_SCENE_NAME1[SelectLevel.curBigLevel];
        bossOrnaName1 = Global.BOSS_ORNA_NAME1[SelectLevel.curBigLevel];
    }

    /// <summary>
    /// Builds the level from three JSON lists, Scene, Ornament and Props, each suffixed with the
    /// level key. Entries whose z is below background z plus carSpeed are instantiated now; the
    /// rest become info records for FixedUpdate.
    /// </summary>
    void initScenes()
    {
        scenes.Clear();
        ornaments.Clear();
        items.Clear();

        string str = LevelItem.clickedItemName;
        List<JsonData> levelJD = null;
        // A leftover object named GameObject is destroyed before the new level is built.
        GameObject oldLevel = GameObject.Find("GameObject");
        if (oldLevel != null)
        {
            Destroy(oldLevel);
        }

        Transform newObj = null;
        TextAsset ta = (TextAsset)Resources.Load("Data/Scene/Scene" + str);
        levelJD = JsonMapper.ToObject<List<JsonData>>(ta.text);
        int count = levelJD.Count;
        int cnt = 0;
        JsonData item = null;
        float x;
        float y;
        float z;
        string name;
        string prex = null;
        // Prefab folder chosen per big level 0, 1 or 2.
        switch (SelectLevel.curBigLevel)
        {
            case 0:
                prex = "Scenes/Sand/";
                break;
            case 1:
                prex = "Scenes/Ice/";
                break;
            case 2:
                prex = "Scenes/Cake/";
                break;
        }
        Vector3 position = Vector3.zero;
        // Initial spawn bound; e.g. background at 300 and carSpeed 20 gives 320.
        float bgMax = camBg.position.z + carSpeed;
        float endSceneMin = 0;
        for (; cnt < count; ++cnt)
        {
            item = levelJD[cnt];
            name = (string)item["name"];
            // Bg entries are backdrops attached to the main camera and are not streamed. Parenting
            // keeps the world pose, so the prefab's local position, rotation and scale are saved
            // first and reapplied, placing the backdrop at those offsets from the camera.
            if (name.StartsWith("Bg"))
            {
                Transform config = (Transform)Instantiate(Resources.Load("Bg/" + name, typeof(Transform)));
                Vector3 pos = config.localPosition;
                Vector3 rot = config.localEulerAngles;
                Vector3 scale = config.localScale;
                config.parent = Camera.main.transform;
                config.localPosition = pos;
                config.localEulerAngles = rot;
                config.localScale = scale;
                config.gameObject.active = true;
            }
            else
            {
                x = (float)(double)item["x"];
                y = (float)(double)item["y"];
                z = (float)(double)item["z"];
                // The Start and End checks sit inside the cache test, so each is recorded the
                // first time its name appears.
                if (!sceneRes.ContainsKey(name))
                {
                    if (name.Equals("Start"))
                    {
                        // The Start z is the zero point for levelTotalDis.
                        endSceneMin = z;
                        sceneRes.Add(name, ((GameObject)Resources.Load(prex + name)).transform);
                    }
                    else if (name.Equals("End"))
                    {
                        Transform endScene = ((GameObject)Resources.Load(prex + name)).transform;
                        Scene endS = endScene.GetComponent<Scene>();
                        endSceneZ = z;
                        endSceneHalf = endS.HalfLength;
                        sceneRes.Add(name, endScene);
                    }
                    else
                    {
                        sceneRes.Add(name, ((GameObject)Resources.Load(prex + name)).transform);
                        Scene bossCheck = sceneRes[name].GetComponent<Scene>();
                        if (bossCheck.bossScene)
                        {
                            bossSceneNames.Add(name);
                        }
                        // The first regular tile fixes the tile half length and half width for the
                        // whole level, so regular tiles are expected to share one size.
                        if (sceneHalfLen < 0)
                        {
                            sceneHalfLen = bossCheck.HalfLength;
                            sceneHalfW = bossCheck.boundWidth / 2;
                        }
                    }
                }
                if (z < bgMax)
                {
                    newObj = (Transform)Instantiate(sceneRes[name]);
                    position.x = x;
                    position.y = y;
                    position.z = z;
                    newObj.position = position;
                    newObj.name = name;
                
                    scenes.Add(newObj.GetComponent<Scene>());
                }
                else
                {
                    // Deferred; FixedUpdate creates it once the spawn line passes its z.
                    sceneInfo.Add(new BaseInfo(name, x, y, z));
                }
            }
        }
        levelTotalDis = endSceneZ - endSceneMin;
        GameUI.levelTotalDis = levelTotalDis;

        ta = (TextAsset)Resources.Load("Data/Ornament/Ornament" + str);
        levelJD = JsonMapper.ToObject<List<JsonData>>(ta.text);
        cnt = 0;
        count = levelJD.Count;
        float angleX;
        float angleY;
        float angleZ;
        Vector3 angle = Vector3.zero;

        for (; cnt < count; ++cnt)
        {
            item = levelJD[cnt];
            name = (string)item["name"];
            x = (float)(double)item["x"];
            y = (float)(double)item["y"];
            z = (float)(double)item["z"];
            angleX = (float)(double)item["aX"];
            angleY = (float)(double)item["aY"];
            angleZ = (float)(double)item["aZ"];

            if (!ornamentRes.ContainsKey(name))
            {
                // Ornament prefabs live in an Ornament subfolder under the big level's folder.
                ornamentRes.Add(name, ((GameObject)Resources.Load(prex + "Ornament/" + name)).transform);
                if (ornamentRes[name].GetComponent<Ornament>().bossOrna)
                {
                    bossOrnaNames.Add(name);
                }
            }
            if (z < bgMax)
            {
                newObj = (Transform)Instantiate(ornamentRes[name]);
                position.x = x;
                position.y = y;
                position.z = z;
                newObj.position = position;
                angle.x = angleX;
                angle.y = angleY;
                angle.z = angleZ;
                newObj.eulerAngles = angle;
                newObj.name = name;
                ornaments.Add(newObj);
                // Overwritten by each immediate ornament, so it holds the last one's y.
                ornamentY = y;
            }
            else
            {
                ornamentInfo.Add(new OrnamentInfo(name, x, y, z, angleX, angleY, angleZ));
            }
        }

        ta = (TextAsset)Resources.Load("Data/Prop/Props" + str);
        levelJD = JsonMapper.ToObject<List<JsonData>>(ta.text);
        cnt = 0;
        count = levelJD.Count;
        Item prop;
        int id;
        for (; cnt < count; ++cnt)
        {
            item = levelJD[cnt];
            name = (string)item["name"];
            x = (float)(double)item["x"];
            y = (float)(double)item["y"];
            z = (float)(double)item["z"];
            id = (int)item["id"];
            if (!propRes.ContainsKey(name))
            {
                // Prop prefabs are loaded from Props without the big-level prefix.
                propRes.Add(name, ((GameObject)Resources.Load("Props/" + name)).transform);
            }
            if (z < bgMax)
            {
                newObj = (Transform)Instantiate(propRes[name]);
                newObj.name = name;
                position.x = x;
                position.y = y;
                position.z = z;
                prop = newObj.GetComponent<Item>();
                // reset places the prop and assigns its data id.
                prop.reset(position, id);
                items.Add(prop);
            }
            else
            {
                propInfo.Add(new ItemInfo(name, x, y, z, id));
            }
        }
    }
    /// <summary>
    /// Spawns the selected car with its index clamped to 0..5, so 7 loads Car5 and -1 loads Car0.
    /// The PlayerCar component fetched from it is not kept.
    /// </summary>
    void createCar()
    {
        int carIdx = LocalDB.curCarIdx;
        if (carIdx < 0)
        {
            carIdx = 0;
        }
        else if (carIdx >= 6)
        {
            carIdx = 5;
        }
        ((GameObject)Instantiate(Resources.Load("Cars/Car" + carIdx))).GetComponent<PlayerCar>();
    }

    /// <summary>
    /// Per-level speed set by init; initScenes uses it to widen the initial spawn range.
    /// </summary>
    public static float carSpeed = 0;

    /// <summary>
    /// Freezes the car, the UI and streaming, and can tilt the camera up to pitch 38 and height 42
    /// over 0.5 s. The raise is skipped if a camera tween is running, the camera is already up, or
    /// the car is not ready.
    /// </summary>
    public void pause(bool upCamera = true)
    {
        PlayerCar.paused = true;
        GameUI.paused = true;
        enabled = false;
        if (camComplete && upCamera && PlayerCar.isReady)
        {
            if (!camUped)
            {
                camComplete = false;
                // Any tween on the camera is stopped first so the raise starts from the current
                // pose.
                Go.killAllTweensWithTarget(camTrans);
                Vector3 euler = camTrans.eulerAngles;
                euler.x = 38;
                camTrans.eulerAnglesTo(0.5f, euler, false);
                Vector3 position = camTrans.position;
                position.y = 42;
                // camUped and camComplete change only when the tween ends; resume during the move
                // kills it and lowers the camera from where it is.
                camTrans.positionTo(0.5f, position, false).setOnCompleteHandler((c) =>
                {
                    camUped = true;
                    camComplete = true;
                });
            }
        }
        // pauseBoss is called whether or not the camera moved.
        PlayerCar.instance.pauseBoss();
    }

    /// <summary>
    /// Undoes pause. When the camera is not lowered, the flags clear and the boss resumes at once.
    /// </summary>
    public void resume(bool downCamera = true)
    {
        // The camera is lowered if it is up or still rising; gameplay and the boss resume only
        // after the lowering tween ends.
        if (downCamera && (camUped || !camComplete))
        {
            camComplete = false;
            Go.killAllTweensWithTarget(camTrans);
            Vector3 euler = camTrans.eulerAngles;
            euler.x = 8;
            camTrans.eulerAnglesTo(0.5f, euler, false);
            Vector3 position = camTrans.position;
            position.y = 12;
            camTrans.positionTo(0.5f, position, false).setOnCompleteHandler((c) =>
            {
                PlayerCar.paused = false;
                GameUI.paused = false;
                camUped = false;
                camComplete = true;
                enabled = true;
                PlayerCar.instance.resumeBoss();
            });
        }
        else
        {
            PlayerCar.paused = false;
            GameUI.paused = false;
            enabled = true;
            camUped = false;
            PlayerCar.instance.resumeBoss();
        }
    }
    /// <summary>
    /// With showFailed, offers a revive or a purchase and stops both Game and the car; otherwise it
    /// disables Game and starts the car's death.
    /// </summary>
    public void failed(bool showFailed, bool upCamera = true)
    {
        if (showFailed)
        {
            // upCamera true cancels camera tweens and marks the camera down; false marks it up so
            // a later resume lowers it.
            if (upCamera)
            {
                camUped = false;
                Go.killAllTweensWithTarget(camTrans);
            }
            else 
            {
                camUped = true;
            }
            // Revive costs 5000 real gold times the next revive count (second revive needs 10000);
            // with too little gold it goes to billing instead of the revive dialog.
            if (LocalDB.gold - LocalDB.SALT < (ReviveDlg.reviveCount + 1) * 5000)
            {
                if (TaltetixFacade.Instance.IsBillingSupported())
                {
                    TaltetixFacade.Instance.DoBilling(Global.BUY_REVIVE);
                }
            }
            else
            {
                ((INotifier)Facade.Instance).SendNotification(Notifications.SHOW_REVIVE);
            }
            // Game stays disabled until the revive sequence re-enables it after its tweens.
            enabled = false;
            PlayerCar.instance.enabled = false;
        }
        else
        {
            enabled = false;
            PlayerCar.instance.readyDie();
        }
    }

    /// <summary>
    /// Returns an item to its name's pool. Without force, only an item still in the live list is
    /// pooled, so a second call for the same item is ignored. With force, items never added to the
    /// list are pooled too, such as those from getItem with normal false.
    /// </summary>
    public void recycleItem(Item item, bool force=false)
    {
        if (force || items.Remove(item))
        {
            CommonUtil.SetActiveRecursively(item.gameObject, false);
            if (itemPool.ContainsKey(item.name))
            {
                if (!itemPool[item.name].Contains(item))
                {
                    itemPool[item.name].Add(item);
                }
            }
            else
            {
                List<Item> itemList = new List<Item>();
                itemList.Add(item);
                itemPool.Add(item.name, itemList);
            }
        }
    }

    /// <summary>
    /// Starts one full camera roll; calls made while a roll is running are ignored.
    /// </summary>
    public void rotateScenes()
    {
        if (rotateScene)
        {
            return;
        }

        rotateScene = true;
        rotateAngle = 0;
    }

    /// <summary>
    /// Each call applies rotateAngle as the camera's z roll, then adds 5. Angles 0 to 355 are shown
    /// over 72 calls; the 73rd sees 360, sets the roll back to 0 and ends it.
    /// </summary>
    void updateState()
    {
        if (rotateScene)
        {
            Vector3 eular = camTrans.eulerAngles;    
            if (rotateAngle < 360)
            {
                eular.z = rotateAngle;
            }
            else
            {
                rotateScene = false;
                eular.z = 0;
            }
            camTrans.eulerAngles = eular;
            rotateAngle += 5;
        }
    }

    /// <summary>
    /// Moves the car and camera back into play after a revive, then calls init(true) and the car's
    /// init once the tweens end. In a boss fight the car is put on the first boss tile at x 0 and
    /// the camera follows it at camDisZ; otherwise the camera keeps its z.
    /// </summary>
    public void revive()
    {
        Vector3 pos = Vector3.zero;
        if (PlayerCar.fightingBoss)
        {
            if (bossScenes.Count > 0)
            {
                pos = PlayerCar.instance.trans.position;
                pos.x = 0;
                pos.y = 0.2f;
                pos.z = bossScenes[0].transform.position.z;
                PlayerCar.instance.trans.position = pos;
            }
        }
        pos = camTrans.position;
        pos.x = 0;
        pos.y = 12;
        if (PlayerCar.fightingBoss)
        {
            pos.z = PlayerCar.instance.trans.position.z + PlayerCar.camDisZ;
        }
        // Without a mask, the camera just tweens for 0.5 s. With one, the screen fades to opaque
        // over 1 s, then the camera moves over 1 s while the mask fades to 0.1 over 0.9 s, and the
        // mask is hidden before play restarts.
        if (gameMask == null)
        {
            PlayerCar.instance.readyRevive();
            camTrans.positionTo(0.5f, pos, false);
            pos = Vector3.zero;
            pos.x = 8;
            if (PlayerCar.fightingBoss)
            {
                pos.y = 180;
            }
            else
            {
                pos.y = 0;
            }
            // Game is re-enabled only here, after the camera has settled.
            camTrans.eulerAnglesTo(0.5f, pos, false).setOnCompleteHandler((c) =>
            {
                init(true);
                PlayerCar.instance.init(true);
                enabled = true;
            });
        }
        else 
        {
            CommonUtil.SetActiveSelf(gameMask.gameObject, true);
            gameMask.alpha = 0;
            // The callback captures pos itself, so pos still holds the camera target when the fade
            // ends; it is reused for the angles only after the move starts.
            Go.to(gameMask, 1, new GoTweenConfig().floatProp("alpha", 1, false)).setOnCompleteHandler((c) =>
            {
                gameMask.alpha = 1;
                camTrans.positionTo(1, pos, false);
                pos = Vector3.zero;
                pos.x = 8;
                if (PlayerCar.fightingBoss)
                {
                    pos.y = 180;
                }
                else
                {
                    pos.y = 0;
                }
                camTrans.eulerAnglesTo(1, pos, false);
                PlayerCar.instance.readyRevive();
                Go.to(gameMask, 0.9f, new GoTweenConfig().floatProp("alpha", 0.1f, false)).setOnCompleteHandler((d) =>
                {
                    CommonUtil.SetActiveSelf(gameMask.gameObject, false);
                    init(true);
                    PlayerCar.instance.init(true);
                    enabled = true;
                });
            });
        }
    }

    public float getOrnamentY()
    {
        return ornamentY;
    }

    /// <summary>
    /// Starts the boss phase: it stops streaming, flashes white and hides regular objects. On a
    /// call with no boss tiles yet, it also builds the boss tile ring in front of and behind the
    /// camera.
    /// </summary>
    public void readyFightBoss()
    {
        bossCamChanging = true;
        gameMask.color = Color.white;
        CommonUtil.SetActiveSelf(gameMask.gameObject, true);
        gameMask.alpha = 0.6f;
        // The mask goes from 0.6 to 1 in 0.2 s. In the IceTimer callback the car and camera are
        // centred on x 0, the boss starts, and the mask fades to 0.1 over 0.5 s.
        Go.to(gameMask, 0.2f, new GoTweenConfig().floatProp("alpha", 1, false)).setOnCompleteHandler((c) =>
        {
            IceTimer.Start(0.8f, 1, null, () => 
            {
                bossCamChanging = false;
                Vector3 pos = PlayerCar.instance.trans.position;
                pos.x = 0;
                PlayerCar.instance.trans.position = pos;
                pos = camTrans.position;
                pos.x = 0;
                camTrans.position = pos;
                PlayerCar.instance.bossGo();
                gameMask.alpha = 1;
                SoundManager.PlaySound((int)Global.GAME_SOUND.Go);
                GameUI.instance.meetBoss();
                Go.to(gameMask, 0.5f, new GoTweenConfig().floatProp("alpha", 0.1f, false)).setOnCompleteHandler((d) =>
                {
                    CommonUtil.SetActiveSelf(gameMask.gameObject, false);
                    gameMask.color = Color.black;
                });
            },true);
        });

        // Regular objects are only deactivated, not pooled, so they stay in their lists and
        // bossDie can switch them back on.
        int normalSceneCount = scenes.Count;
        for (int i = normalSceneCount - 1; i >= 0; --i)
        {
            CommonUtil.SetActiveRecursively(scenes[i].gameObject, false);
        }

        int normalOrnaCount = ornaments.Count;
        for (int i = normalOrnaCount - 1; i >= 0; --i)
        {
            CommonUtil.SetActiveRecursively(ornaments[i].gameObject, false);
        }

        int normalItemCount = items.Count;
        for (int i = normalItemCount - 1; i >= 0; --i)
        {
            CommonUtil.SetActiveRecursively(items[i].gameObject, false);
        }

        // Boss tiles are built only when the ring is empty; bossDie clears it.
        if (bossScenes.Count > 0)
        {
            return;
        }

        Vector3 p = Vector3.zero;
        Scene s = null;
        // Enough tiles to cover the camera-to-background span plus one. E.g. background local z
        // 100 and half length 10 give floor(100/20)+1 = 6, and i from -1 to 5 makes 7 tiles.
        int maxCnt = Mathf.FloorToInt(camBg.localPosition.z / (sceneHalfLen * 2)) + 1;
        List<Scene> sList = null;
        List<Transform> oList = null;
        Transform o = null;
        // A random boss scene and ornament name is picked, so both name lists must be non-empty.
        curBossSceneName = bossSceneNames[Random.Range(0, bossSceneNames.Count)];
        curBossOrnaName = bossOrnaNames[Random.Range(0, bossOrnaNames.Count)];

        for (int i = -1; i < maxCnt; ++i)
        {
            if (scenePool.ContainsKey(curBossSceneName) && scenePool[curBossSceneName].Count > 0)
            {

                sList = scenePool[curBossSceneName];
                s = sList[sList.Count - 1];
                bossScenes.Add(s);
                sList.RemoveAt(sList.Count - 1);
                CommonUtil.SetActiveRecursively(s.gameObject, true);
            }
            else
            {
                s = ((Transform)Instantiate(sceneRes[curBossSceneName])).GetComponent<Scene>();
                s.name = curBossSceneName;
                bossScenes.Add(s);
            }
            // Tile i sits at camera z minus i*(2*half-1). With the camera at 0 and half 10, z runs
            // 19, 0, -19 and on to -95, each tile overlapping the next by 1, which is the same
            // step FixedUpdate's rotation uses.
            p.z = camTrans.position.z - sceneHalfLen * 2 * i + i;
            s.transform.position = p;
            s.transform.eulerAngles = Vector3.zero;

            if (ornamentPool.ContainsKey(curBossOrnaName) && ornamentPool[curBossOrnaName].Count > 0)
            {
                oList = ornamentPool[curBossOrnaName];
                o = oList[oList.Count - 1];
                bossOrnaments.Add(o);
                oList.RemoveAt(oList.Count - 1);
                CommonUtil.SetActiveRecursively(o.gameObject, true);
            }
            else
            {
                o = (Transform)Instantiate(ornamentRes[curBossOrnaName]);
                o.name = curBossOrnaName;
                bossOrnaments.Add(o);
            }
            o.position = p;
            o.eulerAngles = Vector3.zero;
            // Big levels 2 and up turn boss ornaments to yaw 90.
            if (SelectLevel.curBigLevel >= 2)
            {
                Vector3 euler = o.eulerAngles;
                euler.y = 90;
                o.eulerAngles = euler;
            }
        }
    }

    /// <summary>
    /// Ends the boss phase with a white flash from 0.5 to 1 over 0.5 s. The boss is then recycled,
    /// streaming resumes and the mask fades to 0.5 before hiding. Boss tiles and ornaments are
    /// pooled at once under the current boss names and the lists are cleared, so the next
    /// readyFightBoss rebuilds them; regular objects are reactivated right away.
    /// </summary>
    public void bossDie()
    {
        gameMask.color = Color.white;
        bossCamChanging = true;
        CommonUtil.SetActiveSelf(gameMask.gameObject, true);
        gameMask.alpha = 0.5f;
        Go.to(gameMask, 0.5f, new GoTweenConfig().floatProp("alpha", 1, false)).setOnCompleteHandler((c) =>
        {
            PlayerCar.instance.recycleBoss();
            bossCamChanging = false;
            PlayerCar.instance.flashCar(0, false);
            GameUI.instance.bossDie();
            Go.to(gameMask, 0.5f, new GoTweenConfig().floatProp("alpha", 0.5f, false)).setOnCompleteHandler((d) =>
            {
                CommonUtil.SetActiveSelf(gameMask.gameObject, false);
                gameMask.color = Color.black;
            });
        });

        // All tiles go into the pool for curBossSceneName, which matches the names given to them
        // in readyFightBoss.
        Scene s = null;
        for (int i = bossScenes.Count - 1; i >= 0; --i)
        {
            s = bossScenes[i];
            CommonUtil.SetActiveRecursively(s.gameObject, false);
            if (scenePool.ContainsKey(curBossSceneName))
            {
                scenePool[curBossSceneName].Add(s);
            }
            else
            {
                List<Scene> sList = new List<Scene>();
                sList.Add(s);
                scenePool.Add(curBossSceneName, sList);
            }
        }
        bossScenes.Clear();

        Transform v = null;
        for (int i = bossOrnaments.Count - 1; i >= 0; --i)
        {
            v = bossOrnaments[i];
            CommonUtil.SetActiveRecursively(v.gameObject, false);
            if (ornamentPool.ContainsKey(curBossOrnaName))
            {
                ornamentPool[curBossOrnaName].Add(v);
            }
            else
            {
                List<Transform> vList = new List<Transform>();
                vList.Add(v);
                ornamentPool.Add(curBossOrnaName, vList);
            }
        }
        bossOrnaments.Clear();

        int normalSceneCount = scenes.Count;
        for (int i = normalSceneCount - 1; i >= 0; --i)
        {
            CommonUtil.SetActiveRecursively(scenes[i].gameObject, true);
        }

        int normalOrnaCount = ornaments.Count;
        for (int i = normalOrnaCount - 1; i >= 0; --i)
        {
            CommonUtil.SetActiveRecursively(ornaments[i].gameObject, true);
        }

        int normalItemCount = items.Count;
        for (int i = normalItemCount - 1; i >= 0; --i)
        {
            CommonUtil.SetActiveRecursively(items[i].gameObject, true);
        }
    }

    /// <summary>
    /// Hands out an item of the given name by popping the last entry of its pool or instantiating a
    /// new one, loading the prefab on first use. Only a pooled item is added to the live list, and
    /// only when normal is true; a new instance is returned without being listed.
    /// </summary>
    public Item getItem(string itemName, bool normal=true)
    {
        Item prop = null;
        if (itemPool.ContainsKey(itemName) && itemPool[itemName].Count > 0)
        {
            List<Item> itemList = itemPool[itemName];
            prop = itemList[itemList.Count - 1];
            itemList.RemoveAt(itemList.Count - 1);
            if (normal)
            {
                items.Add(prop);
            }
        }
        else
        {
            if (!propRes.ContainsKey(itemName))
            {
                propRes.Add(itemName, ((GameObject)Resources.Load("Props/" + itemName)).transform);
            }
            prop = ((Transform)Instantiate(propRes[itemName])).GetComponent<Item>();
            prop.name = itemName;
        }
        return prop;
    }
}
