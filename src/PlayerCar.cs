/*
 * Drives the player's car on every physics step: it rolls the wheels, finds the scene segment
 * under the car, moves it forward at moveSpeed, bends gravity and rotation on circle and spiral
 * segments, clamps it to the segment width, makes the camera follow, ticks the timed power-up
 * states, eases speed and camera distance back to normal and fires the current weapon on an
 * interval. Run-wide flags and timers are static fields, and init assigns instance, so the static
 * paused property and other classes reach the live car. Transformations (changeSmall,
 * changeBottle, changeOreo, showChangeWeapon) lift the car to y 100, make the rigidbody kinematic,
 * show a change effect and finish in a delayed IceTimer callback; updateState undoes them once
 * their timers pass a limit. Death runs from droped through readyDie to showDie, and init(true)
 * together with readyRevive restores the car.
 */
using UnityEngine;
using System.Collections.Generic;
using NorvaDex.Utils;
using NorvaDex.Patterns.Observer;
using NorvaDex.Interfaces;
using NorvaDex.Patterns;

public class PlayerCar : MonoBehaviour {

    /// <summary>
    /// Read from LocalDB.carSkill2Id only during the first init. It is compared against the same
    /// ids as LocalDB.curCarIdx: 5 starts the shield in init, 2 caps each hit's life loss at 1 in
    /// flashCar, 3 makes eatBanana do nothing, and 6 makes the shield absorb two hits before it
    /// drops.
    /// </summary>
    public static int secondSkillId = -1;			//玩家当前选择的车辆2技能id
    /// <summary>
    /// Magnitude used by resetGravity to restore Physics.gravity to straight down, and by move to
    /// point gravity into a circle cube or spiral surface. Physics.gravity is global, so every
    /// rigidbody in the scene feels these changes.
    /// </summary>
    private static float gravity = 20f;             //当前scene和player车子的重力 (和scene保持一致)

    /// <summary>
    /// Each FixedUpdate rotates every wheel about its local x axis by moveSpeed * 0.005.
    /// </summary>
    public Transform[] Wheels;

    /// <summary>
    /// Indexed by weaponTestIndex; shoot instantiates from here only when that weapon's bullet pool
    /// is empty.
    /// </summary>
    public Transform[] Bullets;                     //子弹

    /// <summary>
    /// Assigned in init. The static paused setter dereferences it, so paused must not be written
    /// before the car's first init.
    /// </summary>
    public static PlayerCar instance;

    /// <summary>
    /// init clears it unless reviving; FixedUpdate only runs the driving, camera and shooting path
    /// while it is true and paused is false.
    /// </summary>
    public static bool isReady;

    /// <summary>
    /// Set by flashCar for 2 s; during that time updateState makes the car blink by moving it
    /// between y 0.2 and y 100.
    /// </summary>
    public static bool flashState;                  //临时变身无敌状态

    /// <summary>
    /// Set by readyDie and by a drop inside the end zone. Both also set paused, so FixedUpdate then
    /// takes the dying branch and plays showDie.
    /// </summary>
    public static bool dying;                       //车子是否正在死亡中

    /// <summary>
    /// Added to the car's z to place the camera each step. It is positive initCamDisZ on normal
    /// scenes and the negated value during a boss fight, and flashCar, eatSpeed and checkSpeed ease
    /// it between these and 1.5 times initCamDisZ.
    /// </summary>
    public static float camDisZ;                    //每帧根据camHeight, dis确定当前相机和车子的位置关系

    /// <summary>
    /// Captured once from the camera's starting y and used by reviseCamera and checkCurScene as the
    /// height above the car that the camera aims to hold.
    /// </summary>
    public static float camHeight;                  //相机和车子保持看恒定的距离,需要根据这3个参数确定当前相机的实际位置

    /// <summary>
    /// Forward speed in units per second; move multiplies it by fixedDeltaTime. A normal start uses
    /// 20% of initMaxSpeed, and checkSpeed walks it back toward initMaxSpeed by 0.3 per step after
    /// hits and boosts.
    /// </summary>
    public static float moveSpeed;

    /// <summary>
    /// Like bottleState, oreoState and bananaState below, this is paired with a static timer that
    /// updateState counts up. Writing 100 into the timer makes the state end on the next
    /// updateState, which meetBoss, droped, readyDie and sloped scenes use.
    /// </summary>
    public static bool smallState;

    public static bool bottleState;

    public static bool oreoState;

    public static bool bananaState;

    public static bool magnetState;

    public static bool shieldState;

    /// <summary>
    /// Set once when the car passes the start of the end scene; FixedUpdate then stops steering,
    /// and flashCar, the transformations and updateState treat it like dying.
    /// </summary>
    public static bool showComplete;				//是否显示游戏完成了(关卡完成)

    /// <summary>
    /// While true, steering is inverted, shooting stops, the boss scene list replaces the normal
    /// one and the score distance stays at meetBossPos.z.
    /// </summary>
    public static bool fightingBoss;                //是否正在打boss

    /// <summary>
    /// Backing field for paused. init writes it directly, so the setter's music and rigidbody side
    /// effects do not run there.
    /// </summary>
    private static bool _paused;                    //是不是暂停游戏

    /// <summary>
    /// Seconds each state has lasted. updateState resets a timer to 0 when it expires it.
    /// </summary>
    private static float smallStateTime;            //各个state状态已持续的时间

    private static float bottleStateTime;

    private static float oreoStateTime;

    private static float bananaStateTime;

    /// <summary>
    /// Counts the 3 s that contraryOpState lasts after eatBanana.
    /// </summary>
    private static float contraryOpTime;

    private static float flashStateTime;

    /// <summary>
    /// Saved only on the first change into pause, so a second paused = true cannot overwrite the
    /// saved value with the forced true.
    /// </summary>
    private static bool pauseRigidKinematic;        //pause状态的暂存

    /// <summary>
    /// Game.carSpeed read during the first init; every speed reset and every ease in checkSpeed
    /// targets this value.
    /// </summary>
    private static float initMaxSpeed;              //初始最大速度(和选择的车关联)

    /// <summary>
    /// The camera's starting z, used as the normal camera offset behind the car.
    /// </summary>
    private static float initCamDisZ;

    [HideInInspector]
    public Transform camTrans;

    [HideInInspector]
    public Transform trans;

    /// <summary>
    /// Set by checkCurScene when the car's z lies inside a scene. It keeps its last value across
    /// gaps between scenes and stays null until the first match, and several methods return early
    /// on null.
    /// </summary>
    private Scene curScene;							//当前的场景

    /// <summary>
    /// Half the collider's world width from the first init; clamps inset the scene bounds by it so
    /// the whole car stays on the track.
    /// </summary>
    private float halfCarW;							//用width>>1

    private Rigidbody rigid;

    /// <summary>
    /// Either Game.instance.scenes or Game.instance.bossScenes; checkCurScene scans it in order for
    /// the car's segment.
    /// </summary>
    private List<Scene> scenes;						//当前可用的场景(1.平常的场景 2.boss关的场景)

    /// <summary>
    /// Scale applied to the accelerometer's y reading in updateCarPos.
    /// </summary>
    private float gravitySensor = 250f;

    /// <summary>
    /// resetGravity clears it while rotation is frozen on circle or spiral surfaces. reviseCar then
    /// skips its angle clamp, and checkCarPos skips tilt steering.
    /// </summary>
    private bool reviseCarAngle = true;				//是否要修正车辆的角度(返回指定的angle)

    /// <summary>
    /// Shared by the ground raycasts in move and the camera linecast in checkCurScene; each cast
    /// overwrites it.
    /// </summary>
    private RaycastHit hit = new RaycastHit ();		//射线碰撞的信息(车子下方是否有障碍物)

    /// <summary>
    /// The Body object whose _TintColor alpha was lowered to 0.4 so it does not hide the car;
    /// resetHitObj puts it back to 1.
    /// </summary>
    private Transform lastHitObj;					//摄像机和车子中心碰到的第一个object

    private List<Transform> props;

    /// <summary>
    /// endZ is the end scene's centre z and endHalfLen its half length. The end zone starts at endZ
    /// - endHalfLen.
    /// </summary>
    private float endZ, endHalfLen = -1f;

    /// <summary>
    /// Throttles score updates to the UI to roughly one every 0.2 s.
    /// </summary>
    private float updateUITime;

    /// <summary>
    /// Layer mask for the "Cube" layer, built as a bit shift of its index, and used by the camera
    /// linecast.
    /// </summary>
    private int cubeLayer;

    private GameObject eatEffect;

    /// <summary>
    /// One slot per child of Body plus one extra final slot that init and changeWeapon fill with
    /// the active weapon, so the weapon flies apart and is restored along with the body.
    /// </summary>
    private Transform[] carBodys;					//当前车辆的body parts

    private Vector3 originScale = Vector3.one;

    /// <summary>
    /// Half of originScale, applied while smallState is active.
    /// </summary>
    private Vector3 smallStateScale = Vector3.one;

    /// <summary>
    /// Blink timer for flashState. flashCar sets it to -100 when life runs out, so blinking would
    /// not resume for a long time.
    /// </summary>
    private float flashInterval;

    /// <summary>
    /// Per-part position and angle steps for the break-apart animation. They are built once by
    /// readyDie and cleared by init; null makes showDie do nothing.
    /// </summary>
    private Vector3[] partsDir;

    private Vector3[] partsAngle;

    /// <summary>
    /// Seconds the death animation has run; showDie hands off to Game.failed after 1.5 s.
    /// </summary>
    private float dieStateTime;

    private float mouseDownX;

    private bool mouseDown;

    /// <summary>
    /// True while a transformation effect plays. It blocks shooting and keeps updateState from
    /// expiring small, bottle, oreo or weapon-test states mid-change.
    /// </summary>
    private bool changing;

    /// <summary>
    /// Created lazily by showChange and reused. Its position is where the car lands when a
    /// transformation finishes.
    /// </summary>
    private GameObject changeEffect;

    /// <summary>
    /// Set by eatBanana for 3 s; steering is inverted while it is true.
    /// </summary>
    private bool contraryOpState;

    /// <summary>
    /// Once true the car is falling or dying, and scene changes, flashing, the end-zone finish and
    /// state recovery skip their repositioning.
    /// </summary>
    private bool _droped;

    private Transform dizzyStar;

    private Transform shadow;						//当前车子底下的影子模型

    /// <summary>
    /// init first sets it to the "Weapon" container to cache the three children's positions, then
    /// narrows it to the active child, which shoot moves as recoil.
    /// </summary>
    private Transform weapon;						//子弹shooter

    private bool canShoot;

    /// <summary>
    /// Seconds between shots, read from Global.SHOOT_INTERVAL by weapon index.
    /// </summary>
    private float shootInterval;					//射击间隔

    private float shootTime;

    /// <summary>
    /// Recoil distance, 1 + 0.5 * index: weapon 0 kicks back 1 unit and weapon 2 kicks back 2.
    /// </summary>
    private float weaponShakeDis;

    /// <summary>
    /// Inactive bullets of weapon 0, reused by shoot before anything new is instantiated;
    /// recycleBullet refills it. The pools for weapons 1 and 2 below work the same way.
    /// </summary>
    private List<Bullet> bulletId0Pool = new List<Bullet>();

    /// <summary>
    /// Yaw added each step while bananaState lasts, either +8 or -8 degrees, chosen when a banana
    /// is first eaten.
    /// </summary>
    private Vector3 bananaAngleDis = Vector3.zero;

    private Transform magnetModel;

    private Transform shieldModel;

    /// <summary>
    /// The rolling Body child of the spawned oreo object; updateState spins it with moveSpeed.
    /// </summary>
    private Transform oreoBody;

