/*
 * Drives the shop screen. Start caches the UI nodes, records each car's and weapon's starting pose
 * as carousel slots, then opens the car tab. Taps arrive in OnClick by the name of the hit object.
 * They switch tabs through the curTab setter, turn the car or weapon carousel through updateCarIdx
 * and updateWeaponIdx, or spend gold kept in LocalDB and redraw the totals. When gold runs short,
 * an operation id goes to TaltetixFacade.DoBilling, and receivePayment grants the reward for ids
 * such as 1, 2, 3, 5, 6 and 8, then saves LocalDB. A timer loop in startBubble animates three hint
 * bubbles, gated by the shared bubbleStopped flag.
 */
using UnityEngine;
using System.Collections.Generic;
using NorvaDex.Utils;
using NorvaDex.Interfaces;
using NorvaDex.Patterns;

/// <summary>
/// 商店.
/// </summary>
public class Shop : MonoBehaviour
{
	/// <summary>
	/// Car index a billing request was made for; receivePayment cases 5 and 6 unlock and select
	/// this car. It is static, and Start resets it to 0.
	/// </summary>
	public static int buyCarIdx;
	/// <summary>
	/// Carousel cars in index order. Start appends the secret car when it is unlocked, so every
	/// per-car array sized in Start follows this count.
	/// </summary>
	public List<UIAutoRotate> cars;
	/// <summary>
	/// Weapon models whose starting poses become slots 0 to 4 of the weapon carousel. Only entries
	/// 1 to 3 are moved as the three selectable weapons, so weapon index k is drawn by weapons[k +
	/// 1].
	/// </summary>
	public UIAutoRotate[] weapons;
	public GameObject carContent;
	public GameObject weaponContent;
	public GameObject bankContent;
	/// <summary>
	/// Reparented under carContent and shown only when LocalDB.secretCarUnlocked is set at Start;
	/// otherwise it is hidden and left out of the carousel.
	/// </summary>
	public Transform secretCar;

	private Transform trans;
	private UISpriteAnimation carBtnBg;
	private GameObject carSelectLabel, carUnSelectLabel;
	private UISpriteAnimation weaponBtnBg;
	private GameObject weaponSelectLabel, weaponUnSelectLabel;
	private UISpriteAnimation bankBtnBg;
	private GameObject bankSelectLabel, bankUnSelectLabel;
	/// <summary>
	/// Per-car transforms and the pose each car had at Start. The poses serve as fixed slots, and
	/// updateCarIdx moves car i into slot i + 2 - selected, wrapped by the car count.
	/// </summary>
	private Transform[] carTrans;
	private Vector3[] carPos, carAngle, carScale;
	/// <summary>
	/// Transforms of weapons[1] to weapons[3], so weaponTrans[k] is weapon index k. The pose arrays
	/// hold every weapon entry, including the staging poses at each end.
	/// </summary>
	private Transform[] weaponTrans;
	private Vector3[] weaponPos, weaponAngle, weaponScale;
	/// <summary>
	/// Backing field of curTab. It stays -1 until Start selects the car tab, so the updateWeaponIdx
	/// call made during Start skips all weapon-tab UI.
	/// </summary>
	private int _curTab = -1;
	/// <summary>
	/// Index of the car and weapon now centred, which can differ from LocalDB's current choice
	/// while a locked item is being viewed.
	/// </summary>
	private int curCarIdx, curWeaponIdx;
	private GameObject carWeaponCommon;
	private GameObject leftLock, leftSelect, centerLock, centerSelect, rightLock, rightSelect;
	private GameObject carGoldBuy;
	private AnimNum carGoldPrice;
	private AnimNum totalGold;
	private GameObject weaponGoldBuy, weaponUpgrade, upgradeBtn;
	private AnimNum upgradeGoldNum;
	private AnimNum bankGold1, bankGold2, bankGold3;
	/// <summary>
	/// Seconds since the last carousel move, grown in FixedUpdate; arrow moves are ignored until it
	/// exceeds MOVE_INTERVAL.
	/// </summary>
	private float moveInterval;
	private const int CAR_TAB = 1;
	private const int WEAPON_TAB = 2;
	private const int BANK_TAB = 3;
	private const int PROP_TAB = 4;
	/// <summary>
	/// Slot index of the centred car. Slots 1 and 3 are the left and right neighbours whose lock
	/// and select signs updateCarIdx sets.
	/// </summary>
	private const int CENTER_CAR_IDX = 2;
	private const int CENTER_WEAPON_IDX = 1;
	private const float MOVE_INTERVAL = .7f;
	/// <summary>
	/// Added to most values before they are shown and to most amounts handed to LocalDB.updateGold,
	/// so a new price or display should apply it the same way the neighbouring code does.
	/// </summary>
	private const int GOLD_OFFSET = 9476892;

	private GameObject carLifeTitleObj;
	private GameObject carSkill;
	private UISpriteAnimation carSkillDetail;
	/// <summary>
	/// Five weapon level pips and five car life pips; Start fills both from children named Icon1 to
	/// Icon5.
	/// </summary>
	private GameObject[] upgradeIcon = new GameObject[5];
	private GameObject[] carLifeIcons = new GameObject[5];
	
	private Transform magnetProp, shieldProp, boxProp;
	
	private GameObject propContent;
	private UISpriteAnimation propBtnBg;
	private GameObject propSelectLabel, propUnSelectLabel;
	
	private UILabel weaponCurDamage;
	private UISpriteAnimation skill2Detail;
	/// <summary>
	/// Car whose second skill is being bought. OnClick sets it before requesting operation 8, and
	/// receivePayment case 8 reads this static rather than curCarIdx.
	/// </summary>
	public static int activeSkill2CarIdx = 0;
	private GameObject activeSkillBtn;
	private GameObject unActive;

	private UISprite startGameBtn;
	
	/// <summary>
	/// Initializes LocalDB before Start reads it, caps the frame rate at 30 and caches the
	/// transform used by the Finds in Start.
	/// </summary>
	void Awake () {
		LocalDB.Init();
		Application.targetFrameRate = 30;
		trans = transform;
	}
	
