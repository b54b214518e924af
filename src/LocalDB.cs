/*
 * Keeps the player's save data in public static fields mirrored to Unity PlayerPrefs. Init reads
 * the stored keys into the fields once per run. Each update method then changes a field and writes
 * its key in the same step, but only save, called by loadAchievement and updateAchievement,
 * flushes PlayerPrefs to disk. Gold, total stars, total score, magnet, shield and the login day
 * are kept offset by SALT, so SALT means zero. Achievement flags are reconciled both ways with an
 * external service through UnlockAchievement.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using LitJsonX;

public sealed class LocalDB
{
	/// <summary>
	/// Offset added to the stored counters: a counter equal to SALT means zero, so SALT + 300 reads
	/// as 300. gameActive also uses SALT itself as its stored marker.
	/// </summary>
	public const int SALT = -9476892;
	
	private const string GOLD = ".gold.";
	
	private const string BIG_LEVEL = ".bigLevel.";
	private const string SUB_LEVEL = ".subLevel.";
	
	/// <summary>
	/// Per-level keys append bigLevel and then subLevel with no separator; for example, bigLevel 1
	/// and subLevel 12 give ".star.112". bigLevel is a single digit within the 3 by 15 tables, so
	/// each pair gets its own key.
	/// </summary>
	private const string LEVEL_STAR = ".star.";
	private const string LEVEL_PERFECT = ".perfect.";
	private const string LEVEL_SCORE = ".score.";
	
	private const string USE_GRAVITY = ".gravity.";
	
	private const string CAR_UNLOCK = ".carUnlock.";
	private const string WEAPON_UNLOCK = ".weaponUnlock.";
	
	private const string CURRENT_CAR = ".currentCar.";
	private const string CURRENT_WEAPON = ".currentWeapon.";
	private const string WEAPON_LEVEL = ".weaponLevel.";
	
	private const string SHIELD = ".shield.";
	private const string MAGNET = ".magnet.";
	
	private const string REVIEWED = ".review.";
	
	private const string SLOT = ".slot.";
	
	private const string GAME_ACTIVE = ".active.";
	
	private const string FIRST_PLAY = ".firstPlay.";
	
	private const string CHANGE_DATA_WAY = ".changeDataWay.";
	
	private const string CAR_ACTIVE_SKILL2 = ".carActiveSkill2.";
	private const string SECRET_CAR_UNLOCK = ".secretCarUnlocked.";
	
	private const string FIRST_ENTER = ".firstEnter.";
	private const string KILLED_BOSS = ".killedBoss.";
	
	private const string ACTIVE_TRIGGER = ".triggerActive";
	
	private const string CLEARANCE_ONE = ".clearOne";
	private const string CLEARANCE_TWO = ".clearTwo";
	private const string CLEARANCE_THREE = ".clearThree";
	
	private const string STAR_PERFECT_ONE = ".starPerfectOne";
	private const string STAR_PERFECT_TWO = ".starPerfectTwo";
	private const string STAR_PERFECT_THREE = ".starPerfectThree";
	
	private const string UNLOCK_ALL_CAR = ".unlockAllCar";
	private const string UPGRADE_WEAPON_MAX = ".upgradeWeaponMax";
	
	private const string REVIVE10 = ".revive20";
	private const string GAIN_GOLD_1_MILLION = ".gainGold1Million";
	private const string TOTAL_REVIVE = ".reviveCount";
	
	private const string TOTAL_GAIN_GOLD = ".totalGainGold";
	
	private const string NEW_PLAYER_GIFT = ".newPlayerGift";
	private const string LOGIN_DAY = ".loginDay";
	private const string LOGIN_DATE = ".loginDate";
	
	private const string START_GAME_TIMES = ".startGameTimes";
	
	private static Dictionary<string, int> ge;
	
	private LocalDB()
	{
	}
	/// <summary>
	/// Set by the first Init call. Later calls return at once, so launch counting and the summing
	/// of stars and scores run only once per run.
	/// </summary>
	private static bool _hasInit = false;
	
	/// <summary>
	/// After Init, this is the sum of every level's stars, each capped at 3, plus SALT. updateStar
	/// keeps it current by adding differences.
	/// </summary>
	public static int totalStar = 0;
	public static int maxBigLevel = 0;
	public static int maxSubLevel = 0;
	/// <summary>
	/// Tables indexed [bigLevel, subLevel], 3 by 15. levelStars holds -1 for a level with no stored
	/// star count.
	/// </summary>
	public static int[,] levelStars = new int[3, 15];
	public static int[,] levelPerfect = new int[3, 15];
	public static int[,] levelScore = new int[3, 15];
	
	public static bool useGravitySensor = false;
	/// <summary>
	/// Indexed by car. Init stores car 0 as unlocked before reading, and updateSecretCar works on
	/// index 5, the last slot.
	/// </summary>
	public static bool[] carUnlocked = new bool[6];
	public static bool[] weaponUnlocked = new bool[3];
	
	public static int curWeaponIdx = -1;
	public static int curCarIdx = -1;
	public static int[] weaponLevel = new int[3];
	
	/// <summary>
	/// Screen size relative to an 854 by 480 layout, set by Init; for example, a 1708 by 960 screen
	/// gives 2 and 2.
	/// </summary>
	public static float scaleX = 1.0f;
	public static float scaleY = 1.0f;
	public static float mouseMoveRatio = 0.035f;
	
	/// <summary>
	/// Item counts offset by SALT. Init defaults each to SALT + 1, meaning one item, and
	/// updateMagnet and updateShield never let them fall below SALT.
	/// </summary>
	public static int shieldCount = 0;
	public static int magnetCount = 0;
	
	public static int reviewed = 0;
	
	public static float soundVolume = 1f;
	public static float musicVolume = 1f;
	
	public static bool[] sceneUnlocked = new bool[3];
	public static bool[,] levelFirstSlot = new bool[3, 15];
	
	public static bool firstPlay = true;
	
	public static int[] carSkill2Id = new int[6];
	
	public static bool secretCarUnlocked = false;
	public static bool firstEnter = true;
	public static int totalScore = 0;
	
	public static bool activeTrigger = false;
	
	/// <summary>
	/// Offset by SALT like the other counters, so before Init runs it reads as zero coins.
	/// </summary>
	public static int gold = SALT;

	public static bool isLoadAchieve = false;
	public static bool clearanceOne = false;
	public static bool clearanceTwo = false;
	public static bool clearanceThree = false;
	
	public static bool starPerfectOne = false;
	public static bool starPerfectTwo = false;
	public static bool starPerfectThree = false;
	
	public static bool unlockAllCar = false;
	public static bool upgradeAllWeaponMax = false;
	
	public static bool revive10 = false;
	public static bool gainGold1Million = false;
	public static int reviveCount = 0;
	
	/// <summary>
	/// Lifetime sum of positive gold changes. Unlike gold, it is not offset by SALT.
	/// </summary>
	public static int totalGainGold = 0;
	
	private static int killedBoss = 0;

	public static bool hasNewPlayerGift = true;
	public static bool hasLoginReward = true;
	/// <summary>
	/// Login streak offset by SALT, where SALT + 1 is day one. Init restarts the streak past day 7
	/// or on a first login, and updateLoginReward adds one when a reward is claimed.
	/// </summary>
	public static int loginDay = 0;
	
	public static int startGameTimes = 0;
	
	/// <summary>
	/// Each member selects one flag, PlayerPrefs key and service id in updateAchievement.
	/// </summary>
	public enum AchievementType
	{
		CLEARANCE_ONE,
		CLEARANCE_TWO,
		CLEARANCE_THREE,
		STAR_PERFECT_ONE,
		STAR_PERFECT_TWO,
		STAR_PERFECT_THREE,
		UNLOCK_ALL_CAR,
		UPGRADE_WEAPON_MAX,
		REVIVE10,
		GAIN_GOLD_1_MILLION,
	}
	
	/// <summary>
	/// Erases every PlayerPrefs key, not only the ones this class writes. The static fields keep
	/// their values, and Init will not reload them in the same run because _hasInit is already set.
	/// </summary>
	public static void Clear()
	{
		PlayerPrefs.DeleteAll();
	}

	public static void Init()
	{
		if (_hasInit)
		{
			return;
		}
		// Counts launches: the first Init of a run reads the stored count, adds one and writes it
		// back, so the first launch stores 1.
		startGameTimes = PlayerPrefs.GetInt(START_GAME_TIMES, 0) + 1;
		PlayerPrefs.SetInt(START_GAME_TIMES, startGameTimes);
		
		// A save with no gold key starts at SALT + 300. If the stored gold differs from that while
		// the CHANGE_DATA_WAY marker still returns the default given here, as it does when the key
		// is absent, gold is reset to the start amount. Writing 0 to the marker right after the
		// check keeps later launches from repeating the reset.
		gold = PlayerPrefs.GetInt(GOLD, SALT + 300);
		if (gold != SALT + 300 && PlayerPrefs.GetInt(CHANGE_DATA_WAY, 19870816) == 19870816)
		{
			gold = SALT + 300;
			PlayerPrefs.SetInt(GOLD, gold);
		}
		PlayerPrefs.SetInt(CHANGE_DATA_WAY, 0);
		
		_hasInit = true;
		
		firstEnter = true;
		
		scaleX = Screen.width / 854f;
		scaleY = Screen.height / 480f;
		mouseMoveRatio = 0.035f;
		maxBigLevel = PlayerPrefs.GetInt(BIG_LEVEL, 0);
		maxSubLevel = PlayerPrefs.GetInt(SUB_LEVEL, 0);
		// A missing key reads as -1, so the gravity sensor stays off until updateUseGravity stores
		// 1.
		useGravitySensor = PlayerPrefs.GetInt(USE_GRAVITY, -1) > 0 ? true : false;
		
		int i = 0, j = 0, starM = 3, starN = 15, val = 0;
		totalStar = 0;
		
		for (; i < starM; ++i)
		{
			for (j = 0; j < starN; ++j)
			{
				// Unplayed levels read -1 and keep -1 in levelStars. Only positive counts add to
				// totalStar, capped at 3; for example, a stored 5 becomes 3 both in the sum and in
				// the table.
				val = PlayerPrefs.GetInt(LEVEL_STAR + i + j, -1);
				if (val > 0)
				{
					if (val > 3) val = 3;
					totalStar += val;
				}
				levelStars[i, j] = val;
				
				val = PlayerPrefs.GetInt(LEVEL_PERFECT + i + j, 0);
				levelPerfect[i, j] = val;
				
				val = PlayerPrefs.GetInt(LEVEL_SCORE + i + j, 0);
				levelScore[i, j] = val;
				
				totalScore += val;
				
				// A missing SLOT key reads as 1, so every level starts with its first-slot flag
				// set.
				val = PlayerPrefs.GetInt(SLOT + i + j, 1);
				if(val > 0)
				{
					levelFirstSlot[i, j] = true;
				}
				else
				{
					levelFirstSlot[i, j] = false;
				}
			}
		}

		// Both totals get the SALT offset only after the loop, so every later update works on
		// offset values.
		totalStar += SALT;
		totalScore += SALT;
		
		curCarIdx = PlayerPrefs.GetInt(CURRENT_CAR, 0);
		// The car defaults to index 0, while a missing weapon key gives -1.
		curWeaponIdx = PlayerPrefs.GetInt(CURRENT_WEAPON, -1);
		
		//必须保证第一个是被解锁的
		PlayerPrefs.SetInt(CAR_UNLOCK + 0, 1);
		
		// Car 0 was just written as unlocked, so this loop marks it unlocked. Other cars follow
		// their stored keys, and a missing key means locked.
		i = carUnlocked.Length - 1;
		for (; i >= 0; --i)
		{
			if (PlayerPrefs.GetInt(CAR_UNLOCK + i, 0) > 0)
			{
				carUnlocked[i] = true;
			}
			else
			{
				carUnlocked[i] = false;
			}
			
			carSkill2Id[i] = PlayerPrefs.GetInt(CAR_ACTIVE_SKILL2 + i, -1);
		}
		
		i = weaponUnlocked.Length - 1;
		for (; i >= 0; --i)
		{
			if (PlayerPrefs.GetInt(WEAPON_UNLOCK + i, 0) > 0)
			{
				weaponUnlocked[i] = true;
			}
			else
			{
				weaponUnlocked[i] = false;
			}
			
			weaponLevel[i] = PlayerPrefs.GetInt(WEAPON_LEVEL + i, 0);
		}
		
		magnetCount = PlayerPrefs.GetInt(MAGNET, SALT + 1);
		shieldCount = PlayerPrefs.GetInt(SHIELD, SALT + 1);
		
		reviewed = PlayerPrefs.GetInt(REVIEWED, 0);
		
		// The volumes use plain keys with no dot prefix. SoundManager reads these fields when it
		// wakes.
		soundVolume = PlayerPrefs.GetFloat("sound", 1f);
		musicVolume = PlayerPrefs.GetFloat("music", 1f);
		//解锁第一个场景
		PlayerPrefs.SetInt("Scene" + 0, 1);
		// Scene 0 was written just above, so it always loads as unlocked. The other scenes stay
		// locked until updateSceneUnlocked stores 1.
		i = sceneUnlocked.Length - 1;
		for (; i >= 0; --i)
		{
			val = PlayerPrefs.GetInt("Scene" + i, 0);
			if (val > 0)
			{
				sceneUnlocked[i] = true;
			}
			else
			{
				sceneUnlocked[i] = false;
			}
		}
		
		// A missing key reads as 1, so firstPlay stays true until updateFirstPlay(false) is
		// called.
		if(PlayerPrefs.GetInt(FIRST_PLAY, 1) > 0)
		{
			firstPlay = true;
		}
		else
		{
			firstPlay = false;
		}
		// updateSecretCar writes this value as text through bool.ToString, and bool.Parse reads
		// "True" or "False" back without regard to case.
		secretCarUnlocked = bool.Parse(PlayerPrefs.GetString(SECRET_CAR_UNLOCK, "false"));
		
		killedBoss = PlayerPrefs.GetInt(KILLED_BOSS, 0);
		
		if(PlayerPrefs.GetInt(ACTIVE_TRIGGER, 0) > 0)
		{
			activeTrigger = true;
		}
		else
		{
			activeTrigger = false;
		}

		//成就-达到1G
		if (PlayerPrefs.GetInt(CLEARANCE_ONE, 0) == 0)
		{
			// Each achievement flag below is true only when its stored value is nonzero.
			// loadAchievement and updateAchievement write 1 or 0.
			clearanceOne = false;
		}
		else
		{
			clearanceOne = true;
		}
		
		//成就-达到2G
		if (PlayerPrefs.GetInt(CLEARANCE_TWO, 0) == 0)
		{
			clearanceTwo = false;
		}
		else
		{
			clearanceTwo = true;
		}
		
		//成就-达到3G
		if (PlayerPrefs.GetInt(CLEARANCE_THREE, 0) == 0)
		{
			clearanceThree = false;
		}
		else
		{
			clearanceThree = true;
		}
		
		//成就-完美
		if (PlayerPrefs.GetInt(STAR_PERFECT_ONE, 0) == 0)
		{
			starPerfectOne = false;
		}
		else
		{
			starPerfectOne = true;
		}
		
		//成就-9颗星
		if (PlayerPrefs.GetInt(STAR_PERFECT_TWO, 0) == 0)
		{
			starPerfectTwo = false;
		}
		else
		{
			starPerfectTwo = true;
		}
		
		//成就-27颗星
		if (PlayerPrefs.GetInt(STAR_PERFECT_THREE, 0) == 0)
		{
			starPerfectThree = false;
		}
		else
		{
			starPerfectThree = true;
		}
		
		//成就-豪华车队
		if (PlayerPrefs.GetInt(UNLOCK_ALL_CAR, 0) == 0)
		{
			unlockAllCar = false;
		}
		else
		{
			unlockAllCar = true;
		}
		
		//成就-土豪
		if (PlayerPrefs.GetInt(UPGRADE_WEAPON_MAX, 0) == 0)
		{
			upgradeAllWeaponMax = false;
		}
		else
		{
			upgradeAllWeaponMax = true;
		}
		
		//成就-复活
		if (PlayerPrefs.GetInt(REVIVE10, 0) == 0)
		{
			revive10 = false;
		}
		else
		{
			revive10 = true;
		}
		
		//成就-土豪2
		if (PlayerPrefs.GetInt(GAIN_GOLD_1_MILLION, 0) == 0)
		{
			gainGold1Million = false;
		}
		else
		{
			gainGold1Million = true;
		}
		
		//复活次数
		reviveCount = PlayerPrefs.GetInt(TOTAL_REVIVE, 0);
		
		//总共获取金币数量
		totalGainGold = PlayerPrefs.GetInt(TOTAL_GAIN_GOLD, 0);
		
		// A missing key reads as 1, so a fresh save has the new-player gift pending.
		if(PlayerPrefs.GetInt(NEW_PLAYER_GIFT, 1) > 0)
		{
			hasNewPlayerGift = true;
		}
		else
		{
			hasNewPlayerGift = false;
		}
		
		// A streak that has passed day 7 starts over; for example, SALT + 8 becomes SALT + 1.
		loginDay = PlayerPrefs.GetInt(LOGIN_DAY, SALT + 1);
		if(loginDay - SALT > 7 )
		{
			loginDay = SALT + 1;
		}
		
		DateTime now = DateTime.Today;
		string lastLoginDate = PlayerPrefs.GetString(LOGIN_DATE, "firstLogin");
		// With no saved date, the reward is due and the streak restarts at day one.
		if(lastLoginDate.Equals("firstLogin"))
		{
			hasLoginReward = true;
			loginDay = SALT + 1;
		}
		else
		{
			hasLoginReward = false;
			
			// updateLoginReward writes the date with the invariant culture; an older save has the
			// device culture's form, and a date that parses in neither counts as long past. A
			// reward is due only when today is a later calendar day. If the clock moved
			// backwards, no reward is given.
			DateTime lastT;
			if(!DateTime.TryParse(lastLoginDate, CultureInfo.InvariantCulture, DateTimeStyles.None, out lastT))
			{
				DateTime.TryParse(lastLoginDate, out lastT);
			}
			if(now.Year > lastT.Year)
			{
				hasLoginReward = true;
			}
			else if(now.Year == lastT.Year)
			{
				if(now.Month > lastT.Month)
				{
					hasLoginReward = true;
				}
				else if(now.Month  == lastT.Month && now.Day > lastT.Day)
				{
					hasLoginReward = true;
				}
			}
		}
	}
	
	/// <summary>
	/// Flushes pending PlayerPrefs writes to disk; the update methods only change the in-memory
	/// store.
	/// </summary>
	public static void save()
	{
		PlayerPrefs.Save();
	}
	
	/// <summary>
	/// Expects a JSON array of objects with a string "id" and an int "state". Only state 0 counts
	/// as reached on the service side. Null entries and unknown ids are skipped, and the list is
	/// walked from its end.
	/// </summary>
	public static void loadAchievement(string achieveJson)
	{
		isLoadAchieve = true;
		List<JsonData> list = JsonMapper.ToObject<List<JsonData>>(achieveJson);
		string id = string.Empty;
		bool val = false;
		JsonData data = null;
		for (int i = list.Count - 1; i >= 0; --i)
		{
			data = list[i];
			if (data != null)
			{
				id = (string)data["id"];
				val = (int)data["state"] == 0 ? true : false;
				
				switch (id)
				{
					//成就-达到1G
					case "ACHIEVEMENT_ID_CLEARANCE_ONE":
					{
						// A flag only moves toward true here. If the service has it and the local
						// copy does not, the local flag is set and stored. If only the local copy
						// has it, it is sent back through UnlockAchievement.
						if (val != clearanceOne)
						{
							if (val)
							{
								clearanceOne = val;
								PlayerPrefs.SetInt(CLEARANCE_ONE, 1);
							}
							else if (clearanceOne)
							{
								TaltetixFacade.Instance.UnlockAchievement(id);
							}
						}
					}
							break;
					//成就-达到2G
					case "ACHIEVEMENT_ID_CLEARANCE_TWO":
					{
						if (val != clearanceTwo)
						{
							if (val)
							{
								clearanceTwo = val;
								PlayerPrefs.SetInt(CLEARANCE_TWO, 1);
							}
							else if (clearanceTwo)
							{
								TaltetixFacade.Instance.UnlockAchievement(id);
							}
						}
					}
							break;
					//成就-达到3G
					case "ACHIEVEMENT_ID_CLEARANCE_THREE":
					{
						if (val != clearanceThree)
						{
							if (val)
							{
								clearanceThree = val;
								PlayerPrefs.SetInt(CLEARANCE_THREE, 1);
							}
							else if (clearanceThree)
							{
								TaltetixFacade.Instance.UnlockAchievement(id);
							}
						}
					}
							break;
					//成就-完美
					case "ACHIEVEMENT_ID_STAR_PERFECT_ONE":
					{
						if (val != starPerfectOne)
						{
							if (val)
							{
								starPerfectOne = val;
								PlayerPrefs.SetInt(STAR_PERFECT_ONE, 1);
							}
							else if (starPerfectOne)
							{
								TaltetixFacade.Instance.UnlockAchievement(id);
							}
						}
					}
							break;
					//成就-9颗星
					case "ACHIEVEMENT_ID_STAR_PERFECT_TWO":
					{
						if (val != starPerfectTwo)
						{
							if (val)
							{
								starPerfectTwo = val;
								PlayerPrefs.SetInt(STAR_PERFECT_TWO, 1);
							}
							else if (starPerfectTwo)
							{
								TaltetixFacade.Instance.UnlockAchievement(id);
							}
						}
					}
							break;
					//成就-27颗星
					case "ACHIEVEMENT_ID_STAR_PERFECT_THREE":
					{
						if (val != starPerfectThree)
						{
							if (val)
							{
								starPerfectThree = val;
								PlayerPrefs.SetInt(STAR_PERFECT_THREE, 1);
							}
							else if (starPerfectThree)
							{
								TaltetixFacade.Instance.UnlockAchievement(id);
							}
						}
					}
							break;
					//成就-豪华车队
					case "ACHIEVEMENT_ID_UNLOCK_ALL_CAR":
					{
						if (val != unlockAllCar)
						{
							if (val)
							{
								unlockAllCar = val;
								PlayerPrefs.SetInt(UNLOCK_ALL_CAR, 1);
							}
							else if (unlockAllCar)
							{
								TaltetixFacade.Instance.UnlockAchievement(id);
							}
						}
					}
							break;
					//成就-土豪
					case "ACHIEVEMENT_ID_UPGRADE_WEAPON_MAX":
					{
						if (val != upgradeAllWeaponMax)
						{
							if (val)
							{
								upgradeAllWeaponMax = val;
								PlayerPrefs.SetInt(UPGRADE_WEAPON_MAX, 1);
							}
							else if (upgradeAllWeaponMax)
							{
								TaltetixFacade.Instance.UnlockAchievement(id);
							}
						}
					}
							break;
					//成就-复活
					case "ACHIEVEMENT_ID_REVIVE10":
					{
						if (val != revive10)
						{
							if (val)
							{
								revive10 = val;
								PlayerPrefs.SetInt(REVIVE10, 1);
							}
							else if (revive10)
							{
								TaltetixFacade.Instance.UnlockAchievement(id);
							}
						}
					}
							break;
					//成就-土豪2
					case "ACHIEVEMENT_ID_GAIN_GOLD_1_MILLION":
					{
						if (val != gainGold1Million)
						{
							if (val)
							{
								gainGold1Million = val;
								PlayerPrefs.SetInt(GAIN_GOLD_1_MILLION, 1);
							}
							else if (gainGold1Million)
							{
								TaltetixFacade.Instance.UnlockAchievement(id);
							}
						}
					}
							break;
				}
			}
		}
		save();
	}

	//更新最大关卡
	public static void updateMaxBigLevel (int level)
	{
		maxBigLevel = level;
		PlayerPrefs.SetInt(BIG_LEVEL, level);
	}
	
	public static void updateMaxSubLevel (int level)
	{
		maxSubLevel = level;
		PlayerPrefs.SetInt(SUB_LEVEL, level);
	}
	
	public static void updateStar(int bigLevel, int subLevel, int star)
	{
		// Counts above 3 are capped, and totalStar moves by the difference from the previous
		// count, with -1 (unplayed) treated as 0. For example, 2 replaced by 3 adds 1, while a
		// replay scoring 1 after 2 subtracts 1.
		if (star > 3) star = 3;
		
		int preStar = levelStars[bigLevel, subLevel];
		if(preStar < 0) 
		{
			preStar = 0;
		}
		
		totalStar += star - preStar;

		levelStars[bigLevel, subLevel] = star;
		// Reaching a threshold in Global.SCENE_NEED_STAR unlocks scene 1 or the last scene index.
		// This method never locks a scene.
		if (totalStar >= Global.SCENE_NEED_STAR[1])
		{
			updateSceneUnlocked(1, true);
		}
		if (totalStar >= Global.SCENE_NEED_STAR[2])
		{
			updateSceneUnlocked(Global.SCENE_NEED_STAR.Length - 1, true);
		}
		
		PlayerPrefs.SetInt(LEVEL_STAR + bigLevel + subLevel, star);
	}
	
	public static void updatePerfect(int bigLevel, int subLevel, int perfect)
	{
		levelPerfect[bigLevel, subLevel] = perfect;
		PlayerPrefs.SetInt(LEVEL_PERFECT + bigLevel + subLevel, perfect);
	}
	
	public static void updateScore(int bigLevel, int subLevel, int score)
	{
		// The new score replaces the old one even when it is lower, and the total moves by the
		// difference; for example, 500 replaced by 300 subtracts 200.
		totalScore += score - levelScore[bigLevel, subLevel];
		levelScore[bigLevel, subLevel] = score;
		PlayerPrefs.SetInt(LEVEL_SCORE + bigLevel + subLevel, score);		
	}

	//更新金币（可以为负）
	public static void updateGold(int num)
	{
		// Only gains count toward totalGainGold, so spending never lowers it.
		if(num > 0)
		{
			totalGainGold += num;
			PlayerPrefs.SetInt(TOTAL_GAIN_GOLD, totalGainGold);
		}
		
		gold += num;
		// For example, gold at SALT + 50 with num -80 gives SALT - 30, which is clamped to SALT.
		if (gold < SALT)//最少金币为0，数据异常
		{
			gold = SALT; 
		}
		PlayerPrefs.SetInt(GOLD, gold);
	}
	
	//更新是否使用重力
	public static void updateUseGravity(bool useGravity)
	{
		useGravitySensor = useGravity;
		PlayerPrefs.SetInt(USE_GRAVITY, useGravity ? 1 : 0);
	}
	
	//更换当前车子
	public static void updateCurCar (int idx)
	{
		curCarIdx = idx;
		PlayerPrefs.SetInt(CURRENT_CAR, idx);
	}

	//更换当前武器
	public static void updateCurWeapon (int idx)
	{
		curWeaponIdx = idx;
		PlayerPrefs.SetInt(CURRENT_WEAPON, idx);
	}

	//是否解锁了车
	public static void updateCarUnlocked (int idx, bool unlocked)
	{
		carUnlocked[idx] = unlocked;
		if (unlocked)
		{
			PlayerPrefs.SetInt(CAR_UNLOCK + idx, 1);
		}
		else
		{
			PlayerPrefs.SetInt(CAR_UNLOCK + idx, 0);
		}
	}

	//是否解锁了武器
	public static void updateWeaponUnlocked (int idx, bool unlocked)
	{
		weaponUnlocked[idx] = unlocked;
		if (unlocked)
		{
			PlayerPrefs.SetInt(WEAPON_UNLOCK + idx, 1);
		}
		else
		{
			PlayerPrefs.SetInt(WEAPON_UNLOCK + idx, 0);
		}
	}
	
	//更新武器等级
	public static void updateWeaponLevel (int weaponId, int level)
	{
		weaponLevel[weaponId] = level;
		PlayerPrefs.SetInt(WEAPON_LEVEL + weaponId, level);
	}
	
	//更新磁铁数量
	public static void updateMagnet (int num)
	{
		magnetCount += num;
		// Clamped at SALT, meaning zero items; for example, SALT + 1 plus -3 stops at SALT.
		if(magnetCount < SALT)
		{
			magnetCount = SALT;
		}
		PlayerPrefs.SetInt(MAGNET, magnetCount);
	}
	
	//更新护盾数量
	public static void updateShield (int num)
	{
		shieldCount += num;
		if(shieldCount < SALT)
		{
			shieldCount = SALT;
		}
		PlayerPrefs.SetInt(SHIELD, shieldCount);
	}
	
	//更新评论状态
	public static void updateReview (int state)
	{
		reviewed = state;
		PlayerPrefs.SetInt(REVIEWED, state);
	}	
	
	public static void updateSoundVolume(float value)
	{
		// Writes only to LocalDB and PlayerPrefs. SoundManager.SetSoundVolume calls this method
		// and applies the value to the audio channel itself.
		soundVolume = value;
		PlayerPrefs.SetFloat("sound", value);
	}
	
	public static void updateMusicVolume(float value)
	{
		musicVolume = value;
		PlayerPrefs.SetFloat("music", value);
	}
	
	public static void resetGold()
	{
		// Rereads the stored balance and discards the in-memory value. With no key, it returns the
		// start amount of SALT + 300.
		gold = PlayerPrefs.GetInt(GOLD, SALT + 300);
	}
	
	//更新场景解锁
	public static void updateSceneUnlocked(int idx, bool unlocked)
	{
		sceneUnlocked[idx] = unlocked;
		PlayerPrefs.SetInt("Scene" + idx, unlocked ? 1 : 0);
	}
	
	//更新关卡是否初次进入
	public static void updateLevelSlot(int bigLevel, int subLevel, bool first)
	{
		levelFirstSlot[bigLevel, subLevel] = first;
		if(first)
		{
			PlayerPrefs.SetInt(SLOT + bigLevel + subLevel, 1);
		}
		else
		{
			PlayerPrefs.SetInt(SLOT + bigLevel + subLevel, 0);
		}
	}
	
	public static void updateActive(bool active)
	{
		if(active)
		{
			// The active state is stored as SALT itself, which gameActive compares exactly.
			// activeTrigger is then set to the opposite of active.
			PlayerPrefs.SetInt(GAME_ACTIVE, SALT);
		}
		else
		{
			PlayerPrefs.SetInt(GAME_ACTIVE, 0);
		}
		updateActiveTrigger(!active);
	}
	
	//是否游戏激活状态
	public static bool gameActive()
	{
		// Only the exact SALT value counts as active; 0, a missing key or any other number reads
		// as inactive.
		if(PlayerPrefs.GetInt(GAME_ACTIVE, 0) == SALT)
		{
			return true;
		}
		return false;
	}

	public static void updateFirstPlay(bool value)
	{
		firstPlay = value;
		PlayerPrefs.SetInt(FIRST_PLAY, value ? 1 : 0);
	}
	
	public static void updateCarSkill2(int idx, int skillId)
	{
		carSkill2Id[idx] = skillId;
		PlayerPrefs.SetInt(CAR_ACTIVE_SKILL2 + idx, skillId);
	}
	
	public static void updateSecretCar(bool unlocked)
	{
		// Whatever the argument, car 5 is stored as unlocked and made current. Only
		// secretCarUnlocked and its stored string follow the argument.
		secretCarUnlocked = unlocked;
		updateCarUnlocked(5, true);
		updateCurCar(5);
		PlayerPrefs.SetString(SECRET_CAR_UNLOCK, unlocked.ToString());
	}
	
	public static bool isKilledBoss()
	{
		if(killedBoss > 0)
		{
			return true;
		}
		return false;
	}
	
	public static void updateKilledBoss(bool killed)
	{
		if(killed)
		{
			killedBoss = 1;
		}
		else
		{
			killedBoss = 0;
		}
		PlayerPrefs.SetInt(KILLED_BOSS, killedBoss);
	}
	
	public static void updateActiveTrigger(bool trigger)
	{
		activeTrigger = trigger;
		if(trigger)
		{
			PlayerPrefs.SetInt(ACTIVE_TRIGGER, 1);
		}
		else
		{
			PlayerPrefs.SetInt(ACTIVE_TRIGGER, 0);
		}
	}
	
	public static void updateAchievement(AchievementType type, bool reach)
	{
		// Stores 1 or 0 for the chosen flag. Only a reached achievement is logged, sent to the
		// service and flushed with save, so clearing a flag is not flushed here.
		int num = 0;
		if(reach)
		{
			num = 1;
		}
		string aid = null;
		switch(type)
		{
			//成就-达到1G
			case AchievementType.CLEARANCE_ONE:
			{
				aid = "ACHIEVEMENT_ID_CLEARANCE_ONE";
				clearanceOne = reach;
				PlayerPrefs.SetInt(CLEARANCE_ONE, num);
			}
				break;
			//成就-达到2G
			case AchievementType.CLEARANCE_TWO:
			{
				aid = "ACHIEVEMENT_ID_CLEARANCE_TWO";
				clearanceTwo = reach;
				PlayerPrefs.SetInt(CLEARANCE_TWO, num);
			}
				break;
			//成就-达到3G
			case AchievementType.CLEARANCE_THREE:
			{
				aid = "ACHIEVEMENT_ID_CLEARANCE_THREE";
				clearanceThree = reach;
				PlayerPrefs.SetInt(CLEARANCE_THREE, num);
			}
				break;
			//成就-完美
			case AchievementType.STAR_PERFECT_ONE:
			{
				aid = "ACHIEVEMENT_ID_STAR_PERFECT_ONE";
				starPerfectOne = reach;
				PlayerPrefs.SetInt(STAR_PERFECT_ONE, num);
			}
				break;
			//成就-9颗星
			case AchievementType.STAR_PERFECT_TWO:
			{
				aid = "ACHIEVEMENT_ID_STAR_PERFECT_TWO";
				starPerfectTwo = reach;
				PlayerPrefs.SetInt(STAR_PERFECT_TWO, num);
			}
				break;
			//成就-27颗星
			case AchievementType.STAR_PERFECT_THREE:
			{
				aid = "ACHIEVEMENT_ID_STAR_PERFECT_THREE";
				starPerfectThree = reach;
				PlayerPrefs.SetInt(STAR_PERFECT_THREE, num);
			}
				break;
			//成就-豪华车队
			case AchievementType.UNLOCK_ALL_CAR:
			{
				aid = "ACHIEVEMENT_ID_UNLOCK_ALL_CAR";
				unlockAllCar = reach;
				PlayerPrefs.SetInt(UNLOCK_ALL_CAR, num);
			}
				break;
			//成就-土豪
			case AchievementType.UPGRADE_WEAPON_MAX:
			{
				aid = "ACHIEVEMENT_ID_UPGRADE_WEAPON_MAX";
				upgradeAllWeaponMax = reach;
				PlayerPrefs.SetInt(UPGRADE_WEAPON_MAX, num);
			}
				break;
			//成就-复活
			case AchievementType.REVIVE10:
			{
				aid = "ACHIEVEMENT_ID_REVIVE10";
				revive10 = reach;
				PlayerPrefs.SetInt(REVIVE10, num);
			}
				break;
			//成就-土豪2
			case AchievementType.GAIN_GOLD_1_MILLION:
			{
				aid = "ACHIEVEMENT_ID_GAIN_GOLD_1_MILLION";
				gainGold1Million = reach;
				PlayerPrefs.SetInt(GAIN_GOLD_1_MILLION, num);
			}
				break;
		}
		if (reach)
		{
			Debug.LogWarning("reach achievement, " + (int)type);
			if (aid != null)
			{
				TaltetixFacade.Instance.UnlockAchievement(aid);
			}
			save();
		}
	}
	
	public static void updateReviveCount(int count)
	{
		reviveCount += count;
		PlayerPrefs.SetInt(TOTAL_REVIVE, reviveCount);
	}

	public static void updateNewPlayerGift(bool hasNew)
	{
		hasNewPlayerGift = hasNew;
		if(hasNew)
		{
			PlayerPrefs.SetInt(NEW_PLAYER_GIFT, 1);
		}
		else
		{
			PlayerPrefs.SetInt(NEW_PLAYER_GIFT, 0);
		}
	}
	
	public static void updateLoginReward(bool hasReward)
	{
		hasLoginReward = hasReward;
		// Claiming a reward, shown by hasReward being false, advances the streak and stores
		// today's date in the invariant culture, which Init tries first on the next launch.
		if(!hasReward)
		{
			loginDay ++;
			PlayerPrefs.SetInt(LOGIN_DAY, loginDay);
			PlayerPrefs.SetString(LOGIN_DATE, DateTime.Today.ToString(CultureInfo.InvariantCulture));
		}
	}
}