    private Vector3[] partOriginPos;				//body part的默认position

    private Vector3[] partOriginAngle;				//body part的默认angle

    /// <summary>
    /// Rest positions of Weapon0 to Weapon2, captured on every non-revive init; shoot returns the
    /// weapon here before each recoil.
    /// </summary>
    private Vector3[] weaponOriginPos = new Vector3[3];		//弹道的 origin position

    /// <summary>
    /// Sound id handed to SoundManager on each shot: 2, 3 or 4 for weapons 0, 1 and 2 or higher.
    /// </summary>
    private int shootSound;							//射击的 sound

    /// <summary>
    /// Height below which reviseCamera treats the car as dropped: Game.instance.getOrnamentY()
    /// minus 5.
    /// </summary>
    private float deadLine;

    /// <summary>
    /// True during the flash that follows a revive; it keeps sloped scenes from cutting that
    /// invulnerability short.
    /// </summary>
    private bool reviving;							//是否激活复活逻辑

    private Vector3 shieldOriginScale = Vector3.one;        //盾牌sp默认的scale

    /// <summary>
    /// True while changeWeapon's temporary weapon is active; updateState reverts it after 10 s.
    /// </summary>
    private bool weaponTest;						//weapon的测试

    private float weaponTestTime;					//weapon测试已持续的时间

    /// <summary>
    /// The weapon index actually in use, whether temporary or saved; a value below 0 means no
    /// weapon and no shooting.
    /// </summary>
    private int weaponTestIndex;					//持有的weaponIndex

    private List<Bullet> bulletId1Pool = new List<Bullet>();        //weapon1的子弹池

    private List<Bullet> bulletId2Pool = new List<Bullet>();        //weapon2的子弹池

    /// <summary>
    /// When true, checkSpeed eases moveSpeed and camDisZ back to their base values and clears the
    /// flag once both arrive.
    /// </summary>
    private bool speedChanging = true;				//速度是否变化中

    /// <summary>
    /// After a hit, checkSpeed holds the slowed speed until this counts down from 0.1 s.
    /// </summary>
    private float speedAt0Time;

    private bool camDisZUp;							//是否相机临时用的ZPos

    /// <summary>
    /// Countdown for the speed boost's camera pull-back; -1 means no boost is running.
    /// </summary>
    private float camDisZUpTime = -1f;              //相机维持时间

    private float fightBossTime;					//距离boss的战斗时间

    private Boss boss;								//战斗中的boss对象

    /// <summary>
    /// Car position when the boss was met, with x 0 and y capped at 5. It is the score distance
    /// during the fight and where bossDie puts the car back.
    /// </summary>
    private Vector3 meetBossPos = Vector3.zero;		//当前和boss相遇的position

    /// <summary>
    /// Hits absorbed by the current shield; useShield resets it.
    /// </summary>
    private int shieldSavedCount;					//shield成功的防御攻击次数 (如果是专家，需要成功两次才会消失)

    /// <summary>
    /// The camera child "Speed", shown only while a speed boost is easing off.
    /// </summary>
    private Transform speedEffect;

    private static System.Action<AbstractGoTween> gt;

    void Awake() {
        // All setup happens in init; later revives call it again with isRevive true.
        init();
    }
	
    /// <summary>
    /// Runs one of four branches. During loading, completion or a boss camera move it clears input
    /// and calls moveCarX(0), which still clamps the car. When ready and unpaused it drives the
    /// full step. While dying it animates the break-apart. Otherwise it only clears input.
    /// </summary>
    void FixedUpdate() {
        if (EndLoading.isLoading || showComplete || Game.bossCamChanging) {
            this.mouseDown = false;
            GameUI.leftClick = false;
            GameUI.rightClick = false;
            this.moveCarX(0);
        } else if (PlayerCar.isReady && !PlayerCar.paused) {

			#region 车子轮胎滚动

            // Example: moveSpeed 30 gives 0.15 per wheel per step.
            float weelsAngle = PlayerCar.moveSpeed * 0.005f;
            for (int i = this.Wheels.Length - 1; i >= 0; --i) {
                this.Wheels[i].RotateAroundLocal(Vector3.right, weelsAngle);
            }

			#endregion

            // The order matters: the scene must be known before move picks gravity rules,
            // reviseCar clamps what move produced, and the camera follows the final position.
            this.checkCurScene();

            this.move();            //按时间切换读取以及修正车辆轨迹等操作

            this.reviseCar();

            if (LocalDB.useGravitySensor) {
                this.updateCarPos();
            }

            this.reviseCamera();

            this.updateState();

            this.checkSpeed();

            // Shooting pauses in boss fights, as a bottle or oreo and during a transformation. The
            // timer reaches 0 again only after a shot, so gaps run slightly longer than
            // shootInterval.
            if (this.canShoot
                && !PlayerCar.fightingBoss
                && !PlayerCar.bottleState
                && !PlayerCar.oreoState
                && !this.changing
                ) {
                if (this.shootTime > this.shootInterval) {

                    this.shootTime = 0f;

                    this.shoot();
                } else {
                    this.shootTime += Time.fixedDeltaTime;
                }
            }
        } else if (PlayerCar.dying) {
            this.showDie();
            this.updateState();
        } else {
            this.mouseDown = false;
            GameUI.leftClick = false;
            GameUI.rightClick = false;
        }
    }

    /// <summary>
    /// Has two phases. The one-time block, guarded by camTrans being null, finds child objects,
    /// caches scales, body parts and Game constants. The rest runs on every call and returns flags,
    /// physics, scale, shield and camera distance to a starting state. A revive keeps z, the boss
    /// and the weapon and begins a protective flash; a fresh start resets them and picks the weapon
    /// from LocalDB.
    /// </summary>
    public void init(bool isRevive = false) {

        trans = base.transform;

        if (this.camTrans == null) {
            Camera cam = Camera.mainCamera;
            this.camTrans = cam.transform;
            this.speedEffect = this.camTrans.Find("Speed");

            this.trans.name = "Car";

            camHeight = this.camTrans.position.y;           //这个2参数 = camera.position - car.position

            initCamDisZ = this.camTrans.position.z;

            this.originScale = this.trans.localScale;

            this.smallStateScale = this.originScale * 0.5f;

            this.magnetModel = this.trans.Find("Magnet");

            this.shieldModel = this.trans.Find("ShieldModel");

            this.shieldOriginScale = this.shieldModel.localScale;

            Transform bodyTrans = this.trans.Find("Body");                  //获取body中的每一个part保存起来 -- 死亡时初始化用到 (几何效果的炸开死亡动画)
            // Sized one larger than Body's children; the final slot is filled later with the
            // weapon transform.
            this.carBodys = new Transform[bodyTrans.childCount + 1];
            this.partOriginPos = new Vector3[this.carBodys.Length];
            this.partOriginAngle = new Vector3[this.carBodys.Length];
            Transform four;
            for (int i = bodyTrans.childCount - 1; i >= 0; --i) {
                four = bodyTrans.GetChild(i);
                this.carBodys[i] = four;
                this.partOriginPos[i] = four.localPosition;
                this.partOriginAngle[i] = four.localEulerAngles;
            }

            this.shadow = this.trans.Find("Shadow");

            this.dizzyStar = this.trans.Find("DizzyStar");

            // Measured once from the collider bounds at the car's original scale, so later scaling
            // does not change it.
            this.halfCarW = base.collider.bounds.extents.x;

            initMaxSpeed = Game.carSpeed;

            this.endZ = Game.endSceneZ;

            this.endHalfLen = Game.endSceneHalf;

            this.cubeLayer = 1 << LayerMask.NameToLayer("Cube");

            secondSkillId = LocalDB.carSkill2Id[LocalDB.curCarIdx];
        }

        // Clears every transient state in one chain. isReady is reset too, so a fresh start waits
        // for other code to set it.
        this.contraryOpState = this._droped = this.changing = PlayerCar.bananaState = PlayerCar.oreoState = PlayerCar.bottleState = PlayerCar.smallState = PlayerCar.flashState = PlayerCar.dying = PlayerCar._paused = PlayerCar.isReady = false;
        PlayerCar.showComplete = false;       //是否显示关卡完成了(车子移动完成一定距离后)
        this.flashInterval = 0f;
        this.dieStateTime = 0f;
        PlayerCar.instance = this;
        this.rigid = base.rigidbody;
        this.trans.localScale = this.originScale;         //还原车辆 车体
        this.trans.eulerAngles = Vector3.zero;
        this.camDisZUp = false;
        this.camDisZUpTime = -1f;
        base.collider.enabled = true;
        this.rigid.isKinematic = false;
        // Unfreezes rotation and restores straight-down gravity, then resetRigid gives the body a
        // small velocity along gravity.
        this.resetGravity(false, 1);
        this.resetRigid();
        this.mouseDown = false;
        this.shootTime = 0f;
        base.enabled = true;
        this.partsDir = null;

        // Either the chosen car or its second skill with id 5 starts the run with the shield on.
        if (LocalDB.curCarIdx == 5 || secondSkillId == 5) {             //开启护盾效果
            this.useShield(true);
        } else {
            PlayerCar.shieldState = false;
            CommonUtil.SetActiveRecursively(this.shieldModel.gameObject, false);
        }

        CommonUtil.SetActiveSelf(this.dizzyStar.gameObject, false);     //隐藏顶上的星球

        CommonUtil.SetActiveRecursively(this.shadow.gameObject, true);  //车子的影子显示

        CommonUtil.SetActiveSelf(this.speedEffect.gameObject, false);

        this.fightBossTime = 0f;

        // Places the car centred on the track just above the floor; z is kept on revive and set to
        // 0 otherwise.
        Vector3 pos = this.trans.position;                  //调整车子的position.x 和 position.y
        pos.x = 0f;
        pos.y = 0.2f;

        if (isRevive) {
            PlayerCar.isReady = true;
            // flashState was cleared just above, so this always enters a fresh flash marked as
            // reviving, which makes the car invulnerable for 2 s.
            this.flashCar(0, true);
            SoundManager.ResumeMusic();
        } else {
            this.boss = null;
            pos.z = 0f;
            PlayerCar.magnetState = false;
            PlayerCar.fightingBoss = false;
            // deadLine is recomputed only on fresh starts, from the level's ornament height.
            this.deadLine = Game.instance.getOrnamentY() - 5f;
            // Re-found each fresh start because the field is narrowed to a single child further
            // down.
            this.weapon = this.trans.Find("Weapon");
            for (int i = 0; i < 3; ++i) {
                this.weaponOriginPos[i] = this.weapon.Find("Weapon" + i).localPosition;
            }
            CommonUtil.SetActiveRecursively(this.weapon.gameObject, false);
            CommonUtil.SetActiveRecursively(this.magnetModel.gameObject, false);

            this.weaponTestIndex = LocalDB.curWeaponIdx;
            if (this.weaponTestIndex >= 0) {
                this.canShoot = true;
                this.weapon = this.weapon.Find("Weapon" + this.weaponTestIndex);
                CommonUtil.SetActiveRecursively(this.weapon.gameObject, true);

                // The active weapon takes the reserved last slot so the death and revive code move
                // it with the body.
                int idx = this.carBodys.Length;
                this.carBodys[idx - 1] = this.weapon;
                this.partOriginPos[idx - 1] = this.weapon.localPosition;
                this.partOriginAngle[idx - 1] = this.weapon.localEulerAngles;

                this.shootInterval = Global.SHOOT_INTERVAL[this.weaponTestIndex];
                this.weaponShakeDis = 1f + this.weaponTestIndex * 0.5f;
                if (this.weaponTestIndex == 0) {
                    this.shootSound = 2;
                } else if (this.weaponTestIndex == 1) {
                    this.shootSound = 3;
                } else {
                    this.shootSound = 4;
                }
            } else {
                this.canShoot = false;
            }
        }

        this.trans.position = pos;      //确定车子的实际位置。车子停留在scene的中间

        // fightingBoss was cleared above for a fresh start, so this branch only runs when reviving
        // during a boss fight. The camera then sits on the negated offset, the same as in
        // meetBoss.
        if (PlayerCar.fightingBoss) {       //战斗boss关切换curScene
            this.scenes = Game.instance.bossScenes;

            this.speedChanging = false;

            PlayerCar.camDisZ = -PlayerCar.initCamDisZ;

            PlayerCar.moveSpeed = PlayerCar.initMaxSpeed;

            if (this.boss != null) {
                this.boss.reset();
                this.boss.enabled = true;
            }

            GameUI.instance.meetBoss();
        } else {
            this.scenes = Game.instance.scenes;         //切换和pos相关的scenes到==>>常规curScene

            this.speedChanging = true;

            PlayerCar.camDisZ = PlayerCar.initCamDisZ;      //设置当前相机和car的位置关系

            // Example: with initMaxSpeed 30 the car starts at 6, and checkSpeed's 0.3-per-step
            // ease reaches 30 after 80 steps.
            PlayerCar.moveSpeed = PlayerCar.initMaxSpeed * 0.2f;            //用scale第一帧加速(比全速慢), 按lerp系数加速 -- 全速运动
        }

        this.weaponTest = false;

        this.shieldSavedCount = 0;
    }