	// Use this for initialization
	void Start () {
		Facade.Instance.RegisterMediator(new ShopMediator(this));

		// The secret car is appended before the carousel arrays are sized below, because carCount
		// comes from cars.Count.
		if(LocalDB.secretCarUnlocked){
			secretCar.parent = carContent.transform;
			secretCar.gameObject.SetActiveRecursively(true);
			cars.Add(secretCar.GetComponent<UIAutoRotate>());
		}else{
			secretCar.gameObject.SetActiveRecursively(false);
		}
		
		Transform trans0 = null;
		// Picks one of two button layouts: the full one with bank and prop tabs, or a reduced one
		// with only car and weapon tabs plus a start button. The other root is hidden and its
		// references stay unset, so startGameBtn is only used when shopShowAllBtn is false.
		if(Global.shopShowAllBtn){
			trans0 = trans.Find("ShowAllBtn");
			trans.Find("OnlyCarWeapon").gameObject.SetActiveRecursively(false);
		}else{
			trans0 = trans.Find("OnlyCarWeapon");
			Transform startGame = trans0.Find("StartGame");
			startGameBtn = startGame.GetComponent<UISprite>() ;
			trans.Find("ShowAllBtn").gameObject.SetActiveRecursively(false);
		}

		CommonUtil.SetActiveRecursively(trans0.gameObject, true);

		Transform targetTrans0 = null;
		targetTrans0 = trans0.Find("CarBtn");
		carBtnBg = targetTrans0.Find("Bg").GetComponent<UISpriteAnimation>();
		carBtnBg.RebuildSpriteList();
		carSelectLabel = targetTrans0.Find("Selected").gameObject;
		carUnSelectLabel = targetTrans0.Find("UnSelected").gameObject;
		
		targetTrans0 = trans0.Find("WeaponBtn");
		weaponBtnBg = targetTrans0.Find("Bg").GetComponent<UISpriteAnimation>();
		weaponBtnBg.RebuildSpriteList();
		weaponSelectLabel = targetTrans0.Find("Selected").gameObject;
		weaponUnSelectLabel = targetTrans0.Find("UnSelected").gameObject;
		
		if(Global.shopShowAllBtn){
			targetTrans0 = trans0.Find("BankBtn");
			bankBtnBg = targetTrans0.Find("Bg").GetComponent<UISpriteAnimation>();
			bankBtnBg.RebuildSpriteList();
			bankSelectLabel = targetTrans0.Find("Selected").gameObject;
			bankUnSelectLabel = targetTrans0.Find("UnSelected").gameObject;
		}
		
		Transform targetTrans = trans.Find("CarWeaponCommon");
		carWeaponCommon = targetTrans.gameObject;	
		targetTrans0 = trans.Find("Box");
		boxBtn = targetTrans0;
		
		targetTrans0 = targetTrans.Find("LeftSign");
		leftLock = targetTrans0.Find("Lock").gameObject;
		leftSelect = targetTrans0.Find("SelectSign").gameObject;
		leftBtn = targetTrans0.Find("LeftArrow");
		// Rest X of each arrow, the centre of the 15-unit bob that FixedUpdate performs.
		leftOriginX = leftBtn.localPosition.x;
		
		targetTrans0 = targetTrans.Find("CenterSign");
		centerLock = targetTrans0.Find("Lock").gameObject;
		centerSelect = targetTrans0.Find("SelectSign").gameObject;
		
		targetTrans0 = targetTrans.Find("RightSign");
		rightLock = targetTrans0.Find("Lock").gameObject;
		rightSelect = targetTrans0.Find("SelectSign").gameObject;
		rightBtn = targetTrans0.Find("RightArrow");
		rightOriginX = rightBtn.localPosition.x;
		
		targetTrans0 = trans.Find("CarGoldBuy");
		carGoldBuy = targetTrans0.gameObject;
		carGoldPrice = targetTrans0.Find("GoldNum").GetComponent<AnimNum>();
		carStar = targetTrans0.Find("Star");
		carStarNum = carStar.Find("StarNum").GetComponent<AnimNum>();
		
		targetTrans0 = trans.Find("CarLife");
		carLifeTitleObj = targetTrans0.gameObject;
		
		totalGold = trans.Find("TotalGold/GoldNum").GetComponent<AnimNum>();
		// Shows stored gold plus GOLD_OFFSET; later refreshes of totalGold use the same sum.
		totalGold.setNum(LocalDB.gold + GOLD_OFFSET);
		
		totalStarNum = trans.Find("TotalStar/StarNum").GetComponent<AnimNum>();
		totalStarNum.setNum(LocalDB.totalStar + GOLD_OFFSET);
		
		CommonUtil.SetActiveRecursively(trans.Find("WeaponMoneyBuy").gameObject, false);
		weaponGoldBuy = trans.Find("WeaponGoldBuy").gameObject;		

		bankGold1 = bankContent.transform.Find("Item1/GoldNum").GetComponent<AnimNum>();
		bankGold2 = bankContent.transform.Find("Item2/GoldNum").GetComponent<AnimNum>();
		bankGold3 = bankContent.transform.Find("Item3/GoldNum").GetComponent<AnimNum>();
		
		targetTrans0 = trans.Find("WeaponUpgrade");
		weaponUpgrade = targetTrans0.gameObject;
		upgradeBtn = targetTrans0.Find("UpgradeBtn").gameObject;
		upgradeGoldNum = upgradeBtn.transform.Find("GoldNum").GetComponent<AnimNum>();
		
		weaponCurDamage = targetTrans0.Find("Damage").GetComponent<UILabel>();
		
		// Fills from the top down: Icon5 goes to upgradeIcon[4] and Icon1 to upgradeIcon[0].
		int i = upgradeIcon.Length;
		targetTrans0 = targetTrans0.Find("UpgradeIcon");
		for(;i > 0;--i){
			upgradeIcon[i - 1] = targetTrans0.Find("Icon" + i).gameObject;
		}
		
		// Reads CarLife again, so carLifeTitleObj ends up as its Title child rather than the
		// CarLife object assigned above.
		targetTrans0 = trans.Find("CarLife");
		carLifeTitleObj = targetTrans0.Find("Title").gameObject;
		i = carLifeIcons.Length;
		for(;i > 0;--i){
			carLifeIcons[i - 1] = targetTrans0.Find("Icon" + i).gameObject;
		}
		
		targetTrans0 = trans.Find("CarSkill");
		carSkill = targetTrans0.gameObject;
		carSkillDetail = targetTrans0.Find("Skill1/Detail").GetComponent<UISpriteAnimation>();
		carSkillDetail.RebuildSpriteList();
		
		activeSkillBtn = targetTrans0.Find("ActiveSkill").gameObject;
		
		carName = targetTrans0.Find("CarName").GetComponent<UISpriteAnimation>();
		carName.RebuildSpriteList();
		
		targetTrans0 = targetTrans0.Find("Skill2");
		skill2Detail = targetTrans0.Find("Detail").GetComponent<UISpriteAnimation>();
		skill2Detail.RebuildSpriteList();
		unActive = targetTrans0.Find("UnActive").gameObject;
		
		targetTrans0 = trans.Find("PropContent");
		propContent = targetTrans0.gameObject;
		magnetProp = targetTrans0.Find("Magnet");
		shieldProp = targetTrans0.Find("Shield");
		boxProp = targetTrans0.Find("SlotBox");
		
		if(Global.shopShowAllBtn){
			targetTrans0 = trans0.Find("PropBtn");
			propBtnBg = targetTrans0.Find("Bg").GetComponent<UISpriteAnimation>();
			propBtnBg.RebuildSpriteList();
			propSelectLabel = targetTrans0.Find("Selected").gameObject;
			propUnSelectLabel = targetTrans0.Find("UnSelected").gameObject;
		}
		
		Transform bubbleTipTrans = trans.Find("BubbleTip");
		bubble1 = bubbleTipTrans.Find("Bubble1").gameObject;
		bubble2 = bubbleTipTrans.Find("Bubble2").gameObject;
		bubble3 = bubbleTipTrans.Find("Bubble3").gameObject;
		
		// Records each car's starting local pose as a slot and turns off its auto-rotation;
		// updateCarIdx later turns rotation on for the centred car only.
		int carCount = cars.Count;
		i = carCount - 1;
		carTrans = new Transform[carCount];
		carPos = new Vector3[carCount];
		carAngle = new Vector3[carCount];
		carScale = new Vector3[carCount];
		UIAutoRotate targetCar;
		for(;i >= 0;--i){
			targetCar = cars[i];
			targetCar.enabled = false;
			targetTrans0 = targetCar.transform;
			carTrans[i] = targetTrans0;
			carPos[i] = targetTrans0.localPosition;
			carAngle[i] = targetTrans0.localEulerAngles;
			carScale[i] = targetTrans0.localScale;
		}
		
		int weaponCount = weapons.Length;
		i = weaponCount - 1;
		// Only three weapons move. weapons[i] for i from 1 to 3 goes into weaponTrans[i - 1],
		// while every entry, including the first and the fifth, supplies a pose slot.
		weaponTrans = new Transform[3];
		weaponPos = new Vector3[weaponCount];
		weaponAngle = new Vector3[weaponCount];
		weaponScale = new Vector3[weaponCount];
		for(;i >= 0;--i){
			targetCar = weapons[i];
			targetCar.enabled = false;
			targetTrans0 = targetCar.transform;
			if(i > 0 && i <= 3){
				weaponTrans[i - 1] = targetTrans0;
			}
			weaponPos[i] = targetTrans0.localPosition;
			weaponAngle[i] = targetTrans0.localEulerAngles;
			weaponScale[i] = targetTrans0.localScale;
		}
		
		// stopBubble(true) changes the freshly cleared flag. The bubbles are hidden and the loop
		// is marked stopped until a tab or carousel update restarts it.
		buyCarIdx = 0;
		bubbleStopped = false;
		stopBubble(true);
		
		// With _curTab still -1, this only positions the weapon models and sets the bubble and
		// button state. A negative saved weapon index falls back to 0.
		updateWeaponIdx(LocalDB.curWeaponIdx < 0 ? 0 : LocalDB.curWeaponIdx, false, true);
		curCarIdx = LocalDB.curCarIdx;
		// curCarIdx must be set first, because the setter builds the car tab by calling
		// updateCarIdx(curCarIdx, ...).
		curTab = CAR_TAB;
	}
	
