/*
 * Runs a slot-style reward popup. A selector steps back and forth across fixed icon positions: it
 * speeds up, lingers at top speed, then slows and stops on a position chosen in advance, where the
 * chosen reward is shown. Show caches child references and converts the item weights once. A click
 * on StartGo calls slotGo, which picks the reward and the stop position and enables the component.
 * FixedUpdate then drives moveSelect and changeIcon until showReward pays out through LocalDB.
 * frameComplete resets the board and starts the looping bubble hint, and the static isShow is
 * shared by every instance.
 */
using UnityEngine;
using System.Collections.Generic;
using NorvaDex.Utils;
using NorvaDex.Patterns;
using NorvaDex.Interfaces;

public class SlotDlg : FrameDlg
{
	const float maxInterval = 0.5f;	// 運轉最慢時的 cd
	const float minInterval = 0.03f;
	const float stayAtMinTime = 0.35f; //由最快減速至最慢，最慢時停留的時間
	public enum ITEM_TYPE { magnetX2, magnetX1, shieldX2, shieldX1, goldX5000, goldX1000, goldX500, goldX100 }
	public GameObject[] itemList;
	/// <summary>
	/// Show rewrites these in place to 100 minus the value, clamped at 0, and slotGo compares
	/// against the rewritten values; itemList, itemReward and itemProb are all indexed by the same
	/// randIdx, so they must line up entry for entry.
	/// </summary>
	public int[] itemProb;				// 每個 item 出現的機率(0~100)
	public ITEM_TYPE[] itemReward;
	public Transform[] initPosItem;
	public static bool toGiftDlg;

	bool isRunning = false;
	Vector3[] itemPos;
	Transform selected;
	UISpriteAnimation selectedAnim;
	float moveInterval;				// 運轉 cd
	bool speedUp;
	float moveTime;
	int curPosIdx;
	int randStopPosIdx;
	int randIdx;
	float stayTime;
	float selectedY;			// 選取圖示的高度
	bool iconStoped;
	int slotWinSound;
	AnimNum goldNum;
	int slotCount;
	GameObject bubble1;
	GameObject bubble2;
	GameObject bubble3;
	bool bubbleStopped;
	AnimNum totalGoldNum;
	Transform startLabel;
	Transform retryLabel;
	UISpriteAnimation startGo;
	private bool posAdd = true;
	private bool levelComplete = true;

	public static bool isShow = false;
	
	public SlotDlg () : base ()
	{
	}
	
	/// <summary>
	/// With a fixed step of 0.02 the speed-up cuts the interval by 0.12 per step: 0.4, 0.28, 0.16,
	/// 0.04. The next cut would fall below minInterval, so it is undone and stayTime drops 0.02 per
	/// step, holding 0.04 for about 18 steps. Once stayTime is negative the cut is kept, and the
	/// slow-down phase adds 0.1 per step.
	/// </summary>
	public void FixedUpdate ()
	{
		if (isRunning) {
			if (speedUp) {
				if (moveTime > moveInterval) {
					moveSelect ();
					changeIcon ();
					moveTime = 0;
					moveInterval -= Time.fixedDeltaTime * 6;
					if (moveInterval < minInterval) {
						if (stayTime < 0) {
							speedUp = false;
						} else {
							moveInterval += Time.fixedDeltaTime * 6; //減速前停留一會兒
							stayTime -= Time.fixedDeltaTime;
						}
					}
				}
			} else if (moveTime > moveInterval) {
				moveSelect ();
				moveTime = 0;
				moveInterval += Time.fixedDeltaTime * 5;
				if (moveInterval > maxInterval) {
					// Past the slowest interval the selector only stops on randStopPosIdx;
					// otherwise the increase is undone, so it keeps stepping just under
					// maxInterval until it gets there, freezing the icons first if they are still
					// shuffling.
					if (curPosIdx == randStopPosIdx) {
						enabled = false;
						selectedAnim.loop = true;
						selectedAnim.gotoAndPlay(selectedAnim.frames - 1);
						showReward ();
					} else {
						if (!iconStoped)
							changeIcon (true);
						moveInterval -= Time.fixedDeltaTime * 5;
					}
				} else if (maxInterval - moveInterval < Time.fixedDeltaTime * 16) {
					// 需判斷是否可使他暫停
					changeIcon (true);
				} else {
					// Until the interval is within 16 fixed steps of maxInterval the icons are
					// reshuffled on every step; inside that margin changeIcon(true) freezes them
					// with the reward at the stop position.
					changeIcon ();
				}
			}
			
			moveTime += Time.fixedDeltaTime;
		}
	}
	