    /// <summary>
    /// Advances the car by moveSpeed * fixedDeltaTime, records the farthest distance for the score,
    /// and on circle and spiral segments raycasts down to align gravity and rotation with the
    /// surface. It also damps bounces and pushes the car sideways at fixed points.
    /// </summary>
    private void move() {
        Vector3 pos = Vector3.zero;

        // Keeps the change effect following the car in x and z while a transformation plays.
        if (this.changing) {
            pos = this.changeEffect.transform.position;
            pos.x = this.trans.position.x;
            pos.z = this.trans.position.z;
            this.changeEffect.transform.position = pos;
        }

        float intend = PlayerCar.moveSpeed * Time.fixedDeltaTime;
        float z = this.trans.position.z;
        pos = this.trans.position;

        // These states spin the car, by banana yaw or the oreo's 180 degree turn, so the move uses
        // world forward; otherwise local forward lets yaw and slopes steer the car.
        if (PlayerCar.oreoState || PlayerCar.bananaState || PlayerCar.showComplete) {
            this.trans.Translate(Vector3.forward * intend, Space.World);
        } else {
            this.trans.Translate(Vector3.forward * intend);
        }

        // Without the accelerometer, the sideways part of the move is thrown away and x comes only
        // from moveCarX. With it, the yaw set in checkCarPos turns the forward move into lateral
        // motion.
        if (!LocalDB.useGravitySensor) {
            pos.y = this.trans.position.y;
            pos.z = this.trans.position.z;
            this.trans.position = pos;
        }

        // During a boss fight the reported distance stays at the meeting point, so the score does
        // not grow while the fight goes on.
        if (!PlayerCar.showComplete) {
            if (PlayerCar.fightingBoss) {
                z = this.meetBossPos.z;
            } else {
                z = this.trans.position.z;
            }
            if (z > Global.distance) {          //获得最后到达的distance
                Global.distance = z;
            }

            if (this.updateUITime > 0.2f) {
                GameUI.instance.updateScore(z);
                this.updateUITime = 0f;
            } else {
                this.updateUITime += Time.fixedDeltaTime;
            }
        }

        if (this.curScene != null) {                                    //读取当前扫描到的scene信息
            Vector3 fwd = this.trans.TransformDirection(Vector3.down);      //读取直线下降 发射的ray

            // On circle segments a 5-unit ray looks for the surface below. Over an object named
            // "Cube" gravity is pointed against that cube's up and the car turns 30% toward its
            // rotation each step. Elsewhere the car is frozen upright and eased to zero rotation
            // while its z lies between the first and last cube, and freed outside that span.
            if (this.curScene.isCircle) {                                       //车子和地板保持垂直
                if (Physics.Raycast(this.trans.position, fwd, out hit, 5f)) {       //5.0f为射线寻找ground的长度
                    if (hit.transform.name.Equals("Cube")) {                            //是标志物
                        // Passing 0 freezes rotation without restoring downward gravity, so the
                        // cube-based gravity set next stays in force.
                        this.resetGravity(true, 0);
                        Physics.gravity = hit.transform.up * -gravity;
                        this.trans.rotation = Quaternion.Lerp(this.trans.rotation, hit.transform.rotation, 0.3f);
                    } else {
                        float fixedZ = this.trans.position.z;
                        if (fixedZ >= this.curScene.fistCube.position.z && fixedZ <= this.curScene.lastCube.position.z) {
                            this.resetGravity(true);
                            this.trans.rotation = Quaternion.Lerp(this.trans.rotation, Quaternion.Euler(Vector3.zero), 0.05f);
                        } else {
                            this.resetGravity(false);
                        }
                    }
                } else {
                    float fixedZ = this.trans.position.z;
                    if (fixedZ >= this.curScene.fistCube.position.z && fixedZ <= this.curScene.lastCube.position.z) {
                        this.resetGravity(true);
                        this.trans.rotation = Quaternion.Lerp(this.trans.rotation, Quaternion.Euler(Vector3.zero), 0.05f);
                    } else {
                        this.resetGravity(false);
                    }
                }

                // If the car moves against gravity faster than 0.05, its velocity becomes 0.2
                // along gravity. This keeps it pressed to a curved surface instead of bouncing
                // off.
                if (!this.rigid.isKinematic) {
                    if (Physics.gravity.y < 0f) {       //修正螺旋下滚的行为
                        if (this.rigid.velocity.y > 0.05f) {
                            this.rigid.velocity = Vector3.down * 0.2f;
                        }
                    } else if (this.rigid.velocity.y < -0.05f) {
                        this.rigid.velocity = Vector3.up * 0.2f;
                    }
                }

                pos = this.trans.position;          //坐标
                // The threshold is a quarter of the way into the segment. Example: centre z 100
                // with HalfLength 40 starts the push at z 80. While x < 1 the car then moves right
                // by boundWidth * dt * 0.35, about 0.07 per step for width 10 and dt 0.02.
                if (pos.z > this.curScene.transform.position.z - this.curScene.HalfLength * 0.5f		//小球如果滚到scene中间的时候
					&& pos.x < 1f																		//并且在middle偏左
                    ) {

                    pos.x += this.curScene.boundWidth * Time.fixedDeltaTime * 0.35f;
                    this.trans.position = pos;
                }
            } else if (this.curScene.isSpiral) {
                // On spirals gravity follows the negative surface normal. The signed angle between
                // the car's up and the normal, with its sign taken from the cross product's z,
                // rolls the car about its forward axis by 0.7% of the angle, and only when the
                // angle is negative.
                if (Physics.Raycast(this.trans.position, fwd, out hit, 5f)) {
                    Physics.gravity = hit.normal.normalized * -gravity;
                    float angle = Vector3.Angle(this.trans.TransformDirection(Vector3.up), hit.normal.normalized);
                    if (Vector3.Cross(this.trans.up, hit.normal.normalized).z < 0f) {
                        angle = -angle;
                    }
                    if (angle < 0f) {
                        this.trans.RotateAround(this.trans.position, this.trans.forward, angle * 0.007f);
                    }
                    this.resetGravity(true, 0);
                } else {
                    this.resetGravity(false);
                }

                if (!this.rigid.isKinematic) {
                    if (Physics.gravity.y < 0f) {
                        if (this.rigid.velocity.y > 0.05f) {
                            this.rigid.velocity = Vector3.down * 0.2f;
                        }
                    } else if (this.rigid.velocity.y < -0.05f) {
                        this.rigid.velocity = Vector3.up * 0.2f;
                    }
                }

                pos = this.trans.position;
                // Left of x -3 the car is pushed right by boundWidth * dt * 2, 0.4 per step for
                // width 10 and dt 0.02.
                if (pos.x < -3f) {
                    pos.x += this.curScene.boundWidth * Time.fixedDeltaTime * 2f;
                    this.trans.position = pos;
                }
            }
        }
    }

    private void setMoveSpeed(float speed, bool immediate = false) {
    }

    /// <summary>
    /// freeze true locks rotation and turns off the angle correction; false does the opposite. Only
    /// reset == 1 restores world gravity to straight down; 0 leaves whatever gravity is set.
    /// </summary>
    private void resetGravity(bool freeze, int reset = 1, bool resetSpeed = false) {
        if (freeze) {
            this.rigid.freezeRotation = true;
            this.reviseCarAngle = false;
        } else {
            this.rigid.freezeRotation = false;
            this.reviseCarAngle = true;
        }
        if (reset == 1) {
            Physics.gravity = Vector3.down * gravity;
        }
    }

    /// <summary>
    /// Moves the camera toward a point camHeight above the car. X slides by a step that grows with
    /// the gap, z is locked to car z plus camDisZ, and y closes gaps in steps of 3. It also detects
    /// a fall below deadLine or below y -20 and marks the car dropped.
    /// </summary>
    private void reviseCamera() {           //摄像机 微调

        Vector3 camPos = this.camTrans.position;
        Vector3 centerPos = this.trans.position + new Vector3(0f, camHeight, 0f);
        Vector3 tempV3 = camPos - centerPos;
        float xSpeed = 0.08f;

        // The step grows with the gap: a 5-unit gap and dt 0.02 give lerp(0.08, 5.08, 0.02) = 0.18
        // per step. Once the gap is within the step, the camera snaps to the car's x.
        xSpeed = Mathf.Lerp(xSpeed, xSpeed + (tempV3.x < 0f ? -tempV3.x : tempV3.x), Time.fixedDeltaTime);      //计算最终move的距离

        if (!PlayerCar.fightingBoss) {       //调整相机x
            if (tempV3.x > xSpeed) {
                camPos.x -= xSpeed;
            } else if (tempV3.x < -xSpeed) {
                camPos.x += xSpeed;
            } else {
                camPos.x = centerPos.x;
            }
        }

        float carY = this.trans.position.y;
        if (carY > -20f) {
            // As an oreo the camera sits 20 units farther along -z than usual.
            if (PlayerCar.oreoState) {
                camPos.z = centerPos.z + PlayerCar.camDisZ - 20f;
            } else {
                camPos.z = centerPos.z + PlayerCar.camDisZ;
            }

            // Above y 50, where flashing and transformations park the car at y 100, the camera
            // height is left alone instead of chasing it.
            if (carY < 50f) {
                if (tempV3.y > 3f) {
                    camPos.y -= 3f;
                } else if (tempV3.y < -3f) {
                    camPos.y += 3f;
                } else {
                    camPos.y = centerPos.y;
                }
            }
            if (!this._droped && carY < this.deadLine) {
                this.droped = true;
            }
        } else {
            if (!this._droped) {
                this.droped = true;
            }
        }
        this.camTrans.position = camPos;
    }