	/// <summary>
	/// Escape acts like the Back button, except while a popup or SlotDlg is showing.
	/// </summary>
	void Update(){
		if(Input.GetKeyDown(KeyCode.Escape)){
			if(BasePopupUI.HasUIShow() || SlotDlg.isShow){
				return;
			}
			stopBubble(true);
			Facade.Instance.SendNotification(25);
		}
	}
	
	/// <summary>
	/// Bobs the two arrows in opposite directions by btnMoveX per fixed step. Crossing 15 units
	/// from the rest X clamps the arrow back to the limit and reverses direction, so at 0.6 per
	/// step each swing lasts about 25 steps. The arrows only move while leftBtn is active.
	/// </summary>
	void FixedUpdate(){
		moveInterval += Time.fixedDeltaTime;
		
		if(leftBtn.gameObject.active){
			Vector3 leftPos = leftBtn.localPosition;
			Vector3 rightPos = rightBtn.localPosition;
			if(leftPos.x > leftOriginX + 15){
				leftPos.x = leftOriginX + 15;
				rightPos.x = rightOriginX - 15;
				btnMoveX = -btnMoveX;
			}else if(leftPos.x < leftOriginX - 15){
				leftPos.x = leftOriginX - 15;
				rightPos.x = rightOriginX + 15;
				btnMoveX = -btnMoveX;
			}
			leftPos.x += btnMoveX;
			rightPos.x -= btnMoveX;
			leftBtn.localPosition = leftPos;
			rightBtn.localPosition = rightPos;
		}
	}
	
	/// <summary>
	/// Signed step per fixed update; its sign flips at each bob limit.
	/// </summary>
	private float btnMoveX = .6f;
	private float leftOriginX;
	private float rightOriginX;
	private Transform leftBtn;
	private Transform rightBtn;
	
