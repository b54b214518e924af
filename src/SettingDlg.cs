/*
 * Settings dialog that toggles between gravity-sensor and slip control and shows the music and
 * sound volume bars. Show builds the bars and looks up the icons on first display only, then syncs
 * the icon frames and hand-balloon animation with LocalDB.useGravitySensor. OnClick switches the
 * mode by the clicked object's name and saves it through LocalDB. While gravity is on, FixedUpdate
 * swings the gravity icon back and forth; otherwise it restores the angle saved at first Show.
 */
using UnityEngine;
using NorvaDex.Patterns;
using NorvaDex.Interfaces;

public class SettingDlg : FrameDlg {
	
	private Bounds bounds;
	
	private Bar musicBar;
	private Bar soundBar;
	private UISpriteAnimation slipBtn;
	private UISpriteAnimation gravityBtn;
	
	private AutoBalloonScale leftBalloon;
	private AutoBalloonScale rightBalloon;
	
	void Update() {
		// Escape or Home closes the dialog.
		if(Input.GetKeyDown(KeyCode.Escape) || Input.GetKeyDown(KeyCode.Home)) {
			this.Hide();
		}
	}

	void FixedUpdate() {
		if(LocalDB.useGravitySensor) {
			Vector3 angle = gravityBtn.transform.localEulerAngles;
			// DeltaAngle maps z into -180..180 around 0, so 350 reads as -10; passing ±30 reverses
			// the 1-degree step, giving a swing of about 30 degrees each side.
			float deltaAngle = Mathf.DeltaAngle(angle.z, 0f);
			if(deltaAngle > 30f || deltaAngle < -30f) {
				angleDis = -angleDis;
			}
			
			angle.z += angleDis;
			gravityBtn.transform.localEulerAngles = angle;
			
		}
		else {
			gravityBtn.transform.localEulerAngles = gravityOriginAngle;
		}
	}
	
	private Vector3 gravityOriginAngle = Vector3.zero;
	private float angleDis = 1f;
	private float moveDis = 0.8f;
	
	public override void Show() {
		base.Show();
		// musicBar doubles as a first-show flag for all the lookups below.
		if (musicBar == null) {
			// The collider is enabled just long enough to read its bounds, then disabled again.
			this.collider.enabled = true;
			
			bounds = this.collider.bounds;
			
			musicBar = new Bar("music", content.Find("MusicBar"));
			soundBar = new Bar("sound", content.Find("SoundBar"));
			
			this.collider.enabled = false;
			
			Transform slip = content.Find("Slip");
			slipBtn = slip.Find("Icon").GetComponent<UISpriteAnimation>();
			slipBtn.RebuildSpriteList();
			leftBalloon = slip.Find("LeftHand").GetComponent<AutoBalloonScale>();
			rightBalloon = slip.Find("RightHand").GetComponent<AutoBalloonScale>();
			
			gravityBtn = content.Find("Gravity").Find("Icon").GetComponent<UISpriteAnimation>();
			gravityBtn.RebuildSpriteList();
			gravityOriginAngle = gravityBtn.transform.localEulerAngles;
		}
		
		// The two icons always show opposite frames, and the balloons animate only in slip mode.
		if(LocalDB.useGravitySensor){
			slipBtn.gotoAndStop(1);
			gravityBtn.gotoAndStop(0);
			
			leftBalloon.auto = false;
			rightBalloon.auto = false;
		}
		else {
			slipBtn.gotoAndStop(0);
			gravityBtn.gotoAndStop(1);
			
			leftBalloon.auto = true;
			rightBalloon.auto = true;
		}
		
		musicBar.updateValue(LocalDB.musicVolume);
		soundBar.updateValue(LocalDB.soundVolume);
	}

	public void OnClick() {
		SoundManager.PlaySound(0);
		string name = UICamera.lastHit.transform.name;
		switch(name) {
		// Slip and Gravity each flip the current mode rather than selecting their own, so either
		// button toggles it.
		case "Slip":
			if(LocalDB.useGravitySensor) {
				slipBtn.gotoAndStop(0);
				gravityBtn.gotoAndStop(1);
				LocalDB.updateUseGravity(false);
				
				leftBalloon.auto = true;
				rightBalloon.auto = true;
			}
			else {
				slipBtn.gotoAndStop(1);
				gravityBtn.gotoAndStop(0);
				LocalDB.updateUseGravity(true);
				
				leftBalloon.auto = false;
				rightBalloon.auto = false;
			}
			break;
		case "Gravity":
			if(!LocalDB.useGravitySensor) {
				slipBtn.gotoAndStop(1);
				gravityBtn.gotoAndStop(0);
				LocalDB.updateUseGravity(true);
				
				leftBalloon.auto = false;
				rightBalloon.auto = false;
			}
			else {
				slipBtn.gotoAndStop(0);
				gravityBtn.gotoAndStop(1);
				LocalDB.updateUseGravity(false);
				
				leftBalloon.auto = true;
				rightBalloon.auto = true;
			}
			break;
		case "CloseBtn":
			this.Hide();
			break;
		}
	}
	
	protected override void frameComplete() {
		// Re-enables this component, and with it Update and FixedUpdate, once the frame animation
		// completes.
		enabled = true;
	}
}
