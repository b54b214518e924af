/*
 * Holds the game's shared configuration and cross-scene state as static members of a class that
 * cannot be instantiated. It has fixed tables for levels, cars, weapons, prices and shop items,
 * resource paths and scene names, plus mutable fields such as score, distance and UI text that
 * scenes read and write. Many tables are parallel arrays whose lengths match the TOTAL_ counts.
 * Only two methods hold logic: updateScore keeps score from dropping below zero, and
 * CheckPerformanceLevel sets PF_LV once from the device model, memory and core count.
 */
using UnityEngine;

public sealed class Global {

	/// <summary>
	/// Private and empty, so the class only holds static members.
	/// </summary>
	private Global() {
	}

	public static readonly string[] CHECKOUT_SKUS = new string[] {
	"none", "active", "buygold1", "buygold2", "buygold3",  "buygiftpackage", 
	"buynormalcar",  "buystrongcar",  "buysecretcar"};

	public static bool firstLoading = true;			//是否第一次加载，用于开场执行action

	/// <summary>
	/// Initialised from the MAIN_MENU_SCENE const declared further down; a const is already
	/// available here, so the field starts as "MainMenu" until a scene overwrites it.
	/// </summary>
	public static string shopFromScene = Global.MAIN_MENU_SCENE;		//商店的上一场景
	public static bool shopShowAllBtn = true;			//商店的是否显示所有购买按钮

	/// <summary>
	/// These UI strings start as null and stay null until code elsewhere assigns them, so readers
	/// must handle null; buySuccessTip and buyFailedTip start as empty strings instead.
	/// </summary>
	public static string aboutTitle = null;
	public static string aboutBtn = null;
	public static string aboutContent = null;

	public static string clearanceTitle = null;
	public static string clearanceContent = null;

	public static string activeTip = null;
	public static string softActiveGoldEnough = null;
	public static string softActiveGoldNotEnough = null;
	public static string yesBtn = null;
	public static string noBtn = null;

	/// <summary>
	/// Holds 45 entries, as does LEVEL_SUGAR_COUNT, matching LEVEL_COLUMN × LEVEL_ROW × TOTAL_LEVEL
	/// = 5 × 3 × 3; keep both arrays the same length when levels change.
	/// </summary>
	public static readonly int[] LEVEL_CAR_SPEED = new int[]{
	90, 90, 90, 90, 95, 95, 95, 95, 95, 95, 95, 95, 
	100, 100, 100, 100, 100, 100, 100, 100, 100, 100,100, 100, 100, 100, 100, 
	100, 100, 100, 100, 100, 100,100, 100, 100, 100, 100, 100, 100, 100,100, 
	100, 100, 100
	};

	public static readonly int[] LEVEL_SUGAR_COUNT = new int[]{
	36, 34, 30, 32, 35, 30, 34, 36, 35, 31, 32, 31,
	36, 37, 39, 33, 40, 33, 32, 38, 45, 39, 44, 39, 33, 45, 39, 42, 34, 37, 43, 40, 36, 36, 45, 39, 42, 40, 37, 43, 34, 36, 36, 45, 39
	};

	/// <summary>
	/// Both fields are static, so they survive scene loads; nothing in this class resets them
	/// between runs.
	/// </summary>
	public static float distance = 0;				//每局的游戏距离
	public static float score = 0;					//由于限制切换画面回调方法，所有每局的积分暂时存放在此
	
	//子弹射击间隔：1.单发，2.双联发，3.三联发
	public static readonly float[] SHOOT_INTERVAL = new float[]{
	0.25f, 0.5f, 0.65f
	}; 
	
	//武器攻击力：1.单发，2.双联发，3.三联发
	public static readonly int[] WEAPON_DAMAGE = new int[]{
	20, 80, 200
	}; 