	/// <summary>
	/// Handles a tap on any child by the name of the object UICamera last hit; taps are ignored
	/// while a popup or SlotDlg is showing. Cases that need a paid purchase set operation, and the
	/// check at the end hands it to DoBilling only when billing is supported.
	/// </summary>
	public void OnClick () {
		if(BasePopupUI.HasUIShow() || SlotDlg.isShow){
			return;
		}
		
		int operation = -1;
		switch(UICamera.lastHit.transform.name){
		case "Back":
			stopBubble(true);
			SoundManager.PlaySound(0);
			Facade.Instance.SendNotification(25);
			break;
		case "CarBtn":
			SoundManager.PlaySound(0);
			if(_curTab != CAR_TAB){
				curTab = CAR_TAB;
			}
			break;
		case "WeaponBtn":
			SoundManager.PlaySound(0);
			if(_curTab != WEAPON_TAB){
				curTab = WEAPON_TAB;
			}
			break;
		case "BankBtn":
			SoundManager.PlaySound(0);
			if(_curTab != BANK_TAB){
				curTab = BANK_TAB;
			}
			break;
		case "LeftSign":
			SoundManager.PlaySound(0);
			// Both this check and the one inside updateCarIdx and updateWeaponIdx use the
			// interval, so a tap within 0.7 s of the last move is dropped, not queued.
			if(moveInterval > MOVE_INTERVAL){
				if(_curTab == CAR_TAB){
					updateCarIdx(curCarIdx - 1, true, true);
				}else if(_curTab == WEAPON_TAB){
					updateWeaponIdx(curWeaponIdx - 1, true, true);
				}
			}
			break;
		case "RightSign":
			SoundManager.PlaySound(0);
			if(moveInterval > MOVE_INTERVAL){
				if(_curTab == CAR_TAB){
					updateCarIdx(curCarIdx + 1, true, false);
				}else if(_curTab == WEAPON_TAB){
					updateWeaponIdx(curWeaponIdx + 1, true, false);
				}
			}
			break;
		case "CarGoldBuy":
			SoundManager.PlaySound(1);
			// Calls LocalDB.resetGold and redraws the total before comparing, so the check and the
			// display use the same value. A successful buy unlocks the car, makes it current and
			// redraws the carousel in place. Otherwise the car is kept in buyCarIdx, and billing
			// operation 5 is used for cars 0 to 2 and 6 for the rest.
			LocalDB.resetGold();
			totalGold.setNum(LocalDB.gold + GOLD_OFFSET);
			if(LocalDB.gold >= Global.CAR_GOLD_PRICE[curCarIdx]){
				LocalDB.updateGold(-(Global.CAR_GOLD_PRICE[curCarIdx] + GOLD_OFFSET));
				LocalDB.updateCarUnlocked(curCarIdx, true);
				LocalDB.updateCurCar(curCarIdx);
				
				updateCarIdx(curCarIdx, false, false);
				totalGold.setNum(LocalDB.gold + GOLD_OFFSET);
			}else{
				buyCarIdx = curCarIdx;
				if(curCarIdx <= 2){
					operation = 5;
				}else{
					operation = 6;
				}
			}
			break;
		case "CarSelect":
			SoundManager.PlaySound(0);
			// Writes only when the centred car differs from the stored choice; updateCarIdx then
			// redraws the select signs.
			if(curCarIdx != LocalDB.curCarIdx){
				LocalDB.updateCurCar(curCarIdx);
				updateCarIdx(curCarIdx, false, false);
			}
			break;
		case "WeaponMoneyBuy":
			break;
		case "WeaponGoldBuy":
			SoundManager.PlaySound(1);
			LocalDB.resetGold();
			totalGold.setNum(LocalDB.gold + GOLD_OFFSET);
			if(LocalDB.gold >= Global.WEAPON_GOLD_PRICE[curWeaponIdx]){
				LocalDB.updateGold(-(Global.WEAPON_GOLD_PRICE[curWeaponIdx] + GOLD_OFFSET));
				totalGold.setNum(LocalDB.gold + GOLD_OFFSET);
				LocalDB.updateWeaponUnlocked(curWeaponIdx, true);
				LocalDB.updateCurWeapon(curWeaponIdx);
				updateWeaponIdx(curWeaponIdx, false, false);
			}else{
				Facade.Instance.SendNotification(14, -1);
			}
			break;
		case "WeaponSelect":
			SoundManager.PlaySound(0);
			if(curWeaponIdx != LocalDB.curWeaponIdx){
				LocalDB.updateCurWeapon(curWeaponIdx);
				updateWeaponIdx(curWeaponIdx, false, false);
			}
			break;
		case "UpgradeBtn":
			SoundManager.PlaySound(1);
			// Level 5 is the cap, and at that level the tap does nothing. Otherwise the price
			// comes from the [weapon, level] table: a weapon at level 2 pays
			// WEAPON_UPGRADE_PRICE[idx, 2] and moves to level 3.
			int curLevel = LocalDB.weaponLevel[curWeaponIdx];
			if(curLevel < 5){
				int cost = Global.WEAPON_UPGRADE_PRICE[curWeaponIdx, curLevel];
				LocalDB.resetGold();
				totalGold.setNum(LocalDB.gold + GOLD_OFFSET);
				if(LocalDB.gold >= cost){
					LocalDB.updateGold(-(cost + GOLD_OFFSET));
					LocalDB.updateWeaponLevel(curWeaponIdx, curLevel + 1);
					updateWeaponIdx(curWeaponIdx, false, false);
					totalGold.setNum(LocalDB.gold + GOLD_OFFSET);
				}else{
					Facade.Instance.SendNotification(14, -1);
				}
			}
			break;
		case "CarMoneyBuy":
			break;
		case "PropBtn":
			SoundManager.PlaySound(0);
			if(_curTab != PROP_TAB){
				curTab = PROP_TAB;
			}
			break;
		case "MagnetBuy":
			SoundManager.PlaySound(1);
			LocalDB.resetGold();
			totalGold.setNum(LocalDB.gold + GOLD_OFFSET);
			if(LocalDB.gold >= Global.MAGNET_PRICE[0]){
				LocalDB.updateGold(-(Global.MAGNET_PRICE[0] + GOLD_OFFSET));
				totalGold.setNum(LocalDB.gold + GOLD_OFFSET);
				LocalDB.updateMagnet(1);
				updatePropNums();
			}else{
				Facade.Instance.SendNotification(14, -1);
			}
			break;
		case "ShieldBuy":
			SoundManager.PlaySound(1);
			LocalDB.resetGold();
			totalGold.setNum(LocalDB.gold + GOLD_OFFSET);
			if(LocalDB.gold >= Global.SHIELD_PRICE[0]){
				LocalDB.updateGold(-(Global.SHIELD_PRICE[0] + GOLD_OFFSET));
				totalGold.setNum(LocalDB.gold + GOLD_OFFSET);
				LocalDB.updateShield(1);
				updatePropNums();
			}else{
				Facade.Instance.SendNotification(14, -1);
			}
			break;
		case "BoxBuy":
			SoundManager.PlaySound(1);
			LocalDB.resetGold();
			totalGold.setNum(LocalDB.gold + GOLD_OFFSET);
			// With enough gold this sends notification 19 and deducts 300 directly; here the
			// offset is applied to the threshold rather than to the deduction.
			if(LocalDB.gold >= 300 - GOLD_OFFSET){
				Facade.Instance.SendNotification(19, false);
				LocalDB.updateGold(-300);
				totalGold.setNum(LocalDB.gold + GOLD_OFFSET);
			}else{
				Facade.Instance.SendNotification(14, -1);
			}
			break;
		// Bank items only choose billing operations 1 to 3; receivePayment grants the gold and
		// props later.
		case "Bank1":
			SoundManager.PlaySound(0);
			operation = 1;
			break;
		case "Bank2":
			SoundManager.PlaySound(0);
			operation = 2;
			break;
		case "Bank3":
			SoundManager.PlaySound(0);
			operation = 3;
			break;
		case "Box":
			SoundManager.PlaySound(0);
			Facade.Instance.SendNotification(29, false);
			break;
		case "StartGame":
			SoundManager.PlaySound(0);
			Facade.Instance.SendNotification(2,"lv"+SelectLevel.curBigLevel);
			break;
		case "ActiveSkill":
			SoundManager.PlaySound(0);
			activeSkill2CarIdx = curCarIdx;
			operation = 8;
			break;
		case "CenterSign":
			// Only the reduced layout reacts. An unlocked centred car starts level "lv" plus
			// SelectLevel.curBigLevel through notification 2. A locked car is bought the same way
			// as with CarGoldBuy, but without calling LocalDB.resetGold first.
			if(!Global.shopShowAllBtn){
				SoundManager.PlaySound(0);
				if(LocalDB.carUnlocked[curCarIdx]){
					Facade.Instance.SendNotification(2,"lv"+SelectLevel.curBigLevel);
				}else if(LocalDB.gold >= Global.CAR_GOLD_PRICE[curCarIdx]){
					LocalDB.updateGold(-(Global.CAR_GOLD_PRICE[curCarIdx] + GOLD_OFFSET));
					LocalDB.updateCarUnlocked(curCarIdx, true);
					LocalDB.updateCurCar(curCarIdx);
					
					updateCarIdx(curCarIdx, false, false);
					totalGold.setNum(LocalDB.gold + GOLD_OFFSET);
				}else{
					buyCarIdx = curCarIdx;
					if(curCarIdx <= 2){
						operation = 5;
					}else{
						operation = 6;
					}
				}
			}
			break;
		}
		if(operation >= 0 && TaltetixFacade.Instance.IsBillingSupported()){
			TaltetixFacade.Instance.DoBilling(operation);
		}
	}
	/// <summary>
	/// Grants the reward for a completed billing operation; negative ids are ignored. For every
	/// non-negative id, including ids with no case, updatePropNums and LocalDB.save run after the
	/// switch. Cases 11 and 111 grant the same bundle and send notification 12 after recording the
	/// current level in LevelItem.clickedItemName.
	/// </summary>
	public void receivePayment(int idx) {
		if(idx >= 0){
			TaltetixFacade.Instance.Toast(Global.buySuccessTip, false);
			Debug.Log("Shop.receivePaymentSuccess");
			switch(idx) {
			case 1:
				// Bank packs add BANK_GOLD plus GOLD_OFFSET, the same sum the bank tab displays;
				// packs 2 and 3 also add 3 or 5 magnets and shields.
				LocalDB.updateGold(Global.BANK_GOLD[0] + GOLD_OFFSET);
				break;
			case 2:
				LocalDB.updateGold(Global.BANK_GOLD[1] + GOLD_OFFSET);
				LocalDB.updateMagnet(3);
				LocalDB.updateShield(3);
				break;
			case 3:
				LocalDB.updateGold(Global.BANK_GOLD[2] + GOLD_OFFSET);
				LocalDB.updateMagnet(5);
				LocalDB.updateShield(5);
				break;
			case 4:
				LocalDB.updateMagnet(10);
				LocalDB.updateShield(10);
				LocalDB.updateGold(100000);
				break;
			case 11:
				LocalDB.updateActive(true);
				LocalDB.updateGold(5000);
				LocalDB.updateMagnet(10);
				LocalDB.updateShield(10);
				LevelItem.clickedItemName = SelectLevel.curBigLevel + "_" + SelectLevel.curSubLevel;
				Facade.Instance.SendNotification(12, false);
				break;
			case 5:
			case 6:
				// Unlocks the car that OnClick stored in buyCarIdx, which may no longer be
				// centred; updateCarIdx centres it again.
				LocalDB.updateCarUnlocked(buyCarIdx, true);
				LocalDB.updateCurCar(buyCarIdx);
				updateCarIdx(buyCarIdx, false, false);
				break;
			case 8:
				// Stores the second skill id from CAR_SECOND_SKILL_ID. The skill panel is
				// refreshed here only when the car tab is open on that same car; otherwise the
				// next updateCarIdx shows it.
				LocalDB.updateCarSkill2(activeSkill2CarIdx, Global.CAR_SECOND_SKILL_ID[activeSkill2CarIdx]);
				if(_curTab == CAR_TAB && curCarIdx == activeSkill2CarIdx){
					unActive.active = false;
					CommonUtil.SetActiveRecursively(activeSkillBtn, false);
					skill2Detail.gameObject.active = true;
					skill2Detail.gotoAndStop(LocalDB.carSkill2Id[curCarIdx]);
				}
				break;
			case 111:
				LocalDB.updateActive(true);
				LocalDB.updateGold(5000);
				LocalDB.updateMagnet(10);
				LocalDB.updateShield(10);
				LevelItem.clickedItemName = SelectLevel.curBigLevel + "_" + SelectLevel.curSubLevel;
				Facade.Instance.SendNotification(12, false);
				break;
			case 10:
				LocalDB.updateNewPlayerGift(false);
				LocalDB.updateGold(5000);
				LocalDB.updateMagnet(2);
				LocalDB.updateShield(2);
				LocalDB.updateWeaponUnlocked(0, true);
				LocalDB.updateCurWeapon(0);
				break;
			case 7:
				LocalDB.updateSecretCar(true);
				break;
			}
			updatePropNums();
			LocalDB.save();
		}
	}
	/// <summary>
	/// Returns a random id from 1 to 5 that differs from carIdx and is never 0. For carIdx 3 the
	/// candidates are 5, 4, 2 and 1; for carIdx 0 or above 5 all five remain. The int form of
	/// Random.Range excludes its upper bound, so every candidate can be drawn.
	/// </summary>
	public static int getCarSkill2Id(int carIdx){
		List<int> ids = new List<int>();
		for(int i = 5; i >= 0; --i){
			if(i != 0 && i != carIdx){
				ids.Add(i);
			}
		}
		return ids[Random.Range(0, ids.Count)];
	}
	/// <summary>
	/// Ids 11 and 111 send notification 1 first, and every id then shows the failure toast.
	/// </summary>
	public void receivePaymentFail(int idx) {
		if(idx == 11){
			Facade.Instance.SendNotification(1);
		}else if(idx == 111){
			Facade.Instance.SendNotification(1);
		}
		TaltetixFacade.Instance.Toast(Global.buyFailedTip, false);
		Debug.Log("Shop.receivePaymentFail");
	}
	
