/*
 * Runs the in-game pause dialog: showing it pauses the game, and hiding it resumes the game under
 * matching conditions. On the first show it looks up its widgets and builds the music and sound
 * Bars. Every show then refreshes the level number, the volume bars and the slip/gravity control
 * icons. While gravity control is on, FixedUpdate rocks the gravity icon back and forth.
 */
using NorvaDex.Patterns;
using NorvaDex.Utils;
using UnityEngine;

public class PauseDlg : FrameDlg {
	
	private UISpriteAnimation bigLevel;
	private AnimNum subLevel;
	private Bar musicBar;
	private Bar soundBar;
	private UISpriteAnimation slipBtn;
	private UISpriteAnimation gravityBtn;
	private AutoBalloonScale leftBalloon;
	private AutoBalloonScale rightBalloon;
	
	private Vector3 gravityOriginAngle = Vector3.zero;
	private float angleDis = 1f;
	private float moveDis = 0.8f;
	
	void FixedUpdate() {
		if(LocalDB.useGravitySensor) {
			Vector3 a = gravityBtn.transform.localEulerAngles;
			// DeltaAngle gives a signed gap in -180..180 even though localEulerAngles runs 0..360.
			// At z = 31 it is -31, so the 1-degree step reverses and the icon swings to about 31
			// degrees each way.
			float angle = Mathf.DeltaAngle(a.z, 0);
			if(angle > 30 || angle < -30) {
				angleDis = -angleDis;
			}
			a.z += angleDis;
			gravityBtn.transform.localEulerAngles = a;
		} else {
			gravityBtn.transform.localEulerAngles = gravityOriginAngle;
		}
	}
	
	public override void Show() {
		// The call does nothing if the dialog is already visible or the player is dying. If a Game
		// exists but its camera is not ready, it also returns before pausing.
		if(CommonUtil.GetActive(gameObject) || PlayerCar.dying) {return;}
		
		if(Game.instance != null) {
			if(!Game.camComplete) {return;}
			Game.instance.pause(true);
		}
		
		base.Show();
		
		// Widget lookups happen once, on the first show.
		if(bigLevel == null) {
			Transform title = content.Find("Title");
			bigLevel = title.Find("BigLevel").GetComponent<UISpriteAnimation>();
			bigLevel.RebuildSpriteList();
			subLevel = title.Find("SubLevel").GetComponent<AnimNum>();
			musicBar = new Bar("music", content.Find("MusicBar"));
			soundBar = new Bar("sound", content.Find("SoundBar"));
			
			title = content.Find("Slip");
			slipBtn = title.Find("Icon").GetComponent<UISpriteAnimation>();
			slipBtn.RebuildSpriteList();
			leftBalloon = title.Find("LeftHand").GetComponent<AutoBalloonScale>();
			rightBalloon = title.Find("RightHand").GetComponent<AutoBalloonScale>();
			
			gravityBtn = content.Find("Gravity").Find("Icon").GetComponent<UISpriteAnimation>();
			gravityBtn.RebuildSpriteList();
			gravityOriginAngle = gravityBtn.transform.localEulerAngles;
			
		}
		if(LocalDB.useGravitySensor) {
			slipBtn.gotoAndStop(1);
			gravityBtn.gotoAndStop(0);
			leftBalloon.auto = false;
			rightBalloon.auto = false;
		} else {
			slipBtn.gotoAndStop(0);
			gravityBtn.gotoAndStop(1);
			leftBalloon.auto = true;
			rightBalloon.auto = true;
		}
		bigLevel.gotoAndStop(SelectLevel.curBigLevel);
		// The sub-level display counts from one, so curSubLevel 0 shows 1.
		subLevel.setNum(SelectLevel.curSubLevel+1);
		
		// updateValue sends the stored volumes to SoundManager and sets each bar's muted icon,
		// which the Bar constructor leaves on the audible frame.
		musicBar.updateValue(LocalDB.musicVolume);
		soundBar.updateValue(LocalDB.soundVolume);
	}
	
	public void OnClick() {
		
		SoundManager.PlaySound((int)Global.GAME_SOUND.Click, -1, false, 0);
		
		string name = UICamera.lastHit.transform.name;
		
		switch(name) {
			case "Menu": {
				Hide();
				Facade.Instance.SendNotification(Notifications.SHOW_SELECT_LEVEL);
				break;
			}
			case "Restart": {
				Hide();
				// For level 2, sub-level 3, this stores "2_3" and sends ENTER_GAME with "lv2".
				LevelItem.clickedItemName = SelectLevel.curBigLevel+"_"+SelectLevel.curSubLevel;
				Facade.Instance.SendNotification(Notifications.ENTER_GAME, "lv"+SelectLevel.curBigLevel);
				break;
			}
			case "Resume": {
				Hide();
				break;
			}
			case "GiftBox": {
				showGiftDlg();
				break;
			}
			// Slip and Gravity both flip the current mode no matter which icon was tapped, and
			// GameUI then refreshes its controls.
			case "Slip": {
				if(LocalDB.useGravitySensor) {
					slipBtn.gotoAndStop(0);
					gravityBtn.gotoAndStop(1);
					LocalDB.updateUseGravity(false);
					leftBalloon.auto = true;
					rightBalloon.auto = true;
				} else {
					slipBtn.gotoAndStop(1);
					gravityBtn.gotoAndStop(0);
					LocalDB.updateUseGravity(true);
					leftBalloon.auto = false;
					rightBalloon.auto = false;
				}
				GameUI.instance.updateControl();
				break;
			}
			case "Gravity": {
				if(!LocalDB.useGravitySensor) {
					slipBtn.gotoAndStop(1);
					gravityBtn.gotoAndStop(0);
					LocalDB.updateUseGravity(true);
					leftBalloon.auto = false;
					rightBalloon.auto = false;
				} else {
					slipBtn.gotoAndStop(0);
					gravityBtn.gotoAndStop(1);
					LocalDB.updateUseGravity(false);
					leftBalloon.auto = true;
					rightBalloon.auto = true;
				}
				GameUI.instance.updateControl();
				break;
			}
		}
	}
	
	public override void Hide() {
		if(CommonUtil.GetActive(gameObject) && !firstHide && Game.instance != null && Game.camComplete) {
			Game.instance.resume(true);
		}
		base.Hide();
	}
	
	void showGiftDlg() {
		// Calling base.Hide skips this class's Hide, so the game stays paused while the gift
		// dialog is open.
		base.Hide();
		Facade.Instance.SendNotification(Notifications.SHOW_GIFT_DLG, false);
	}

	#region implemented abstract members of FrameDlg
	
	protected override void frameComplete() {
		enabled = true;
	}
	
	#endregion
}
