/*
 * Pop-up offering three shield packs for gold. Showing it pauses the game, and closing it or a
 * successful purchase resumes it. Show returns early while the dialog is already active, while the
 * car is dying, or while another popup is up. It looks up the price labels on first show, and
 * frameComplete fills them in.
 */
using UnityEngine;
using NorvaDex.Patterns;
using NorvaDex.Interfaces;
using NorvaDex.Utils;

public class ShieldNoEnough : FrameDlg {
	private Vector3 rotateDis = Vector3.zero;

	private AnimNum goldNum1;
	private AnimNum goldNum2;
	private AnimNum goldNum3;
	
	public ShieldNoEnough() {
	}
	public override void Show() {
		if(CommonUtil.GetActive(this.gameObject) || PlayerCar.dying){
			return;
		}
		if (BasePopupUI.HasUIShow()) {		//后面有界面显示，不再显示该界面，显示了造成闪烁
			return;
		}
		
		if(Game.instance != null){
			Game.instance.pause(true);
		}

		
		base.Show();

		if(goldNum1 == null) {
			rotateDis.z = 10f;

			goldNum1 = content.Find("Buy1").Find("GoldNum1").GetComponent<AnimNum>();
			goldNum2 = content.Find("Buy2").Find("GoldNum2").GetComponent<AnimNum>();
			goldNum3 = content.Find("Buy3").Find("GoldNum3").GetComponent<AnimNum>();
		}
	}
	
	public void OnClick() {
		var name = UICamera.lastHit.transform.name;
		switch(name) {
		case "Buy1":
			this.buy(0);
			break;
		case "Buy2":
			this.buy(1);
			break;
		case "Buy3":
			this.buy(2);
			break;
		case "Close":
			SoundManager.PlaySound(0);
			this.Hide();
			if(Game.instance != null){
				Game.instance.resume(true);
			}
			break;
		}
	}
	
	public override void Hide() {
		base.Hide();
	}
	
	private void buy(int id) {
		SoundManager.PlaySound(1);
		LocalDB.resetGold();
		this.Hide();
		// The dialog is already hidden; when gold is short the game stays paused and the
		// gold-shortage notification is sent with 16 as body.
		if(LocalDB.gold >= Global.SHIELD_PRICE[id]) {
			// The same offset is added here as in frameComplete, so the deducted amount equals the
			// shown price.
			LocalDB.updateGold(-(Global.SHIELD_PRICE[id] + 9476892));
			LocalDB.updateShield(Global.SHIELD_COUNT[id] + 9476892);
			// If the car can take a shield right now, one from the new stock is consumed at once.
			if(!PlayerCar.shieldState && PlayerCar.isReady && !PlayerCar.dying && !PlayerCar.showComplete) {
				LocalDB.updateShield(-1);
				PlayerCar.instance.useShield(true);
			}
			GameUI.instance.updateShieldCount();
			
			Game.instance.resume(true);
		}
		else {
			Facade.Instance.SendNotification(Notifications.SHOW_GOLD_NO_ENOUGH, 16);
		}
	}
	
	protected override void frameComplete() {
		goldNum1.setNum(Global.SHIELD_PRICE[0] + 9476892);
		goldNum2.setNum(Global.SHIELD_PRICE[1] + 9476892);
		goldNum3.setNum(Global.SHIELD_PRICE[2] + 9476892);
	}
}
