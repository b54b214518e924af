/*
 * Routes notifications for the shop scene to the shop dialog and its popups. The constructor finds
 * the loading screen and three popups under a fixed popup path. It starts the loading screen,
 * shows the end-of-loading overlay and hides the popups, so the shop opens with none of them
 * showing. HandleNotification switches on the notification name and casts the body where a popup
 * needs an argument. To leave the shop, it unregisters itself from the facade before loading the
 * next scene.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using NorvaDex.Interfaces;
using NorvaDex.Utils;
using NorvaDex.Patterns;

public class ShopMediator : Mediator
{
	Loading loading;
	Shop shop;
	GoldNoEnough goldNoEnough;
	SlotDlg slot;
	GiftDlg giftDlg;

	public ShopMediator (Shop shopDlg) : base ()
	{
		// GameObject.Find returns null when any part of this path is missing, so the following
		// .transform throws; the popup objects must exist in the scene before this mediator is
		// built.
		Transform parent = GameObject.Find ("/Popup/Camera/Anchor/Popup").transform;
		loading = parent.Find ("Loading").GetComponent<Loading>();
		loading.init ();
		EndLoading endLoading = parent.Find ("EndLoading").GetComponent<EndLoading>();
		endLoading.Show (null);
		goldNoEnough = parent.Find ("GoldNoEnough").GetComponent<GoldNoEnough>();
		slot = parent.Find("SlotDlg").GetComponent<SlotDlg>();
		giftDlg = parent.Find ("GiftDlg").GetComponent<GiftDlg>();

		shop = shopDlg;

		goldNoEnough.Hide();
		slot.Hide();
		giftDlg.Hide();
	}
	
	public override void OnRegister ()
	{
	}

	public override IList<int> ListNotificationInterests()
	{
		List<int> notidications = new List<int>();
		notidications.Add(Notifications.GO_BANK);
		notidications.Add(Notifications.SHOW_GOLD_NO_ENOUGH);
		notidications.Add(Notifications.SHOW_SLOT);
		notidications.Add(Notifications.UPDATE_SHOP_PROP_NUM);
		notidications.Add(Notifications.SHOP_BACK);
		notidications.Add(Notifications.RECEIVE_PAYMENT_SUCCESS);
		notidications.Add(Notifications.RECEIVE_PAYMENT_FAIL);
		notidications.Add(Notifications.SHOW_GIFT_DLG);
		notidications.Add(Notifications.ENTER_GAME);
		notidications.Add(Notifications.UPDATE_NUMS);
		notidications.Add(Notifications.SHOW_PAYMENT_DLG);
		return notidications;
	}

	public override void HandleNotification(INotification notification)
	{
		// Several cases cast the body to int or bool, so a sender passing null or a body of
		// another type makes that cast throw.
		object data = notification.Body;
		int noticeID = notification.Name;
		Action handler = notification.Action;
		switch (noticeID)
		{
		case Notifications.GO_BANK:
			slot.Hide ();
			shop.goBank ();
			break;
		case Notifications.SHOW_GOLD_NO_ENOUGH:
			goldNoEnough.Show ((int)data);
			break;
		case Notifications.SHOW_SLOT:
			slot.Show ((bool)data);
			break;
		case Notifications.UPDATE_SHOP_PROP_NUM:
			shop.updatePropNums();
			break;
		case Notifications.SHOP_BACK:
			// Removing the mediator first keeps further notifications from reaching this shop
			// while the scene named in Global.shopFromScene loads.
			Facade.Instance.RemoveMediator (MediatorName);
			loading.Load(Global.shopFromScene);
			break;
		case Notifications.RECEIVE_PAYMENT_SUCCESS:
			shop.receivePayment((int)data);
			break;
		case Notifications.RECEIVE_PAYMENT_FAIL:
			shop.receivePaymentFail((int)data);
			break;
		case Notifications.SHOW_GIFT_DLG:
			giftDlg.Show((bool)data);
			break;
		case Notifications.ENTER_GAME:
			Facade.Instance.RemoveMediator (MediatorName);
			loading.Load("lv0");
			break;
		// SlotDlg sends UPDATE_NUMS after paid spins and payouts shown outside a level completion;
		// it refreshes the same counts as UPDATE_SHOP_PROP_NUM.
		case Notifications.UPDATE_NUMS:
			shop.updatePropNums();
			break;
		case Notifications.SHOW_PAYMENT_DLG:
			break;
		}
	}
}