    /// <summary>
    /// Clamps x to the current segment's track and limits tilt. Example: segment x 0, width 10 and
    /// halfCarW 1 give x from -4 to 4, and a circle widens the left edge to -5.1. A spiral drops
    /// the car once it is more than two half-widths past an edge, then widens both edges by ten
    /// half-widths so the falling car is not pulled back.
    /// </summary>
    private void reviseCar() {
        if (this.curScene == null) {
            return;
        }
        Vector3 pos = this.trans.position;
        float x = this.curScene.transform.position.x;
        float dthalfWidth = this.curScene.boundWidth * 0.5f;
        float minX = 0f;
        float maxX = 0f;
        minX = x - dthalfWidth + this.halfCarW;
        maxX = x + dthalfWidth - this.halfCarW;

        if (this.curScene.isCircle) {
            minX -= this.halfCarW * 1.1f;
        } else if (this.curScene.isSpiral) {
            bool dropEffect = false;
            if (pos.x < minX - this.halfCarW * 2f) {
                dropEffect = true;
            } else if (pos.x > maxX + this.halfCarW * 2f) {
                dropEffect = true;
            }
            if (dropEffect && !this._droped) {
                this.droped = true;
            }
            minX -= this.halfCarW * 10f;    //车子的活动边界 minValue
            maxX += this.halfCarW * 10f;    //维修 车子越位
        }

		#region reset car pos
        if (pos.x < minX) {
            // Hitting an edge also clears rotation and spin so the car does not climb the wall.
            this.trans.eulerAngles = Vector3.zero;
            pos.x = minX;
            if (!this.rigid.isKinematic) {
                this.rigid.angularVelocity = Vector3.zero;
            }
        } else if (pos.x > maxX) {
            this.trans.eulerAngles = Vector3.zero;
            pos.x = maxX;
            if (!this.rigid.isKinematic) {
                this.rigid.angularVelocity = Vector3.zero;
            }
        }
        this.trans.position = pos;
		#endregion

		#region modify car angle on Z
        // Frozen surfaces and spirals keep their own orientation, so the tilt clamp below is
        // skipped.
        if (!this.reviseCarAngle) {
            return;
        }

        if (this.curScene.isSpiral) {
            return;
        }

        // Each Euler axis is limited to ±10 degrees. DeltaAngle maps a stored 350 to -10, so
        // wrap-around counts as a small tilt.
        if (!PlayerCar.oreoState && !PlayerCar.bananaState) {
            Vector3 car_rot = this.trans.eulerAngles;
            float dis = 0f;
            dis = Mathf.DeltaAngle(0f, car_rot.z);
            if (dis > 10f) {
                car_rot.z = 10f;
            } else if (dis < -10f) {
                car_rot.z = -10f;
            }
            dis = Mathf.DeltaAngle(0f, car_rot.x);
            if (dis > 10f) {
                car_rot.x = 10f;
            } else if (dis < -10f) {
                car_rot.x = -10f;
            }
            dis = Mathf.DeltaAngle(0f, car_rot.y);
            if (dis > 10f) {
                car_rot.y = 10f;
            } else if (dis < -10f) {
                car_rot.y = -10f;
            }
            this.trans.eulerAngles = car_rot;
        }
        if (!this.rigid.isKinematic) {      //禁用旋转
            this.rigid.angularVelocity = Vector3.zero;
        }
		#endregion
    }

    /// <summary>
    /// Accelerometer steering. Example: acceleration.y -0.2 and dt 0.02 give x = 0.2 * 250 * 0.02 =
    /// 1, which checkCarPos turns into a 15 degree yaw.
    /// </summary>
    private void updateCarPos() {
        float x = 0f;
        x = -Input.acceleration.y * this.gravitySensor * Time.fixedDeltaTime;
        this.checkCarPos(x);
    }

    /// <summary>
    /// Clamps to the same bounds as reviseCar and returns after any snap. Otherwise it turns the
    /// steering amount into yaw (x * 15 degrees), which move converts into sideways travel; as a
    /// banana or oreo it instead nudges x by 0.15 in the steering direction. Inside frozen surfaces
    /// it does nothing past the clamp.
    /// </summary>
    private void checkCarPos(float x) {             //根据输入/地心引力决定 车子位置修正

        if (this.curScene == null) {
            return;
        }
        float x0 = this.curScene.transform.position.x;
        float num = this.curScene.boundWidth * 0.5f;
        float minX = 0f;
        float maxX = 0f;
        minX = x0 - num + this.halfCarW;
        maxX = x0 + num - this.halfCarW;
        float trueX = this.trans.position.x;

        if (this.curScene.isCircle) {
            minX -= this.halfCarW * 1.1f;
        } else if (this.curScene.isSpiral) {
            minX -= this.halfCarW * 10f;
            maxX += this.halfCarW * 10f;
        }

        if (trueX < minX) {
            this.trans.eulerAngles = Vector3.zero;
            Vector3 pos = this.trans.position;
            pos.x = minX;
            this.trans.position = pos;
            if (!this.rigid.isKinematic) {
                this.rigid.angularVelocity = Vector3.zero;
            }
            return;
        }

        if (trueX > maxX) {
            this.trans.eulerAngles = Vector3.zero;
            Vector3 pos = this.trans.position;
            pos.x = maxX;
            this.trans.position = pos;
            if (!this.rigid.isKinematic) {
                this.rigid.angularVelocity = Vector3.zero;
            }
            return;
        }

        if (!this.reviseCarAngle) {
            return;
        }

        // Steering is mirrored under the banana reversal and in boss fights, where the camera
        // faces the car from the other side.
        if (this.contraryOpState || PlayerCar.fightingBoss) {
            x = -x;
        }

        // Spirals block further left steering once x is below -4.
        if (this.curScene.isSpiral && trueX < -4f && x < 0f) {
            x = 0f;
        }

        if (!PlayerCar.bananaState && !PlayerCar.oreoState) {
            Vector3 angle = this.trans.eulerAngles;
            angle.y = x * 15f;      //依赖scene的data 反推rot角度
            this.trans.eulerAngles = angle;
        } else {
            Vector3 pos = this.trans.position;
            if (x > 0f) {
                pos.x = this.trans.position.x + 0.15f;
            } else if (x < 0f) {
                pos.x = this.trans.position.x - 0.15f;
            }
            this.trans.position = pos;
        }
    }

    /// <summary>
    /// UI steering with dir -1, 0 or 1: the car shifts 0.22 per step, mirrored under reversal or in
    /// a boss fight. checkCarPos mirrors dir again, so the resulting ±15 degree yaw follows the
    /// actual direction of travel; dir 0 straightens the yaw.
    /// </summary>
    public void moveCarX(int dir) {     //moveX操作
        Vector3 pos = this.trans.position;
        if (this.curScene != null && this.curScene.isSpiral && pos.x < -4f && dir < 0) {
            dir = 0;
        }

        if (this.contraryOpState || PlayerCar.fightingBoss) {
            pos.x -= dir * 0.22f;
        } else {
            pos.x += dir * 0.22f;
        }

        this.trans.position = pos;
        this.checkCarPos(dir);
    }

    /// <summary>
    /// Finds the first scene in the list whose z range contains the car. On entering a new scene it
    /// restores gravity, straightens the car and settles its velocity. It fades cube-layer Body
    /// objects between car and camera, and when the car reaches the end zone it either plays the
    /// finish or, if the car has dropped, fails the level.
    /// </summary>
    private void checkCurScene() {          //当前车子的位置 确定场景
        int count = this.scenes.Count;
		float z = (this.trans.position).z;
        float sceneZ = 0f;
        float halflen = 0f;

        Scene scene = null;
        Scene newScene = null;
        for (int i = 0; i < count; ++i) {
            scene = this.scenes[i];
            if (scene != null) {
                halflen = scene.HalfLength;
                sceneZ = (scene.transform.position).z;
                // A scene covers centre z ± HalfLength, so with centre 100 and half 40, z from 60
                // to 140 matches. When no scene matches, curScene keeps its previous value.
                if (z >= sceneZ - halflen && z <= sceneZ + halflen) {
                    newScene = scene;
                    break;
                }
            }
        }

        Vector3 pos = this.trans.position;
        if (newScene != null) {
            if (this.curScene != newScene) {                                //1.放弃切换curScene状态 2.维修scene与scene连接处小球位置 3.update可视化的shadow(避开gravity扰动) 
                // Gravity has just been reset to straight down, so the velocity set below becomes
                // a small downward push.
                this.resetGravity(false, 1, true);
                if (!this._droped) {
                    if (!PlayerCar.oreoState && !PlayerCar.bananaState) {
                        this.trans.eulerAngles = Vector3.zero;
                    }

                    if (!this.rigid.isKinematic) {
                        Vector3 gravity = Physics.gravity;
                        if (gravity.y > 0f)
                            this.rigid.velocity = Vector3.up * 0.2f;
                        else
                            this.rigid.velocity = Vector3.down * 0.2f;

                        this.rigid.angularVelocity = Vector3.zero;
                    }
                    // Spirals pull the car 20% toward x 0 on entry and hide the shadow; other
                    // scenes show it.
                    if (newScene.isSpiral) {
                        pos.x = Mathf.Lerp(pos.x, 0f, 0.2f);
                        this.trans.position = pos;

                        CommonUtil.SetActiveSelf(this.shadow.gameObject, false);
                    } else {
                        CommonUtil.SetActiveSelf(this.shadow.gameObject, true);
                    }
                }
            }
            // Runs on every step spent in a sloped scene, so small, bottle, oreo and a non-revive
            // flash cannot last there.
            if (newScene.hasSlope) {
                PlayerCar.bottleStateTime = 100f;
                PlayerCar.oreoStateTime = 100f;
                PlayerCar.smallStateTime = 100f;
                if (PlayerCar.flashState && !this.reviving) {
                    PlayerCar.flashStateTime = 100f;
                }
            }
            this.curScene = newScene;
        }

        // The line starts one car-up unit above the car. Only Body objects whose material has
        // _TintColor are faded, and the previously faded object is restored whenever the hit
        // changes or nothing is hit.
        Vector3 dir = this.trans.TransformDirection(Vector3.up);
        pos.y += dir.y;
        if (Physics.Linecast(pos, this.camTrans.position, out hit, this.cubeLayer)) {
            Transform trans = hit.transform;                        //依据相交射线 获取对象
            if (trans.name.Equals("Body")) {
                Material mat = trans.renderer.material;
                if (mat.HasProperty("_TintColor")) {
                    if (trans != this.lastHitObj) {
                        if (this.lastHitObj != null) {
                            this.resetHitObj();
                        }
                        Color color = mat.GetColor("_TintColor");
                        color.a = 0.4f;
                        mat.SetColor("_TintColor", color);
                        this.lastHitObj = trans;
                    }
                } else {
                    if (this.lastHitObj != null) {
                        this.resetHitObj();
                    }
                }
            } else {
                if (this.lastHitObj != null) {
                    this.resetHitObj();
                }
            }
        } else {
            if (this.lastHitObj != null) {
                this.resetHitObj();
            }
        }

        // Skipped during boss fights. A car that has not dropped finishes the level once; a
        // dropped car loses the level unless the revive dialog is already up.
        if (!PlayerCar.fightingBoss && this.trans.position.z >= this.endZ - this.endHalfLen) {
            if (!this._droped) {
                if (!PlayerCar.showComplete) {
                    PlayerCar.showComplete = true;
                    CommonUtil.SetActiveSelf(this.speedEffect.gameObject, false);           //隐藏速度

                    // Velocities are zeroed while the body is still non-kinematic, then it is
                    // locked so the scripted tweens alone move it.
                    this.rigid.isKinematic = false;             //暂停车子物理上的行为
                    this.rigid.velocity = Vector3.zero;
                    this.rigid.angularVelocity = Vector3.zero;
                    this.rigid.isKinematic = true;

                    pos = this.trans.position;                  //向前移动
                    pos.z += 10f;
                    // The car glides 10 units forward to x 0 and y 0.2 in 0.5 s and turns to a yaw
                    // of ±180. The cast truncates, so x from -0.99 to 0.99 gives 0 and turns to
                    // +180, while x 1 or more turns to -180.
                    int fixedX = (int)pos.x;
                    pos.x = 0f;
                    pos.y = 0.2f;
                    this.trans.positionTo(0.5f, pos);

                    pos = Vector3.zero;
                    pos.y = 0f;
                    this.trans.eulerAngles = pos;

                    if (fixedX > 0) {
                        pos.y = -180f;
                    } else {
                        pos.y = 180f;
                    }

                    // Timers of 100 make updateState end the running transformations and the flash
                    // on the next step.
                    if (PlayerCar.flashState) {
                        PlayerCar.flashStateTime = 100f;
                    }
                    if (PlayerCar.oreoState) {
                        PlayerCar.oreoStateTime = 100f;
                    }
                    if (PlayerCar.bottleState) {
                        PlayerCar.bottleStateTime = 100f;
                    }
                    if (PlayerCar.smallState) {
                        PlayerCar.smallStateTime = 100f;
                    }
                    PlayerCar.bananaState = this.contraryOpState = false;

                    this.trans.eulerAnglesTo(0.5f, pos).setOnCompleteHandler(
                            delegate(AbstractGoTween c) {
                                SecretCarDlg.gameComplete = true;
                                // A 40% draw sends notification 29 and anything else sends 6. When
                                // GameUI.cheatShowed is set, rd becomes 18, so 6 is always sent.
                                float rd = Random.Range(0f, 1f);
                                if (GameUI.cheatShowed) {
                                    rd = 18f;
                                }
                                if (rd < 0.4f) {
                                    Facade.Instance.SendNotification(29, true);
                                } else {
                                    Facade.Instance.SendNotification(6, true);
                                }
                            }
                        );
                }
            } else {
                if (!ReviveDlg.isShow) {
                    this.useShield(false);
                    GameUI.instance.updateLife(-5, false, true);
                    PlayerCar.paused = PlayerCar.dying = true;
                    Game.instance.failed(true, false);
                }
            }
        }
    }

