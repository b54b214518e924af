/*
 * Runs a gift-offer dialog. When its frame animation completes, it finds a Circle sprite to spin
 * in FixedUpdate and pulses the featureObjs one after another. Buy hides the dialog and, if
 * billing is supported, requests billing item 10.
 */
using NorvaDex.Patterns;
using NorvaDex.Utils;
using UnityEngine;

public class NewPlayerGiftDlg : FrameDlg {
	
	public Transform[] featureObjs;
	
	private Transform circleBg;
	
	private int featureIdx;
	
	void FixedUpdate() {
		if(circleBg!=null) {
			circleBg.Rotate(new Vector3(0, 0, -1));
		}
	}
	
	public void OnClick() {
		
		SoundManager.PlaySound((int)Global.GAME_SOUND.Click, -1, false, 0);
		
		string name = UICamera.lastHit.transform.name;
		
		switch(name) {
			case "Cancel": {
				Hide();
				break;
			}
			case "Buy": {
				Hide();
				if(TaltetixFacade.Instance.IsBillingSupported()) {
					TaltetixFacade.Instance.DoBilling(10);
				}
				break;
			}
		}
	}

	protected override void frameComplete() {
		circleBg = dlgBg.Find("Circle");
		if(circleBg==null) {
			circleBg = content.Find("Circle");
		}
		
		featureIdx = 0;
		
		showFeature();
		
		enabled = true;
	}
	
	/// <summary>
	/// Stops running tweens on every feature, grows the current one to 1.2 and back in 0.15 s each,
	/// then moves to the next. After the last one it wraps to 0 and waits 1 s. The null and active
	/// checks end the chain once the dialog is destroyed or inactive.
	/// </summary>
	void showFeature() {
		if(featureObjs!=null && featureObjs.Length > 0) {
			for(int i = featureObjs.Length -1; i >= 0; i --) {
				Go.killAllTweensWithTarget(featureObjs[i]);
			}
			
			Transform f = featureObjs[featureIdx];
			f.scaleTo(0.15f, Vector3.one * 1.2f).setOnCompleteHandler(c => {
				f.scaleTo(0.15f, Vector3.one).setOnCompleteHandler(d => {
					featureIdx ++;
					if(featureIdx >= featureObjs.Length) {
						featureIdx = 0;
						IceTimer.Start(1.0f, 1, null, () => {
							if(this == null || gameObject == null || !gameObject.active) {return;}
							showFeature();
						});
					} else {
						if(this == null || gameObject == null || !gameObject.active) {return;}
						showFeature();
					}
				});
			});
		}

	}
}