	//道具帮助与声音数据
	//道具帮助scale
	public static readonly Vector3 HELP_SCALE = new Vector3(205, 164, 1); 
	/// <summary>
	/// Sixteen entries, indices 0–15: SHOOT_BULLET_HELP_ID (14) falls inside, while MAGNET_HELP_ID
	/// and SHIELD_HELP_ID (100, 101) lie outside this range.
	/// </summary>
	public static readonly int[] HELP_ICON_FRAME = new int[]{
	0, 1, 0, 1, 1, 1, 1, 0, 1, 1, 1, 1, 1, 1, 0, 1
	};

	public static readonly string[] FIRST_HELP_TITLE = new string[]{
		"CONTROL  CAR  BY  FINGER", "CONTROL  CAR  BY  GRAVITY"
	};
	/// <summary>
	/// Unlike the other timing values this is a mutable static, not a const, so it can change at
	/// run time.
	/// </summary>
	public static float SHOW_FIRST_HELP_TIME = 8f;
	
	//金钱价格：car（weapon），勿改变该数据的顺序
	public static readonly int[] CAR_GOLD_PRICE = new int[]{
	0,
	-9461892,
	-9456892,
	-9441892,
	-9426892,
	-9426892
	}; 
	/// <summary>
	/// Three entries, matching TOTAL_WEAPON and the three-entry SHOOT_INTERVAL and WEAPON_DAMAGE
	/// tables; CAR_GOLD_PRICE above has six, one per TOTAL_CAR, starting at 0.
	/// </summary>
	public static readonly int[] WEAPON_GOLD_PRICE = new int[]{
	-9473892,
	-9468892,
	-9456892
	}; 
	/// <summary>
	/// A 3 × 5 table, TOTAL_WEAPON by TOTAL_WEAPON_LEVEL, so valid indices are [0–2, 0–4].
	/// </summary>
	public static readonly int[,] WEAPON_UPGRADE_PRICE = new int[,]{
	{-9476592, -9476392, -9475892, -9474892, -9472892},
	{-9476092, -9475692, -9474492, -9472092, -9467292},
	{-9475892, -9474892, -9472892, -9468892, -9460892}
	}; 
	/// <summary>
	/// BANK_GOLD and BANK_PRICE form three parallel tiers; keep their lengths equal.
	/// </summary>
	public static readonly int[] BANK_GOLD = new int[]{
	-9466892, 
	-9451892, 
	-9436892
	};

	public static readonly float[] BANK_PRICE = new float[]{
	0.99f,
	4.99f,
	9.99f
	};
	
	//汽车的生命值
	public static readonly int[] CAR_LIFE = new int[]{
	3, 3, 4, 4, 5, 5
	};

	/// <summary>
	/// Ordinals run 0–7 in declaration order; CAR_SECOND_SKILL_ID stores them as plain ints, so
	/// inserting or reordering values changes what those ints mean.
	/// </summary>
	public enum CAR_SKILL{
		NoSkill, 			//0没技能
		ExtraGoldPer20, 	//1汽车多获得20%
		FixHurt1, 			//2不管死活总加1点伤害...(忽略生命，每次都死）
		NoFearBanana, 		//3无视香蕉皮
		ExtraGoldPer40,		//4汽车多获得40%
		HaveShield,			//5有盾牌，不扣生命
		SuperShield,		//6特殊技能：带免费盾牌
		SuperMagnet, 		//7特殊技能：免费磁铁
	};

	/// <summary>
	/// Six lines, one per TOTAL_CAR, while CAR_SKILL has eight values; "\n" splits a description
	/// over two lines.
	/// </summary>
	public static readonly string[] CAR_SKILL_DETAIL = new string[]{
	"STANDARD  CANDY  CAR",
	"GET  EXTRA  10%  MONEY",
	"DESTROY  OBJECT  WILL\nEXTRALY  GET  50%  SCORES",
	"DO  NOT  FAINT  WHEN\nEATING  BANANA  SKIN",
	"EACH  DESTROY  TO  PLAYER\nIS  FIXED  AS  1  POINT",
	"THE  GAME  ITSELF\nBRINGS  A  FREE  SHIELD"
	};