    /// <summary>
    /// Restores full alpha on the faded object's _TintColor and forgets it. It is only reached for
    /// materials that passed the HasProperty check when they were faded.
    /// </summary>
    private void resetHitObj() {
        Material mat = this.lastHitObj.renderer.material;
        Color color = mat.GetColor("_TintColor");
        color.a = 1f;
        mat.SetColor("_TintColor", color);
        this.lastHitObj = null;
    }

    /// <summary>
    /// Moves every body part by its step each frame. Unless the revive dialog is showing, the
    /// camera drifts forward at 20 units per second, and after 1.5 s the level is failed and an
    /// active boss is disabled and hidden. While the dialog is up the parts keep flying but the
    /// timer stands still.
    /// </summary>
    public void showDie() {
        if (this.partsDir == null) {
            return;
        }
        Transform obj = null;
        for (int i = this.partsDir.Length - 1; i >= 0; --i) {
            obj = this.carBodys[i];
            if (obj != null) {
                obj.localPosition += this.partsDir[i];
                obj.localEulerAngles += this.partsAngle[i];
            }
        }

        if (!ReviveDlg.isShow) {
            if (this.dieStateTime > 1.5f) {
                this.dieStateTime = 0f;
                Game.instance.failed(true, true);
                if (this.boss != null) {
                    this.boss.enabled = false;
                    this.boss.recycleAllBalls();
                    CommonUtil.SetActiveRecursively(this.boss.gameObject, false);
                }
            } else {
                Vector3 campos = this.camTrans.position;
                campos.z += 20f * Time.fixedDeltaTime;
                this.camTrans.position = campos;
                this.dieStateTime += Time.fixedDeltaTime;
            }
        }
    }

    /// <summary>
    /// Starts the death. Timers set to 100 let updateState, which still runs in the dying branch,
    /// end every transformation. The car becomes kinematic with its collider off, life is cut, and
    /// each part gets a random drift and spin used by showDie.
    /// </summary>
    public void readyDie() {
        PlayerCar.smallStateTime = 100f;
        PlayerCar.oreoStateTime = 100f;
        PlayerCar.bottleStateTime = 100f;
        PlayerCar.flashStateTime = 100f;
        this.dieStateTime = 0f;
        PlayerCar.dying = PlayerCar.paused = true;
        this.rigid.isKinematic = true;
        base.collider.enabled = false;
        GameUI.instance.hideAllStar();
        GameUI.instance.updateLife(-5, false, true);
        if (this.partsDir == null) {
            Vector3 dir = Vector3.zero;
            float camPosX = this.camTrans.position.x;
            this.partsDir = new Vector3[this.carBodys.Length];
            this.partsAngle = new Vector3[this.partsDir.Length];
            // dir is reused across iterations and copied when stored, so each part's drift carries
            // the z drawn on the previous iteration; the first part filled, the last index, gets z
            // 0. Spin is ten times the values: x within ±2 and z from -1 to 1.5 per step.
            for (int i = this.carBodys.Length - 1; i >= 0; --i) {
                dir.x = Random.Range(-0.2f, 0.2f);
                this.partsDir[i] = dir;
                dir.z = Random.Range(-0.1f, 0.15f);
                this.partsAngle[i] = dir * 10f;
            }
        }

        CommonUtil.SetActiveSelf(this.shadow.gameObject, false);        //隐藏shadow
        CommonUtil.SetActiveSelf(this.dizzyStar.gameObject, false);     //隐藏顶上的star
        SoundManager.PlaySound(10, -1f, false, 0f);
        CommonUtil.SetActiveSelf(this.speedEffect.gameObject, false);     //隐藏速度
    }

    /// <summary>
    /// Counts every timed state forward one step and ends each one past its limit: flash after 2 s,
    /// small, bottle and oreo after 3 s, banana after 0.8 s, reversal after 3 s and the temporary
    /// weapon after 10 s. It also spins the dizzy star, magnet and shield models.
    /// </summary>
    private void updateState() {            //ghost_state-car_state refresh && recover
        float fixedDeltaTime = Time.fixedDeltaTime;

        if (PlayerCar.flashState) {
            if (!PlayerCar.showComplete && !this._droped) {
                // Blinking swaps y between 0.2 and 100 every 0.1 s. reviseCamera ignores heights
                // above 50, so the car simply vanishes from view on alternate beats.
                if (this.flashInterval > 0.1f) {
                    this.flashInterval = 0f;
                    Vector3 pos = this.trans.position;
                    if (pos.y > 50f) {
                        pos.y = 0.2f;
                        this.trans.position = pos;
                    } else {
                        pos.y = 100f;
                        this.trans.position = pos;
                    }
                } else {
                    this.flashInterval += fixedDeltaTime;
                }
            }

            // When the flash ends, scale returns to small or normal, physics resumes unless the
            // car is a bottle or oreo, and a car that has not dropped is set back on the floor at
            // rest.
            if (PlayerCar.flashStateTime > 2f) {
                PlayerCar.flashStateTime = 0f;
                PlayerCar.flashState = false;
                if (PlayerCar.smallState) {
                    this.trans.localScale = this.smallStateScale;
                } else {
                    this.trans.localScale = this.originScale;
                }
                if (!PlayerCar.bottleState && !PlayerCar.oreoState) {
                    this.rigid.isKinematic = false;
                }
                this.reviving = false;
                if (!this._droped) {
                    this.resetGravity(false, 1, true);
                    if (!this.rigid.isKinematic) {
                        this.rigid.velocity = Vector3.zero;
                        this.rigid.angularVelocity = Vector3.zero;
                    }
                    Vector3 pos = this.trans.position;
                    pos.y = 0.2f;
                    this.trans.position = pos;
                }
            } else {
                PlayerCar.flashStateTime += fixedDeltaTime;
            }
        }

        if (PlayerCar.smallState) {
            // Expiry waits while another change plays. Normally it shows the change effect and
            // reverts after 0.3 s at the effect's spot; when dying or finished it ends at once
            // with no delay and restores the car where it is.
            if (PlayerCar.smallStateTime > 3f && !this.changing) {
                PlayerCar.smallStateTime = 0f;
                float delay = 0.3f;
                if (PlayerCar.dying || PlayerCar.showComplete) {
                    PlayerCar.smallState = false;
                    this.changing = false;
                    if (CommonUtil.GetActive(this.changeEffect)) {
                        CommonUtil.SetActiveRecursively(this.changeEffect, false);
                    }
                    this.dieStateTime = 0f;
                    delay = 0f;
                } else {
                    this.changing = true;
                    this.showChange(5f, true);
                }
                // The car is parked out of sight at y 100 with physics off until the callback puts
                // it back.
                Vector3 pos = this.trans.position;
                pos.y = 100f;
                this.trans.position = pos;
                this.rigid.isKinematic = true;
                IceTimer.Start(delay, 1, null, delegate() {
                    PlayerCar.smallState = false;
                    this.changing = false;
                    if (CommonUtil.GetActive(this.changeEffect))
                        CommonUtil.SetActiveRecursively(this.changeEffect, false);
                    if (!this._droped) {
                        if (!PlayerCar.bottleState && !PlayerCar.oreoState && !PlayerCar.flashState) {
                            this.rigid.isKinematic = false;
                            if (delay > 0.1f) {
                                pos = this.changeEffect.transform.position;
                            } else {
                                pos = this.trans.position;
                            }
                            pos.y = 0.2f;
                            this.trans.position = pos;
                        }
                        this.trans.localScale = this.originScale;
                        this.trans.eulerAngles = Vector3.zero;
                        if (!this.rigid.isKinematic) {
                            this.rigid.velocity = Vector3.zero;
                            this.rigid.angularVelocity = Vector3.zero;
                        }
                    }
                },
                true);
            } else {
                PlayerCar.smallStateTime += fixedDeltaTime;
            }
        }

        if (PlayerCar.bottleState) {
            // The bottle object is shrunk to nearly nothing. After the delay, the callback
            // rescales and places the component's own car, destroys the bottle object and points
            // trans back at the real car.
            if (PlayerCar.bottleStateTime > 3f && !this.changing) {
                PlayerCar.bottleStateTime = 0f;
                float delay = 0.3f;
                if (PlayerCar.dying || PlayerCar.showComplete) {
                    PlayerCar.bottleState = false;
                    this.changing = false;
                    if (CommonUtil.GetActive(this.changeEffect)) {
                        CommonUtil.SetActiveRecursively(this.changeEffect, false);
                    }
                    this.dieStateTime = 0f;
                    delay = 0f;
                } else {
                    this.changing = true;
                    this.showChange(5f, true);
                }

                this.trans.localScale = Vector3.one * 0.001f;
                IceTimer.Start(delay, 1, null, delegate() {
                    PlayerCar.bottleState = false;
                    this.changing = false;
                    if (CommonUtil.GetActive(this.changeEffect)) {
                        CommonUtil.SetActiveRecursively(this.changeEffect, false);
                    }
                    Transform newTrans = base.transform;
                    newTrans.localScale = this.originScale;
                    Vector3 pos04 = this.trans.position;
                    if (delay > 0.1f) {
                        pos04 = this.changeEffect.transform.position;
                    } else {
                        pos04.y = 0.2f;
                    }
                    pos04.y = 0.2f;
                    newTrans.position = pos04;
                    newTrans.eulerAngles = Vector3.zero;
                    this.rigid.isKinematic = false;
                    if (!this.rigid.isKinematic) {
                        this.rigid.velocity = Vector3.zero;
                        this.rigid.angularVelocity = Vector3.zero;
                    }
                    UnityEngine.Object.Destroy(this.trans.gameObject);
                    this.trans = newTrans;
                }, true);
            } else {
                PlayerCar.bottleStateTime += fixedDeltaTime;
            }
        }

        if (PlayerCar.oreoState) {
            // Same revert as the bottle. Until the timer runs out, the oreo's Body spins about -x
            // in proportion to speed so it looks like it is rolling.
            if (PlayerCar.oreoStateTime > 3f && !this.changing) {
                PlayerCar.oreoStateTime = 0f;
                float delay = 0.3f;
                if (PlayerCar.dying || PlayerCar.showComplete) {
                    PlayerCar.oreoState = false;
                    this.changing = false;
                    this.oreoBody = null;
                    if (CommonUtil.GetActive(this.changeEffect)) {
                        CommonUtil.SetActiveRecursively(this.changeEffect, false);
                    }
                    this.dieStateTime = 0f;
                    delay = 0f;
                } else {
                    this.changing = true;
                    this.showChange(5f, true);
                }
                this.trans.localScale = Vector3.one * 0.001f;
                IceTimer.Start(delay, 1, null, delegate() {
                    PlayerCar.oreoState = false;
                    this.changing = false;
                    this.oreoBody = null;
                    if (CommonUtil.GetActive(this.changeEffect)) {
                        CommonUtil.SetActiveRecursively(this.changeEffect, false);
                    }
                    Transform newTrans06 = base.transform;
                    newTrans06.localScale = this.originScale;
                    Vector3 pos06 = this.trans.position;
                    if (delay > 0.1f) {
                        pos06 = this.changeEffect.transform.position;
                    } else {
                        pos06.y = 0.2f;
                    }
                    pos06.y = 0.2f;
                    newTrans06.position = pos06;
                    newTrans06.eulerAngles = Vector3.zero;
                    this.rigid.isKinematic = false;
                    if (!this.rigid.isKinematic) {
                        this.rigid.velocity = Vector3.zero;
                        this.rigid.angularVelocity = Vector3.zero;
                    }
                    UnityEngine.Object.Destroy(this.trans.gameObject);
                    this.trans = newTrans06;
                }, true);
            } else {
                PlayerCar.oreoStateTime += fixedDeltaTime;
                if (this.oreoBody != null) {
                    this.oreoBody.RotateAroundLocal(Vector3.left, PlayerCar.moveSpeed * fixedDeltaTime);
                }
            }
        }

        if (PlayerCar.bananaState) {
            // While it lasts the car yaws 8 degrees per step in the chosen direction; 0.8 s is
            // about 40 steps at a 0.02 s step. At the end, physics resumes unless the car is
            // flashing or an oreo, and yaw is cleared only on flat segments.
            if (PlayerCar.bananaStateTime > 0.8f) {
                PlayerCar.bananaStateTime = 0f;
                PlayerCar.bananaState = false;
                if (!PlayerCar.flashState && !PlayerCar.oreoState) {
                    this.rigid.isKinematic = false;
                }
                if (!this.rigid.isKinematic && !this._droped) {
                    this.rigid.velocity = Vector3.zero;
                    this.rigid.angularVelocity = Vector3.zero;
                    if (!this.curScene.isCircle && !this.curScene.isSpiral) {
                        this.trans.eulerAngles = Vector3.zero;
                    }
                }
            } else {
                PlayerCar.bananaStateTime += fixedDeltaTime;
                this.trans.eulerAngles += this.bananaAngleDis;
            }
        }

        if (this.contraryOpState) {
            if (PlayerCar.contraryOpTime > 3f) {
                PlayerCar.contraryOpTime = 0f;
                this.contraryOpState = false;
                CommonUtil.SetActiveSelf(this.dizzyStar.gameObject, false);
            } else {
                PlayerCar.contraryOpTime += fixedDeltaTime;
                Vector3 rot = this.dizzyStar.localEulerAngles;
                rot.y += 5;
                this.dizzyStar.localEulerAngles = rot;
            }
        }

        if (PlayerCar.magnetState) {
            Vector3 rot = this.magnetModel.localEulerAngles;
            rot.y += 5f;
            this.magnetModel.localEulerAngles = rot;
        }

        if (PlayerCar.shieldState) {
            Vector3 rot = this.shieldModel.localEulerAngles;
            rot.y += 10f;
            this.shieldModel.localEulerAngles = rot;
        }

        if (this.weaponTest) {
            // The temporary weapon reverts to the saved one after 10 s through changeWeapon(-1),
            // with the same lift and change effect as the body transformations.
            if (this.weaponTestTime > 10f && !this.changing) {
                this.weaponTestTime = 0f;
                float delay = 0.3f;
                if (PlayerCar.dying || PlayerCar.showComplete) {
                    this.weaponTest = false;
                    this.changing = false;
                    if (CommonUtil.GetActive(this.changeEffect)) {
                        CommonUtil.SetActiveRecursively(this.changeEffect, false);
                    }
                    this.dieStateTime = 0f;
                    delay = 0f;
                } else {
                    this.changing = true;
                    this.showChange(5f, true);
                }
                this.changeWeapon(-1);
                Vector3 pos = this.trans.position;
                pos.y = 100f;
                this.trans.position = pos;
                this.rigid.isKinematic = true;
                IceTimer.Start(delay, 1, null, delegate() {
                    this.weaponTest = false;
                    this.changing = false;
                    if (CommonUtil.GetActive(this.changeEffect)) {
                        CommonUtil.SetActiveRecursively(this.changeEffect, false);
                    }
                    if (!this._droped) {
                        if (!PlayerCar.bottleState && !PlayerCar.oreoState && !PlayerCar.flashState) {
                            this.rigid.isKinematic = false;
                            if (delay > 0.1f) {
                                pos = this.changeEffect.transform.position;
                            } else {
                                pos = this.trans.position;
                            }
                            pos.y = 0.2f;
                            this.trans.position = pos;
                        }
                        this.trans.eulerAngles = Vector3.zero;
                        if (!this.rigid.isKinematic) {
                            this.rigid.velocity = Vector3.zero;
                            this.rigid.angularVelocity = Vector3.zero;
                        }
                    }
                },
                true);
            } else {
                this.weaponTestTime += fixedDeltaTime;
            }
        }
    }

