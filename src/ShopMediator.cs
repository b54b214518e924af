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
		// Each dialog is found by a fixed scene path. If the path or any named child is missing,
		// the lookup yields null and the constructor throws.
		Transform parent = GameObject.Find ("/Popup/Camera/Anchor/Popup").transform;
		loading = parent.Find ("Loading").GetComponent<Loading>();
		loading.init ();
		EndLoading endLoading = parent.Find ("EndLoading").GetComponent<EndLoading>();
		endLoading.Show (null);
		goldNoEnough = parent.Find ("GoldNoEnough").GetComponent<GoldNoEnough>();
		slot = parent.Find("SlotDlg").GetComponent<SlotDlg>();
		giftDlg = parent.Find ("GiftDlg").GetComponent<GiftDlg>();

		shop = shopDlg;

		// All three dialogs start hidden and are shown only through the notifications handled
		// below.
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
		notidications.Add(Notice.BANK);
		notidications.Add(Notice.NO_GOLD);
		notidications.Add(Notice.SLOT_SHOW);
		notidications.Add(Notice.UPDATE_PROP_NUMS);
		notidications.Add(Notice.LOADING);
		notidications.Add(Notice.PAY_COMPLETE);
		notidications.Add(Notice.PAY_FAIL);
		notidications.Add(Notice.GIFT_SHOW);
		notidications.Add(Notice.RESUME);
		notidications.Add(Notice.RETRY);
		notidications.Add(Notice.PAYMENT_CONNECT);
		return notidications;
	}

	public override void HandleNotification(INotification notification)
	{
		// The Body must match each notice: a boxed int for NO_GOLD and PAY_COMPLETE/PAY_FAIL, and
		// a bool for SLOT_SHOW and GIFT_SHOW. Any other type throws on unboxing.
		object data = notification.Body;
		int noticeID = notification.Name;
		Action handler = notification.Action;
		switch (noticeID)
		{
		case Notice.BANK:
			slot.Hide ();
			shop.goBank ();
			break;
		case Notice.NO_GOLD:
			goldNoEnough.Show ((int)data);
			break;
		case Notice.SLOT_SHOW:
			slot.Show ((bool)data);
			break;
		case Notice.UPDATE_PROP_NUMS:
			shop.updatePropNums();
			break;
		case Notice.LOADING:
			// The mediator unregisters before the scene load starts, so no further notifications
			// reach it during loading.
			Facade.Instance.RemoveMediator (MediatorName);
			loading.Load(Global.shopFromScene);
			break;
		case Notice.PAY_COMPLETE:
			shop.receivePayment((int)data);
			break;
		case Notice.PAY_FAIL:
			shop.receivePaymentFail((int)data);
			break;
		case Notice.GIFT_SHOW:
			giftDlg.Show((bool)data);
			break;
		case Notice.RESUME:
			Facade.Instance.RemoveMediator (MediatorName);
			loading.Load("lv0");
			break;
		case Notice.RETRY:
			shop.updatePropNums();
			break;
		case Notice.PAYMENT_CONNECT:
			break;
		}
	}
}
