/*
 * Builds and refreshes one cell of a level-selection grid. The constructor places a prefab
 * instance from the shared static layout values and names it bigLevel_subLevel. It then caches the
 * child parts in init, and update sets the lock state, stars and new-level marker from LocalDB
 * progress. OnClick records the chosen level on SelectLevel and asks for either the gift dialog or
 * the shop. The static initScale, initPos, disX and disY must be set before any item is built,
 * since every item reads them.
 */
using UnityEngine;
using NorvaDex;
using NorvaDex.Patterns;
using NorvaDex.Utils;

class LevelItem {
	private const int LOCK_FRAME = 0;
	private const int UNLOCK_FRAME = 1;
	
	public bool unlocked;
	Transform trans;
	int bigLevel;
	int subLevel;
	GameObject backBg;
	UISpriteAnimation levelBg;
	GameObject lockObj;
	Transform newSign;
	AnimNum levelNum;
	Transform[] winStar = new Transform[3];
	Transform[] loseStar = new Transform[3];
	
	public static Vector3 initScale = Vector3.zero;
	public static Vector3 initPos =	Vector3.zero;
	public static float disX = 0;
	public static float disY = 0;
	
	/// <summary>
	/// Name of the last unlocked item clicked, in the same bigLevel_subLevel form the constructor
	/// gives each transform.
	/// </summary>
	public static string clickedItemName = "0_0";
	
	#region init
	public LevelItem(Transform trans, Transform parent, int bigLevel, int row, int column, float levelDis) {
		trans.parent = parent;
		
		Vector3 pos = Vector3.zero;
		pos = initPos;
		// levelDis shifts the whole grid sideways and rows grow downward; column 2, row 1 gives x
		// = initPos.x + 2*disX + levelDis and y = initPos.y - disY.
		pos.x += disX * column + levelDis;
		pos.y -= disY * row;
		trans.localPosition = pos;
		
		trans.localScale = initScale;
		
		this.trans = trans;
		this.bigLevel = bigLevel;
		// Five columns per row, so row 1, column 2 gives sub level 7; column must stay below 5 for
		// the numbers to be unique.
		subLevel = row * 5 + column;
		trans.name = bigLevel + "_" + subLevel;
		// init must run before update, which relies on the references it caches.
		this.init();
		this.update();
	}
	
	void init() {
		backBg = trans.Find("BackBg").gameObject;
		levelBg = trans.Find("Bg").GetComponent<UISpriteAnimation>();
		levelBg.RebuildSpriteList();
		levelBg.gotoAndStop(1);
		lockObj = trans.Find("Lock").gameObject;
		newSign = trans.Find("NewLv");
		levelNum = trans.GetComponent<AnimNum>();
		levelNum.setNum(0);
		
		int count = 0;
		Transform winStarRoot = trans.Find("WinStar");
		Transform star = null;
		count = winStar.Length - 1;
		// Slot i is filled with the child named Star(i+1), from the last slot down.
		for(; count >= 0; count--) {
			star = winStarRoot.Find("Star" + (count + 1));
			winStar[count] = star;
		}
		
		Transform loseStarRoot = trans.Find("LoseStar");
		count = loseStar.Length - 1;
		for(; count >= 0; count--) {
			star = loseStarRoot.Find("Star" + (count + 1));
			loseStar[count] = star;
		}
	}
	#endregion
	
	#region updat
	void update() {
		// The shown number is one-based while subLevel is zero-based.
		levelNum.setNum(subLevel + 1);
		
		bool unlock = false;
		int maxSubLevel = LocalDB.maxSubLevel;
		// Every level of an earlier big level is unlocked; in the current max big level only sub
		// levels up to maxSubLevel are; later big levels stay locked.
		if(bigLevel < LocalDB.maxBigLevel) {
			unlock = true;
		}
		else if(bigLevel == LocalDB.maxBigLevel) {
			if(subLevel <= maxSubLevel) {
				unlock = true;
			}
			else {
				unlock = false;
			}
		}
		else {
			unlock = false;
		}
		
		this.unlocked = unlock;
		if(unlock) {
			// The newest unlocked level hides its back background, while other unlocked levels
			// show it.
			if(subLevel == maxSubLevel && bigLevel == LocalDB.maxBigLevel) {
				CommonUtil.SetActiveSelf(this.backBg, false);
			}
			else {
				CommonUtil.SetActiveSelf(this.backBg, true);
			}
			CommonUtil.SetActiveSelf(this.lockObj, false);
			levelBg.gotoAndStop(1);
		}
		else {
			CommonUtil.SetActiveSelf(this.backBg, false);
			CommonUtil.SetActiveSelf(this.lockObj, true);
			levelBg.gotoAndStop(0);
		}
		
		int count = 0;
		int index = 0;
		// A positive count shows that many win stars and lose stars in the rest (2 gives win, win,
		// lose); zero shows all lose stars; a negative count hides both rows.
		int star = LocalDB.levelStars[bigLevel, subLevel];
		if(star > 0) {
			index = 0;
			count = winStar.Length;
			for(; index < count; index++) {
				if(index < star) {
					CommonUtil.SetActiveSelf(winStar[index].gameObject, true);
					CommonUtil.SetActiveSelf(loseStar[index].gameObject, false);
				}
				else {
					CommonUtil.SetActiveSelf(winStar[index].gameObject, false);
					CommonUtil.SetActiveSelf(loseStar[index].gameObject, true);
				}
			}
		}
		else if(star == 0) {
			index = 0;
			count = winStar.Length;
			for(; index < count; index++) {
				CommonUtil.SetActiveSelf(winStar[index].gameObject, false);
			}
			
			index = 0;
			count = loseStar.Length;
			for(; index < count; index++) {
				CommonUtil.SetActiveSelf(loseStar[index].gameObject, true);
			}
		}
		else {
			index = 0;
			count = winStar.Length;
			for(; index < count; index++) {
				CommonUtil.SetActiveSelf(winStar[index].gameObject, false);
			}
			
			index = 0;
			count = loseStar.Length;
			for(; index < count; index++) {
				CommonUtil.SetActiveSelf(loseStar[index].gameObject, false);
			}
		}
		
		// The new sign marks only the highest level reached.
		if(bigLevel == LocalDB.maxBigLevel && subLevel == LocalDB.maxSubLevel) {
			CommonUtil.SetActiveSelf(newSign.gameObject, true);
		}
		else {
			CommonUtil.SetActiveSelf(newSign.gameObject, false);
		}
	}
	#endregion
	
	#region operate
	public void OnClick() {
		if(!unlocked) {
			return;
		}
		
		SelectLevel.curBigLevel = bigLevel;
		SelectLevel.curSubLevel = subLevel;
		clickedItemName = this.trans.name;
		
		// The gift dialog opens, with enterGame set, only when progress is exactly big level 0,
		// sub level 3 and this is that item; otherwise the shop opens with false, which the
		// mediator stores as its show-all-buttons flag.
		if (LocalDB.maxSubLevel == 3 && subLevel == 3 && LocalDB.maxBigLevel == 0) {
			GiftDlg.enterGame = true;
			Facade.Instance.SendNotification (Notifications.SHOW_GIFT_DLG, false);
		}
		else {
			Facade.Instance.SendNotification (Notifications.SHOW_SHOP, false);
		}
	}
	#endregion
}