    /// <summary>
    /// Starts or extends the 2 s invulnerable blink after a hit, a revive or a boss kill. A call
    /// while already flashing only restarts the timer. Otherwise, a negative lossLife is absorbed
    /// by the shield or taken from life, in which case a normal scene also nearly stops the car and
    /// pulls the camera in. If no life remains the flash is cancelled and the car is left to the
    /// death logic.
    /// </summary>
    public void flashCar(int lossLife, bool isRevive = false) {
        if (PlayerCar.dying || PlayerCar.showComplete) {
            return;
        }
        CommonUtil.SetActiveSelf(this.speedEffect.gameObject, false);       //关闭speedEffect
        PlayerCar.flashStateTime = 0f;
        if (PlayerCar.flashState) {
            GameUI.instance.resetProgress(2f);
        } else {
            PlayerCar.flashState = true;

            if (!this.rigid.isKinematic) {
                this.rigid.velocity = Vector3.zero;
                this.rigid.angularVelocity = Vector3.zero;
            }

            this.rigid.isKinematic = true;
            if (isRevive) {
                this.reviving = true;
                GameUI.instance.resetProgress(2f);
            } else {
                if (lossLife < 0) {
                    if (PlayerCar.shieldState) {            //激活护盾代替扣血
                        ++this.shieldSavedCount;
                        SoundManager.PlaySound(15, -1f, false, 0f);
                        // A second skill of 6 keeps the shield through its first absorbed hit and
                        // removes it on the second; any other setup loses the shield on the first.
                        if (secondSkillId != 6 || (secondSkillId == 6 && this.shieldSavedCount >= 2)) {
                            this.useShield(false);
                            GameUI.instance.startShieldTip();
                        }
                    } else {
                        if (LocalDB.curCarIdx == 2 || secondSkillId == 2) {
                            lossLife = -1;
                        }
                        GameUI.instance.updateLife(lossLife, true, false);

                        if (!PlayerCar.fightingBoss) {                      //flash状态下
                            // Speed drops to 1% of maximum and is held for 0.1 s, then checkSpeed
                            // eases it back. Example: with a maximum of 30 it restarts from 0.3
                            // and needs about 100 steps to recover.
                            PlayerCar.moveSpeed = PlayerCar.initMaxSpeed * 0.01f;
                            this.speedAt0Time = 0.1f;
                            this.speedChanging = true;
                            this.camDisZUp = false;
                            this.camDisZUpTime = -1f;
                            PlayerCar.camDisZ = Mathf.Lerp(PlayerCar.camDisZ, PlayerCar.initCamDisZ, 0.3f);
                        }
                    }
                }
                if (GameUI.life > 0) {
                    this.flashInterval = 0f;                    //闪烁计时
                    this.trans.eulerAngles = Vector3.zero;      //把车摆正
                    GameUI.instance.resetProgress(2f);
                } else {                                        //死亡
                    PlayerCar.flashState = false;
                    this.flashInterval = -100f;
                }
            }
        }
    }

    /// <summary>
    /// Shrinks the car to half scale after a 0.3 s change effect. Another call while small only
    /// resets the 3 s timer. It is refused while dying or as a bottle or oreo.
    /// </summary>
    public void changeSmall() {
        if (PlayerCar.dying) {
            return;
        }
        if (PlayerCar.bottleState || PlayerCar.oreoState) {
            return;
        }
        PlayerCar.smallStateTime = 0f;
        GameUI.instance.resetProgress(-1f);

        if (PlayerCar.smallState) {
            return;
        }

        this.changing = true;
        PlayerCar.smallState = true;
        this.showChange(5f, true);
        Vector3 pos = this.trans.position;
        pos.y = 100f;
        this.trans.position = pos;
        this.rigid.isKinematic = true;      //禁用car的物理行为
        // In the callback physics resumes only when no bottle, oreo or flash state holds it, and
        // the car lands at the effect's x and z with y 0.
        IceTimer.Start(0.3f, 1, null,
            delegate() {
                this.changing = false;
                if (!PlayerCar.bottleState && !PlayerCar.oreoState && !PlayerCar.flashState) {
                    this.rigid.isKinematic = false;
                }
                if (CommonUtil.GetActive(this.changeEffect)) {
                    CommonUtil.SetActiveRecursively(this.changeEffect, false);
                }
                PlayerCar.smallStateTime = 0f;
                if (!this.rigid.isKinematic) {
                    this.rigid.velocity = Vector3.zero;
                    this.rigid.angularVelocity = Vector3.zero;
                }
                this.trans.localScale = this.smallStateScale;   //还原车子角度, scale
                this.trans.eulerAngles = Vector3.zero;
                pos = this.changeEffect.transform.position;
                pos.y = 0f;
                this.trans.position = pos;
            },
        true);
    }

    /// <summary>
    /// Replaces the car with a spawned bottle object after 0.3 s. Picking it up again only resets
    /// the timer. It cancels flash and small, and an active oreo object is destroyed first.
    /// </summary>
    public void changeBottle() {
        if (PlayerCar.dying) {
            return;
        }
        PlayerCar.bottleStateTime = 0f;
        GameUI.instance.resetProgress(-1f);
        PlayerCar.flashState = false;
        if (PlayerCar.bottleState) {
            return;
        }
        this.changing = true;
        PlayerCar.bottleState = true;
        this.showChange(5f, true);
        PlayerCar.smallState = false;
        Vector3 pos = this.trans.position;
        if (PlayerCar.oreoState) {
            PlayerCar.oreoState = false;
            this.oreoBody = null;
            Transform tempTrans = this.trans;
            this.trans = base.transform;
            UnityEngine.Object.Destroy(tempTrans.gameObject);
        }
        pos.y = 100f;
        this.trans.position = pos;
        this.rigid.isKinematic = true;
        IceTimer.Start(0.3f, 1, null,
            delegate() {
                this.changing = false;
                if (CommonUtil.GetActive(this.changeEffect)) {
                    CommonUtil.SetActiveRecursively(this.changeEffect, false);
                }
                PlayerCar.bottleStateTime = 0f;
                // The component's own car stays parked at y 100 with physics off, while trans now
                // points at the bottle, so move, clamping and the camera drive the bottle.
                Transform newTrans = ((GameObject)UnityEngine.Object.Instantiate(Resources.Load("Props/Bottle"))).transform;
                newTrans.name = "Car";
                newTrans.gameObject.layer = LayerMask.NameToLayer("Player");
                newTrans.eulerAngles = Vector3.zero;
                pos = this.changeEffect.transform.position;
                pos.y = 6f;
                newTrans.position = pos;
                this.trans = newTrans;
            },
       true);
    }

