/*
 * Mediator for the in-game popups. OnRegister finds each dialog by child name under the popup
 * anchor, caches it, and hides it, so it must run before any notification is handled.
 * HandleNotification then shows or hides those dialogs, or passes payment results to
 * GameUI.instance. Cases that switch scene first remove this mediator from the facade and then
 * start the Loading transition, so this mediator handles nothing more for the scene it is leaving.
 */
using NorvaDex.Interfaces;
using NorvaDex.Patterns;
using System.Collections.Generic;
using UnityEngine;

public class GameUIMediator : Mediator {
	private PauseDlg pause;
	private CompleteDlg complete;
	private Loading loading;
		
	private FailedDlg failed;
	private HelpDlg help;
	private MagnetNoEnough magnetNoEnough;
	private ShieldNoEnough shieldNoEnough;
	private ReviveDlg revive;
	private ReviewDlg review;
	private SlotDlg slot;
	private GoldNoEnough goldNoEnough;
	private AllHelp allHelp;
	private GiftDlg giftDlg;
	private SecretCarDlg secretCar;
	private TaskDlg task;
    private CheatDlg cheatDlg;

	public GameUIMediator():base() {
	}

	/// <summary>
	/// Each Transform.Find here returns null if the named child is missing, and the GetComponent
	/// call on it then throws, so every name must exist under the popup anchor.
	/// </summary>
	public override void OnRegister () {
		Transform anchorTransform = GameObject.Find("/UIRoot/Camera/Anchor/GameUI").transform;
		
		anchorTransform = GameObject.Find("/Popup/Camera/Anchor/Popup").transform;
		
		pause = anchorTransform.Find("Pause").GetComponent<PauseDlg>();
		complete = anchorTransform.Find("Complete").GetComponent<CompleteDlg>();
		failed = anchorTransform.Find("Failed").GetComponent<FailedDlg>();
		help = anchorTransform.Find("Help").GetComponent<HelpDlg>();
		
		// Loading gets init instead of Hide: init caches its children once and deactivates the
		// object, ready for a later Load call.
		loading = anchorTransform.Find("Loading").GetComponent<Loading>();
		loading.init();
		// EndLoading is not stored in a field; it is only shown once, here, with a null argument.
		EndLoading endLoading = anchorTransform.Find("EndLoading").GetComponent<EndLoading>();
		endLoading.Show(null);
		
		magnetNoEnough = anchorTransform.Find("MagnetNoEnough").GetComponent<MagnetNoEnough>();
		shieldNoEnough = anchorTransform.Find("ShieldNoEnough").GetComponent<ShieldNoEnough>();
		revive = anchorTransform.Find("Revive").GetComponent<ReviveDlg>();
		review = anchorTransform.Find("ReviewDlg").GetComponent<ReviewDlg>();
		slot = anchorTransform.Find("SlotDlg").GetComponent<SlotDlg>();
		goldNoEnough = anchorTransform.Find("GoldNoEnough").GetComponent<GoldNoEnough>();
		allHelp = anchorTransform.Find("AllHelp").GetComponent<AllHelp>();
		giftDlg = anchorTransform.Find("GiftDlg").GetComponent<GiftDlg>();
		secretCar = anchorTransform.Find("SecretCarDlg").GetComponent<SecretCarDlg>();
		task = anchorTransform.Find("TaskDlg").GetComponent<TaskDlg>();
        cheatDlg = anchorTransform.Find("CheatDlg").GetComponent<CheatDlg>();

		
		
		// All cached dialogs start hidden, so only notifications bring them up.
		pause.Hide();
		complete.Hide();
		failed.Hide();
		help.Hide();
		
		magnetNoEnough.Hide();
		shieldNoEnough.Hide();
		revive.Hide();
		review.Hide();
		slot.Hide();
		goldNoEnough.Hide();
		allHelp.Hide();
		giftDlg.Hide();
		secretCar.Hide();
		task.Hide();
        cheatDlg.Hide();
	}

	/// <summary>
	/// Each id listed here has a matching case in HandleNotification; UPDATE_NUMS is listed but its
	/// case does nothing.
	/// </summary>
	public override IList<int> ListNotificationInterests () {
		List<int> l = new List<int>();
		
		l.Add(Notifications.SHOW_SELECT_LEVEL);
		l.Add(Notifications.SHOW_COMPLETE_DLG);
		l.Add(Notifications.SHOW_PAUSE_DLG);
		l.Add(Notifications.ENTER_GAME);
		
		l.Add(Notifications.SHOW_FAILED);
		l.Add(Notifications.SHOW_HELP);
		l.Add(Notifications.SHOW_MAGNET_NO_ENOUGH);
		l.Add(Notifications.SHOW_SHIELD_NO_ENOUGH);
		l.Add(Notifications.SHOW_REVIVE);
		l.Add(Notifications.SHOW_REVIEW);
		l.Add(Notifications.SHOW_SLOT);
		l.Add(Notifications.SHOW_COMPLETE_BTNS);
		l.Add(Notifications.RECEIVE_PAYMENT_SUCCESS);
		l.Add(Notifications.RECEIVE_PAYMENT_FAIL);
		l.Add(Notifications.HIDE_MAGNET_NO_ENOUGH);
		l.Add(Notifications.HIDE_SHIELD_NO_ENOUGH);
		l.Add(Notifications.SHOW_GOLD_NO_ENOUGH);
		l.Add(Notifications.SHOW_ALL_HELP);
		l.Add(Notifications.SHOW_MAIN);
		l.Add(Notifications.SHOW_GIFT_DLG);
		l.Add(32);
		l.Add(Notifications.SHOW_SHOP);
		l.Add(Notifications.SHOW_SECRET_CAR_DLG);
		l.Add(Notifications.SHOW_TASK_DLG);
		l.Add(Notifications.UPDATE_NUMS);
		l.Add(Notifications.SHOW_CHEAT_DLG);
		
		return l;
	}