	/// <summary>
	/// Assigning the current value does nothing. Each case sets its own button to frame 0 and the
	/// others to frame 1, and swaps the Selected and UnSelected labels. It then shows its own
	/// content, hides the other contents only if they are active, sets the shared car and weapon
	/// panels, and redraws.
	/// </summary>
	private int curTab{
		set{
			if(_curTab != value){
				_curTab = value;
				switch(value){
				case CAR_TAB:
					carBtnBg.gotoAndStop(0);
					CommonUtil.SetActiveSelf(carSelectLabel, true);
					CommonUtil.SetActiveSelf(carUnSelectLabel, false);
					
					weaponBtnBg.gotoAndStop(1);
					CommonUtil.SetActiveSelf(weaponSelectLabel, false);
					CommonUtil.SetActiveSelf(weaponUnSelectLabel, true);
					
					// Bank and prop buttons exist only in the full layout, so the car and weapon
					// tabs guard them. The bank and prop cases below use them unguarded and
					// therefore depend on that layout.
					if(Global.shopShowAllBtn){
						bankBtnBg.gotoAndStop(1);
						CommonUtil.SetActiveSelf(bankSelectLabel, false);
						CommonUtil.SetActiveSelf(bankUnSelectLabel, true);
						
						propBtnBg.gotoAndStop(1);
						CommonUtil.SetActiveSelf(propSelectLabel, false);
						CommonUtil.SetActiveSelf(propUnSelectLabel, true);
					}
					
					CommonUtil.SetActiveRecursively(carContent, true);
					if(CommonUtil.GetActive(weaponContent)){
						CommonUtil.SetActiveRecursively(weaponContent, false);
					}
					if(CommonUtil.GetActive(bankContent)){
						CommonUtil.SetActiveRecursively(bankContent, false);
					}
					if(CommonUtil.GetActive(propContent)){
						CommonUtil.SetActiveRecursively(propContent, false);
					}
					
					CommonUtil.SetActiveSelf(carLifeTitleObj, true);
					CommonUtil.SetActiveRecursively(carSkill, true);
					CommonUtil.SetActiveRecursively(carWeaponCommon, true);
					CommonUtil.SetActiveRecursively(weaponGoldBuy, false);
					CommonUtil.SetActiveRecursively(weaponUpgrade, false);
					
					// Redraws without tweening; the left argument is only read when tweening.
					updateCarIdx(curCarIdx, false, true);
					break;
				case WEAPON_TAB:
					weaponBtnBg.gotoAndStop(0);
					CommonUtil.SetActiveSelf(weaponSelectLabel, true);
					CommonUtil.SetActiveSelf(weaponUnSelectLabel, false);
					
					carBtnBg.gotoAndStop(1);
					CommonUtil.SetActiveSelf(carSelectLabel, false);
					CommonUtil.SetActiveSelf(carUnSelectLabel, true);
					
					if(Global.shopShowAllBtn){
						bankBtnBg.gotoAndStop(1);
						CommonUtil.SetActiveSelf(bankSelectLabel, false);
						CommonUtil.SetActiveSelf(bankUnSelectLabel, true);
						
						propBtnBg.gotoAndStop(1);
						CommonUtil.SetActiveSelf(propSelectLabel, false);
						CommonUtil.SetActiveSelf(propUnSelectLabel, true);
					}
					
					CommonUtil.SetActiveRecursively(weaponContent, true);
					if(CommonUtil.GetActive(carContent)){
						CommonUtil.SetActiveRecursively(carContent, false);
					}
					if(CommonUtil.GetActive(bankContent)){
						CommonUtil.SetActiveRecursively(bankContent, false);
					}
					if(CommonUtil.GetActive(propContent)){
						CommonUtil.SetActiveRecursively(propContent, false);
					}
					
					CommonUtil.SetActiveRecursively(carWeaponCommon, true);
					CommonUtil.SetActiveRecursively(carGoldBuy, false);
					CommonUtil.SetActiveRecursively(carSkill, false);
					CommonUtil.SetActiveSelf(carLifeTitleObj, false);
					
					// Life pips belong to the car tab; updateCarIdx shows them again when the car
					// tab returns.
					int i = carLifeIcons.Length - 1;
					for(;i >= 0;--i){
						CommonUtil.SetActiveSelf(carLifeIcons[i], false);
					}
					
					updateWeaponIdx(curWeaponIdx, false, true);
					break;
				case BANK_TAB:
					// A car or weapon view may have stopped the hints, so this tab restarts them
					// and shows the box button.
					if(bubbleStopped){
						bubbleStopped = false;
						startBubble();
					}
					
					CommonUtil.SetActiveSelf(boxBtn.gameObject, true);
					
					bankBtnBg.gotoAndStop(0);
					CommonUtil.SetActiveSelf(bankSelectLabel, true);
					CommonUtil.SetActiveSelf(bankUnSelectLabel, false);
					
					weaponBtnBg.gotoAndStop(1);
					CommonUtil.SetActiveSelf(weaponSelectLabel, false);
					CommonUtil.SetActiveSelf(weaponUnSelectLabel, true);
					
					carBtnBg.gotoAndStop(1);
					CommonUtil.SetActiveSelf(carSelectLabel, false);
					CommonUtil.SetActiveSelf(carUnSelectLabel, true);
					
					propBtnBg.gotoAndStop(1);
					CommonUtil.SetActiveSelf(propSelectLabel, false);
					CommonUtil.SetActiveSelf(propUnSelectLabel, true);
					
					CommonUtil.SetActiveRecursively(bankContent, true);
					if(CommonUtil.GetActive(carContent)){
						CommonUtil.SetActiveRecursively(carContent, false);
					}
					if(CommonUtil.GetActive(weaponContent)){
						CommonUtil.SetActiveRecursively(weaponContent, false);
					}
					if(CommonUtil.GetActive(propContent)){
						CommonUtil.SetActiveRecursively(propContent, false);
					}
					
					CommonUtil.SetActiveRecursively(carWeaponCommon, false);
					CommonUtil.SetActiveRecursively(carGoldBuy, false);
					CommonUtil.SetActiveRecursively(weaponGoldBuy, false);
					CommonUtil.SetActiveRecursively(weaponUpgrade, false);
					CommonUtil.SetActiveRecursively(carSkill, false);
					CommonUtil.SetActiveSelf(carLifeTitleObj, false);
					
					i = carLifeIcons.Length - 1;
					for(;i >= 0;--i){
						CommonUtil.SetActiveSelf(carLifeIcons[i], false);
					}
					
					// Bank amounts are shown with the same offset that receivePayment adds.
					bankGold1.setNum(Global.BANK_GOLD[0] + GOLD_OFFSET);
					bankGold2.setNum(Global.BANK_GOLD[1] + GOLD_OFFSET);
					bankGold3.setNum(Global.BANK_GOLD[2] + GOLD_OFFSET);
					break;
				case PROP_TAB:
					if(bubbleStopped){
						bubbleStopped = false;
						startBubble();
					}
					
					CommonUtil.SetActiveSelf(boxBtn.gameObject, true);
					
					propBtnBg.gotoAndStop(0);
					CommonUtil.SetActiveSelf(propSelectLabel, true);
					CommonUtil.SetActiveSelf(propUnSelectLabel, false);
					
					weaponBtnBg.gotoAndStop(1);
					CommonUtil.SetActiveSelf(weaponSelectLabel, false);
					CommonUtil.SetActiveSelf(weaponUnSelectLabel, true);
					
					carBtnBg.gotoAndStop(1);
					CommonUtil.SetActiveSelf(carSelectLabel, false);
					CommonUtil.SetActiveSelf(carUnSelectLabel, true);
					
					bankBtnBg.gotoAndStop(1);
					CommonUtil.SetActiveSelf(bankSelectLabel, false);
					CommonUtil.SetActiveSelf(bankUnSelectLabel, true);
					
					CommonUtil.SetActiveRecursively(propContent, true);
					if(CommonUtil.GetActive(carContent)){
						CommonUtil.SetActiveRecursively(carContent, false);
					}
					if(CommonUtil.GetActive(weaponContent)){
						CommonUtil.SetActiveRecursively(weaponContent, false);
					}
					if(CommonUtil.GetActive(bankContent)){
						CommonUtil.SetActiveRecursively(bankContent, false);
					}
					
					CommonUtil.SetActiveRecursively(carWeaponCommon, false);
					CommonUtil.SetActiveRecursively(carGoldBuy, false);
					CommonUtil.SetActiveRecursively(weaponGoldBuy, false);
					CommonUtil.SetActiveRecursively(weaponUpgrade, false);
					CommonUtil.SetActiveRecursively(carSkill, false);
					CommonUtil.SetActiveSelf(carLifeTitleObj, false);
					
					i = carLifeIcons.Length - 1;
					for(;i >= 0;--i){
						CommonUtil.SetActiveSelf(carLifeIcons[i], false);
					}
					
					// Bag counts are written here and again by updatePropNums after each prop
					// purchase; the box price is shown as 300 with no offset.
					magnetProp.Find("BagNum").GetComponent<UILabel>().text = (LocalDB.magnetCount + GOLD_OFFSET) + "";
					magnetProp.Find("MagnetBuy/GoldNum").GetComponent<AnimNum>().setNum(Global.MAGNET_PRICE[0] + GOLD_OFFSET);
					shieldProp.Find("BagNum").GetComponent<UILabel>().text = (LocalDB.shieldCount + GOLD_OFFSET) + "";
					shieldProp.Find("ShieldBuy/GoldNum").GetComponent<AnimNum>().setNum(Global.SHIELD_PRICE[0] + GOLD_OFFSET);
					boxProp.Find("BoxBuy/GoldNum").GetComponent<AnimNum>().setNum(300);
					break;
				}
			}
		}
	}
	/// <summary>
	/// Centres car idx. idx is wrapped only once, so it must stay within one car count of the valid
	/// range: with 6 cars, -1 becomes 5 and 6 becomes 0. Calls with tweenMove are dropped during
	/// MOVE_INTERVAL; other calls always redraw and also reset the timer.
	/// </summary>
	private void updateCarIdx(int idx, bool tweenMove, bool left){
		if(tweenMove && moveInterval < MOVE_INTERVAL){
			return;
		}
		moveInterval = 0;
		int carCount = carPos.Length;
		if(idx >= carCount){
			idx -= carCount;
		}else if(idx < 0){
			idx += carCount;
		}
		
		int i = carCount - 1;
		for(;i >= 0;--i){
			cars[i].enabled = false;
		}
		
		i = carCount - 1;
		// Car i goes to slot j = i + 2 - idx, wrapped. With 6 cars and idx 4, car 4 takes centre
		// slot 2, car 3 slot 1, car 5 slot 3, cars 0 and 1 slots 4 and 5, and car 2 slot 0.
		int _offset = CENTER_CAR_IDX - idx;
		Transform targetTrans;
		for(;i >= 0;--i){
			int j = i + _offset;
			if(j >= carCount){
				j -= carCount;
			}else if(j < 0){
				j += carCount;
			}
			targetTrans = carTrans[i];
			// Only the outgoing and incoming centre cars tween their rotation; the other cars
			// snap.
			if(tweenMove && (i == curCarIdx || i == idx)){
				targetTrans.localEulerAnglesTo(0.5f, carAngle[j], false);
			}else{
				targetTrans.localEulerAngles = carAngle[j];
			}
			if(tweenMove){
				// A leftward move sends one car round the end into slot 0, and a rightward move
				// sends one into the last slot. That car jumps rather than sliding across the
				// carousel. Scale always snaps.
				if(left){
					if(j == 0){
						targetTrans.localPosition = carPos[j];
					}else{
						targetTrans.localPositionTo(0.5f, carPos[j], false);
					}
				}else{
					if(j == carCount - 1){
						targetTrans.localPosition = carPos[j];
					}else{
						targetTrans.localPositionTo(0.5f, carPos[j], false);
					}
				}
				targetTrans.localScale = carScale[j];
			}else{
				targetTrans.localPosition = carPos[j];
				targetTrans.localScale = carScale[j];
			}
			// Slots 1 and 3 flank the centre. On the car tab, their lock and select signs follow
			// that car's unlocked and current state.
			if(j == 1){
				if(_curTab == CAR_TAB){
					if(LocalDB.carUnlocked[i]){
						CommonUtil.SetActiveSelf(leftLock, false);
						if(i == LocalDB.curCarIdx){
							CommonUtil.SetActiveSelf(leftSelect, true);
						}else{
							CommonUtil.SetActiveSelf(leftSelect, false);
						}
					}else{
						CommonUtil.SetActiveSelf(leftLock, true);
						CommonUtil.SetActiveSelf(leftSelect, false);
					}
				}
			}else if(j == CENTER_CAR_IDX + 1){
				if(_curTab == CAR_TAB){
					if(LocalDB.carUnlocked[i]){
						CommonUtil.SetActiveSelf(rightLock, false);
						if(i == LocalDB.curCarIdx){
							CommonUtil.SetActiveSelf(rightSelect, true);
						}else{
							CommonUtil.SetActiveSelf(rightSelect, false);
						}
					}else{
						CommonUtil.SetActiveSelf(rightLock, true);
						CommonUtil.SetActiveSelf(rightSelect, false);
					}
				}
			}
		}
		
		// Only the centred car spins.
		cars[idx].enabled = true;
		
		curCarIdx = idx;
		
		// Centring an unlocked car also makes it LocalDB's current car, which is why the side
		// select signs are cleared when the choice changes. A locked car shows the buy panel
		// instead, with its price plus offset.
		if(_curTab == CAR_TAB){
			if(LocalDB.carUnlocked[idx]){
				if(Global.shopShowAllBtn){
					if(bubbleStopped){
						bubbleStopped = false;
						startBubble();
						CommonUtil.SetActiveSelf(boxBtn.gameObject, true);
					}
				}else{
					stopBubble(true);
					CommonUtil.SetActiveSelf(boxBtn.gameObject, false);
					CommonUtil.SetActiveSelf(startGameBtn.gameObject, true);
				}
				CommonUtil.SetActiveRecursively(carGoldBuy, false);
				CommonUtil.SetActiveSelf(centerLock, false);
				if(LocalDB.curCarIdx != idx){
					LocalDB.updateCurCar(idx);
					
					CommonUtil.SetActiveSelf(leftSelect, false);
					CommonUtil.SetActiveSelf(rightSelect, false);
				}
				CommonUtil.SetActiveSelf(centerSelect, true);
			}else{
				stopBubble(true);
				CommonUtil.SetActiveSelf(boxBtn.gameObject, false);
				if(!Global.shopShowAllBtn){
					CommonUtil.SetActiveSelf(startGameBtn.gameObject, false);
				}
				CommonUtil.SetActiveSelf(centerLock, true);
				CommonUtil.SetActiveSelf(centerSelect, false);
				
				CommonUtil.SetActiveRecursively(carGoldBuy, true);
				
				carGoldPrice.setNum(Global.CAR_GOLD_PRICE[idx] + GOLD_OFFSET);
				
				// The star requirement is shown only when it is positive after the offset is
				// added; otherwise the star block is hidden.
				if(Global.CAR_NEED_STAR[idx] + GOLD_OFFSET > 0){
					carStarNum.setNum(Global.CAR_NEED_STAR[idx] + GOLD_OFFSET);
				}else{
					CommonUtil.SetActiveRecursively(carStar.gameObject, false);
				}
			}
			carSkillDetail.gotoAndStop(idx);
			carName.gotoAndStop(idx);
			
			// Shows the first CAR_LIFE[idx] life pips: a life of 3 lights pips 0 to 2 and hides
			// pips 3 and 4.
			int carLife = Global.CAR_LIFE[idx];
			i = carLifeIcons.Length - 1;
			for(;i >= 0;--i){
				if(i < carLife){
					CommonUtil.SetActiveSelf(carLifeIcons[i], true);
				}else{
					CommonUtil.SetActiveSelf(carLifeIcons[i], false);
				}
			}
			
			// A negative second skill id means that skill is not active yet; the activate button
			// appears only for unlocked cars.
			if(LocalDB.carSkill2Id[idx] < 0){
				unActive.active = true;
				skill2Detail.gameObject.active = false;
				if(LocalDB.carUnlocked[idx]){
					CommonUtil.SetActiveRecursively(activeSkillBtn, true);
				}else{
					CommonUtil.SetActiveRecursively(activeSkillBtn, false);
				}
			}else{
				unActive.active = false;
				CommonUtil.SetActiveRecursively(activeSkillBtn, false);
				CommonUtil.SetActiveSelf(skill2Detail.gameObject, true);
				skill2Detail.gotoAndStop(LocalDB.carSkill2Id[idx]);
			}
		}
	}
	/// <summary>
	/// Works like updateCarIdx, but with a fixed count of 3 and pose slots shifted by one. The
	/// visible slots are 1 to 3, and pose slots 0 and 4 serve as tween starting points. Once the
	/// interval check passes, the bubble and start-button state is set whatever the tab, including
	/// on the call from Start.
	/// </summary>
	private void updateWeaponIdx(int idx, bool tweenMove, bool left){
		if(tweenMove && moveInterval < MOVE_INTERVAL){
			return;
		}
		if(Global.shopShowAllBtn){
			if(bubbleStopped){
				bubbleStopped = false;
				startBubble();
				CommonUtil.SetActiveSelf(boxBtn.gameObject, true);
			}
		}else{
			stopBubble(true);
			CommonUtil.SetActiveSelf(startGameBtn.gameObject, true);
			CommonUtil.SetActiveSelf(boxBtn.gameObject, false);
		}
		moveInterval = 0;
		int weaponCount = 3;
		if(idx >= weaponCount){
			idx -= weaponCount;
		}else if(idx < 0){
			idx += weaponCount;
		}
		
		int i = weapons.Length - 1;
		for(;i >= 0;--i){
			weapons[i].enabled = false;
		}
		
		i = weaponCount - 1;
		// Weapon i goes to slot j = ((i + 1 - idx) wrapped into 0..2) + 1. With idx 2, weapon 2
		// lands in centre slot 2, weapon 1 in slot 1 and weapon 0 in slot 3.
		int _offset = CENTER_WEAPON_IDX - idx;
		Transform targetTrans;
		for(;i >= 0;--i){
			int j = i + _offset;
			if(j >= weaponCount){
				j -= weaponCount;
			}else if(j < 0){
				j += weaponCount;
			}
			j++;
			targetTrans = weaponTrans[i];
			if(tweenMove && (i == curWeaponIdx || i == idx)){
				targetTrans.localEulerAnglesTo(0.5f, weaponAngle[j], false);
			}else{
				targetTrans.localEulerAngles = weaponAngle[j];
			}
			if(tweenMove){
				if(left){
					// The weapon moving round to the left slot starts from pose 0, and the one
					// moving round to the right slot starts from pose 4; each then tweens into
					// place. This reads weaponPos[4], so weapons needs at least five entries.
					if(j == 1){
						targetTrans.localPosition = weaponPos[j - 1];
						targetTrans.localPositionTo(0.5f, weaponPos[j], false);
					}else{
						targetTrans.localPositionTo(0.5f, weaponPos[j], false);
					}
				}else{
					if(j == weaponCount){
						targetTrans.localPosition = weaponPos[j + 1];
						targetTrans.localPositionTo(0.5f, weaponPos[j], false);
					}else{
						targetTrans.localPositionTo(0.5f, weaponPos[j], false);
					}
				}
				targetTrans.localScale = weaponScale[j];
			}else{
				targetTrans.localPosition = weaponPos[j];
				targetTrans.localScale = weaponScale[j];
			}
			// Side lock and select signs follow the flanking weapon's unlocked and current state,
			// but only on the weapon tab.
			if(_curTab == WEAPON_TAB){
				if(j == 1){
					if(LocalDB.weaponUnlocked[i]){
						CommonUtil.SetActiveSelf(leftLock, false);
						if(i == LocalDB.curWeaponIdx){
							CommonUtil.SetActiveSelf(leftSelect, true);
						}else{
							CommonUtil.SetActiveSelf(leftSelect, false);
						}
					}else{
						CommonUtil.SetActiveSelf(leftLock, true);
						CommonUtil.SetActiveSelf(leftSelect, false);
					}
				}else if(j == 3){
					if(LocalDB.weaponUnlocked[i]){
						CommonUtil.SetActiveSelf(rightLock, false);
						if(i == LocalDB.curWeaponIdx){
							CommonUtil.SetActiveSelf(rightSelect, true);
						}else{
							CommonUtil.SetActiveSelf(rightSelect, false);
						}
					}else{
						CommonUtil.SetActiveSelf(rightLock, true);
						CommonUtil.SetActiveSelf(rightSelect, false);
					}
				}
			}
		}
		
		// weaponTrans[k] is weapons[k + 1], so the centred weapon's rotation is switched on at
		// that offset.
		weapons[idx + 1].enabled = true;
		
		curWeaponIdx = idx;
		
		if(_curTab == WEAPON_TAB){
			if(LocalDB.weaponUnlocked[idx]){
				CommonUtil.SetActiveRecursively(weaponGoldBuy, false);
				CommonUtil.SetActiveRecursively(weaponUpgrade, true);
				
				// Levels run from 0 to 5. At 5 the upgrade button is hidden; otherwise its price
				// is the [weapon, level] table entry plus offset, and the first curLevel pips are
				// lit.
				int curLevel = LocalDB.weaponLevel[idx];
				if(curLevel >= 5){
					CommonUtil.SetActiveRecursively(upgradeBtn, false);
				}else{
					upgradeGoldNum.setNum(Global.WEAPON_UPGRADE_PRICE[idx, curLevel] + GOLD_OFFSET);
				}
				i = upgradeIcon.Length - 1;
				for(;i >= 0;--i){
					if(i < curLevel){
						CommonUtil.SetActiveSelf(upgradeIcon[i], true);
					}else{
						CommonUtil.SetActiveSelf(upgradeIcon[i], false);
					}
				}
				
				if(LocalDB.curWeaponIdx != idx){
					LocalDB.updateCurWeapon(idx);
					
					CommonUtil.SetActiveSelf(leftSelect, false);
					CommonUtil.SetActiveSelf(rightSelect, false);
				}
				CommonUtil.SetActiveSelf(centerLock, false);
				CommonUtil.SetActiveSelf(centerSelect, true);
				
				// Damage grows by 20 percent of base per level and is truncated: base 50 at level
				// 3 gives 50 * 1.6 = 80.
				weaponCurDamage.text = ((int)(Global.WEAPON_DAMAGE[idx]*(1 + LocalDB.weaponLevel[idx]*0.2f))).ToString();
			}else{
				CommonUtil.SetActiveRecursively(weaponGoldBuy, true);
				CommonUtil.SetActiveRecursively(weaponUpgrade, false);
				
				CommonUtil.SetActiveSelf(centerLock, true);
				CommonUtil.SetActiveSelf(centerSelect, false);
				
				weaponGoldBuy.transform.Find("GoldNum").GetComponent<AnimNum>().setNum(Global.WEAPON_GOLD_PRICE[idx] + GOLD_OFFSET);
				weaponGoldBuy.transform.Find("Damage").GetComponent<UILabel>().text = Global.WEAPON_DAMAGE[idx].ToString();
			}
		}
	}
	/// <summary>
	/// Public way to open the bank tab; it depends on the bank and prop button references that
	/// exist only in the full layout.
	/// </summary>
	public void goBank() {
		curTab = BANK_TAB;
	}
	/// <summary>
	/// Refreshes the gold total, and the bag counts only while the prop tab is open; the prop tab
	/// writes fresh counts each time it opens.
	/// </summary>
	public void updatePropNums(){
		totalGold.setNum(LocalDB.gold + GOLD_OFFSET);
		if(_curTab == PROP_TAB){
			magnetProp.Find("BagNum").GetComponent<UILabel>().text = (LocalDB.magnetCount + GOLD_OFFSET) + "";
			shieldProp.Find("BagNum").GetComponent<UILabel>().text = (LocalDB.shieldCount + GOLD_OFFSET) + "";
		}
	}
	