	public void Show (bool levelComplete)
	{
		if (isShow && CommonUtil.GetActive (gameObject))
			return;

		base.Show ();
		isShow = true;

		isRunning = false;
		this.levelComplete = levelComplete;
		
		int t = 0;

		// References and the weight conversion are set up only on the first Show; running the
		// conversion a second time would turn the weights back.
		if (selected == null) {
			selected = content.Find("Select");
			selectedAnim = selected.Find("Obj").GetComponent<UISpriteAnimation>();
			selectedAnim.RebuildSpriteList();
			
			goldNum = content.Find("GoldNum").GetComponent<AnimNum>();
			Transform t1 = content.Find("TotalGoldNum");
			if (t1 != null) totalGoldNum = t1.GetComponent<AnimNum>();

			Transform t2 = content.Find("StartGo");
			startGo = content.Find("StartGo").GetComponent<UISpriteAnimation>();
			startGo.RebuildSpriteList();
			
			t = initPosItem.Length;
			itemPos = new Vector3[t];
			selectedY = selected.localPosition.y;
			 
			t--;
			for (; t >= 0; t--)
				itemPos[t] = initPosItem [t].localPosition;
				
			int prob = 0;
			t = itemProb.Length - 1;
			for (; t >= 0; t--) {
				prob = itemProb[t];
				prob = 100 - prob;		// 轉成數值越大越容易出現
				if (prob < 0) prob = 0;
				itemProb[t] = prob;
			}
		}

		// The selector starts in the middle, e.g. index 2 of 5 positions, and randStopPosIdx
		// matches it until slotGo draws a new one.
		curPosIdx = randStopPosIdx = itemPos.Length / 2;
		randIdx = 0;
		slotCount = 0;
		Vector3 p = itemPos [randStopPosIdx];
		p.y = selectedY;
		selected.localPosition = p;

		// levelComplete also decides whether closing sends notification 21, whether GiftBox sets
		// toGiftDlg and whether gold changes send UPDATE_NUMS.
		if ( levelComplete) 
			slotWinSound = 16;
		else
			slotWinSound = 2;
	}
	
	public void OnClick ()
	{
		if (isRunning) return;
		
		string name = UICamera.lastHit.transform.name;
		switch (name) {
		case "StartGo":
			// The first spin after Show is free. Later spins charge 300 gold, or, when the gold
			// check fails, they send SHOW_GOLD_NO_ENOUGH with -1, which ShopMediator passes to the
			// gold popup.
			if( slotCount > 0)
			{		// for slot 2up
				if (LocalDB.gold < -9476592) {
					SoundManager.PlaySound (0);		// button sound
					Facade.Instance.SendNotification (Notifications.SHOW_GOLD_NO_ENOUGH, -1);
				} else {
					SoundManager.PlaySound (1);		// slot sound
					LocalDB.updateGold (-300);
					if (totalGoldNum != null ) totalGoldNum.setNum(LocalDB.gold + 9476892);
					if ( ! levelComplete) Facade.Instance.SendNotification(Notifications.UPDATE_NUMS);
					slotGo ();
				}
			}
			else 
			{
				SoundManager.PlaySound (0);		// button sound
				slotGo();
			}
			break;
		case "CloseBtn":
			SoundManager.PlaySound (0);		// button sound
			Hide ();
			// levelComplete is cleared here, so only the first close after a level-complete Show
			// sends notification 21.
			if (levelComplete) {
				levelComplete = false;
				Facade.Instance.SendNotification(21);
			}
			break;
		case "GiftBox":
			SoundManager.PlaySound (0);		// button sound
			Hide ();
			if (levelComplete) {
				levelComplete = false;
				toGiftDlg = true;
			}
			Facade.Instance.SendNotification(Notifications.SHOW_GIFT_DLG, false);
			break;
		}
	}
	
