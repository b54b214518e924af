using NorvaDex.Interfaces;
using NorvaDex.Patterns;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Routes game-scene notifications to the dialogs under the popup anchor. It removes itself before
/// every scene load, so no notification reaches these dialogs while the next scene loads.
/// </summary>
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
	/// Each dialog is found by its child name under the popup anchor. If a child is renamed or
	/// missing, Find returns null, GetComponent throws, and registration stops partway.
	/// </summary>
	public override void OnRegister () {
		Transform anchorTransform = GameObject.Find("/UIRoot/Camera/Anchor/GameUI").transform;
		
		anchorTransform = GameObject.Find("/Popup/Camera/Anchor/Popup").transform;
		
		pause = anchorTransform.Find("Pause").GetComponent<PauseDlg>();
		complete = anchorTransform.Find("Complete").GetComponent<CompleteDlg>();
		failed = anchorTransform.Find("Failed").GetComponent<FailedDlg>();
		help = anchorTransform.Find("Help").GetComponent<HelpDlg>();
		
		// Load uses the references that init caches, so init has to run before any load
		// notification can arrive.
		loading = anchorTransform.Find("Loading").GetComponent<Loading>();
		loading.init();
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

		
		
		// Every dialog starts hidden and appears only when a notification asks for it.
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
	/// Only names in this list reach HandleNotification. A case added there without an entry here
	/// never runs.
	/// </summary>
	public override IList<int> ListNotificationInterests () {
		List<int> l = new List<int>();
		
		l.Add(Constants.LOADING_SELECTLEVEL);
		l.Add(Constants.SHOW_COMPLETE);
		l.Add(Constants.SHOW_PAUSE);
		l.Add(Constants.LOADING_GAMELEVEL);
		
		l.Add(Constants.SHOW_FAILED);
		l.Add(Constants.SHOW_HELP);
		l.Add(Constants.MAGNET_NO_ENOUGH);
		l.Add(Constants.SHIELD_NO_ENOUGH);
		l.Add(Constants.REVIVE);
		l.Add(Constants.REVIEW);
		l.Add(Constants.SHOW_SLOT);
		l.Add(Constants.REFRESH_REWARD_BTNS);
		l.Add(Constants.BUY_HALF_SUCCESS);
		l.Add(Constants.BUY_HALF_FAIL);
		l.Add(Constants.MAGNET_CANCEL);
		l.Add(Constants.SHIELD_CANCEL);
		l.Add(Constants.GOLD_NO_ENOUGH);
		l.Add(Constants.SHOW_ALL_HELP);
		l.Add(Constants.TO_MAIN_MENU);
		l.Add(Constants.SHOW_GIFT);
		l.Add(32);
		l.Add(Constants.TO_SHOP);
		l.Add(Constants.SHOW_SECRET_CAR);
		l.Add(Constants.SHOW_TASK);
		l.Add(Constants.REFRESH_CAR_TIMER);
		l.Add(Constants.SHOW_CHEAT_DLG);
		
		return l;
	}

	public override void HandleNotification (INotification notification)
	{
		// Each case casts the body without checking it. SHOW_COMPLETE, SHOW_GIFT and TO_SHOP
		// expect a bool; BUY_HALF_* and GOLD_NO_ENOUGH expect an int. A null or wrongly typed body
		// throws.
		object o = notification.Body;
		int name = notification.Name;
		System.Action action = notification.Action;
		switch (name) {
		case Constants.LOADING_SELECTLEVEL:
			// The mediator is removed before loading starts, so later notifications can't reach
			// the dialogs of the scene being left.
			Facade.Instance.RemoveMediator(MediatorName);
			loading.Load("SelectLevel");
			break;
		case Constants.SHOW_PAUSE:
			pause.Show();
			break;
		case Constants.SHOW_COMPLETE:
			complete.Show((bool)o);
			break;
		case Constants.LOADING_GAMELEVEL:
			Facade.Instance.RemoveMediator(MediatorName);
			loading.Load("lv0");
			break;
		case Constants.SHOW_FAILED:
			// The help and purchase prompts close first so they aren't left on top of the failed
			// dialog.
			help.Hide();
			magnetNoEnough.Hide();
			shieldNoEnough.Hide();
			failed.Show();
			break;
		case Constants.SHOW_HELP:
			// A null body shows help entry 0.
			int helpId = 0;
			if(o!=null){
				helpId = (int)o;
			}
			help.Show(helpId);
			break;
		case Constants.MAGNET_NO_ENOUGH:
			magnetNoEnough.Show();
			break;
		case Constants.SHIELD_NO_ENOUGH:
			shieldNoEnough.Show();
			break;
		case Constants.REVIVE:
			revive.Show();
			break;
		case Constants.REVIEW:
			review.Show();
			break;
		case Constants.SHOW_SLOT:
			// A null body means the gift dialog may follow.
			bool needShowGiftDlg = true;
			if(o!=null){
				needShowGiftDlg = (bool)o;
			}
			slot.Show(needShowGiftDlg);
			break;
		case Constants.REFRESH_REWARD_BTNS:
			complete.showBtns();
			break;
		case Constants.BUY_HALF_SUCCESS:
			GameUI.instance.receivePayment((int)o);
			break;
		case Constants.BUY_HALF_FAIL:
			GameUI.instance.receivePaymentFail((int)o);
			break;
		case Constants.MAGNET_CANCEL:
			magnetNoEnough.Hide();
			break;
		case Constants.SHIELD_CANCEL:
			shieldNoEnough.Hide();
			break;
		case Constants.GOLD_NO_ENOUGH:
			goldNoEnough.Show((int)o);
			break;
		case Constants.SHOW_ALL_HELP:
			allHelp.Show();
			break;
		case Constants.TO_MAIN_MENU:
			Facade.Instance.RemoveMediator(MediatorName);
			loading.Load("MainMenu");
			break;
		case Constants.SHOW_GIFT:
			giftDlg.Show((bool)o);
			break;
		case 32:
			Facade.Instance.RemoveMediator(MediatorName);
			loading.Load("Payment");
			break;
		case Constants.TO_SHOP:
			// The shop reads these globals after the load, so they must be set before Load is
			// called.
			Global.shopShowAllBtn = (bool)o;
			Global.shopFromScene = "SelectLevel";
			Facade.Instance.RemoveMediator(MediatorName);
			loading.Load("Shop");
			break;
		case Constants.SHOW_SECRET_CAR:
			secretCar.Show();
			break;
		case Constants.SHOW_TASK:
			task.Show();
			break;
		case Constants.REFRESH_CAR_TIMER:
			break;
        case Constants.SHOW_CHEAT_DLG:
            cheatDlg.Show();
            break;
		}
	}
}