	/// <summary>
	/// Three hint sprites that startBubble shows one after another.
	/// </summary>
	GameObject bubble1, bubble2, bubble3;	
	/// <summary>
	/// Hides all three bubbles, then, unless stopped, chains IceTimer callbacks that show bubbles
	/// 1, 2 and 3 in turn and then call startBubble again. The delays passed are 0.2, 0.2, 0.2 and
	/// 1. Every callback checks bubbleStopped first, so stopBubble(true) ends the loop at its next
	/// step.
	/// </summary>
	void startBubble(){
		CommonUtil.SetActiveSelf(bubble1, false);
		CommonUtil.SetActiveSelf(bubble2, false);
		CommonUtil.SetActiveSelf(bubble3, false);
		if(bubbleStopped){
			return;
		}
		IceTimer.Start(.2f, 1, null,()=>{
			if(bubbleStopped){
				return;
			}
			CommonUtil.SetActiveSelf(bubble1, true);
			IceTimer.Start(.2f, 1, null,()=>{
				if(bubbleStopped){
					return;
				}
				CommonUtil.SetActiveSelf(bubble2, true);
				IceTimer.Start(.2f, 1, null,()=>{
					if(bubbleStopped){
						return;
					}
					CommonUtil.SetActiveSelf(bubble3, true);
					IceTimer.Start(1, 1, null,()=>{
						if(bubbleStopped){
							return;
						}
						startBubble();
					}, true);
				}, true);
			}, true);
		}, true);
	}
	/// <summary>
	/// Shared by the bubble loop and by every caller that restarts it; true means the hints are
	/// off.
	/// </summary>
	private bool bubbleStopped;
	/// <summary>
	/// Changes state only when value differs. Stopping hides the bubbles, while passing false only
	/// clears the flag and does not start the loop.
	/// </summary>
	private void stopBubble(bool value){
		if(bubbleStopped != value){
			bubbleStopped = value;
			if(value){
				CommonUtil.SetActiveSelf(bubble1, false);
				CommonUtil.SetActiveSelf(bubble2, false);
				CommonUtil.SetActiveSelf(bubble3, false);
			}
		}
	}
	
	/// <summary>
	/// References filled in Start; carStar is hidden for cars whose star requirement plus offset is
	/// not positive.
	/// </summary>
	private AnimNum totalStarNum;
	private Transform carStar;
	private AnimNum carStarNum;
	private UISpriteAnimation carName;
	private Transform boxBtn;
}