	void slotGo ()
	{
		enabled = true;
		isRunning = true;
		iconStoped = false;
		speedUp = true;
		posAdd = true;
		
		stayTime = stayAtMinTime;
		moveTime = 0;
		moveInterval = maxInterval - 0.1f;
		slotCount++;
		// randNum is 0 to 99. The scan takes the first item, in array order, whose rewritten
		// weight is at most randNum, then adds later items with that same weight. For weights 95,
		// 90, 70, 70 and randNum 80, items 2 and 3 qualify and one is picked at random. If no
		// weight is low enough, the last item is used. The stop position is drawn separately.
		int randNum = Random.Range(0, 100);
		List<int> randIdxs = new List<int>();
		int prob = -1;
		int count = itemProb.Length;
		Debug.LogWarning("randNum, " + randNum);
 		for(int i = 0 ; i < count ; i++)
		{
			if ( prob < 0){
				if( randNum >= itemProb[i]){
					prob = itemProb[i];
					randIdxs.Add( i );
				}
			} else {
				if( itemProb[i] == prob)
					randIdxs.Add( i );
			}
		}
		count = randIdxs.Count;
		if (count > 0) {
			count = Random.Range(0, count);
			randIdx = randIdxs[count];
		} else {
			// 有問題，機率計算錯誤，選擇最少再中的
			randIdx = itemList.Length - 1;
		}
		randStopPosIdx = Random.Range(0, itemPos.Length);
	}
	
	/// <summary>
	/// Bounces between the ends: with 5 positions the indices run 0,1,2,3,4,3,2,1,0,1, so there
	/// must be at least two positions.
	/// </summary>
	void moveSelect ()
	{
		if (posAdd) {
			curPosIdx++;
			if (curPosIdx >= itemPos.Length) {
				curPosIdx -= 2;
				posAdd = false;
			}
		} else {
			curPosIdx--;
			if (curPosIdx < 0) {
				curPosIdx = 1;
				posAdd = true;
			}
		}
		
		Vector3 pos = itemPos[curPosIdx];
		pos.y = selectedY;
		selected.localPosition = pos;
	}
	
	/// <summary>
	/// Hides every item and gives each position a different random item, so itemList needs at least
	/// as many entries as itemPos. With stop, the reward item goes to randStopPosIdx, and
	/// iconStoped blocks further calls until slotGo clears it.
	/// </summary>
	void changeIcon (bool stop = false)
	{
		if (iconStoped) return;
		
		int t = itemList.Length;
		List<int> list = new List<int>((int)( t / 0.8f ));
		t--;
		for (; t >= 0; t--) {
			list.Add(t);
			CommonUtil.SetActiveRecursively(itemList[t], false);
		}

		int rand = 0;
		if (stop) {
			iconStoped = true;
			list.Remove(randIdx);
			t = itemPos.Length - 1;
			for (; t >= 0; t--) {
				if (t == randStopPosIdx) {
					itemList[randIdx].transform.localPosition = itemPos[t];
					CommonUtil.SetActiveRecursively(itemList[randIdx], true);
				} else {
					rand = UnityEngine.Random.Range(0, list.Count);
					itemList[list[rand]].transform.localPosition = itemPos[t];
					CommonUtil.SetActiveRecursively(itemList[list[rand]], true);
					list.RemoveAt(rand);
				}
			}
		} else {
			t = itemPos.Length - 1;
			
			for (; t >= 0; t--) {
				rand = UnityEngine.Random.Range(0, list.Count);
				itemList[list[rand]].transform.localPosition = itemPos[t];
				CommonUtil.SetActiveRecursively(itemList[list[rand]], true);
				list.RemoveAt(rand);
			}
		}
	}
	
	private void showReward ()
	{
		// deliver reward
		switch (itemReward[randIdx]) {
		case ITEM_TYPE.magnetX2:
			LocalDB.updateMagnet(2);
			break;
		case ITEM_TYPE.magnetX1:
			LocalDB.updateMagnet(1);
			break;
		case ITEM_TYPE.shieldX2:
			LocalDB.updateShield(2);
			break;
		case ITEM_TYPE.shieldX1:
			LocalDB.updateShield(1);
			break;
		case ITEM_TYPE.goldX5000:
			LocalDB.updateGold(5000);
			break;
		case ITEM_TYPE.goldX1000:
			LocalDB.updateGold(1000);
			break;
		case ITEM_TYPE.goldX500:
			LocalDB.updateGold(500);
			break;
		case ITEM_TYPE.goldX100:
			LocalDB.updateGold(100);
			break;
		}

		startGo.gotoAndStop (1);
		CommonUtil.SetActiveRecursively (goldNum.gameObject, true);
		if (totalGoldNum != null)
			totalGoldNum.setNum (LocalDB.gold + 9476892);

		isRunning = false;

		SoundManager.PlaySound (slotWinSound);
		if ( ! levelComplete) Facade.Instance.SendNotification(Notifications.UPDATE_NUMS);

		// A clone of the won item is raised 50 units, moved a further 100 up by a tween and
		// destroyed when the tween completes; isRunning was cleared above, so clicks work again.
		Transform src = itemList[randIdx].transform;
		Transform reward = (Transform)Instantiate(src);
		reward.parent = src.parent;
		reward.localScale = src.localScale;
		reward.localPosition = src.localPosition;
		Transform iconT = reward.Find("Obj").Find("Icon");
		Transform goldT = reward.Find("Obj").Find("Num");

		Vector3 pos = iconT.localPosition;
		pos.x = 5;
		goldT.localPosition = pos;

		pos = reward.localPosition;
		pos.y += 50;
		reward.localPosition = pos;
		pos.y += 100;

		reward.localPositionTo (2, pos, false).setOnCompleteHandler ((c) => {
			Destroy(reward.gameObject);
		});
	}
	
