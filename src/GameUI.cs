/*
 * Runs the in-game HUD for one level: score, sugar, heart icons, the level progress icon, three
 * task counters, magnet and shield buttons with their counts and blinking tips, the tool timer
 * bar, stars, tomato and balloon splatter overlays, floating score texts, the opening countdown
 * with its camera moves, the first-level help, and the boss bar and speech bubble. Awake caches
 * child objects by name and builds the heart lists. Start registers a mediator, parks the camera
 * for the countdown and fills the task slots. reset must run before each level or revive, and
 * showCountDown starts a chain of tweens that ends by setting PlayerCar.isReady. FixedUpdate ticks
 * all timers, and the static fields share run counters with other classes.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using NorvaDex;
using NorvaDex.Utils;
using NorvaDex.Patterns;

//游戏过程中的UI

public class GameUI : BaseUI {
	/// <summary>
	/// Set in Awake and used by TextTip to parent its label and hand itself back for recycling, so
	/// it must point at the live HUD before any floating text is shown.
	/// </summary>
	public static GameUI instance = null;

	public Transform tomatoPrefeb;
	public Transform balloonPrefeb;
	public Transform textPrefeb;

	/// <summary>
	/// These counters are static, so other classes read them directly and they outlive this
	/// component; reset zeroes them on a fresh start but keeps them on a revive.
	/// </summary>
	public static int curSugar = 0; //当前获得的糖果
	public static int cookieNum = 0; //当前获得的饼干数量
	public static int cupNum = 0; //当前获得的奖杯数量
	public static float gameTime = 0; //游戏时间
	public static int life = 0; //车子“生命值”
	public static int bigMouth = 0; //大嘴数量
	public static int score = 0; //得分
	public static int totalSugar = 0; //过关需要的糖果的总数
	public static float levelTotalDis = 0; //关卡总长度
	public static bool paused = false; //是否暂停

	private bool buyToolShow = false;

	private UILabel scoreNum, sugarNum; //得分和糖果数的Label

	/// <summary>
	/// Read modulo 360, the three angles make each countdown sprite swing from -20 degrees, through
	/// almost level, to +20 degrees as it enters and leaves.
	/// </summary>
	private const float START_ANGLE_Z = 340f; //“准备条”的三次过场中的初始角度
	private const float MID_ANGLE_Z = 359.9f; //“准备条”的三次过场中的出现时的角度
	private const float END_ANGLE_Z = 380f; //“准备条”的三次过场中的结束角度
	/// <summary>
	/// The same duration also drives the heart pulse tweens in updateLife and the level banner
	/// tweens in showCountDown.
	/// </summary>
	private const float START_NUM_TWEEN_TIME = 0.2f; //“准备条”的三次过场的时间
	private const float SCALE_TIME = 0.1f; //过场效果的短时间停留
	private const float MOVE_DIS = 500f; //“准备条”过场中的移动距离
	private const int MIN_FRAGMENT = 5;
	private const int MAX_FRAGMENT = 10;
	private const float TOMATO_S_X = 152f;
	private const float TOMATO_S_Y = 111f;
	private const float BALLOON_S_X = 166f;
	private const float BALLOON_S_Y = 122f;
	private Transform readyNum1, readyNum2, readyNum3, readyGo; //准备条的三次过场
	/// <summary>
	/// Both ends are worked out once in Awake by rotating readyNum3 and moving it MOVE_DIS along
	/// its own tilted x axis, so every countdown sprite enters from startPos and leaves toward
	/// endPos.
	/// </summary>
	private Vector3 startPos = Vector3.zero; //“准备条”的移动过场中的起始位置
	private Vector3 endPos = Vector3.zero; //“准备条”的移动过场中的末尾位置
	private Vector3 originPos = Vector3.zero; //“准备条”的移动过场的原有位置
	/// <summary>
	/// One vector is shared by all four countdown steps; each step writes angle.z right before
	/// handing it to a tween, so the value in it is only meaningful at that moment.
	/// </summary>
	private Vector3 angle = Vector3.zero; //“准备条”的转动效果的角度
	private Transform mainCamTrans; //主摄像机

	private Vector3 camOriginPos = Vector3.zero; //摄像机的原有位置
	private Vector3 camOriginAngle = Vector3.zero; //摄像机的原有角度

	private Vector3 camPos3 = new Vector3( 0f, 12f, 20f ); //“准备条”第三次过场摄像机位置
	private Vector3 camAngle3 = new Vector3( 25f, 180f, 0f ); //“准备条”第三次过场摄像机的角度
	private Vector3 camPos2 = new Vector3( 10f, 18f, -18f ); //“准备条”第二次过场摄像机位置
	private Vector3 camAngle2 = new Vector3( 36f, 330f, 0f ); //“准备条”第二次过场摄像机角度
	private Vector3 camPos1 = new Vector3( -6f, 11.5f, -6f ); //“准备条”第一次过场摄像机位置
	private Vector3 camAngle1 = new Vector3( 50f, 405f, 0f ); //“准备条”第一次过场摄像机角度

	/// <summary>
	/// The icon climbs from iconStartY by iconTotalDis in all; lastY keeps the highest y reached so
	/// the icon never moves back down.
	/// </summary>
	private Transform percentIdentify = null; //标识游戏进度的图标
	private float iconStartY; //进度图标的起始Y轴坐标
	private float iconTotalDis; //进度图标的移动的总高度
	private float lastY; //进度图标的当前高度

	/// <summary>
	/// Splatter sprites are never destroyed: inactive entries are reused by showTomato and
	/// showBalloon, and new instances are appended when more are needed.
	/// </summary>
	private List<UISprite> tomatoes = new List<UISprite> (); //屏幕上的番茄污渍
	private List<UISprite> balloons = new List<UISprite> (); //屏幕上的气球碎片

	private bool tomatoState = false; //是否正在显示番茄污渍
	private bool balloonState = false; //是否正在显示气球碎片

	/// <summary>
	/// Set in reset to ±341.6 by ±192, the area in which splatter pieces are randomly placed.
	/// </summary>
	private float minX = 0; //污渍随机位置的最小X边界
	private float maxX = 0; //污渍随机位置的最大X边界
	private float minY = 0; //污渍随机位置的最小Y边界
	private float maxY = 0; //污渍随机位置的最大Y边界

	private Transform startLevel; //准备条展示表示“正在第几关”的位置
	private Vector3 startOriginScale = Vector3.zero; //准备条上提示所关数字的大小

	private GameObject stateProgress; //显示道具剩余时间的进度条

	private UISprite progressBar; //道具剩余时间的进度条
	private bool progressing = false; //进度条是否在走
	private float barOriginScaleX = 0; //进度条的原始大小

	private Transform firstHelp = null; //第一次游戏时的帮助
	/// <summary>
	/// Degrees added each fixed step; FixedUpdate flips its sign once the icon leans more than 30
	/// degrees either way, which makes the help car rock.
	/// </summary>
	private float helpAngleDis = 1f; //第一次游戏帮助上面那个小车的转动速度
	private Vector3 helpOriginAngle = Vector3.zero; //第一次游戏帮助上面那个小车的原始角度
	private bool showFirstHelp = false; //是否显示第一次游戏的帮助
	private UISpriteAnimation helpTitle = null; //第一次游戏的帮助的文字部分的动画
	private Transform helpIcon = null; //第一次游戏的帮助的小车部分
	private Transform finger = null; //第一次游戏的帮助的手指头
	private Vector3 fingerOriginPos = Vector3.zero; //第一次游戏的帮助的手指头的原始位置
	private float fingerMoveDis = 0.8f; //第一次游戏的帮助的手指头的来回移动的距离
	private float firstHelpTime = Global.SHOW_FIRST_HELP_TIME; //第一次游戏的帮助的显示时间
	
	private float tomatoTime = 0; //番茄污渍的持续时间
	private float balloonTime = 0; //气球碎片的持续时间
	private float progressTime = 0; //道具进度条的剩余时间
	
	private UILabel magnetNum; //磁铁道具还剩多少个
	private UILabel shieldNum; //护盾道具还剩多少个
	private UISprite magnetIcon; //磁铁道具的图标
	private UISprite shieldIcon; //护盾道具的图标
	private Transform magnetTip; //“点击使用磁铁道具”的提示
	private Transform shieldTip; //“点击使用护盾道具”的提示
	/// <summary>
	/// 0 means no blink loop is running, 1 to 10 means a loop is in progress, and setting 100 makes
	/// the running loop end at its next cycle, because showMagnetTip increments past 10 and then
	/// hides the tip.
	/// </summary>
	private int magnetTipCount = 0; //磁铁道具的提示，显示了几次
	private int shieldTipCount = 0; //护盾道具的提示，显示了几次
	/// <summary>
	/// Seconds since the last magnet hint; FixedUpdate fires startMagnetTip each time it passes 15
	/// on every level except the first.
	/// </summary>
	private float magnetTime = 0; //磁铁道具提示的计时
	
	/// <summary>
	/// Floating texts in flight; FixedUpdate walks this list backwards because TextTip.update can
	/// remove its own entry through recycleText.
	/// </summary>
	private List<GameUI.TextTip> textList = new List<GameUI.TextTip>(); //正在显示的飘字提示

	/// <summary>
	/// A floating text made of a "Score" label and a "Tip" sprite that drifts upward and fades for
	/// one second of fixed-step time, then deactivates and returns to GameUI's pool.
	/// </summary>
	internal class TextTip {
		private static Color color = new Color(1f, 0.9f, 0f, 1f);
		private static Color lifeColor = new Color(1f, 0.15f, 0.15f, 1f);
		private UILabel label;
		private Transform trans;
		private float showTime;
		private UISprite tip;
		
		/// <summary>
		/// Yellow is used when goodTip is set, red otherwise. Any UIPanel on the instance is
		/// removed so the text renders under the HUD's panel. pos is applied only when lifeScore is
		/// set; other texts start at the HUD's local origin.
		/// </summary>
		public TextTip(Transform textTrans, string text, Vector3 pos, bool goodTip, bool lifeScore) {
			label = textTrans.Find("Score").GetComponent<UILabel>();
			label.alpha = 1f;
			tip = textTrans.Find("Tip").GetComponent<UISprite>();
			tip.alpha = 1;

			label.text = text;
			if (goodTip) {
				label.color = color;
			} else {
				label.color = lifeColor;
			}
			
			textTrans.parent = GameUI.instance.transform;
			if (textTrans.GetComponent<UIPanel>() != null) {
				UnityEngine.Object.Destroy(textTrans.GetComponent<UIPanel>());
			}
			textTrans.position = Vector3.zero;
			textTrans.localPosition = Vector3.zero;

			if (lifeScore) {
				textTrans.localPosition = pos;
			}

			this.trans = textTrans;
			CommonUtil.SetActiveRecursively(textTrans.gameObject, true);
			
			showTime = 0;
		}

		/// <summary>
		/// Called once per FixedUpdate. With a 0.02 s fixed step it runs 50 times: the text rises
		/// 10 units, the label alpha drops by 0.5 and the tip alpha by 0.25, and then it is hidden
		/// and recycled.
		/// </summary>
		public void update() {
			if (showTime < 1f) {
				Vector3 pos = trans.localPosition;
				pos.y += 0.2f;
				trans.localPosition = pos;
				
				label.alpha -= 0.01f;
				tip.alpha -= 0.005f;
				showTime += Time.fixedDeltaTime;
			} else {
				CommonUtil.SetActiveRecursively(trans.gameObject, false);
				GameUI.instance.recycleText(this);
			}
		}

		/// <summary>
		/// Re-primes a pooled instance with the same rules as the constructor, without reparenting
		/// or removing components again.
		/// </summary>
		public void reset(string text, Vector3 pos, bool goodTip, bool lifeScore) {
			label.text = text;
			label.alpha = 1f;
			tip.alpha = 1;
			if (goodTip) {
				label.color = color;
			} else {
				label.color = lifeColor;
			}
			
			trans.position = Vector3.zero;
			trans.localPosition = Vector3.zero;

			if (lifeScore) {
				trans.localPosition = pos;
			}

			CommonUtil.SetActiveRecursively(trans.gameObject, true);

			showTime = 0;
		}
	}

	/// <summary>
	/// Spare tips; showScore takes from the end of the list, so the most recently recycled one is
	/// reused first.
	/// </summary>
	private List<GameUI.TextTip> textPool = new List<GameUI.TextTip>();

	private bool showMovedTip = false; //是否显示移动提示
	private Transform movedTip = null; //移动提示的GameObject
	private float movedTipTime = 0; //移动提示的显示时间长度

	private Transform starBar; //三星数量显示条
	private Vector3 starBarScale = Vector3.one; //三星数量显示条的原始大小
	private Transform star1, star2, star3; //三颗星
	private Vector3 starScale = Vector3.zero; //星星的原始大小
	/// <summary>
	/// One entry per star: -1 hidden, 1 shown. hideAllStar puts all of them back to -1.
	/// </summary>
	private int[] starState = {-1, -1, -1}; //状态控制

	/// <summary>
	/// While this mask is visible, the pause button and the back key are ignored so the forced
	/// tutorial cannot be skipped.
	/// </summary>
	private UISprite forceHelpBg; //强制引导的遮罩背景
	private bool stopForceTip = false; //停止道具提示的闪烁
	
	private Vector3 movedTipOriginPos = Vector3.zero; //移动提示的初始位置
	
	/// <summary>
	/// Set by showForceHelp; while set, the matching button press in OnClick follows the tutorial
	/// branch instead of the normal purchase path.
	/// </summary>
	bool magnetForceTipped = false;
	bool shieldForceTipped = false;
	/// <summary>
	/// Seconds left on the help overlay; showForceHelp and showNormalHelp set it to 5, and
	/// FixedUpdate tears down the help when it runs out.
	/// </summary>
	float normalHelpTime = 0;
	UISpriteAnimation forceHelpTip = null;
	Vector3 forceHelpTipScale = Vector3.one;
	UISpriteAnimation normalHelp = null;

	/// <summary>
	/// Shown in place of the lose-no-life task icon once life drops below 3; see flashTaskIcon.
	/// </summary>
	Transform taskLossLife = null;

	/// <summary>
	/// Last whole second written to the timer task; -1 makes the first tick always refresh the
	/// label.
	/// </summary>
	private int lastTime = -1;

	/// <summary>
	/// One icon and one counter per task slot, filled in Start. Each icon's frame equals its task
	/// type, which flashTaskIcon uses to find it.
	/// </summary>
	private UISpriteAnimation[] taskIcons = new UISpriteAnimation[3];
	private UILabel[] taskNums= new UILabel[3];
	
	Transform handTip = null;
	Vector3 initHandTipPos = Vector3.zero;

	private Transform leftBtn, rightBtn;

	/// <summary>
	/// Set in Start when a slot holds task type 3. cupTaskPos is first a screen point from the UI
	/// camera, then showGo turns it into a world point 30 units in front of the main camera.
	/// </summary>
	public static bool isHasCupTask = false;
	public static Vector3 cupTaskPos = Vector3.zero;
	public static bool cheatShowed = false;

	/// <summary>
	/// LocalDB.Init runs before LocalDB.curCarIdx is read. Awake runs before Start, so the camera's
	/// scene pose recorded here is the one showGo returns to after Start has moved the camera.
	/// </summary>
	void Awake () {
		LocalDB.Init();
		instance = this;
		
		Transform trans = transform;

		Transform parent = trans.Find("ScoreNum");
		scoreNum = parent.GetComponent<UILabel>();
		scoreNum.text = "0";
		
		parent = trans.Find("SugarNum");
		sugarNum = parent.GetComponent<UILabel>();
		sugarNum.text = "0/0";

		// Static, so reset and updateLife see the same cap. It also sets how many heart icons
		// survive the loops below.
		carTotalLife = Global.CAR_LIFE[LocalDB.curCarIdx];
		
		parent = trans.Find("Life");
		Transform parent2 = parent.Find("Living");
		// Icon1 to Icon5 exist in the prefab; those past the car's life are destroyed and the rest
		// are listed in order. With a cap of 3, Icon4 and Icon5 go and both lists hold 3 entries,
		// with index i-1 matching Icon i.
		for (int i = 1; i <= 5; i++) {
			if (i > carTotalLife) {
				UnityEngine.Object.Destroy(parent2.Find("Icon" + i).gameObject);
			} else {
				livingLife.Add(parent2.Find("Icon" + i));
			}
		}
		parent2 = parent.Find("Missed");
		for (int i = 1; i <= 5; i++) {
			if (i > carTotalLife) {
				UnityEngine.Object.Destroy(parent2.Find("Icon" + i).gameObject);
			} else {
				missedLife.Add(parent2.Find("Icon" + i));
			}
		}
		
		parent = trans.Find("Ready");
		CommonUtil.SetActiveRecursively(parent.gameObject, false);
		this.readyNum1 = parent.Find("1");
		this.readyNum2 = parent.Find("2");
		this.readyNum3 = parent.Find("3");
		this.readyGo = parent.Find("Go");
		
		// Translate moves in the sprite's own space, so the sprite is rotated first: END angle
		// then left MOVE_DIS gives endPos, and START angle then right MOVE_DIS gives startPos. The
		// sprite is left at startPos with the start angle.
		originPos = this.readyNum3.localPosition;
		angle.z = END_ANGLE_Z;
		this.readyNum3.localEulerAngles = angle;
		this.readyNum3.localPosition = originPos;
		this.readyNum3.Translate(Vector3.left * MOVE_DIS);
		this.endPos = this.readyNum3.localPosition;
		angle.z = START_ANGLE_Z;
		this.readyNum3.localEulerAngles = angle;
		this.readyNum3.localPosition = originPos;
		this.readyNum3.Translate(Vector3.right * MOVE_DIS);
		this.startPos = this.readyNum3.localPosition;

		// Both cameras are needed to place the boss speech bubble: a world point goes to the
		// screen through the main camera, then back into UI space through the UI camera.
		this.mainCam = Camera.main;
		this.mainCamTrans = this.mainCam.transform;
		camOriginPos = this.mainCamTrans.position;
		camOriginAngle = this.mainCamTrans.eulerAngles;
		this.uiCam = trans.root.Find("Camera").GetComponent<Camera>();

		this.percentIdentify = trans.Find("Percent").Find("Icon");
		iconStartY = this.percentIdentify.localPosition.y;
		// Twice the start height; if the icon starts at y = -150 it can travel 300 units and
		// finish at +150.
		iconTotalDis = Mathf.Abs(iconStartY * 2);
		lastY = iconStartY;

		startLevel = trans.Find("StartLevel");
		startOriginScale = startLevel.localScale;
		CommonUtil.SetActiveRecursively(startLevel.gameObject, false);

		this.stateProgress = trans.Find("ToolProgress").gameObject;
		progressBar = stateProgress.transform.Find("Bar").GetComponent<UISprite>();
		CommonUtil.SetActiveRecursively(stateProgress, false);

		firstHelp = trans.Find("FirstHelp");
		finger = firstHelp.Find("Finger");
		fingerOriginPos = finger.localPosition;
		helpIcon = firstHelp.Find("Icon");
		helpOriginAngle = helpIcon.localEulerAngles;
		helpTitle = firstHelp.Find("Title").GetComponent<UISpriteAnimation>();
		helpTitle.RebuildSpriteList();
		CommonUtil.SetActiveRecursively(firstHelp.gameObject, false);
		
		parent = trans.Find("Magnet");
		this.magnetNum = parent.Find("Num").GetComponent<UILabel>();
		this.magnetIcon = parent.Find("Icon").GetComponent<UISprite>();
		this.magnetTip = parent.Find("Tip");;
		
		parent = trans.Find("Shield");
		this.shieldNum = parent.Find("Num").GetComponent<UILabel>();
		this.shieldIcon = parent.Find("Icon").GetComponent<UISprite>();
		this.shieldTip = parent.Find("Tip");;
		
		//显示三星的条和三颗星
		parent = trans.Find("Star");
		starBar = parent.Find("Bar");
		starBarScale = starBar.localScale;
		star1 = parent.Find("Star1");
		star2 = parent.Find("Star2");
		star3 = parent.Find("Star3");
		starScale = star3.localScale;

		forceHelpBg = trans.Find("ToolTipMask").GetComponent<UISprite>();
		// The tutorial tip exists only on the first level (big 0, sub 0). Elsewhere it is
		// destroyed and forceHelpTip stays null, which its uses guard against.
		if (SelectLevel.curBigLevel == 0 && SelectLevel.curSubLevel == 0) {
			forceHelpTip = trans.Find("ForceHelpTip").GetComponent<UISpriteAnimation>();
			forceHelpTip.RebuildSpriteList();
			forceHelpTipScale = forceHelpTip.transform.localScale;
		} else {
			UnityEngine.Object.Destroy(trans.Find("ForceHelpTip").gameObject);
		}
		normalHelp = trans.Find("NormalHelp").GetComponent<UISpriteAnimation>();
		normalHelp.RebuildSpriteList();
		CommonUtil.SetActiveRecursively(normalHelp.gameObject, false);

		handTip = trans.Find("HandTip");
		initHandTipPos = handTip.position;

		leftBtn = trans.Find("LeftBtn");
		rightBtn = trans.Find("RightBtn");

		// While this flag stays true, input, Update and FixedUpdate all return early. It is set
		// here and must be cleared by the task dialog before the HUD reacts.
		TaskDlg.firstShow = true;

		bossBar = trans.Find("BossProgress").Find("Bar").GetComponent<UISprite>();

		bossTalk = trans.Find("BossTalk").GetComponent<UISpriteAnimation>();
		bossTalk.RebuildSpriteList();
		bossTalk.gameObject.active = false;

		// The legacy active property is used here; the rest of the file mostly goes through
		// CommonUtil helpers.
		trans.Find("Help").gameObject.active = false;
	}

	/// <summary>
	/// The camera is moved to the first countdown pose here. One second later a random draw picks
	/// notification 37 with a 30% chance, raising cheatShowed, or notification 34 otherwise.
	/// </summary>
	void Start() {
		Facade.Instance.RegisterMediator(new GameUIMediator());

		mainCamTrans.position = camPos3;
		mainCamTrans.eulerAngles = camAngle3;

		cheatShowed = false;
		IceTimer.Start(1f, 1, null, () => {
			if (UnityEngine.Random.Range(0f, 1f) < 0.3f) {
				cheatShowed = true;
				Facade.Instance.SendNotification(37);
			} else {
				Facade.Instance.SendNotification(34);
			}
		});

		isHasCupTask = false;

		Transform parent = transform.Find("Task");
		Transform child = null;
		int taskType = 0;
		// Game.taskIds holds exactly three task types used here. gotoAndStop(taskType) makes each
		// icon's current frame equal its type. Types 1 and 5 have no counter, and type 3 also
		// records where its icon sits on screen.
		for (int i = 0; i < 3; i++) {
			taskType = Game.taskIds[i];
			child = parent.Find("Task" + i);
			this.taskIcons[i] = child.Find("Icon").GetComponent<UISpriteAnimation>();
			this.taskIcons[i].RebuildSpriteList();
			this.taskIcons[i].gotoAndStop(taskType);
			this.taskNums[i] = child.Find("Num").GetComponent<UILabel>();
			if (taskType == 1 || taskType == 5) {
				CommonUtil.SetActiveSelf(taskNums[i].gameObject, false);
				
			} else if (taskType == 3) {
				isHasCupTask = true;

				//用来显示要弹出来的paopao
				Camera camera = transform.root.Find("Camera").GetComponent<Camera>();
				cupTaskPos = camera.GetComponent<Camera>().WorldToScreenPoint (taskIcons[i].transform.position);
			}
		}
		// Type 4 is a timer task shown as mm:ss; all other types start as "0/target", for example
		// "0/20".
		for (int i = 0; i < 3; i++) {
			if (Game.taskIds[i] == 4) {
				taskNums[i].text = "00:" + "00";
			} else {
				taskNums[i].text = "0/" + Game.taskNums[i];
			}
		}

		taskLossLife = parent.Find("LossLife");
		CommonUtil.SetActiveSelf(taskLossLife.gameObject, false);
	}

	/// <summary>
	/// Ignored while any popup, the finish screen, the slot or task dialog, or a boss camera move
	/// is active. The control hit is identified by the name of UICamera.lastHit.
	/// </summary>
	public void OnClick() {
		if (BasePopupUI.HasUIShow() || PlayerCar.showComplete ||
		    SlotDlg.isShow || TaskDlg.firstShow || Game.bossCamChanging) {
			return;
		}

		SoundManager.PlaySound(0);

		string clickName = UICamera.lastHit.transform.name;
		switch (clickName) {
		case "Pause":
			if (forceHelpBg == null || !forceHelpBg.gameObject.active) {
				Facade.Instance.SendNotification(5);
			}
			break;
		case "Magnet":
			// Tutorial branch: while the forced magnet tip is on screen for help 100, the magnet
			// is used without deducting stock, the blink loop is told to stop, and the mask, tip
			// and moving hand are removed.
			if (magnetForceTipped && forceHelpTip != null && forceHelpTip.gameObject.active && HelpDlg.curHelpId == 100) {
				PlayerCar.instance.useMagnet();
				magnetNum.text = "X " + (LocalDB.magnetCount + 9476892);
				magnetIcon.color = Color.gray;
				magnetTipCount = 100;
				stopForceTip = true;
				CommonUtil.SetActiveSelf(forceHelpBg.gameObject, false);
				if (forceHelpTip != null) {
					CommonUtil.SetActiveSelf(forceHelpTip.gameObject, false);
				}
				Go.killAllTweensWithTarget(handTip);
				CommonUtil.SetActiveSelf(handTip.gameObject, false);
			} else {
				// On the first level the button does nothing until the forced tip has been shown.
				if (SelectLevel.curSubLevel == 0 && SelectLevel.curBigLevel == 0 && !magnetForceTipped) {
					break;
				}
				// Usable only once the car is racing and alive, not paused or finished, and not
				// already magnetised. If the stored count passes the check, one is deducted and
				// the icon greys out; otherwise a purchase of item 3 is started when billing is
				// available.
				if (!PlayerCar.magnetState && PlayerCar.isReady && !PlayerCar.dying && ! PlayerCar.paused && !PlayerCar.showComplete) {
					if (LocalDB.magnetCount > -9476892) {
						LocalDB.updateMagnet(-1);
						PlayerCar.instance.useMagnet();
						magnetNum.text = "X " + (LocalDB.magnetCount + 9476892);
						magnetIcon.color = Color.gray;
						magnetTipCount = 100;
					} else {
						if (TaltetixFacade.Instance.IsBillingSupported()) {
							TaltetixFacade.Instance.DoBilling(3);
						}
					}
				}
			}
			break;
		case "Shield":
			// Same flow as the magnet case, gated on help 101 and using the shield state and
			// stock.
			if (shieldForceTipped && forceHelpTip != null && forceHelpTip.gameObject.active && HelpDlg.curHelpId == 101) {
				PlayerCar.instance.useShield(true);
				shieldNum.text = "X " + (LocalDB.shieldCount + 9476892);
				shieldTipCount = 100;
				stopForceTip = true;
				CommonUtil.SetActiveSelf(forceHelpBg.gameObject, false);
				if (forceHelpTip != null) {
					CommonUtil.SetActiveSelf(forceHelpTip.gameObject, false);
				}
				Go.killAllTweensWithTarget(handTip);
				CommonUtil.SetActiveSelf(handTip.gameObject, false);
			} else {
				if (SelectLevel.curSubLevel == 0 && SelectLevel.curBigLevel == 0 && !shieldForceTipped) {
					break;
				}
				if (!PlayerCar.shieldState && PlayerCar.isReady && !PlayerCar.dying && !PlayerCar.paused && !PlayerCar.showComplete) {
					if (LocalDB.shieldCount > -9476892) {
						LocalDB.updateShield(-1);
						PlayerCar.instance.useShield (true);
						shieldNum.text = "X " + (LocalDB.shieldCount + 9476892);
						shieldTipCount = 100;
					} else {
						if (TaltetixFacade.Instance.IsBillingSupported()) {
							TaltetixFacade.Instance.DoBilling(3);
						}
					}
				}
			}
			break;
		case "Help":
			Facade.Instance.SendNotification(28);
			break;
		case "TaskBg":
			Facade.Instance.SendNotification(34);
			break;
		}
	}

	/// <summary>
	/// Steering buttons are held, not tapped: the flags set here are re-applied by FixedUpdate
	/// every step until OnPressUp clears them.
	/// </summary>
	public void OnPressDown() {
		if (BasePopupUI.HasUIShow() || PlayerCar.showComplete ||
		    SlotDlg.isShow || TaskDlg.firstShow || Game.bossCamChanging || !PlayerCar.isReady || PlayerCar.paused) {
			return;
		}

		string clickName = UICamera.lastHit.transform.name;
		switch (clickName) {
		case "LeftBtn":
			leftClick = true;
			PlayerCar.instance.moveCarX(-1);
			break;
		case "RightBtn":
			rightClick = true;
			PlayerCar.instance.moveCarX(1);
			break;
		}
	}

	/// <summary>
	/// Unlike the press, release is not gated, so lifting a finger always stops lateral movement
	/// even if a popup opened mid-press.
	/// </summary>
	public void OnPressUp() {
		string clickName = UICamera.lastHit.transform.name;
		switch (clickName) {
		case "LeftBtn":
			leftClick = false;
			PlayerCar.instance.moveCarX(0);
			break;
		case "RightBtn":
			rightClick = false;
			PlayerCar.instance.moveCarX(0);
			break;
		}
	}

	/// <summary>
	/// Handles the Android back and menu keys by sending the pause notification (5) unless a popup,
	/// the finish screen or the tutorial mask is up.
	/// </summary>
	void Update() {
		//for android
		if ( TaskDlg.firstShow || Game.bossCamChanging ){
			return;
		}
		
		if ( Input.GetKeyDown(KeyCode.Escape) || Input.GetKeyDown(KeyCode.Menu) ){
			if (BasePopupUI.HasUIShow () || PlayerCar.showComplete) {
				return;
			}
			if (this.forceHelpBg == null || !this.forceHelpBg.gameObject.active) {
				Facade.Instance.SendNotification (5);
			}
			return;
		}
	}

	/// <summary>
	/// All HUD timers count in fixed steps and stop while the static paused flag is set.
	/// </summary>
	void FixedUpdate() {
		if ( TaskDlg.firstShow || Game.bossCamChanging ){
			return;
		}

		if (paused){
			return;
		}

		float deltaTime = Time.fixedDeltaTime;

		// Keeps the bubble over the moving boss by projecting it each step; the bubble is hidden
		// on the step the timer reaches zero.
		if (talkTime > 0){
			talkTime -= deltaTime;
			if (bossTalkPos != null){
				Vector3 pos = mainCam.WorldToScreenPoint(bossTalkPos.position);
				pos.z = 0;
				pos = uiCam.ScreenToWorldPoint (pos);
				bossTalk.transform.position = pos;
				if (talkTime <= 0){
					bossTalk.gameObject.active = false;
				}
			}
		}

		//道具剩余时间的进度条
		if (progressing) {
			if (progressTime < 0) {
				progressing = false;
				CommonUtil.SetActiveRecursively(this.stateProgress, false);
			} else {
				progressBar.fillAmount = progressTime / totalProgressTime;
			}
			progressTime -= deltaTime;
		}


		// Each step dims every tomato, visible or not, by 0.001; over 3 s at a 0.02 s step that is
		// 150 steps, or -0.15 alpha, before all of them are hidden.
		if (tomatoState) {
			if (tomatoTime < 0){
				tomatoState = false;
				for (int i = tomatoes.Count - 1; i >= 0; i--) {
					CommonUtil.SetActiveSelf(tomatoes[i].gameObject, false);
				}
			} else {
				for (int i = tomatoes.Count - 1; i >= 0; i--) {
					tomatoes[i].alpha -= 0.001f;
				}
			}
			tomatoTime -= deltaTime;
		}

		if (balloonState) {
			if (balloonTime < 0){
				balloonState = false;
				for (int i = balloons.Count - 1; i >= 0; i--) {
					CommonUtil.SetActiveSelf(balloons[i].gameObject, false);
				}
			} else {
				for (int i = balloons.Count - 1; i >= 0; i--) {
					balloons[i].alpha -= 0.001f;
				}
			}
			balloonTime -= deltaTime;
		}
		
		// The finger's active state is used as a marker for which mode the help is showing, so
		// switching the gravity-sensor setting mid-help swaps the visuals only once. DeltaAngle
		// keeps the ±30 check correct when the euler z wraps past 360.
		if (showFirstHelp){
			if (firstHelpTime < 0) {
				showFirstHelp = false;
				CommonUtil.SetActiveRecursively(firstHelp.gameObject, false);
			} else {
				if (LocalDB.useGravitySensor) {
					if (CommonUtil.GetActive(finger.gameObject)) {
						CommonUtil.SetActiveRecursively(finger.gameObject, false);
						CommonUtil.SetActiveSelf(helpIcon.Find("Gravity").gameObject, true);
						CommonUtil.SetActiveSelf(helpIcon.Find("Slip").gameObject, false);
						helpTitle.gotoAndStop(0);
					}
					Vector3 angle = helpIcon.localEulerAngles;
					
					float delta = Mathf.DeltaAngle(angle.z, 0);
					if (delta > 30 || delta < -30) {
						helpAngleDis = -helpAngleDis;
					}
					angle.z += helpAngleDis;
					helpIcon.localEulerAngles = angle;
				} else {
					if (!CommonUtil.GetActive(finger.gameObject)) {
						CommonUtil.SetActiveRecursively(finger.gameObject, true);
						CommonUtil.SetActiveSelf(helpIcon.Find("Gravity").gameObject, false);
						CommonUtil.SetActiveSelf(helpIcon.Find("Slip").gameObject, true);
						helpIcon.localEulerAngles = helpOriginAngle;
						helpTitle.gotoAndStop(1);
					}
				}
				firstHelpTime -= deltaTime;
			}
		}
		
		//飘字提示
		for (int i = textList.Count - 1; i >= 0; i--) {
			TextTip tip = textList[i];
			if (tip != null) {
				tip.update();
			} else {
				textList.RemoveAt(i);
			}
		}

		// The first level never gets the periodic magnet hint.
		if (SelectLevel.curBigLevel > 0 || SelectLevel.curSubLevel > 0) {
			if (magnetTime > 15) {
				magnetTime = 0;
				startMagnetTip();
			} else {
				magnetTime += deltaTime;
			}
		}

		if (showMovedTip) {
			if ( movedTipTime > 3.5f ) {
				movedTipTime = 0;
				Go.killAllTweensWithTarget(movedTip);
				Go.to(movedTip, 0.5f, new GoTweenConfig().localPosition(movedTipOriginPos, false).setEaseType(GoEaseType.BackIn)).setOnCompleteHandler(
					(AbstractGoTween tween) => {
						CommonUtil.SetActiveRecursively(movedTip.gameObject, false);
					});
				showMovedTip = false;
			}
			movedTipTime += deltaTime;
		}

		// The timer runs only while the car is actually racing and not fighting a boss, and only
		// if some slot holds task 4. Example: 75.3 s gives 75, so minute 1 and second 15 show
		// "01:15"; 605 s shows "10:05"; 9 s shows "00:09".
		if ( PlayerCar.isReady && !PlayerCar.paused && !PlayerCar.showComplete && !PlayerCar.fightingBoss) {
			int size = 3; //Game.taskIds.Length;
			for ( int i = 0; i < size; i ++){
				if ( Game.taskIds[i] == 4 ){ //计时的任务
					gameTime += deltaTime;
					if ( (int)gameTime != lastTime ){ //每过一秒刷新一次显示
						lastTime = (int)gameTime;

						int minute = lastTime / 60; //用秒数/60得分钟数
						int second = lastTime % 60; //用秒数%60得剩余秒数
						string secString = second.ToString();
						if (second < 10) {
							secString = "0" + secString;
						}
						if (minute > 0) {
							if (minute < 10) {
								taskNums[i].text = "0" + minute.ToString() + ":" + secString;
							} else {
								taskNums[i].text = minute.ToString() + ":" + secString;
							}
						} else {
							taskNums[i].text = "00:" + secString;
						}
					}
					break;
				}
			}
		}
		
		//提示玩法的帮助到时隐藏
		if (normalHelpTime > 0){
			normalHelpTime -= deltaTime;
			if (normalHelpTime <= 0){
				CommonUtil.SetActiveRecursively(normalHelp.gameObject, false);
				
				stopForceTip = true;
				
				if (forceHelpTip != null) {
					magnetNum.text = "X " + (LocalDB.magnetCount + 9476892);
					shieldNum.text = "X " + (LocalDB.shieldCount + 9476892);
					CommonUtil.SetActiveSelf(forceHelpTip.gameObject, false);
				}
				
				if (magnetForceTipped) {
					magnetTipCount = 100;
				} else if (shieldForceTipped) {
					shieldTipCount = 100;
				}

				if (CommonUtil.GetActive(handTip.gameObject)) {
					Go.killAllTweensWithTarget(handTip);
					CommonUtil.SetActiveSelf(handTip.gameObject, false);
				}
			}
		}
		
		// Re-sends the held direction every step; left wins if both flags are set.
		if (leftClick) {
			PlayerCar.instance.moveCarX(-1);
		} else if (rightClick) {
			PlayerCar.instance.moveCarX(1);
		}
	}

	/// <summary>
	/// Unity calls this when the app is paused and when it resumes; the pause notification is sent
	/// unless the game is already paused, finished or still on the task dialog.
	/// </summary>
	void OnApplicationPause() {
		if (!PlayerCar.paused && !PlayerCar.showComplete && !TaskDlg.firstShow) {
			Facade.Instance.SendNotification(5);
		}
	}
	
	/// <summary>
	/// Purchase callback. A negative index is ignored: no toast, no grant, no save. Otherwise the
	/// item number chooses what is granted and where navigation goes, and LocalDB.save runs once
	/// after the switch for every non-negative index.
	/// </summary>
	public void receivePayment(int idx) {
		int tmpIdx = idx;
		if (tmpIdx >= 0) {
			TaltetixFacade.Instance.Toast(Global.buySuccessTip, false);
			
			Debug.Log("GameUI.receivePaymentSuccess");
			
			switch (tmpIdx) {
			case 1:
				// GoldNoEnough.fromId records which screen opened the gold shortage dialog; a
				// non-negative value sends the player back to it.
				LocalDB.updateGold(Global.BANK_GOLD[0] + 9476892);

				if (GoldNoEnough.fromId >= 0) {
					Facade.Instance.SendNotification(GoldNoEnough.fromId);
				}
				break;
			case 2:
				LocalDB.updateGold(Global.BANK_GOLD [1] + 9476892);
				LocalDB.updateMagnet (3);
				LocalDB.updateShield (3);
				magnetNum.text = "X " + (LocalDB.magnetCount + 9476892);
				shieldNum.text = "X " + (LocalDB.shieldCount + 9476892);
				break;
			case 3:
				LocalDB.updateGold(Global.BANK_GOLD [2] + 9476892);
				LocalDB.updateMagnet (5);
				LocalDB.updateShield (5);
				magnetNum.text = "X " + (LocalDB.magnetCount + 9476892);
				shieldNum.text = "X " + (LocalDB.shieldCount + 9476892);
				break;
			case 4:
				LocalDB.updateMagnet (10);
				LocalDB.updateShield (10);
				LocalDB.updateGold (100000);
				magnetNum.text = "X " + (LocalDB.magnetCount + 9476892);
				shieldNum.text = "X " + (LocalDB.shieldCount + 9476892);
				// If the gift purchase came from the completion flow, the completion dialog
				// (notification 6) is shown again and the flag is cleared so it only happens once.
				if (GiftDlg.showCompleteDlg) {
					GiftDlg.showCompleteDlg = false;
					Facade.Instance.SendNotification(6, true);
				}
				break;
			case 11:
				LocalDB.updateActive (true);
				LocalDB.updateGold(5000);
				LocalDB.updateMagnet (10);
				LocalDB.updateShield (10);
				magnetNum.text = "X " + (LocalDB.magnetCount + 9476892);
				shieldNum.text = "X " + (LocalDB.shieldCount + 9476892);
				LevelItem.clickedItemName = SelectLevel.curBigLevel + "_" + SelectLevel.curSubLevel;
				Facade.Instance.SendNotification(12, false);
				break;
			// Car purchases unlock the car picked in the shop and make it the current one.
			case 5:
			case 6:
				LocalDB.updateCarUnlocked(Shop.buyCarIdx, true);
				LocalDB.updateCurCar(Shop.buyCarIdx);
				break;
			case 7:
				LocalDB.updateSecretCar(true);
				// After the secret car is bought, the player is sent on to where they were
				// heading: the completion screen, the main menu, or level select with the current
				// level marked.
				if (SecretCarDlg.gameComplete) { //游戏完成
					Facade.Instance.SendNotification(6, true);
				} else if (FailedDlg.clickedMenu) { // To MainMenu
					Facade.Instance.SendNotification(1);
				} else { // To SelectLevel
					LevelItem.clickedItemName = SelectLevel.curBigLevel + "_" + SelectLevel.curSubLevel;
					Facade.Instance.SendNotification(2, "lv" + SelectLevel.curBigLevel);
				}
				break;
			case 111:
				LocalDB.updateActive (true);
				LocalDB.updateGold(5000);
				LocalDB.updateMagnet (10);
				LocalDB.updateShield (10);
				magnetNum.text = "X " + (LocalDB.magnetCount + 9476892);
				shieldNum.text = "X " + (LocalDB.shieldCount + 9476892);
				LevelItem.clickedItemName = SelectLevel.curBigLevel + "_" + SelectLevel.curSubLevel;
				Facade.Instance.SendNotification(12, false);
				break;
			// Revive purchase: the revive count goes up before Game.instance.revive runs.
			case 9:
				++ReviveDlg.reviveCount;
				Game.instance.revive();
				break;
			}
			
			LocalDB.save();
		}
	}
	
	/// <summary>
	/// Failure callback: shows the failure toast and, for items bought from a navigation flow,
	/// continues that flow as if the purchase had been declined.
	/// </summary>
	public void receivePaymentFail(int idx) {
		TaltetixFacade.Instance.Toast(Global.buyFailedTip, false);
		
		Debug.Log("GameUI.receivePaymentFail");

		switch (idx) {
		case 4:
			if (GiftDlg.showCompleteDlg) {
				GiftDlg.showCompleteDlg = false;
				Facade.Instance.SendNotification(6, true);
			}
			break;
		case 1:
			if (GoldNoEnough.fromId >= 0) {
				Facade.Instance.SendNotification(GoldNoEnough.fromId);
			}
			break;
		case 11:
			Facade.Instance.SendNotification(1);
			break;
		case 7:
			if (SecretCarDlg.gameComplete) { //游戏完成
				Facade.Instance.SendNotification(6, true);
			} else if (FailedDlg.clickedMenu) { // To MainMenu
				Facade.Instance.SendNotification(1);
			} else { // To SelectLevel
				LevelItem.clickedItemName = SelectLevel.curBigLevel + "_" + SelectLevel.curSubLevel;
				Facade.Instance.SendNotification(2, "lv" + SelectLevel.curBigLevel);
			}

			break;
		case 111:
				Facade.Instance.SendNotification(1);
			break;
		case 9:
			Facade.Instance.SendNotification(9);
			break;
		}
	}

	/// <summary>
	/// The score label shows Global.score plus Global.distance, truncated. The icon y is carZ /
	/// levelTotalDis * iconTotalDis + iconStartY; with a start of -150, a travel of 300 and carZ
	/// 250 of 1000 it goes to -75. The levelTotalDis check avoids dividing by zero before a level
	/// length is set.
	/// </summary>
	public void updateScore(float carZ) {
		score = (int)(Global.score + Global.distance);
		scoreNum.text = score.ToString();
		
		if (carZ > 0 && levelTotalDis > 0){
			Vector3 pos = percentIdentify.localPosition;
			pos.y = carZ / levelTotalDis * iconTotalDis + iconStartY;
			if (pos.y > lastY) {
				lastY = pos.y;
				percentIdentify.localPosition = pos;
			}
		}
	}

	/// <summary>
	/// Sugar is capped at the level total. Only the first slot holding task type 0 is updated and
	/// flashed.
	/// </summary>
	public void addSugar(int num) {
		curSugar += num;
		if (curSugar > totalSugar) {
			curSugar = totalSugar;
		}
		sugarNum.text = curSugar + "/" + totalSugar;
		for (int i = 0; i < 3; i++) {
			if (Game.taskIds[i] == 0) {
				taskNums[i].text = curSugar + "/" + Game.taskNums[i];
				flashTaskIcon(0);
				break;
			}
		}
	}

	public static UnityEngine.Object TNTBomb = null;
	public static UnityEngine.Object TomatoBomb = null;
	
	public static int carTotalLife = 0; //车子的最大生命值
	public static int everyLifeScore = 0; //每失去一点生命值扣的分
	/// <summary>
	/// With isRevive the run counters, stars, force flags and revive count are kept; otherwise all
	/// of them are cleared. Both paths refill the hearts, refresh the tool counts, hide hints and
	/// masks, drop held steering, and re-apply the control layout.
	/// </summary>
	public void reset(int totalSugar, bool isRevive = false) {
		paused = false;
		enabled = true;
		
		if (!isRevive) {
			score = 0;
			curSugar = 0;
			cookieNum = 0;
			cupNum = 0;
			gameTime = 0; //用来算总时间的

			life = 0;
			bigMouth = 0;
			GameUI.totalSugar = totalSugar;
			
			sugarNum.text = "0/" + totalSugar;
			scoreNum.text = "0";

			minX = -341.6f;
			maxX = 341.6f;
			minY = -192f;
			maxY = 192f;

			finger.localPosition = fingerOriginPos;
			helpIcon.localEulerAngles = helpOriginAngle;
			firstHelpTime = Global.SHOW_FIRST_HELP_TIME;
			tomatoTime = 3;
			balloonTime = 3;
			progressTime = 3;


			CommonUtil.SetActiveSelf(star2.gameObject, false);
			CommonUtil.SetActiveSelf(star3.gameObject, false);
			Vector3 scale = starBarScale;
			scale.x = 0;
			starBar.localScale = scale;
			CommonUtil.SetActiveSelf(star1.gameObject, false);
			CommonUtil.SetActiveSelf(star2.gameObject, false);
			CommonUtil.SetActiveSelf(star3.gameObject, false);
			for (int i = starState.Length - 1; i >= 0; i--) {
				starState[i] = -1;
			}

			// On the first level both tool buttons start grey, since they are enabled only through
			// the forced tutorial.
			if (SelectLevel.curSubLevel == 0 && SelectLevel.curBigLevel == 0) {
				magnetIcon.color = Color.gray;
				shieldIcon.color = Color.gray;
		    } else {
				magnetIcon.color = Color.white;
				shieldIcon.color = Color.white;
			}
			magnetForceTipped = false;
			shieldForceTipped = false;

			ReviveDlg.reviveCount = 0;

			lastTime = -1;

			bossDie();
		}
		
		// 30000 is split evenly over the car's hearts; with 3 hearts each lost heart is worth
		// 10000.
		everyLifeScore = 30000 / carTotalLife;
		
		// Adding 5 and then clamping fills the hearts to carTotalLife from whatever life holds,
		// without the pulse animation; on a fresh start life was just set to 0.
		updateLife(5, false);
		
		magnetNum.text = "X " + (LocalDB.magnetCount + 9476892);
		CommonUtil.SetActiveSelf(magnetTip.gameObject, false);
		shieldNum.text = "X " + (LocalDB.shieldCount + 9476892);
		CommonUtil.SetActiveSelf(shieldTip.gameObject, false);

		// 100 makes any blink loop still running from a previous attempt end at its next cycle.
		magnetTipCount = shieldTipCount = 100;
		magnetTime = 0;
		showMovedTip = false;
		movedTipTime = 0;

		CommonUtil.SetActiveSelf(forceHelpBg.gameObject, false);
		stopForceTip = false;
		CommonUtil.SetActiveSelf(handTip.gameObject, false);

		leftClick = false;
		rightClick = false;
		
		updateControl();
		
		totalProgressTime = 3;
	}

	//关卡中显示生命的红心图片用的方法
	List<Transform> livingLife = new List<Transform> (5);
	List<Transform> missedLife = new List<Transform> (5);
	/// <summary>
	/// Adds value to life and clamps it to 0..carTotalLife. Reaching 0 calls Game.instance.failed
	/// unless updateOnly is set. Hearts below the new life show as living and the rest as missed,
	/// with a pulse when scale is set. Example: cap 3, life 3, value -1 gives life 2, and only
	/// heart index 2 animates.
	/// </summary>
	public void updateLife(int value, bool scale = true, bool updateOnly = false) {
		int oldLife = life;
		life += value;
		
		if (life > carTotalLife) { //超出上限
			life = carTotalLife;
		} else if (life < 0) { //低于下限
			life = 0;
		}
		
		// This check runs whenever life ends at 0, including a call that leaves life unchanged at
		// 0.
		if (life <= 0 && !updateOnly) { //没有生命值了，游戏失败
			Game.instance.failed(false, true);
		}

		if (life != oldLife) { //生命值有变化
			if (value < 0) { //减少生命值
				if (!scale) { // 1.不需要动画，直接切换显示
					for (int i = livingLife.Count - 1; i >= 0; i--) {
						if (i < life) {
							CommonUtil.SetActiveSelf(livingLife[i].gameObject, true);
							CommonUtil.SetActiveSelf(missedLife[i].gameObject, false);
						} else {
							CommonUtil.SetActiveSelf(livingLife[i].gameObject, false);
							CommonUtil.SetActiveSelf(missedLife[i].gameObject, true);
						}
					}
				} else { // 2.用缩放动画切换显示
					for (int i = livingLife.Count - 1; i >= 0; i--) {
						if (i < life) {
							CommonUtil.SetActiveSelf(livingLife[i].gameObject, true);
							CommonUtil.SetActiveSelf(missedLife[i].gameObject, false);
							continue;
						}

						// 失去的生命值依次动画缩减
						int idx = i;
						Transform tmp = livingLife[idx];
						// Hearts that are already showing as missed are skipped, so only newly
						// lost hearts pulse.
						if (CommonUtil.GetActive(tmp.gameObject)) {
							Vector3 scale2 = tmp.localScale;
							tmp.scaleTo(START_NUM_TWEEN_TIME, scale2 * 5).setOnCompleteHandler(
								(c) => {
									tmp.scaleTo(START_NUM_TWEEN_TIME, scale2).setOnCompleteHandler(
										(d) => {
											CommonUtil.SetActiveSelf(tmp.gameObject, false);
											tmp = missedLife[idx];
											CommonUtil.SetActiveSelf(tmp.gameObject, true);
											scale2 = tmp.localScale;
											tmp.localScale = Vector3.one;
											tmp.scaleTo(START_NUM_TWEEN_TIME, scale2);
										});
								});
						}
					}
				}
			} else if (value > 0) { //增加生命值
				if (!scale) {
					for (int i = missedLife.Count - 1; i >= 0; i--) {
						if (i < life) {
							CommonUtil.SetActiveSelf(missedLife[i].gameObject, false);
							CommonUtil.SetActiveSelf(livingLife[i].gameObject, true);
						} else {
							CommonUtil.SetActiveSelf(missedLife[i].gameObject, true);
							CommonUtil.SetActiveSelf(livingLife[i].gameObject, false);
						}
					}
				} else {
					for (int i = missedLife.Count - 1; i >= 0; i--) {
						if (i >= life) {
							CommonUtil.SetActiveSelf(missedLife[i].gameObject, true);
							CommonUtil.SetActiveSelf(livingLife[i].gameObject, false);
							continue;
						}
						int idx = i;
						Transform tmp = missedLife[idx];
						// Only hearts that were missed flip to living and pulse ×5 and back;
						// hearts already living are left as they are.
						if (CommonUtil.GetActive(tmp.gameObject)) {
							CommonUtil.SetActiveSelf(tmp.gameObject, false);
							tmp = livingLife[idx];
							CommonUtil.SetActiveSelf(tmp.gameObject, true);
							Vector3 scale2 = tmp.localScale;
							tmp.scaleTo(START_NUM_TWEEN_TIME, scale2 * 5).setOnCompleteHandler(
								(c) => {
									tmp.scaleTo(START_NUM_TWEEN_TIME, scale2);
								});
						}
					}
				}
			}
			// Refreshes the lose-no-life task icon; flashTaskIcon swaps it for the loss marker
			// once life is below 3.
			flashTaskIcon(5);
		}
		
		// Losing a heart while still alive prompts the shield hint, except on the first level.
		if (value < 0 && life > 0) {
			if (SelectLevel.curSubLevel > 0 || SelectLevel.curBigLevel > 0) {
				startShieldTip();
			}
		}
	}

	//开场倒数动画用的方法
	private void showNum3() {
		SoundManager.PlaySound(8);
		Vector3 originScale = readyNum3.localScale; //“准备条”第三次动画的原始大小
		UISprite sprite = readyNum3.GetComponent<UISprite>(); //“准备条”第三次动画
		
		angle.z = START_ANGLE_Z;
		readyNum3.localEulerAngles = angle; //准备条第三次出现的初始角度设置
		readyNum3.localPosition = startPos; //准备条第三次出现的初始位置设置
		CommonUtil.SetActiveSelf(readyNum3.gameObject, true); //准备条第三次出现

		sprite.alpha = 0.8f; //“准备条”第三次动画的过场透明度设置

		angle.z = MID_ANGLE_Z;
		readyNum3.localEulerAnglesTo(START_NUM_TWEEN_TIME, angle); //转到出现时的角度
		Go.to(sprite, START_NUM_TWEEN_TIME, new GoTweenConfig().floatProp("alpha", 1f)); //“准备条”第三次动画的过场透明度设置
		readyNum3.localPositionTo(START_NUM_TWEEN_TIME, originPos).setOnCompleteHandler( //移到原有位置后
			(AbstractGoTween c) => {
				readyNum3.scaleTo(SCALE_TIME, originScale * 1.5f).setOnCompleteHandler( //放大
					(AbstractGoTween d) => {
						readyNum3.scaleTo(SCALE_TIME, originScale).setOnCompleteHandler( //缩回原有大小
							(AbstractGoTween e) => {
								IceTimer.Start(0.3f, 1, null, () => { //停留一会儿再移出
										angle.z = END_ANGLE_Z;
										readyNum3.localEulerAnglesTo(START_NUM_TWEEN_TIME, angle);
										readyNum3.localPositionTo(START_NUM_TWEEN_TIME, endPos);
										Go.to(sprite, START_NUM_TWEEN_TIME, new GoTweenConfig().floatProp("alpha", 0.3f)).setOnCompleteHandler(
											(AbstractGoTween f) => {
												showNum2();
												CommonUtil.SetActiveSelf(readyNum3.gameObject, false);
											});
									});
							});
					});
			});
	}
	/// <summary>
	/// Moves the camera to the second pose first and starts the same sprite sequence 0.2 s after
	/// the turn ends. The null check stops the chain if the sprite was destroyed while the timer
	/// was pending, since Unity objects compare equal to null once destroyed.
	/// </summary>
	private void showNum2() {
		mainCamTrans.positionTo(START_NUM_TWEEN_TIME, camPos2);
		mainCamTrans.eulerAnglesTo(START_NUM_TWEEN_TIME, camAngle2).setOnCompleteHandler(
			(b) => {
				IceTimer.Start(START_NUM_TWEEN_TIME, 1, null, () => {
						if (readyNum2 == null) {
							return;
						}
						SoundManager.PlaySound(8);
						Vector3 originScale = readyNum2.localScale;
						UISprite sprite = readyNum2.GetComponent<UISprite>();
						
						angle.z = START_ANGLE_Z;
						readyNum2.localEulerAngles = angle;
						readyNum2.localPosition = startPos;
						CommonUtil.SetActiveSelf(readyNum2.gameObject, true);
						
						sprite.alpha = 0.8f;
						angle.z = MID_ANGLE_Z;
						readyNum2.localEulerAnglesTo(START_NUM_TWEEN_TIME, angle);
						Go.to(sprite, START_NUM_TWEEN_TIME, new GoTweenConfig().floatProp("alpha", 1f));
						readyNum2.localPositionTo(START_NUM_TWEEN_TIME, originPos).setOnCompleteHandler(
							(c) => {
								readyNum2.scaleTo(SCALE_TIME, originScale * 1.5f).setOnCompleteHandler(
									(d) => {
										readyNum2.scaleTo(SCALE_TIME, originScale).setOnCompleteHandler(
											(e) => {
												IceTimer.Start(0.3f, 1, null, () => {
														angle.z = END_ANGLE_Z;
														readyNum2.localEulerAnglesTo(START_NUM_TWEEN_TIME, angle);
														readyNum2.localPositionTo(START_NUM_TWEEN_TIME, endPos);
														Go.to(sprite, START_NUM_TWEEN_TIME, new GoTweenConfig().floatProp("alpha", 0.3f)).setOnCompleteHandler(
															(f) => {
																showNum1();
																CommonUtil.SetActiveSelf(readyNum2.gameObject, false);
															});
													});
											});
									});
							});
					});
			});
	}
	/// <summary>
	/// Same as showNum2 with the third camera pose and a 0.26 s turn.
	/// </summary>
	private void showNum1() {
		mainCamTrans.positionTo(START_NUM_TWEEN_TIME, camPos1);
		mainCamTrans.eulerAnglesTo(0.26f, camAngle1).setOnCompleteHandler(
			(b) => {
				IceTimer.Start(START_NUM_TWEEN_TIME, 1, null, () => {
						if (readyNum1 == null) {
							return;
						}
						SoundManager.PlaySound(8);
						Vector3 originScale = readyNum1.localScale;
						UISprite sprite = readyNum1.GetComponent<UISprite>();
						
						angle.z = START_ANGLE_Z;
						readyNum1.localEulerAngles = angle;
						readyNum1.localPosition = startPos;
						CommonUtil.SetActiveSelf(readyNum1.gameObject, true);
						
						sprite.alpha = 0.8f;
						angle.z = MID_ANGLE_Z;
						readyNum1.localEulerAnglesTo(START_NUM_TWEEN_TIME, angle);
						Go.to(sprite, START_NUM_TWEEN_TIME, new GoTweenConfig().floatProp("alpha", 1f));
						readyNum1.localPositionTo(START_NUM_TWEEN_TIME, originPos).setOnCompleteHandler(
							(c) => {
								readyNum1.scaleTo(SCALE_TIME, originScale * 1.5f).setOnCompleteHandler(
									(d) => {
										readyNum1.scaleTo(SCALE_TIME, originScale).setOnCompleteHandler(
											(e) => {
												IceTimer.Start(0.3f, 1, null, () => {
														angle.z = END_ANGLE_Z;
														readyNum1.localEulerAnglesTo(START_NUM_TWEEN_TIME, angle);
														readyNum1.localPositionTo(START_NUM_TWEEN_TIME, endPos);
														Go.to(sprite, START_NUM_TWEEN_TIME, new GoTweenConfig().floatProp("alpha", 0.3f)).setOnCompleteHandler(
															(f) => {
																showGo();
																CommonUtil.SetActiveSelf(readyNum1.gameObject, false);
															});
													});
											});
									});
							});
					});
			});
	}
	/// <summary>
	/// Returns the camera to the pose recorded in Awake, converts cupTaskPos to a world point, then
	/// plays "Go": it grows ×3 and back, holds 0.1 s and shrinks to nothing. Only after that does
	/// PlayerCar.isReady turn on. The level banner is slid down 100 units and shrunk away at the
	/// same time.
	/// </summary>
	private void showGo() {
		mainCamTrans.positionTo(START_NUM_TWEEN_TIME, camOriginPos);
		mainCamTrans.eulerAnglesTo(0.26f, camOriginAngle).setOnCompleteHandler(
			(b) => {
				// z gives the screen point a depth of 30 units for ScreenToWorldPoint, and is set
				// to 30 again on the world result.
				cupTaskPos.z = 30;
				cupTaskPos = Camera.main.ScreenToWorldPoint(cupTaskPos);
				cupTaskPos.z = 30;
				IceTimer.Start(START_NUM_TWEEN_TIME, 1, null, () => {
						SoundManager.PlaySound(11);
						Vector3 originScale = readyGo.localScale;
						UISprite sprite = readyGo.GetComponent<UISprite>();
						
						angle.z = START_ANGLE_Z;
						readyGo.localEulerAngles = angle;
						readyGo.localPosition = startPos;
						CommonUtil.SetActiveSelf(readyGo.gameObject, true);
						
						sprite.alpha = 0.8f;
						angle.z = MID_ANGLE_Z;
						readyGo.localEulerAnglesTo(START_NUM_TWEEN_TIME, angle);
						Go.to(sprite, START_NUM_TWEEN_TIME, new GoTweenConfig().floatProp("alpha", 1f));
						readyGo.localPositionTo(START_NUM_TWEEN_TIME, originPos).setOnCompleteHandler(
							(c) => {
								readyGo.scaleTo(START_NUM_TWEEN_TIME, originScale * 3).setOnCompleteHandler(
									(d) => {
										readyGo.scaleTo(START_NUM_TWEEN_TIME, originScale).setOnCompleteHandler(
											(e) => {
												IceTimer.Start(SCALE_TIME, 1, null, () => {
														readyGo.scaleTo(START_NUM_TWEEN_TIME, Vector3.zero).setOnCompleteHandler(
															(f) => {
																CommonUtil.SetActiveSelf(readyGo.gameObject, false);
																PlayerCar.isReady = true; //开始游戏
																if (SelectLevel.curSubLevel > 0 || SelectLevel.curBigLevel > 0) {
																	// On later levels the shield hint is scheduled 12 s
																	// after the start; the first level shows the control
																	// help instead, matched to the current control
																	// setting.
																	IceTimer.Start(12, 1, null, () => {
																			startShieldTip();
																		});
																}
																if (SelectLevel.curSubLevel == 0 && SelectLevel.curBigLevel == 0) {
																	CommonUtil.SetActiveRecursively(firstHelp.gameObject, true);
																	showFirstHelp = true;
																	
																	if (LocalDB.useGravitySensor) { //陀螺仪
																		CommonUtil.SetActiveSelf(helpIcon.Find("Gravity").gameObject, true);
																		CommonUtil.SetActiveSelf(helpIcon.Find("Slip").gameObject, false);
																		helpTitle.gotoAndStop(0);
																		CommonUtil.SetActiveRecursively(finger.gameObject, false);
																	} else { //手指头
																		CommonUtil.SetActiveSelf(helpIcon.Find("Gravity").gameObject, false);
																		CommonUtil.SetActiveSelf(helpIcon.Find("Slip").gameObject, true);
																		helpTitle.gotoAndStop(1);
																	}
																}
															});
													});
											});
									});
							});
						Vector3 v3To = startLevel.localPosition;
						v3To.y -= 100;
						startLevel.localPositionTo(0.3f, v3To);
						startLevel.scaleTo(0.3f, Vector3.zero).setOnCompleteHandler(
							(AbstractGoTween d) => {
								CommonUtil.SetActiveRecursively(startLevel.gameObject, false);
							});
					});
			});
	}
	
	#region ball animation

	//显示屏幕上的番茄污渍
	public void showTomato() {
		if (tomatoState) {
			tomatoTime = 3;
		}
		tomatoTime = 3;
		tomatoState = true;
		int num = UnityEngine.Random.Range(5, 10);// 每次需要显示几个污渍
		UISprite sprite;
		Vector3 pos = Vector3.zero, scale;
		Transform parent = null;
		UISpriteAnimation ani = null;
		if (tomatoes.Count > 0) {
			for (int i = tomatoes.Count - 1; i >= 0; i--) {
				sprite = tomatoes[i];
				if (!CommonUtil.GetActive(sprite.gameObject)) {
					num --;
					parent = sprite.transform;
					ani = parent.GetComponent<UISpriteAnimation>();
					ani.gotoAndStop(UnityEngine.Random.Range(0, ani.frames));
					sprite.MakePixelPerfect();

					scale = parent.localScale;
					scale.x = UnityEngine.Random.Range(scale.x * 1.5f, scale.x * 2.5f);
					scale.y = UnityEngine.Random.Range(scale.y * 1.5f, scale.y * 2.5f);
					parent.localScale = scale;
					
					pos.x = UnityEngine.Random.Range(minX, maxX);
					pos.y = UnityEngine.Random.Range(minY, maxY);
					parent.localPosition = pos;
					
					sprite.alpha = UnityEngine.Random.Range(0.5f, 0.8f);
					
					CommonUtil.SetActiveSelf(sprite.gameObject, true);
				}
			}
		}

		Transform trans = transform;
		for (int i = 0; i <= num; i++) {
			parent = (Transform)UnityEngine.Object.Instantiate(tomatoPrefeb);
			parent.parent = trans;

			ani = parent.GetComponent<UISpriteAnimation>();
			ani.RebuildSpriteList();
			// New tomatoes pick frame 0 or 1; depth -9 keeps the stains behind the other HUD
			// widgets.
			ani.gotoAndStop(UnityEngine.Random.Range(0, 2));

			sprite = parent.GetComponent<UISprite>();
			sprite.depth = -9;
			sprite.alpha = UnityEngine.Random.Range(0.5f, 0.8f);
			sprite.MakePixelPerfect();

			scale = parent.localScale;
			scale.x = UnityEngine.Random.Range(scale.x * 1.5f, scale.x * 2.5f);
			scale.y = UnityEngine.Random.Range(scale.y * 1.5f, scale.y * 2.5f);
			parent.localScale = scale;
			
			pos.x = UnityEngine.Random.Range(minX, maxX);
			pos.y = UnityEngine.Random.Range(minY, maxY);
			parent.localPosition = pos;

			tomatoes.Add(sprite);
		}
	}

	//显示屏幕上的气球碎片
	public void showBalloon(Vector3 pos) {
		if (balloonState) {
			balloonTime = 3;
		}
		balloonTime = 3;
		balloonState = true;

		int num = UnityEngine.Random.Range(5, 10); // 每次需要显示几个碎片
		UISprite sprite;
		Vector3 newPos = Vector3.zero;
		Transform parent = null;
		Vector3 scale = Vector3.one;
		UISpriteAnimation ani = null;
		if (balloons.Count > 0) {
			for (int i = balloons.Count - 1; i >= 0; i--) {
				sprite = balloons[i];
				if (!CommonUtil.GetActive(sprite.gameObject)) {
					num --;
					parent = sprite.transform;

					ani = parent.GetComponent<UISpriteAnimation>();
					ani.gotoAndStop(UnityEngine.Random.Range(0, ani.frames));
					sprite.MakePixelPerfect();
					
					scale = parent.localScale;
					scale.x = UnityEngine.Random.Range(scale.x * 1.2f, scale.x * 2f);
					scale.y = UnityEngine.Random.Range(scale.y * 1.2f, scale.y * 2f);
					parent.localScale = scale;
					
					newPos.x = UnityEngine.Random.Range(minX, maxX);
					newPos.y = UnityEngine.Random.Range(minY, maxY);
					parent.localPosition = newPos;
					
					sprite.alpha = UnityEngine.Random.Range(0.5f, 0.8f);
					
					CommonUtil.SetActiveSelf(sprite.gameObject, true);
				}
			}
		}

		Transform trans = transform;
		for (int i = 0; i <= num; i++) {
			parent = (Transform)UnityEngine.Object.Instantiate(balloonPrefeb);
			parent.parent = trans;

			ani = parent.GetComponent<UISpriteAnimation>();
			ani.RebuildSpriteList();
			ani.gotoAndStop(UnityEngine.Random.Range(0, ani.frames));

			sprite = parent.GetComponent<UISprite>();
			sprite.alpha = UnityEngine.Random.Range(0.5f, 0.8f);
			sprite.depth = -9;
			sprite.MakePixelPerfect();
			
			scale = parent.localScale;
			scale.x = UnityEngine.Random.Range(scale.x * 1.2f, scale.x * 2f);
			scale.y = UnityEngine.Random.Range(scale.y * 1.2f, scale.y * 2f);
			parent.localScale = scale;
			
			newPos.x = UnityEngine.Random.Range(minX, maxX);
			newPos.y = UnityEngine.Random.Range(minY, maxY);
			parent.localPosition = newPos;

			balloons.Add(sprite);
		}
	}
	#endregion
	//道具进度条的计时重置
	float totalProgressTime = 3;
	/// <summary>
	/// A negative time uses 2.9 s; otherwise the time is shortened by SCALE_TIME, so 5 becomes 4.9.
	/// The same value becomes the total, so the bar starts full and FixedUpdate drains it.
	/// </summary>
	public void resetProgress(float time = -1) {
		if (!CommonUtil.GetActive(this.stateProgress)) {
			CommonUtil.SetActiveRecursively(this.stateProgress, true);
		}
		progressing = true;

		if (time < 0) {
			progressTime = 3 - 0.1f;
		} else {
			progressTime = time - SCALE_TIME;
		}
		totalProgressTime = progressTime;

		progressBar.fillAmount = 1;
	}
	
	/// <summary>
	/// Setting -1 makes the next FixedUpdate stop the countdown and hide the bar if it was running;
	/// hideProgress only makes the hiding happen now.
	/// </summary>
	public void endProgress(bool hideProgress = true) { //道具效果结束
		progressTime = -1;
		if (hideProgress) {
			CommonUtil.SetActiveRecursively(this.stateProgress, false);
		}
	}
	
	//更新道具按钮的状态（正常或灰色）
	public void updateMagnetState(bool used) {
		if (used) {
			magnetIcon.color = Color.gray;
		} else {
			magnetIcon.color = Color.white;
		}
	}

	public void updateShield(bool used) {
		if (used) {
			shieldIcon.color = Color.gray;
		} else {
			shieldIcon.color = Color.white;
		}
	}

	public void updateMagnetCount() {
		magnetNum.text = "X " + (LocalDB.magnetCount + 9476892);
	}

	public void updateShieldCount() {
		shieldNum.text = "X " + (LocalDB.shieldCount + 9476892);
	}
	
	/// <summary>
	/// Reuses the last pooled tip when one is available and creates a new instance only when the
	/// pool is empty; either way the tip joins the active list that FixedUpdate updates.
	/// </summary>
	public void showScore(string text, Vector3 pos, bool goodTip, bool lifeScore = false) {//显示飘字提示
		TextTip textTip = null;
		int num = textPool.Count;
		if (num > 0){
			textTip = textPool[num - 1];
			textPool.RemoveAt(num - 1);
			textTip.reset(text, pos, goodTip, lifeScore);
		} else {        
			textTip = new TextTip((Transform)UnityEngine.Object.Instantiate(textPrefeb), text, pos, goodTip, lifeScore);
		}       

		textList.Add(textTip);
	}
	
	/// <summary>
	/// Pools a tip only if it was still active, so a second recycle of the same tip cannot add it
	/// to the pool twice.
	/// </summary>
	private void recycleText(TextTip tip) {
		if (textList.Remove(tip)) {
			textPool.Add(tip);
		}
	}

	void showLossLifeScore(int lossLife) {
		if (lossLife < 0) {
			showScore((lossLife * everyLifeScore).ToString(), new Vector3(0, 200, 0), false, true);
		}
	}

	/// <summary>
	/// Does nothing while a blink loop is in progress (count 1 to 10), while the magnet is active,
	/// or while the moved tip is showing, and restarts the 15 s hint clock in those cases.
	/// </summary>
	public void startMagnetTip() {
		if ((magnetTipCount > 0 && magnetTipCount <= 10) || PlayerCar.magnetState || showMovedTip) {
			magnetTime = 0;
			return;
		}
		if (this.magnetTip != null) {
			magnetTipCount = 0;
			CommonUtil.SetActiveSelf(magnetTip.gameObject, true);
			magnetTip.GetComponent<UISprite>().MakePixelPerfect();
			showMagnetTip();
		}
	}

	/// <summary>
	/// Each cycle snaps the tip to 4× size and shrinks it back over 0.5 s, then calls itself again.
	/// With limitCount the loop hides the tip and resets the count after 10 cycles, about 5 s.
	/// stopForceTip cuts the loop short at the next cycle.
	/// </summary>
	private void showMagnetTip(bool limitCount = true) {
		magnetTipCount ++;
		if (limitCount && magnetTipCount > 10) {
			magnetTipCount = 0;
			CommonUtil.SetActiveSelf(magnetTip.gameObject, false);
		} else {
			Go.killAllTweensWithTarget(magnetTip);
			if (stopForceTip) {
				CommonUtil.SetActiveSelf(magnetTip.gameObject, false);
				return;
			}
			Vector3 scale = magnetTip.localScale;
			magnetTip.localScale = scale * 4;
			magnetTip.scaleTo(0.5f, scale).setOnCompleteHandler(
			(c) => {
				showMagnetTip(limitCount);
			}
			);
		}
	}
	
	/// <summary>
	/// Same guard as the magnet hint, without a timer to reset.
	/// </summary>
	public void startShieldTip() {
		if ((shieldTipCount > 0 && shieldTipCount <= 10) 
		    || PlayerCar.shieldState || showMovedTip
		) {
			return;
		}
		if (this.shieldTip != null) {
			shieldTipCount = 0;
			CommonUtil.SetActiveSelf(shieldTip.gameObject, true);
			shieldTip.GetComponent<UISprite>().MakePixelPerfect();
			showShieldTip();
		}
	}
	
	/// <summary>
	/// Same 10-cycle, 0.5 s blink loop as showMagnetTip, for the shield tip.
	/// </summary>
	private void showShieldTip(bool limitCount = true) {
		shieldTipCount ++;

		if (limitCount && shieldTipCount > 10) {
			shieldTipCount = 0;
			CommonUtil.SetActiveSelf(shieldTip.gameObject, false);
		} else {
			Go.killAllTweensWithTarget(shieldTip);
			if (stopForceTip) {
				CommonUtil.SetActiveSelf(shieldTip.gameObject, false);
				return;
			}
			Vector3 scale = shieldTip.localScale;
			shieldTip.localScale = scale * 4;
			shieldTip.scaleTo(0.5f, scale).setOnCompleteHandler(
				(c) => {
					showShieldTip(limitCount);
				}
			);
		}
	}
	
	private void updateStar(float ratio) {
		if (ratio > 0.9f) {
			if (starState[0] < 0) {
				showStar(0);
			}
			if (starState[1] < 0) {
				showStar(1);
			}
			if (starState[2] < 0) {
				showStar(2);
			}
		} else if (ratio > 0.6f) {
			if (starState[0] < 0) {
				showStar(0);
			}
			if (starState[1] < 0) {
				showStar(1);
			}
			if (starState[2] > 0) {
				hideStar(2);
			}
		} else {
			if (starState[0] < 0) {
				showStar(0);
			}
			if (starState[1] > 0) {
				hideStar(1);
			}
			if (starState[2] > 0) {
				hideStar(2);
			}
		}
	}
	
	private void showStar(int id) {
		if (starState[id] > 0) {
			return;
		}
		starState[id] = 1;
		Transform star = null;
		if (id == 0) {
			star = star1;
		} else if (id == 1) {
			star = star2;
		} else {
			star = star3;
		}
		Go.killAllTweensWithTarget(star);
		star.localEulerAngles = Vector3.zero;
		star.localScale = starScale * 3;
		CommonUtil.SetActiveSelf(star.gameObject, true);
		star.scaleTo(0.3f, starScale);
	}
	
	private void hideStar(int id) {
		if (starState[id] < 0) {
			return;
		}
		starState[id] = -1;
		Transform star = null;
		if (id == 0) {
			star = star1;
		} else if (id == 1) {
			star = star2;
		} else {
			star = star3;
		}
		Go.killAllTweensWithTarget(star);
		star.scaleTo(0.3f, starScale * 3);
		Vector3 angle = Vector3.zero;
		angle.z = 180;
		star.localEulerAngles = angle;
		angle.z = 360;
		star.localEulerAnglesTo(0.3f, angle).setOnCompleteHandler(
			(c) => {
				CommonUtil.SetActiveSelf(star.gameObject, false);
			}
		);
	}
	
	/// <summary>
	/// Collapses the star bar to zero width, marks every star hidden, and cancels any running star
	/// tweens before deactivating them, so a half-finished tween cannot show a star again.
	/// </summary>
	public void hideAllStar() {
		Vector3 scale = starBarScale;
		scale.x = 0;
		starBar.localScale = scale;
		for (int i = starState.Length - 1; i >= 0; i--) {
			starState[i] = -1;
		}
		Go.killAllTweensWithTarget(star1);
		Go.killAllTweensWithTarget(star2);
		Go.killAllTweensWithTarget(star3);
		CommonUtil.SetActiveSelf(star1.gameObject, false);
		CommonUtil.SetActiveSelf(star2.gameObject, false);
		CommonUtil.SetActiveSelf(star3.gameObject, false);
	}
	
	/// <summary>
	/// Starts the forced tool tutorial. The hand is reset to where it was in Awake and glides over
	/// 1 s to 60 right and 30 below the chosen tip. The count shown is one higher than stock and
	/// the icon turns white; after 5 s FixedUpdate takes all of this down again.
	/// </summary>
	public void showForceHelp(bool isMagnet) {
		Go.killAllTweensWithTarget(handTip);

		handTip.position = initHandTipPos;
		CommonUtil.SetActiveSelf(handTip.gameObject, true);
		stopForceTip = false;
		if (isMagnet) {
			if (forceHelpTip != null) {
				CommonUtil.SetActiveSelf(forceHelpTip.gameObject, true);
				forceHelpTip.gotoAndStop(0);
				forceHelpTip.transform.localScale = forceHelpTipScale * 1.2f;
			}
			magnetForceTipped = true;

			magnetNum.text = "X " + (LocalDB.magnetCount + 9476892 + 1);
			magnetIcon.color = Color.white;
			
			Vector3 pos = magnetTip.position;
			pos.y -= 30;
			pos.x += 60;

			handTip.positionTo(1, pos);
		} else {
			if (forceHelpTip != null) {
				CommonUtil.SetActiveSelf(forceHelpTip.gameObject, true);
				forceHelpTip.gotoAndStop(1);
				forceHelpTip.transform.localScale = forceHelpTipScale * 1.2f;
			}
			shieldForceTipped = true;

			shieldNum.text = "X " + (LocalDB.shieldCount + 9476892 + 1);
			shieldIcon.color = Color.white;

			Vector3 pos = shieldTip.position;
			pos.y -= 30;
			pos.x += 60;
			
			handTip.positionTo(1, pos);
		}
		normalHelpTime = 5;
	}

	/// <summary>
	/// Shows the tool as spent and sets the blink counter to 100 so any running magnet hint ends at
	/// its next cycle.
	/// </summary>
	public void useMagnet() {
		magnetNum.text = "X " + (LocalDB.magnetCount + 9476892);
		magnetIcon.color = Color.gray;
		magnetTipCount = 100;
	}
	
	//显示当前关卡编号并开始倒数的动画
	public void showCountDown() {
		showNum3();
		Vector3 originPos = startLevel.localPosition;
		Vector3 pos = originPos;
		pos.y -= 100;
		startLevel.localPosition = pos;
		CommonUtil.SetActiveRecursively(startLevel.gameObject, true);
		UISpriteAnimation sprite = startLevel.Find("BigLevel").GetComponent<UISpriteAnimation>();
		sprite.RebuildSpriteList();
		sprite.gotoAndStop(SelectLevel.curBigLevel);
		AnimNum num = startLevel.Find("SubLevel").GetComponent<AnimNum>();
		num.setNum(SelectLevel.curSubLevel + 1);

		startLevel.localScale = Vector3.zero;
		startLevel.scaleTo(START_NUM_TWEEN_TIME, startOriginScale * 1.5f);
		startLevel.localPositionTo(START_NUM_TWEEN_TIME, originPos).setOnCompleteHandler(
		(c) => {
			startLevel.scaleTo(START_NUM_TWEEN_TIME, startOriginScale * 2).setOnCompleteHandler(
			(d) => {
				startLevel.scaleTo(SCALE_TIME, startOriginScale * 1.5f);
			}
			);
		}
		);
	}

	/// <summary>
	/// Only the first slot holding task type 2 is updated; the running count is kept even when no
	/// slot shows it.
	/// </summary>
	public void addCookie(int num) {
		cookieNum += num;
		for (int i = 0; i < 3; i++) {
			if (Game.taskIds[i] == 2) {
				taskNums[i].text = cookieNum + "/" + Game.taskNums[i];
				flashTaskIcon(2);
				break;
			}
		}
	}

	/// <summary>
	/// Counts cups for task type 3.
	/// </summary>
	public void addCup(int num) {
		cupNum += num;
		for (int i = 0; i < 3; i++) {
			if (Game.taskIds[i] == 3) {
				taskNums[i].text = cupNum + "/" + Game.taskNums[i];
				flashTaskIcon(3);
				break;
			}
		}
	}

	/// <summary>
	/// Counts big mouths for task type 6.
	/// </summary>
	public void addBigMouth(int num) {
		bigMouth += num;
		for (int i = 0; i < 3; i++) {
			if (Game.taskIds[i] == 6) {
				taskNums[i].text = bigMouth + "/" + Game.taskNums[i];
				flashTaskIcon(6);
				break;
			}
		}
	}

	/// <summary>
	/// The help image is reset to its pixel size and then enlarged by 1.2×; it hides itself through
	/// the normalHelpTime countdown in FixedUpdate.
	/// </summary>
	public void showNormalHelp(int id) {
		if (!CommonUtil.GetActive(normalHelp.gameObject)) {
			CommonUtil.SetActiveRecursively(normalHelp.gameObject, true);
		}
		normalHelp.gotoAndStop(id);
		normalHelp.transform.GetComponent<UISprite>().MakePixelPerfect();
		normalHelp.transform.localScale *= 1.2f;
		normalHelpTime = 5.0f;
	}

	/// <summary>
	/// Finds the slot whose icon frame equals taskId. For the lose-no-life task (5) with fewer than
	/// 3 hearts, the loss marker is moved onto the icon and pulses in its place. The pulse is 1.5×
	/// and back over 0.15 s each way, and earlier tweens on the icon are cancelled first.
	/// </summary>
	public void flashTaskIcon(int taskId) {
		Transform icon = null;
		for (int i = taskIcons.Length - 1; i >= 0; i--) {
			if (taskIcons[i] != null && taskIcons[i].currentFrame == taskId) {
				icon = taskIcons[i].transform;
				break;
			}
		}
		if (icon != null) {
			if (taskId == 5) {
				if (life >= 3) {
					CommonUtil.SetActiveSelf(taskLossLife.gameObject, false);
					CommonUtil.SetActiveSelf(icon.gameObject, true);
				} else {
					taskLossLife.position = icon.position;
					CommonUtil.SetActiveSelf(taskLossLife.gameObject, true);
					CommonUtil.SetActiveSelf(icon.gameObject, false);
					icon = taskLossLife;
				}
			}
			Go.killAllTweensWithTarget(icon);
			icon.GetComponent<UISprite>().MakePixelPerfect();
			Vector3 scale = icon.localScale;
			icon.scaleTo(0.15f, scale * 1.5f).setOnCompleteHandler(
				(c) => {
					icon.scaleTo(0.15f, scale);
				}
			);
		}
	}

	/// <summary>
	/// With the gravity sensor on, the on-screen steering buttons are hidden; reset calls this so a
	/// settings change applies at the next start or revive.
	/// </summary>
	public void updateControl() {
		if (LocalDB.useGravitySensor) {
			leftBtn.gameObject.SetActiveRecursively(false);
			rightBtn.gameObject.SetActiveRecursively(false);
		} else {
			leftBtn.gameObject.SetActiveRecursively(true);
			rightBtn.gameObject.SetActiveRecursively(true);
		}
	}

	/// <summary>
	/// Static held-button flags; OnPressDown sets them, OnPressUp and reset clear them, and
	/// FixedUpdate turns them into steering every step.
	/// </summary>
	public static bool leftClick = false;
	public static bool rightClick = false;

	//BOSS关卡的进度显示
	Transform bossIcon = null;
	UISprite bossBar = null;
	/// <summary>
	/// Returns at once if the car has no boss. Otherwise the level progress icon is swapped for the
	/// boss bar at zero, the icon matching the boss type is shown and the other hidden, and the
	/// chosen icon is moved to the bar's start.
	/// </summary>
	public void meetBoss() {
		Boss boss = PlayerCar.instance.getBoss();
		if (boss == null) {
			return;
		}
		Transform progress = transform.Find("BossProgress");
		UISprite bar = progress.Find("Bar").GetComponent<UISprite>();
		bar.fillAmount = 0;

		transform.Find("Percent").gameObject.SetActiveRecursively(false);
		progress = transform.Find("BossProgress");
		progress.gameObject.SetActiveRecursively(true);
		if (boss.bossType == Boss.BOSS_TYPE.BigMouth) {
			bossIcon = progress.Find("BigMouth");
			progress.Find("BigCookie").gameObject.active = false;
		} else {
			bossIcon = progress.Find("BigCookie");
			progress.Find("BigMouth").gameObject.active = false;
		}
		bossBar = bar;
		bossIcon.localPosition = Vector3.zero;
	}

	/// <summary>
	/// Reverses meetBoss and hides the speech bubble; reset also calls it so each fresh level
	/// starts without the boss bar.
	/// </summary>
	public void bossDie() {
		transform.Find("Percent").gameObject.SetActiveRecursively(true);
		transform.Find("BossProgress").gameObject.SetActiveRecursively(false);

		bossTalk.gameObject.active = false;
	}

	/// <summary>
	/// The bar fills to rate over 0.3 s while the icon slides to the bar's x scale times rate over
	/// 0.8 s; with a bar scale of 400 and rate 0.25 the icon ends at x = 100. Both tweens are
	/// cancelled first so fast updates do not stack.
	/// </summary>
	public void updateBossProgress(float rate) {
		if (bossIcon != null) {
			Go.killAllTweensWithTarget(bossBar);
			Go.killAllTweensWithTarget(bossIcon);
			
			Go.to(bossBar, 0.3f, new GoTweenConfig().floatProp("fillAmount", rate));
			Vector3 pos = bossIcon.localPosition;
			pos.x = bossBar.transform.localScale.x * rate;
			bossIcon.localPositionTo(0.8f, pos);
		}
	}

	UISpriteAnimation bossTalk = null;
	float talkTime = 0;
	Transform bossTalkPos = null;
	private Camera mainCam;
	private Camera uiCam;
	/// <summary>
	/// Picks a random bubble frame, mirrors it horizontally unless left is set, and places it over
	/// the boss by projecting through both cameras. FixedUpdate keeps it following the boss for 1.5
	/// s.
	/// </summary>
	public void showTalk(bool left, Transform bossTalkPos) {
		bossTalk.gameObject.active = true;
		bossTalk.gotoAndStop(UnityEngine.Random.Range(0, bossTalk.frames));
		bossTalk.GetComponent<UISprite>().MakePixelPerfect();

		Vector3 scale = bossTalk.transform.localScale;
		scale.x = Mathf.Abs(scale.x);
		if (!left) {
			scale.x *= -1;
		}
		bossTalk.transform.localScale = scale;

		this.bossTalkPos = bossTalkPos;
		Vector3 pos = mainCam.WorldToScreenPoint(bossTalkPos.position);
		pos.z = 0;
		pos = uiCam.ScreenToWorldPoint(pos);
		bossTalk.transform.position = pos;
		talkTime = 1.5f;
	}
}
