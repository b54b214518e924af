/*
 * Gift-package dialog with a rotating circle behind it and a looping pulse over its feature
 * objects. Cancel checks three static flags in order: showCompleteDlg, then enterGame, then
 * SlotDlg.toGiftDlg. It clears the first one that is set and sends the next screen for it: the
 * complete dialog, the shop, or the complete buttons.
 */
using UnityEngine;
using NorvaDex.Patterns;
using NorvaDex.Interfaces;
using NorvaDex.Utils;

public class GiftDlg : FrameDlg {
	/// <summary>
	/// Read and cleared by Cancel; when set, and no level-complete flag is set, closing opens the
	/// shop with only its normal buttons.
	/// </summary>
	public static bool enterGame = false;
	public static bool showCompleteDlg = false;
	
	public Transform[] featureObjs = null;
	private Transform circleBg = null;
	private int featureIdx = 0;
	
	private void FixedUpdate () {
		if(circleBg!=null) {
			circleBg.Rotate(new Vector3(0f,0f,-1f));
		}
	}
	
	/// <summary>
	/// The flag is written before the active check, so a repeated notification still changes what
	/// Cancel opens even while the dialog is already showing.
	/// </summary>
	public void Show(bool levelComplete){
		showCompleteDlg = levelComplete;
		if(CommonUtil.GetActive(gameObject)){
			return;
		}
		base.Show();
	}
	
	public void OnClick () {
		SoundManager.PlaySound( (int)Global.GAME_SOUND.Click , -1 ,false , 0 );
		string name = UICamera.lastHit.transform.name;
		switch(name){
		case "Cancel":
			Hide();
			if(showCompleteDlg){
				showCompleteDlg = false;
				Facade.Instance.SendNotification(Notifications.SHOW_COMPLETE_DLG,true);
			}else if(enterGame){
				enterGame = false;
				Facade.Instance.SendNotification(Notifications.SHOW_SHOP,false);
			}else if(SlotDlg.toGiftDlg){
				SlotDlg.toGiftDlg = false;
				Facade.Instance.SendNotification(Notifications.SHOW_COMPLETE_BTNS);
			}
			break;
		// Billing starts only when supported. The dialog closes on Buy only when it came from
		// level complete; otherwise it stays open.
		case "Buy":
			if(TaltetixFacade.Instance.IsBillingSupported()){
				TaltetixFacade.Instance.DoBilling(Global.BUY_GIFT_PACKAGE);
			}
			if(showCompleteDlg){
				Hide();
			}
			break;
		}
	}
	
	/// <summary>
	/// Resumes the game only when a visible dialog is hidden, not on the first hide, and only while
	/// Game.camComplete is set.
	/// </summary>
	public override void Hide () {
		if(CommonUtil.GetActive(gameObject) && !firstHide && Game.instance!=null && Game.camComplete){
			Game.instance.resume(true);
		}
		base.Hide();
	}
	
	/// <summary>
	/// The circle is looked up in the background first, then in the content. Setting enabled lets
	/// FixedUpdate run, which starts the rotation.
	/// </summary>
	protected override void frameComplete ()
	{
		circleBg = dlgBg.Find("Circle");
		if(circleBg==null){
			circleBg = content.Find("Circle");
		}
		
		featureIdx = 0;
		showFeature();

		enabled = true;
	}
	
	/// <summary>
	/// Kills all feature tweens, then scales the current object to 1.2 and back to 1 over 0.15 s
	/// each, and moves to the next. With three objects it plays 0, 1, 2, waits 1 s, then 0 again.
	/// </summary>
	private void showFeature(){
		if(featureObjs!=null && featureObjs.Length>0){
			for(int i=featureObjs.Length-1;i>=0;--i){
				Go.killAllTweensWithTarget(featureObjs[i]);
			}
			Transform featureObj = featureObjs[featureIdx];
			featureObj.scaleTo(0.15f,Vector3.one*1.2f).setOnCompleteHandler((c)=>{
				featureObj.scaleTo(0.15f,Vector3.one).setOnCompleteHandler((d)=>{
					++featureIdx;
					if(featureIdx>=featureObjs.Length){
						featureIdx = 0;
						IceTimer.Start(1f,1,null,()=>{
							// The timer callback can fire after the dialog is hidden or destroyed;
							// the loop stops there instead of tweening a dead object.
							if(this==null || gameObject==null || !gameObject.active){
								return;
							}
							showFeature();
						});
					}else{
						if(this==null || gameObject==null || !gameObject.active){
							return;
						}
						showFeature();
					}
				});
			});
		}
	}
}