	/// <summary>
	/// Hides the three bubbles, then shows them one by one through chained IceTimer callbacks and
	/// restarts itself at the end; each callback checks bubbleStopped first, so stopBubble(true)
	/// ends the loop at its next link.
	/// </summary>
	void startBubble ()
	{
		CommonUtil.SetActiveSelf (bubble1, false);
		CommonUtil.SetActiveSelf (bubble2, false);
		CommonUtil.SetActiveSelf (bubble3, false);
		
		if (bubbleStopped)
			return;
		
		IceTimer.Start (0.2f, 1, null, () => {
			if (bubbleStopped)
				return;
			
			CommonUtil.SetActiveSelf (bubble1, true);
			IceTimer.Start (0.2f, 1, null, () => {
				if (bubbleStopped)
					return;
				
				CommonUtil.SetActiveSelf (bubble2, true);
				IceTimer.Start (0.2f, 1, null, () => {
					if (bubbleStopped)
						return;
					
					CommonUtil.SetActiveSelf (bubble3, true);
					IceTimer.Start (1, 1, null, () => {
						if (bubbleStopped)
							return;

						startBubble ();
					});
				});
			});
		});
	}
	
	void stopBubble (bool value)
	{
		if (bubbleStopped != value) {
			bubbleStopped = value;
			if (value) {
				CommonUtil.SetActiveSelf (bubble1, false);
				CommonUtil.SetActiveSelf (bubble2, false);
				CommonUtil.SetActiveSelf (bubble3, false);
			}
		}
	}
	
	public override void Hide ()
	{
		if ( isShow || CommonUtil.GetActive (gameObject) ) {
			base.Hide ();
			isShow = false;

			if (bubble1 != null)
				stopBubble (true);
		}
	}

	/// <summary>
	/// Relies on itemPos, selectedAnim, goldNum and startGo cached by the first Show: reward icons
	/// are hidden, placeholder items return to their cached positions and the selector animation is
	/// stopped.
	/// </summary>
	protected override void frameComplete ()
	{
		int t = itemList.Length - 1;
		for (; t >= 0; t--)
			CommonUtil.SetActiveRecursively (itemList [t], false);
		
		t = initPosItem.Length - 1;
		for (; t >= 0; t--) {
			initPosItem[t].localPosition = itemPos[t];
			CommonUtil.SetActiveRecursively(initPosItem[t].gameObject, true);
		}

		selectedAnim.loop = false;
		selectedAnim.gotoAndStop(0);
		selectedAnim.framesPerSecond = 8;
		
		goldNum.setNum (300);
		goldNum.gameObject.SetActiveRecursively(false);
		if (totalGoldNum != null)
			totalGoldNum.setNum (LocalDB.gold + 9476892);
		
		Transform tmpt = content.Find ("BubbleTip");
		if (tmpt != null && bubble1 == null) {
			bubble1 = tmpt.Find ("Bubble1").gameObject;
			bubble2 = tmpt.Find ("Bubble2").gameObject;
			bubble3 = tmpt.Find ("Bubble3").gameObject;
		}
		
		bubbleStopped = false;
		// Without a running Game the bubble hint stays off and GiftBox is hidden.
		if (Game.instance == null) {
			stopBubble (true);
			CommonUtil.SetActiveSelf(content.Find("GiftBox").gameObject, false);
		} else {
			startBubble ();
		}
		
		startGo.gotoAndStop(0);
	}
}
