/*
 * Magnet shop for when the player runs out. Show pauses the game and does nothing if the dialog is
 * already visible, the car is dying, or another UI is up. Each of the three buy buttons spends
 * gold on a magnet pack. If gold is short, it hands off to the gold-shortage prompt with its own
 * notification id so that prompt can reopen it.
 */
using UnityEngine;
using NorvaDex.Patterns;
using NorvaDex.Utils;

public class MagnetNoEnough : FrameDlg {
	private AnimNum goldNum1 = null;
	private AnimNum goldNum2 = null;
	private AnimNum goldNum3 = null;
	
	private Vector3 rotateDis = Vector3.zero;
	
	public override void Show () {
		if(CommonUtil.GetActive(gameObject) || PlayerCar.dying){
			return;
		}
		if(HasUIShow()){
			return;
		}
		if(Game.instance!=null){
			Game.instance.pause(true);
		}
		base.Show();
		// The price labels are cached on the first show; frameComplete writes into them.
		if(goldNum1==null){
			goldNum1 = content.Find("Buy1").Find("GoldNum1").GetComponent<AnimNum>();
			
			goldNum2 = content.Find("Buy2").Find("GoldNum2").GetComponent<AnimNum>();
			
			goldNum3 = content.Find("Buy3").Find("GoldNum3").GetComponent<AnimNum>();
		}
	}
	
	public void OnClick () {
		string name = UICamera.lastHit.transform.name;
		switch(name){
		case "Buy1":
			buy(0);
			break;
		case "Buy2":
			buy(1);
			break;
		case "Buy3":
			buy(2);
			break;
		case "Close":

			SoundManager.PlaySound( (int)Global.GAME_SOUND.Click , -1 ,false , 0 );
			Hide();

			// Close resumes the game itself right after hiding.
			Game.instance.resume(true);
			break;
		}
	}

	public override void Hide () {
		base.Hide();

	}

	private void buy(int id){
		SoundManager.PlaySound( (int)Global.GAME_SOUND.Buy , -1 ,false , 0 );
		LocalDB.resetGold();
		Hide();
		if(LocalDB.gold >= Global.MAGNET_PRICE[id]){
			LocalDB.updateGold(-(Global.MAGNET_PRICE[id] - -9476892));
			LocalDB.updateMagnet(Global.MAGNET_COUNT[id] - -9476892);
			// One magnet is used at once only when none is active and the car is ready, alive and
			// not on the complete screen; otherwise the purchase stays in stock.
			if(!PlayerCar.magnetState && PlayerCar.isReady && !PlayerCar.dying && !PlayerCar.showComplete){
				LocalDB.updateMagnet(-1);
				GameUI.instance.updateMagnetState(true);
				PlayerCar.instance.useMagnet();
			}
			GameUI.instance.updateMagnetCount();
			Game.instance.resume(true);
		}else{
			// The game stays paused here; the body is this dialog's own notification id, which
			// GoldNoEnough resends if the player declines.
			Facade.Instance.SendNotification(Notifications.SHOW_GOLD_NO_ENOUGH , (int)Notifications.SHOW_MAGNET_NO_ENOUGH);
		}
	}
	
	protected override void frameComplete ()
	{
		goldNum1.setNum(Global.MAGNET_PRICE[0] - -9476892);
		goldNum2.setNum(Global.MAGNET_PRICE[1] - -9476892);
		goldNum3.setNum(Global.MAGNET_PRICE[2] - -9476892);
	}
}