	/// <summary>
	/// The body is cast per case. SHOW_COMPLETE_DLG, SHOW_GIFT_DLG and SHOW_SHOP need a bool; the
	/// payment cases and SHOW_GOLD_NO_ENOUGH need an int. A null or wrong-typed body there throws
	/// on unboxing. SHOW_HELP and SHOW_SLOT accept null.
	/// </summary>
	public override void HandleNotification (INotification notification)
	{
		object o = notification.Body;
		int name = notification.Name;
		System.Action action = notification.Action;
		switch (name) {
		// The mediator is removed before the load starts, so notifications sent during the
		// transition no longer reach these dialogs.
		case Notifications.SHOW_SELECT_LEVEL:
			Facade.Instance.RemoveMediator(MediatorName);
			loading.Load("SelectLevel");
			break;
		case Notifications.SHOW_PAUSE_DLG:
			pause.Show();
			break;
		case Notifications.SHOW_COMPLETE_DLG:
			complete.Show((bool)o);
			break;
		case Notifications.ENTER_GAME:
			Facade.Instance.RemoveMediator(MediatorName);
			loading.Load("lv0");
			break;
		// Help and both shortage dialogs are closed first, so the failed dialog never opens on top
		// of them.
		case Notifications.SHOW_FAILED:
			help.Hide();
			magnetNoEnough.Hide();
			shieldNoEnough.Hide();
			failed.Show();
			break;
		case Notifications.SHOW_HELP:
			// A null body falls back to help id 0; HelpDlg clamps other out-of-range ids.
			int helpId = 0;
			if(o!=null){
				helpId = (int)o;
			}
			help.Show(helpId);
			break;
		case Notifications.SHOW_MAGNET_NO_ENOUGH:
			magnetNoEnough.Show();
			break;
		case Notifications.SHOW_SHIELD_NO_ENOUGH:
			shieldNoEnough.Show();
			break;
		case Notifications.SHOW_REVIVE:
			revive.Show();
			break;
		case Notifications.SHOW_REVIEW:
			review.Show();
			break;
		case Notifications.SHOW_SLOT:
			// A null body means the slot dialog is told to show the gift dialog.
			bool needShowGiftDlg = true;
			if(o!=null){
				needShowGiftDlg = (bool)o;
			}
			slot.Show(needShowGiftDlg);
			break;
		case Notifications.SHOW_COMPLETE_BTNS:
			complete.showBtns();
			break;
		case Notifications.RECEIVE_PAYMENT_SUCCESS:
			GameUI.instance.receivePayment((int)o);
			break;
		case Notifications.RECEIVE_PAYMENT_FAIL:
			GameUI.instance.receivePaymentFail((int)o);
			break;
		case Notifications.HIDE_MAGNET_NO_ENOUGH:
			magnetNoEnough.Hide();
			break;
		case Notifications.HIDE_SHIELD_NO_ENOUGH:
			shieldNoEnough.Hide();
			break;
		// The int body is the notification id to return to; GoldNoEnough stores it and resends it
		// when the player answers No.
		case Notifications.SHOW_GOLD_NO_ENOUGH:
			goldNoEnough.Show((int)o);
			break;
		case Notifications.SHOW_ALL_HELP:
			allHelp.Show();
			break;
		case Notifications.SHOW_MAIN:
			Facade.Instance.RemoveMediator(MediatorName);
			loading.Load("MainMenu");
			break;
		case Notifications.SHOW_GIFT_DLG:
			giftDlg.Show((bool)o);
			break;
		case 32:
			Facade.Instance.RemoveMediator(MediatorName);
			loading.Load("Payment");
			break;
		// The shop flag and the scene to return to are written to Global before this mediator is
		// removed, because the Shop scene reads them after the load.
		case Notifications.SHOW_SHOP:
			Global.shopShowAllBtn = (bool)o;
			Global.shopFromScene = "SelectLevel";
			Facade.Instance.RemoveMediator(MediatorName);
			loading.Load("Shop");
			break;
		case Notifications.SHOW_SECRET_CAR_DLG:
			secretCar.Show();
			break;
		case Notifications.SHOW_TASK_DLG:
			task.Show();
			break;
		case Notifications.UPDATE_NUMS:
			break;
        case Notifications.SHOW_CHEAT_DLG:
            cheatDlg.Show();
            break;
		}
	}
}
