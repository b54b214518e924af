using UnityEngine;
using NorvaDex;
using NorvaDex.Patterns;
using NorvaDex.Interfaces;
using System.Collections.Generic;

/// <summary>
/// Every path that leaves this screen removes the mediator before loading the next scene, so it
/// stops receiving notifications first.
/// </summary>
public class SelectLevelMediator : Mediator {

    private SelectLevel selectLevel;
    private Loading loading;
	private GiftDlg gift;

	/// <summary>
	/// The popup path must exist in the scene. The gift dialog starts hidden, and loading is
	/// initialised before any Load call.
	/// </summary>
	public SelectLevelMediator(SelectLevel selectLevel) {
		Transform popup = GameObject.Find("/Popup/Camera/Anchor/Popup").transform;
		
		loading = popup.Find("Loading").GetComponent<Loading>();
		gift = popup.Find("GiftDlg").GetComponent<GiftDlg>();
		gift.Hide ();
		loading.init();
		
		EndLoading endLoad = popup.Find("EndLoading").GetComponent<EndLoading>();
		endLoad.Show (null);
		
		this.selectLevel = selectLevel;
	}
	
	public override void OnRegister() {
		// Registering this mediator shows the screen at once.
		SendNotification(GameNotify.SHOW_SELECTLEVEL);
	}
	
	public override IList<int> ListNotificationInterests() {
		IList<int> notifyList = new List<int>();
		notifyList.Add(GameNotify.SHOW_SELECTLEVEL);
		notifyList.Add(GameNotify.SHOW_MAINMENU);
		notifyList.Add(GameNotify.START_GAME);
		notifyList.Add(GameNotify.SHOW_SHOP_COMMENT);
		notifyList.Add(GameNotify.RECEIVE_PAYMENT_SUCCESSS);
		notifyList.Add(GameNotify.RECEIVE_PAYMENT_FAIL);
		notifyList.Add(GameNotify.SHOW_PAYMENT_SHOP);
		notifyList.Add(GameNotify.SHOW_GIFTDLG);
		notifyList.Add(GameNotify.BUY_GOLDNUMS);
		notifyList.Add(GameNotify.SHOW_UNLOCKDLG);
		return notifyList;
	}
	
	public override void HandleNotification(INotification notification) {
		object body = notification.Body;
		int notifyName = notification.Name;
		System.Action action = notification.Action;

		switch (notifyName) {
		case GameNotify.SHOW_SELECTLEVEL:
			this.selectLevel.Show();
			break;
		case GameNotify.SHOW_MAINMENU: {
			Facade.Instance.RemoveMediator(this.MediatorName);
			this.loading.Load("MainMenu");
			break;
			}
		case GameNotify.START_GAME: {
			Facade.Instance.RemoveMediator(this.MediatorName);
			this.loading.Load("lv0");
			break;
			}
			
		case GameNotify.SHOW_SHOP_COMMENT:
			// The body must be a boxed bool. Unboxing null or another type throws.
			Global.shopShowAllBtn = (bool)body;
			Global.shopFromScene = "SelectLevel";
			Facade.Instance.RemoveMediator(this.MediatorName);
			this.loading.Load("Shop");
			break;
			
		case GameNotify.RECEIVE_PAYMENT_SUCCESSS:
			// Payment results must carry a boxed int body.
			this.selectLevel.receivePayment((int)body);
			break;
		case GameNotify.RECEIVE_PAYMENT_FAIL:
			this.selectLevel.receivePaymentFail((int)body);
			break;
			
		case GameNotify.SHOW_PAYMENT_SHOP: {
			Facade.Instance.RemoveMediator(this.MediatorName);
			this.loading.Load("Payment");

			break;
			}
		case GameNotify.SHOW_GIFTDLG:
			this.gift.Show((bool)body);
			break;
		case GameNotify.BUY_GOLDNUMS:
			this.selectLevel.updateGoldNums ();
			break;
		case GameNotify.SHOW_UNLOCKDLG:
			break;
		}
		
	}
}