	//************特殊购买内容**********************
	//场景解锁：场景1，2，3
	public static readonly int[] SCENE_NEED_STAR = new int[]{
	-9476892,
	-9476862,
	-9476822
	};
	
	public static string buySuccessTip = string.Empty;
	public static string buyFailedTip = string.Empty;

	//购买份数：数量，双数量，三倍数量
	public static readonly int[] MAGNET_PRICE = new int[]{
	-9475392,
	-9469892,
	-9463392
	};
	public static readonly int[] SHIELD_PRICE = new int[]{
	-9475092,
	-9468392,
	-9460392
	};
	/// <summary>
	/// MAGNET_COUNT and SHIELD_COUNT hold identical values, three tiers each like MAGNET_PRICE and
	/// SHIELD_PRICE.
	/// </summary>
	public static readonly int[] MAGNET_COUNT = new int[]{
	-9476891,
	-9476887,
	-9476882
	};
	public static readonly int[] SHIELD_COUNT = new int[]{
	-9476891,
	-9476887,
	-9476882
	};
	/// <summary>
	/// Six entries, one per TOTAL_CAR; unlike most tables here it is not readonly, so the array
	/// itself can be replaced at run time.
	/// </summary>
	public static int[] CAR_NEED_STAR = new int[]{
	-9476892, -9476842, -9476792, -9476892, -9476892, -9476892
	};

	/// <summary>
	/// Three entries each, one per TOTAL_SCENE; the ...1 variants below match these except at index
	/// 0 ("Sand14", "SandOrna1").
	/// </summary>
	public static string[] BOSS_SCENE_NAME = new string[]{"Sand1", "Ice1", "Cake1"};
	public static string[] BOSS_ORNA_NAME = new string[]{"SandOrna", "IceOrna", "CakeOrna"};
	public static string[] BOSS_SCENE_NAME1 = new string[]{"Sand14", "Ice1", "Cake1"};
	public static string[] BOSS_ORNA_NAME1 = new string[]{"SandOrna1", "IceOrna", "CakeOrna"};
	public static string[] BOSS_BULLET = new string[]{"Ball1", "Ball2", "Ball3"};

	/// <summary>
	/// One entry per car, each read as a CAR_SKILL ordinal, so 5 is HaveShield, 6 SuperShield and 7
	/// SuperMagnet.
	/// </summary>
	public static int[] CAR_SECOND_SKILL_ID = new int[]{		//0没技能	 3无视香蕉皮 4汽车多获得40%  2不管死活总加1点伤害
		5, 3, 4, 7, 7, 6
	};							//5有盾牌，不扣生命	 6特殊技能：带免费盾牌   7特殊技能：免费磁铁

	#region Shading Scene Const
		/// <summary>
		/// -1 marks that CheckPerformanceLevel has not run yet; it sits below PL_LOW = 0, so the
		/// "&lt; 0" test tells it apart from any real level.
		/// </summary>
		public static int PF_LV = -1;
		/// <summary>
		/// Adds a signed delta and clamps at zero: with score 150,
		/// updateScore(RUN_MAN_REDUCE_SCORE) gives 150 − 200 = −50, which is reset to 0.
		/// </summary>
		public static void updateScore(int value){
			score += value;
			if(score < 0){
				score = 0;
			}
		}
		//检测机器性能
		public static void CheckPerformanceLevel(){
			// Runs only while PF_LV is negative, so detection happens once and later calls keep
			// the stored level.
			if (PF_LV < 0) {
				//IPhone & IPod
				string machine = SystemInfo.deviceModel;
				int m_mem = SystemInfo.systemMemorySize;
				// Names are matched case-sensitively (memory is in megabytes); these devices are
				// rated only NORMAL or HIGH, never LOW.
				if (machine.Contains ("iPhone") || machine.Contains ("iPod")|| machine.Contains ("iPad")) {
				if (m_mem <= 512) {	//内存只有512M的手机，性能较低
					PF_LV = PL_NORMAL;
				} else {	//大于512M内存的，都认为手机性能较高
					PF_LV = PL_HIGH;
				}
				} else {
					//General mode
					if (SystemInfo.processorCount <= 1) {	//单核的最低配置
						// Single-core example: 256 MB gives PL_LOW, 512 MB PL_NORMAL, 1024 MB
						// PL_HIGH; any multi-core device is PL_HIGH whatever its memory.
						if (m_mem <= 300) {
							PF_LV = PL_LOW;
						} else if (m_mem <= 600) {
							PF_LV = PL_NORMAL;
						} else {
							PF_LV = PL_HIGH;
						}
					} else {	//双核及以上都为高级配置
						PF_LV = PL_HIGH;
					}
				}
			}
		}
		