    /// <summary>
    /// Replaces the car with a spawned oreo object after 0.3 s; a repeat only resets the timer. An
    /// active bottle object is destroyed first and small is cancelled.
    /// </summary>
    public void changeOreo() {
        if (PlayerCar.dying) {
            return;
        }
        PlayerCar.oreoStateTime = 0f;
        GameUI.instance.resetProgress(-1f);
        if (PlayerCar.oreoState) {
            return;
        }
        this.changing = true;
        PlayerCar.oreoState = true;
        this.showChange(5f, true);
        PlayerCar.smallState = false;
        Vector3 pos = this.trans.position;
        if (PlayerCar.bottleState) {
            PlayerCar.bottleState = false;
            Transform tempTrans = this.trans;
            this.trans = base.transform;
            UnityEngine.Object.Destroy(tempTrans.gameObject);
        }
        pos.y = 100f;
        this.trans.position = pos;
        this.rigid.isKinematic = true;
        IceTimer.Start(0.3f, 1, null,
            delegate() {
                this.changing = false;
                if (CommonUtil.GetActive(this.changeEffect)) {
                    CommonUtil.SetActiveRecursively(this.changeEffect, false);
                }
                PlayerCar.oreoStateTime = 0f;
                Transform newTrans = ((GameObject)UnityEngine.Object.Instantiate(Resources.Load("Props/Oreo"))).transform;
                // The spawned prop's Item component is destroyed so the object behaves only as the
                // player's body.
                Item comItem = newTrans.GetComponent<Item>();
                if (comItem != null) {
                    UnityEngine.Object.Destroy(comItem);
                }
                this.oreoBody = newTrans.Find("Body");
                newTrans.name = "Car";
                newTrans.gameObject.layer = LayerMask.NameToLayer("Player");
                // Turned to yaw 180 and placed 5 units up at the effect's position; move uses
                // world forward in this state, so the turn does not reverse its travel.
                pos = Vector3.zero;
                pos.y = 180f;
                newTrans.localEulerAngles = pos;
                pos = this.changeEffect.transform.position;
                pos.y = 5f;
                newTrans.position = pos;
                this.trans = newTrans;
            },
       true);
    }

    /// <summary>
    /// Creates the effect from Resources on first use, places it at the car's x and z at height
    /// posY, and shows it only when show is true.
    /// </summary>
    private void showChange(float posY, bool show) {                                //show 动画params
        if (this.changeEffect == null) {
            this.changeEffect = (GameObject)UnityEngine.Object.Instantiate(Resources.Load("Effect/Variant"));
        }
        Vector3 pos = this.trans.position;
        pos.y = posY;
        this.changeEffect.transform.position = pos;
        if (show) {
            CommonUtil.SetActiveRecursively(this.changeEffect, true);
        }
    }

    /// <summary>
    /// On flat segments yaw and spin are cleared. A non-kinematic body gets a 0.2 velocity along
    /// the current gravity's vertical direction so it settles onto the surface.
    /// </summary>
    public void resetRigid() {
        int intRet = -1;
        if (this.curScene != null && !this.curScene.isCircle && !this.curScene.isSpiral) {
            intRet = 1;
        }
        if (intRet > 0) {
            Vector3 rot = this.trans.eulerAngles;
            rot.y = 0f;
            this.trans.eulerAngles = rot;
        }

        if (!this.rigid.isKinematic) {
            if (Physics.gravity.y > 0f) {
                this.rigid.velocity = Vector3.up * 0.2f;
            } else {
                this.rigid.velocity = Vector3.down * 0.2f;
            }
            if (intRet > 0) {
                this.rigid.angularVelocity = Vector3.zero;
            }
        }
    }

    /// <summary>
    /// Starts 3 s of reversed steering and 0.8 s of spinning. A car or second skill with id 3, a
    /// bottle or an oreo ignores it. The spin direction is drawn only when no spin is running, so a
    /// repeat extends it in the same direction.
    /// </summary>
    public void eatBanana() {
        if (PlayerCar.bottleState || PlayerCar.oreoState) {
            return;
        }
        if (LocalDB.curCarIdx == 3 || secondSkillId == 3) {
            return;
        }

        this.contraryOpState = true;
        PlayerCar.bananaStateTime = 0f;
        PlayerCar.contraryOpTime = 0f;
        CommonUtil.SetActiveSelf(this.dizzyStar.gameObject, true);
        GameUI.instance.resetProgress(-1f);
        if (!PlayerCar.bananaState) {
            this.trans.eulerAngles = Vector3.zero;
            if (UnityEngine.Random.Range(0f, 1f) >= 0.5f) {
                this.bananaAngleDis.y = 8f;
            } else {
                this.bananaAngleDis.y = -8f;
            }
        }
        PlayerCar.bananaState = true;
    }

    public void eatMagnet() {
    }

    /// <summary>
    /// Pausing stops music and forces the body kinematic. Unpausing resumes music and restores the
    /// kinematic flag saved when the pause began, even if the game was not paused.
    /// </summary>
    public static bool paused {      //toggle pause状态
        get {
            return PlayerCar._paused;
        }
        set {
            if (value) {
                if (!PlayerCar._paused) {
                    SoundManager.pauseMusic(0);

                    PlayerCar.pauseRigidKinematic = PlayerCar.instance.rigid.isKinematic;
                }

                PlayerCar.instance.rigid.isKinematic = true;
            } else {
                SoundManager.ResumeMusic();

                PlayerCar.instance.rigid.isKinematic = PlayerCar.pauseRigidKinematic;
            }
            PlayerCar._paused = value;
        }
    }

    /// <summary>
    /// Setting true ends all transformation and flash timers, releases the body to fall with
    /// downward gravity and cancels upward velocity. Only on the first drop does it shake the
    /// camera and call readyDie, which makes the body kinematic again. Writing false only clears
    /// the flag.
    /// </summary>
    public bool droped {
        set {
            if (value) {
                PlayerCar.bottleStateTime = 100f;
                PlayerCar.oreoStateTime = 100f;
                PlayerCar.smallStateTime = 100f;
                PlayerCar.flashStateTime = 100f;
                this.rigid.isKinematic = false;
                if (this.rigid.velocity.y > 0f) {
                    this.rigid.velocity = Vector3.down * 0.1f;
                }
                this.resetGravity(false);
                if (!this._droped) {
                    Go.killAllTweensWithTarget(this.camTrans);

                    Go.to(this.camTrans, 0.3f, new GoTweenConfig().shake(new Vector3(1f, 1f, 1f), GoShakeType.Position, 1, true));
                    this.readyDie();
                }
            }
            this._droped = value;
        }
    }

    /// <summary>
    /// Fires one bullet of the active weapon. It reuses the last pooled bullet or instantiates the
    /// prefab, aims it with the car's angles from the weapon's position, and plays a 0.1 s kick
    /// back by weaponShakeDis followed by a 0.1 s return.
    /// </summary>
    private void shoot() {
        SoundManager.PlaySound(this.shootSound, -1f, false, 0f);

        Bullet bullet = null;
        int idPoolSize = 0;
        // Index 0 and 1 have their own pools; every other index uses the weapon 2 pool.
        if (this.weaponTestIndex == 0) {
            idPoolSize = this.bulletId0Pool.Count;
        } else if (this.weaponTestIndex == 1) {
            idPoolSize = this.bulletId1Pool.Count;
        } else {
            idPoolSize = this.bulletId2Pool.Count;
        }
        if (idPoolSize > 0) {
            if (this.weaponTestIndex == 0) {
                bullet = this.bulletId0Pool[idPoolSize - 1];
                this.bulletId0Pool.RemoveAt(idPoolSize - 1);
            } else if (this.weaponTestIndex == 1) {
                bullet = this.bulletId1Pool[idPoolSize - 1];
                this.bulletId1Pool.RemoveAt(idPoolSize - 1);
            } else {
                bullet = this.bulletId2Pool[idPoolSize - 1];
                this.bulletId2Pool.RemoveAt(idPoolSize - 1);
            }
        } else {
            bullet = ((Transform)UnityEngine.Object.Instantiate(this.Bullets[this.weaponTestIndex])).GetComponent<Bullet>();
        }
        if (bullet != null) {
            bullet.reset(this.trans.eulerAngles, this.weapon.position, this.weaponTestIndex);
        }

        // Killing earlier tweens and snapping to the rest position first keeps rapid shots from
        // walking the weapon backwards.
        Go.killAllTweensWithTarget(this.weapon);
        Vector3 originPos = Vector3.zero;
        originPos = this.weaponOriginPos[this.weaponTestIndex];
        this.weapon.localPosition = originPos;
        Vector3 pos = originPos;
        pos.z -= this.weaponShakeDis;

        this.weapon.localPositionTo(0.1f, pos).setOnCompleteHandler(
            delegate(AbstractGoTween c) {
                this.weapon.localPositionTo(0.1f, originPos);
            }
        );
    }

    /// <summary>
    /// Puts a spent bullet back in the pool matching its id, with ids other than 0 and 1 going to
    /// pool 2. The Contains check means returning the same bullet twice does not add it twice.
    /// </summary>
    public void recycleBullet(Bullet bullet) {
        if (bullet.id == 0) {
            if (!this.bulletId0Pool.Contains(bullet)) {
                CommonUtil.SetActiveRecursively(bullet.gameObject, false);
                this.bulletId0Pool.Add(bullet);
            }
        } else if (bullet.id == 1) {
            if (!this.bulletId1Pool.Contains(bullet)) {
                CommonUtil.SetActiveRecursively(bullet.gameObject, false);
                this.bulletId1Pool.Add(bullet);
            }
        } else {
            if (!this.bulletId2Pool.Contains(bullet)) {
                CommonUtil.SetActiveRecursively(bullet.gameObject, false);
                this.bulletId2Pool.Add(bullet);
            }
        }
    }

    /// <summary>
    /// Nothing in this class clears magnetState except a fresh init.
    /// </summary>
    public void useMagnet() {
        PlayerCar.magnetState = true;
        CommonUtil.SetActiveRecursively(this.magnetModel.gameObject, true);
    }

    /// <summary>
    /// Turning the shield on cancels any removal tween and resets its scale. Turning it off grows
    /// the model to 11 times its scale over 0.5 s and then hides it, unless the shield was turned
    /// back on in the meantime. Either way the absorbed-hit count returns to 0.
    /// </summary>
    public void useShield(bool use) {
        PlayerCar.shieldState = use;
        this.shieldSavedCount = 0;
        GameUI.instance.updateShield(use);
        if (use) {
            Go.killAllTweensWithTarget(this.shieldModel);
            this.shieldModel.localScale = this.shieldOriginScale;   //复位model的scale
            CommonUtil.SetActiveRecursively(this.shieldModel.gameObject, true);
        } else {
            this.shieldModel.scaleTo(0.5f, this.shieldOriginScale * 11f).setOnCompleteHandler(
                    delegate(AbstractGoTween c) {
                        if (!PlayerCar.shieldState) {
                            CommonUtil.SetActiveRecursively(this.shieldModel.gameObject, false);
                        }
                        this.shieldModel.localScale = this.shieldOriginScale;       //重新初始化
                    }
                );
        }
    }

