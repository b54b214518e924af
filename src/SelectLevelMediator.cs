/*
 * Connects the level-select scene to the notification facade. The constructor finds the shared
 * popup root, hides the gift dialog, prepares the loading screen and shows the end-loading screen.
 * HandleNotification then either drives SelectLevel's UI or leaves the scene. Each scene switch
 * removes this mediator from the facade before calling Loading.Load, so it stops receiving
 * notifications once the next scene starts loading.
 */
using UnityEngine;
using NorvaDex;
using NorvaDex.Patterns;
using NorvaDex.Interfaces;
using System.Collections.Generic;

public class SelectLevelMediator : Mediator {

    private SelectLevel selectLevel;
    private Loading loading;
	private GiftDlg gift;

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
		// Registering immediately sends SHOW_SELECT_LEVEL, which this mediator handles itself by
		// showing the select-level UI.
		SendNotification(Notifications.SHOW_SELECT_LEVEL);
	}
	
	public override IList<int> ListNotificationInterests() {
		// Only these ids reach HandleNotification, so a new case there also needs an entry here.
		IList<int> notifyList = new List<int>();
		notifyList.Add(Notifications.SHOW_SELECT_LEVEL);
		notifyList.Add(Notifications.SHOW_MAIN);
		notifyList.Add(Notifications.ENTER_GAME);
		notifyList.Add(Notifications.SHOW_SHOP);
		notifyList.Add(Notifications.RECEIVE_PAYMENT_SUCCESS);
		notifyList.Add(Notifications.RECEIVE_PAYMENT_FAIL);
		notifyList.Add(Notifications.SHOW_PAYMENT_DLG);
		notifyList.Add(Notifications.SHOW_GIFT_DLG);
		notifyList.Add(Notifications.UPDATE_NUMS);
		notifyList.Add(Notifications.SHOW_SECRET_CAR_DLG);
		return notifyList;
	}
	
	public override void HandleNotification(INotification notification) {
		object body = notification.Body;
		int notifyName = notification.Name;
		System.Action action = notification.Action;

		switch (notifyName) {
		case Notifications.SHOW_SELECT_LEVEL:
			this.selectLevel.Show();
			break;
		case Notifications.SHOW_MAIN: {
			Facade.Instance.RemoveMediator(this.MediatorName);
			this.loading.Load("MainMenu");
			break;
			}
		case Notifications.ENTER_GAME: {
			Facade.Instance.RemoveMediator(this.MediatorName);
			this.loading.Load("lv0");
			break;
			}
			
		case Notifications.SHOW_SHOP:
			// The body must be a bool, or the cast throws; the origin scene is recorded in Global
			// as SelectLevel.
			Global.shopShowAllBtn = (bool)body;
			Global.shopFromScene = "SelectLevel";
			Facade.Instance.RemoveMediator(this.MediatorName);
			this.loading.Load("Shop");
			break;
			
		case Notifications.RECEIVE_PAYMENT_SUCCESS:
			// Payment notifications carry an int body that is passed straight to SelectLevel.
			this.selectLevel.receivePayment((int)body);
			break;
		case Notifications.RECEIVE_PAYMENT_FAIL:
			this.selectLevel.receivePaymentFail((int)body);
			break;
			
		case Notifications.SHOW_PAYMENT_DLG: {
			Facade.Instance.RemoveMediator(this.MediatorName);
			this.loading.Load("Payment");

			break;
			}
		case Notifications.SHOW_GIFT_DLG:
			// Body is cast to bool, as LevelItem sends false when it opens the gift dialog.
			this.gift.Show((bool)body);
			break;
		case Notifications.UPDATE_NUMS:
			this.selectLevel.updateGoldNums ();
			break;
		case Notifications.SHOW_SECRET_CAR_DLG:
			// Listed among the interests but handled as a no-op.
			break;
		}
		
	}
}
