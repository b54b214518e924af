/*
 * Connects a PaymentDlg to notifications. On registration it prepares the Loading component under
 * a fixed scene path and hands payment.Show to EndLoading as its callback. It then passes payment
 * results, unboxed as int, to the dialog. SHOW_SELECT_LEVEL removes this mediator before loading
 * that scene, so nothing more reaches the dialog through it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using NorvaDex.Interfaces;
using NorvaDex.Patterns;
using NorvaDex.Utils;
using UnityEngine;

public class PaymentMediator : Mediator {
	
	private PaymentDlg payment;
	private Loading load;
	private EndLoading endLoad;
	
	public PaymentMediator(PaymentDlg payment) {
		this.payment = payment;
	}
	
	#region implemented abstract members of Mediator
	
	public override void OnRegister() {
		Transform mdlg = GameObject.Find("/Payment/Camera/Anchor/Payment").transform;
		load = mdlg.Find("Loading").GetComponent<Loading>();
		load.init();
		
		endLoad = mdlg.Find("EndLoading").GetComponent<EndLoading>();
		// Awake leaves the dialog hidden, and its Show is passed here as EndLoading's callback.
		endLoad.Show(payment.Show);
	}
	
	public override IList<int> ListNotificationInterests() {
		IList<int> notes = new List<int>();
		
		notes.Add(Notifications.RECEIVE_PAYMENT_SUCCESS);
		notes.Add(Notifications.RECEIVE_PAYMENT_FAIL);
		notes.Add(Notifications.SHOW_SELECT_LEVEL);
		
		return notes;
	}

	public override void HandleNotification(INotification notification) {
		
		object body = notification.Body;
		int name = notification.Name;
		Action action = notification.Action;
		
		switch(name) {
			case Notifications.RECEIVE_PAYMENT_SUCCESS: {
				payment.receivePayment((int)body);
				break;
			}
			case Notifications.RECEIVE_PAYMENT_FAIL: {
				payment.receivePaymentFail((int)body);
				break;
			}
			case Notifications.SHOW_SELECT_LEVEL: {
				Facade.Instance.RemoveMediator(this.MediatorName);
				load.Load("SelectLevel");
				break;
			}
		}
	}
	#endregion
}