		//游戏音效
		public enum GAME_SOUND {
			/// <summary>
			/// Ordinals follow declaration order, so a sound inserted anywhere but the end shifts
			/// the number of every later entry.
			/// </summary>
			Click,			//点击
			Buy,			//购买
			Weapon1,		//子弹1
			Weapon2,		//子弹2
			Weapon3,		//子弹3
			GameComplete,	//完成
			GameFailed,		//失败
			Coin,			//金币
			GO321,			//吓到
			Balloon,		//捡到气球
			Explode,		//爆炸音效
			Go,				//开始！
			Star1,			//星1
			Star2,			//星2
			Star3,			//星3
			ShieldBreak,	//破损
			SlotWin,		//中奖
			Hurt,			//受伤
			Dizzy,			//眩晕
			OtherProp,		//其它道具
			SpeedLine,		//速度线
			BigMouthThrow,	//婴儿炮攻击
			BigMouthDie,	//婴儿炮死亡
			CookieThrow,	//饼干攻击
			CookieDie,		//饼干死亡
			Jump,			//跳起
			Laugh,			//嘲笑
			BigMouthSpeak,	//婴儿炮Say
			CookieSpeak		//曲奇饼Say
		};
		
		public enum MAIN_MENU_SOUND{
			Click,
			Buy,
			Exit
		};
		
		public enum SELECT_LEVEL_SOUND{
			Click,
			Buy
		};
		
		public enum SHOP_SOUND{
			Click,
			Buy,
			SlotWin
		};
		
		public const string LEVEL_NAME = "lv";
		public const int  LEVEL_COLUMN = 5, LEVEL_ROW = 3, TOTAL_LEVEL = 3;
		public const string TOTAL_SCORE = ".totalScore.";
		public const string SOUND = "sound", MUSIC = "music";
		public enum TASK_TYPE {CollectSugar, ArriveEnd, KillCookie, CollectCup, InTime, AtLeast3Life, KillBigMouth};
		//设备性能值定义
		public const int PL_LOW = 0, PL_NORMAL = 1, PL_HIGH = 2;