    public Scene getCurScene() {
        return curScene;
    }

    /// <summary>
    /// Reassembles the scattered parts and puts the car at x 0 and y 0.2. Outside boss fights it
    /// moves forward a quarter of the current segment's length, but never past the start of the end
    /// zone. It reads curScene, so the car must have entered a scene before dying.
    /// </summary>
    public void readyRevive() {
        this.rigid.isKinematic = true;
        Transform part = null;
        Vector3 pos = this.trans.position;
        pos.x = 0f;
        pos.y = 0.2f;
        for (int i = this.carBodys.Length - 1; i >= 0; --i) {
            part = this.carBodys[i];
            if (part != null) {
                part.localPosition = this.partOriginPos[i];
                part.localEulerAngles = this.partOriginAngle[i];
            }
        }
        if (!PlayerCar.fightingBoss) {
            pos.z += this.curScene.HalfLength * 0.5f;
            if (pos.z > this.endZ - this.endHalfLen) {
                pos.z = this.endZ - this.endHalfLen;
            }
        }
        this.trans.position = pos;
        this.trans.eulerAngles = Vector3.zero;      //摆正车子
    }

    /// <summary>
    /// A car without a weapon stays unable to shoot whatever value is passed.
    /// </summary>
    public void updateCanShoot(bool value) {            //boss一旦入场，停止了射击action
        this.canShoot = value;
        if (this.weaponTestIndex < 0) {
            this.canShoot = false;
        }
    }

    /// <summary>
    /// The weapon change's visual: the car is parked at y 100 for 0.3 s with the change effect,
    /// then lands at the effect's spot with y 0. Refused while dying or as a bottle or oreo.
    /// </summary>
    public void showChangeWeapon() {
        if (PlayerCar.dying) {
            return;
        }
        if (PlayerCar.bottleState || PlayerCar.oreoState) {
            return;
        }

        this.changing = true;
        this.weaponTestTime = 0f;
        this.showChange(5f, true);
        Vector3 pos = this.trans.position;
        pos.y = 100f;
        this.trans.position = pos;
        this.rigid.isKinematic = true;
        IceTimer.Start(0.3f, 1, null,
                    delegate() {
                        this.changing = false;
                        if (!PlayerCar.bottleState && !PlayerCar.oreoState && !PlayerCar.flashState) {
                            this.rigid.isKinematic = false;
                        }
                        if (CommonUtil.GetActive(this.changeEffect))
                            CommonUtil.SetActiveRecursively(this.changeEffect, false);
                        this.weaponTestTime = 0f;
                        if (!this.rigid.isKinematic) {
                            this.rigid.velocity = Vector3.zero;
                            this.rigid.angularVelocity = Vector3.zero;
                        }
                        this.trans.eulerAngles = Vector3.zero;
                        pos = this.changeEffect.transform.position;
                        pos.y = 0f;
                        this.trans.position = pos;
                    },
                true);
    }

    /// <summary>
    /// An index of 0 or more starts a temporary weapon, with indexes of 3 or more reduced to 2, and
    /// plays the change effect. -1 goes back to LocalDB.curWeaponIdx. Bullet damage is reset with
    /// the index capped at 2, so -1 is passed through unchanged.
    /// </summary>
    public void changeWeapon(int weaponIndex = -1) {
        Bullet.resetDamage(Mathf.Min(weaponIndex, 2));
        if (weaponIndex >= 0) {
            this.weaponTest = true;
            if (weaponIndex >= 3) {         //限制player无法获得
                weaponIndex = 2;
            }
            this.showChangeWeapon();
        } else {
            this.weaponTest = false;
            weaponIndex = LocalDB.curWeaponIdx;
        }
        this.weaponTestIndex = weaponIndex;
        // Looks up the container under the component's own transform, so it works even while trans
        // points at a bottle or oreo. All weapon children are hidden before the chosen one is
        // shown.
        Transform bulletTrans = base.transform.Find("Weapon");
        CommonUtil.SetActiveRecursively(bulletTrans.gameObject, false);
        if (weaponIndex >= 0) {
            this.canShoot = true;
            if (bulletTrans != null) {
                this.weapon = bulletTrans.Find("Weapon" + weaponIndex);
                CommonUtil.SetActiveRecursively(this.weapon.gameObject, true);

                int idx = this.carBodys.Length;
                this.carBodys[idx - 1] = this.weapon;
                this.partOriginPos[idx - 1] = this.weapon.localPosition;
                this.partOriginAngle[idx - 1] = this.weapon.localEulerAngles;
            }
            this.shootInterval = Global.SHOOT_INTERVAL[weaponIndex];
            this.weaponShakeDis = 1f + weaponIndex * 0.5f;
            if (weaponIndex == 0) {
                this.shootSound = 2;
            } else if (weaponIndex == 1) {
                this.shootSound = 3;
            } else {
                this.shootSound = 4;
            }
        } else {
            this.canShoot = false;
        }
    }

    /// <summary>
    /// Only one phase runs per step: first the hold after a hit, then the speed boost's camera
    /// pull-back, and otherwise the ease of speed by 0.3 per step and camDisZ by 1% toward their
    /// base values. Example: a boost to 45 with a base of 30 takes 50 steps to settle, and the
    /// speed effect hides once speed is within 0.1.
    /// </summary>
    private void checkSpeed() {
        if (this.speedAt0Time > 0f) {
            this.speedAt0Time -= Time.fixedDeltaTime;
        } else if (this.camDisZUpTime > 0f) {
            this.camDisZUpTime -= Time.fixedDeltaTime;
            PlayerCar.camDisZ = Mathf.Lerp(PlayerCar.camDisZ, PlayerCar.initCamDisZ * 1.5f, 0.04f);
            if (this.camDisZUpTime < -1f) {
                PlayerCar.camDisZ = PlayerCar.initCamDisZ * 1.5f;
            }
        } else if (this.speedChanging) {
            if (PlayerCar.moveSpeed > PlayerCar.initMaxSpeed) {
                PlayerCar.moveSpeed = Mathf.Max(PlayerCar.moveSpeed - 0.3f, PlayerCar.initMaxSpeed);
            } else if (PlayerCar.moveSpeed < PlayerCar.initMaxSpeed) {
                PlayerCar.moveSpeed = Mathf.Min(PlayerCar.moveSpeed + 0.3f, PlayerCar.initMaxSpeed);
            }
            PlayerCar.camDisZ = Mathf.Lerp(PlayerCar.camDisZ, PlayerCar.initCamDisZ, 0.01f);
            if (Mathf.Abs(PlayerCar.moveSpeed - PlayerCar.initMaxSpeed) < 0.1f) {
                CommonUtil.SetActiveSelf(this.speedEffect.gameObject, false);
                if (Mathf.Abs(PlayerCar.camDisZ - PlayerCar.initCamDisZ) < 0.1f) {
                    this.speedChanging = false;
                    PlayerCar.moveSpeed = PlayerCar.initMaxSpeed;
                    PlayerCar.camDisZ = PlayerCar.initCamDisZ;
                }
            }
        }
    }

    /// <summary>
    /// Sets speed to 1.5 times the maximum and pulls the camera back toward 1.5 times its base
    /// offset for 1 s, then checkSpeed eases both back.
    /// </summary>
    public void eatSpeed() {
        this.camDisZUp = true;
        this.camDisZUpTime = 1f;
        PlayerCar.moveSpeed = PlayerCar.initMaxSpeed * 1.5f;
        this.speedChanging = true;

        CommonUtil.SetActiveSelf(this.speedEffect.gameObject, true);
    }

    /// <summary>
    /// Enters the boss fight. It ends every timed state, switches to the boss scenes at full speed,
    /// and turns the camera around to yaw 180 at height 12 on the negated offset. The boss is
    /// fetched and reset but stays disabled until bossGo.
    /// </summary>
    public void meetBoss(string bossName) {
        GameUI.instance.endProgress(true);
        PlayerCar.bottleStateTime = 100f;
        PlayerCar.oreoStateTime = 100f;
        PlayerCar.smallStateTime = 100f;
        PlayerCar.flashStateTime = 100f;
        PlayerCar.bananaStateTime = 100f;
        PlayerCar.contraryOpTime = 100f;
        this.weaponTestTime = 100f;
        Game.instance.readyFightBoss();
        PlayerCar.fightingBoss = true;
        this.fightBossTime = 0f;
        this.scenes = Game.instance.bossScenes;
        this.camDisZUpTime = 0f;
        this.speedChanging = false;
        PlayerCar.moveSpeed = PlayerCar.initMaxSpeed;
        this.camDisZUp = false;
        PlayerCar.camDisZ = -PlayerCar.initCamDisZ;
        this.meetBossPos = this.trans.position;
        this.meetBossPos.x = 0f;
        if (this.meetBossPos.y > 5f) {
            this.meetBossPos.y = 5f;
        }
        Vector3 rot = Vector3.zero;
        rot.x = 8f;
        rot.y = 180f;
        this.camTrans.eulerAngles = rot;
        rot = this.meetBossPos;
        rot.x = 0f;
        rot.y = 12f;
        rot.z += PlayerCar.camDisZ;
        this.camTrans.position = rot;
        this.boss = Game.instance.getItem(bossName, false).GetComponent<Boss>();
        this.boss.reset();
        this.boss.enabled = false;

        CommonUtil.SetActiveSelf(this.speedEffect.gameObject, false);     //隐藏速度
    }

    /// <summary>
    /// Ends the fight. A zero-loss flash gives 2 s of invulnerability without costing life, then
    /// the normal scenes, speed and forward camera return and the car goes back to where it met the
    /// boss.
    /// </summary>
    public void bossDie() {
        this.flashCar(0, false);
        Game.instance.bossDie();
        PlayerCar.fightingBoss = false;
        this.fightBossTime = 0f;
        this.scenes = Game.instance.scenes;
        this.camDisZUpTime = 0f;
        this.speedChanging = false;
        PlayerCar.moveSpeed = PlayerCar.initMaxSpeed;
        this.camDisZUp = false;
        PlayerCar.camDisZ = PlayerCar.initCamDisZ;
        this.trans.position = this.meetBossPos;
        Vector3 rot = Vector3.zero;
        rot.x = 8f;
        rot.y = 0f;
        this.camTrans.eulerAngles = rot;
        rot = this.trans.position;
        rot.x = 0f;
        rot.y = 12f;
        rot.z += PlayerCar.camDisZ;
        this.camTrans.position = rot;
    }

    public void bossGo() {
        if (this.boss != null) {
            this.boss.enabled = true;
        }
    }

    /// <summary>
    /// Returns 0 before the car has entered any scene.
    /// </summary>
    public float curSceneW() {
        if (this.curScene != null) {
            return this.curScene.boundWidth;
        }
        return 0f;
    }

    public void pauseBoss() {
        if (this.boss != null) {
            this.boss.pauseAnim();
        }
    }

    public void resumeBoss() {
        if (this.boss != null) {
            this.boss.resumeAnim();
        }
    }

    /// <summary>
    /// Disables the boss, returns it through Game.recycleItem and clears its balls before dropping
    /// the reference; later boss calls then do nothing.
    /// </summary>
    public void recycleBoss() {
        if (this.boss != null) {
            this.boss.enabled = false;

            Game.instance.recycleItem(this.boss.GetComponent<Item>(), true);

            this.boss.recycleAllBalls();
            this.boss = null;
        }
    }

    public Boss getBoss() {
        return this.boss;
    }
}
