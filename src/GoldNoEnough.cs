/*
 * Gold-shortage prompt. fromId records the notification that opened it, or -1 if none. Yes starts
 * a gold purchase, or sends notification 13 when no id is set and shopShowAllBtn is true. When an
 * id is set, No resends it 0.25 s later, but only if no other UI is showing.
 */
using UnityEngine;
using NorvaDex.Interfaces;
using NorvaDex.Patterns;
using NorvaDex.Utils;

public class GoldNoEnough : BasePopupUI {
	/// <summary>
	/// -1 means the prompt was not opened from another dialog, so No just closes it.
	/// </summary>
	public static int fromId = -1;
	
	public void Show(int id){
		fromId = id;
		base.Show();
	}
	
	public void OnClick () {
		SoundManager.PlaySound( (int)Global.GAME_SOUND.Click , -1 ,false , 0 );
		string name = UICamera.lastHit.transform.name;
		switch(name){
		case "Yes":
			Hide();
			if(fromId>=0){
				if(TaltetixFacade.Instance.IsBillingSupported()){
					TaltetixFacade.Instance.DoBilling(Global.BUY_GOLD1);
				}
			}else if(Global.shopShowAllBtn){
				Facade.Instance.SendNotification(13);
			}else{
				if(TaltetixFacade.Instance.IsBillingSupported()){
					TaltetixFacade.Instance.DoBilling(Global.BUY_GOLD1);
				}
			}
			break;
		case "No":
			Hide();
			if(fromId>=0){
				// The delay lets this hide finish before the earlier dialog is reopened; HasUIShow
				// stops it from opening on top of another popup.
				IceTimer.Start(0.25f,1,null,()=>{
					if(!HasUIShow()){
						Facade.Instance.SendNotification( fromId );
					}
				});
			}
			break;
		}
	}
}