		//Achievements Config
		public const string ACHIEVE_CLEARANCE_ONE_ID = "YOUR_ACHIEVEMENT_ID_CLEARANCE_ONE";		//CLEARANCE THE FIRST STAGE
		public const string ACHIEVE_CLEARANCE_TWO_ID = "YOUR_ACHIEVEMENT_ID_CLEARANCE_TWO";		//CLEARANCE THE SECOND STAGE
		public const string ACHIEVE_CLEARANCE_THREE_ID= "YOUR_ACHIEVEMENT_ID_CLEARANCE_THREE";		//CLEARANCE THE THIRD STAGE
		public const string ACHIEVE_STAR_PERFECT_ONE_ID = "YOUR_ACHIEVEMENT_ID_STAR_PERFECT_ONE";		//PERFECT THE FIRST STAGE
		public const string ACHIEVE_STAR_PERFECT_TWO_ID = "YOUR_ACHIEVEMENT_ID_STAR_PERFECT_TWO";		//PERFECT THE SECOND STAGE
		public const string ACHIEVE_STAR_PERFECT_THREE_ID = "YOUR_ACHIEVEMENT_ID_STAR_PERFECT_THREE";	//PERFECT THE THIRD STAGE
		public const string ACHIEVE_UNLOCK_ALL_CAR_ID = "YOUR_ACHIEVEMENT_ID_UNLOCK_ALL_CAR";		//UNLOCK ALL THE CARS
		public const string ACHIEVE_UPGRADE_WEAPON_MAX_ID = "YOUR_ACHIEVEMENT_ID_UPGRADE_WEAPON_MAX"; 	//UPGRADE WEAPONS TO MAX
		public const string ACHIEVE_REVIVE10_ID = 	"YOUR_ACHIEVEMENT_ID_REVIVE10";			//REVIVE THE CAR FOR 10 TIMES
		public const string ACHIEVE_GAIN_GOLD_1_MILLION_ID = "YOUR_ACHIEVEMENT_ID_GAIN_GOLD_1_MILLION";	//GAIN ALL THE MONEYS OF 1 MILLION
		//Leader Board
		public const string LEADER_BOARD_ID = "YOUR_LEADERBOARD_ID";

		public const string moreUrl = "http://games.example/";

		#region Unity Scene Name
		public const string SELECT_LEVEL_SCENE = "SelectLevel";
		public const string MAIN_MENU_SCENE = "MainMenu";
		public const string PAYMENT_SCENE = "Payment";
		public const string SHOP_SCENE = "Shop";
		#endregion
		
		#region share data
		public const float SCR_WIDTH = 854.0f;
		public const float SCR_HEIGHT = 480.0f;
		#endregion
		
		#region Start Config


		/// <summary>
		/// Const strings may only concatenate other consts, so SCENE1_PATH resolves to
		/// "Scenes/Sand/" at compile time; OREO_PATH is written out in full and equals PROP_PATH +
		/// "Oreo".
		/// </summary>
		public const string BODY_NAME = "Body", START_SCENE = "Start", END_SCENE = "End", 
		SCENE_PATH = "Scenes/",//场景路径 
		SCENE1_PATH = SCENE_PATH + "Sand/",
		SCENE2_PATH = SCENE_PATH + "Ice/",
		SCENE3_PATH = SCENE_PATH + "Cake/",
		ORNAMENT_PATH = "Ornament/",
		PROP_PATH = "Props/",
		INFO_SCENE_PATH = "Data/Scene/Scene",
		INFO_ORNAMENT_PATH = "Data/Ornament/Ornament",
		INFO_PROP_PATH = "Data/Prop/Props",
		OREO_PATH = "Props/Oreo",//饼干道具路径 
		BOTTLE_PATH = PROP_PATH + "Bottle";
		#endregion

		public const string	
		CHANGE_EFFECT = "Effect/Variant",//变身特效路径 
		BOMB_EFFECT = "Effect/TNTBoxBomb",//炸弹特效路径
		TOMATO_EFFECT = "Effect/TomatoBomb";//番茄道具路径 

	
		#region Camera Config
		public const float UP_SPEED_CAMERA_P_Y = 8.0f, UP_SPEED_CAMERA_R_X = 6.0f,
						   NORMAL_SPEED_CAMERA_P_Y = 12.0f, NORMAL_SPEED_CAMERA_R_X = 8.0f;
		public const int UI_EFFECT_CAMERA_DEPATH = 50, TOOL_EFFECT_CAMERA_DEPATH = 25;
		#endregion	
		
		#region Fight Boss Config
		//进入boss区域距离
		public const float MEET_BOSS_DIS = 30.0f; 
		public const float FIGHT_BOSS_TIME = 12; 
		#endregion
	
		#region Speed And Direction Config
		public const int STOP_CAR_STATE_TIME = 100;	//游戏开始时间计时器
		#endregion
	
