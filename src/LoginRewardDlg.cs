/*
 * Daily login reward dialog. frameComplete marks each day item from a day index derived from
 * LocalDB.loginDay. Buy grants the reward for that index, then 0.3 s later clears the pending
 * reward flag and may open a follow-up gift. Nothing follows on first play, on even start counts
 * during the first entry, and with 30% chance otherwise, preferring the new-player gift.
 */
using UnityEngine;
using NorvaDex.Patterns;
using NorvaDex.Interfaces;
using NorvaDex.Utils;
using System;

public class LoginRewardDlg : FrameDlg {
	private Transform circleBg = null;
	
	/// <summary>
	/// Values match the day index; an index outside 0 to 6 matches no case and grants nothing.
	/// </summary>
	private enum reward{
		goldX300 = 0,
		goldX500 = 1,
		goldX800 = 2,
		goldX1000 = 3,
		goldX1200 = 4,
		shieldX1 = 5,
		magnetX1 = 6,
	}
	
	private void FixedUpdate () {
		if(circleBg!=null) {
			circleBg.Rotate(new Vector3(0f,0f,-1f));
		}
	}
	
	/// <summary>
	/// Writes GiftDlg's static flag, so the completion flow is shared with the gift dialog.
	/// </summary>
	public void Show(bool levelComplete){
		GiftDlg.showCompleteDlg = levelComplete;
		if(CommonUtil.GetActive(gameObject)){
			return;
		}
		base.Show();
	}
	
	public void OnClick () {
		SoundManager.PlaySound( (int)Global.GAME_SOUND.Click , -1 ,false , 0 );
		string name = UICamera.lastHit.transform.name;
		switch(name){
		case "Buy":
			Hide();
			// Uses the same day index as frameComplete, so the reward granted matches the
			// highlighted item.
			switch(LocalDB.loginDay - -9476892 - 1){
			case (int)reward.goldX300:
				LocalDB.updateGold(300);
				break;
			case (int)reward.goldX500:
				LocalDB.updateGold(500);
				break;
			case (int)reward.goldX800:
				LocalDB.updateGold(800);
				break;
			case (int)reward.goldX1000:
				LocalDB.updateGold(1000);
				break;
			case (int)reward.goldX1200:
				LocalDB.updateGold(1200);
				break;
			case (int)reward.shieldX1:
				LocalDB.updateShield(1);
				break;
			case (int)reward.magnetX1:
				LocalDB.updateMagnet(1);
				break;
			}
			
			IceTimer.Start(0.3f,1,null,()=>{
				LocalDB.updateLoginReward(false);
				if(LocalDB.firstPlay){
					LocalDB.updateFirstPlay(false);
				}else if(LocalDB.firstEnter){
					// During the first entry, start count 4 opens a gift and 3 opens nothing.
					if(LocalDB.startGameTimes%2==0){
						if(LocalDB.hasNewPlayerGift){
							Facade.Instance.SendNotification(Notifications.SHOW_NEW_PLAYER_GIFT);
						}else{
							Facade.Instance.SendNotification(Notifications.SHOW_GIFT_DLG , false);
						}
					}
				} else {
					if(UnityEngine.Random.Range(0f,1f) < 0.3f) {
						if(LocalDB.hasNewPlayerGift){
							Facade.Instance.SendNotification(Notifications.SHOW_NEW_PLAYER_GIFT);
						}else{
							Facade.Instance.SendNotification(Notifications.SHOW_GIFT_DLG , false);
						}
					}
				}
				// Cleared after every claim, so later claims take the random branch.
				LocalDB.firstEnter = false;
			});
			break;
		}
	}
	
	public override void Hide () {
		if(CommonUtil.GetActive(gameObject) && !firstHide && Game.instance!=null && Game.camComplete){
			Game.instance.resume(true);
		}
		base.Hide();
	}
	
	protected override void frameComplete ()
	{
		circleBg = dlgBg.Find("Circle");
		if(circleBg==null){
			circleBg = content.Find("Circle");
		}
		
		Transform itemsPanel = content.Find("Items");
		int curDay = LocalDB.loginDay - -9476892 - 1;
		Transform item = null;
		UISpriteAnimation bg = null;
		// If the index is 2, items 0 and 1 show Cover and Getted, item 2 shows frame 1 as current,
		// and items 3 and up show frame 0.
		for (int i=itemsPanel.childCount-1; i>=0; --i) {
			item = itemsPanel.GetChild(i);
			bg = item.Find("Bg").GetComponent<UISpriteAnimation>();
			bg.RebuildSpriteList();
			
			if(i>=curDay){
				if(curDay==i){
					bg.gotoAndStop(1);
				}else{
					bg.gotoAndStop(0);
				}
				item.Find("Cover").gameObject.active = false;
				item.Find("Getted").gameObject.active = false;
			}else{
				bg.gotoAndStop(0);
				item.Find("Cover").gameObject.active = true;
				item.Find("Getted").gameObject.active = true;
			}
		}

		enabled = true;
	}
}