		#region Players Layer Config
		public const string LAYER_UI_EFFECT = "GameEffect", LAYER_CUBE = "Cube",
						    LAYER_BLOCK = "Block", LAYER_CAR = "Player", LAYER_BALL = "Ball";
		#endregion

		#region Monster Config
		public const int BOSS_BASE_ATTACK_COUNT = 10, BOSS_INCREASE_ATTACK_COUNT = 2, BOSS_INCREASE_ATTACK_LEVELS = 5;
		#endregion
		
		#region Game Help Config
		public const float NORMAL_HELP_SHOW_TIME = 5.0f; //普通帮助显示时间
		#endregion
	
		public const string LAYER_FLYED_CUP = "Water", LAYER_ITEM = "Item";
		public const int SOFT_ACTIVE_GOLD = -9426892;
		public const string PLAYER_CAR_PATH = "Cars/Car";
		public const int TOTAL_CAR = 6, TOTAL_WEAPON = 3, TOTAL_WEAPON_LEVEL = 5;

		#region Score Config
		public const int STAR_SCORE = 10000;
		#endregion

		#region Tools Config
		//魔法道具生效时间
		public const float TOOL_LAST_TIME = 3.0f;
		/// <summary>
		/// Purchase codes are distinct ints; BUY_ACTIVE (11) and BUY_SOFT_ACTIVE (111) sit outside
		/// the 1–10 run. TOTAL_LIFE = 5 equals the largest CAR_LIFE value.
		/// </summary>
		public const int 	BUY_ACTIVE = 11, BUY_SOFT_ACTIVE = 111, BUY_GOLD1 = 1, BUY_GOLD2 = 2, BUY_GOLD3 = 3,
							BUY_GIFT_PACKAGE = 4, BUY_NORMAL_CAR = 5, BUY_STRONG_CAR = 6, 
							BUY_SECRET_CAR = 7, BUY_CAR_SKILL2 = 8, BUY_REVIVE = 9, BUY_NEW_PLAYER_GIFT = 10,
							TOTAL_LIFE = 5, TOTAL_LIFE_SCORE = 30000, SUGAR_SCORE = 500;
		#endregion
	
		#region Weapon && Help Image
		/// <summary>
		/// Negative so they can be passed straight to updateScore, which lowers the score and
		/// clamps it at zero.
		/// </summary>
		public const int RUN_MAN_REDUCE_SCORE = -200, JUMP_MAN_REDUCE_SCORE = -200;
		public const int SLOT_BOX_PRICE = -9476592, REVIVE_PRICE = -9471892;
		public const int SHOOT_BULLET_HELP_ID = 14;
		public const int MAGNET_HELP_ID = 100, SHIELD_HELP_ID = 101;
		public const string REVIEW_TIP = "THX FOR GIVING US REVIEW.\nYOU WILL GET THIS GAME FOREVER\nFREE AS REWARDS.";
		#endregion
	
		#region 场景相关
		public const int TOTAL_SCENE = 3;		//实际背景场景的总数量
		public const string SCENE_LOCK_TIP = "YOU  CAN  ALSO  USE  $";
		public const float UNLOCK_SCENE_PRICE = 0.99f;
		#endregion 
	
		#region GAME "OREO" NOTE
		public const int TOTAL_SUGAR_SCORE = 30000;
		public const int FIRST_LEVEL_SUGAR = 32;
		public const int FIRST_LEVEL_SPEED = 100;
		#endregion
	
		#region Powerful Config
		public const float BULLET_SPEED = 150;
		public const string BULLET_NAME = "Bullet";
		public const string CAR_NAME = "Car";
		#endregion
	
		#region Plane Config
		public const float CIRCLE_SPEED = 50.0f;
		public const string SCENE = "Scene", ORNAMENT = "Ornament", PROP = "Props"; 
		#endregion
	
		#region Other Config
		public static bool hadChecked = false;
		public const int FRAME_RATE = 30;
		#endregion
		#endregion
}
