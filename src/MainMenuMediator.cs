/*
 * Connects the main menu scene to notifications. On registration it looks up the popup dialogs
 * under a fixed scene path, hides them and then sends SHOW_MAIN, which this mediator handles
 * itself by showing the menu. Later notifications open one of those dialogs, forward payment
 * results to the menu, or leave the scene. To leave, it first removes itself from the facade, so
 * it stops receiving notifications, and then has the Loading component load the next scene.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using NorvaDex.Interfaces;
using NorvaDex.Patterns;
using UnityEngine;
using NorvaDex.Utils;

public class MainMenuMediator : Mediator {
	
	private MainMenu main;
	private Loading loading;
	private ExitDlg exit;
	private SettingDlg setting;
	private ReviewDlg review;
	private GiftDlg giftDlg;
	private NewPlayerGiftDlg newPlayerGiftDlg;
	private LoginRewardDlg loginReward;
	
	public MainMenuMediator(MainMenu main) {
		this.main = main;
	}
	
	#region Mediator implementation
	
	public override void OnRegister() {
		// Each Find below expects its child to exist; a missing child returns null, and the
		// GetComponent call on it then throws.
		Transform mdlg = GameObject.Find("/Popup/Camera/Anchor/Popup").transform;
		
		loading = mdlg.Find("Loading").GetComponent<Loading>();
		loading.init();
		
		EndLoading endLoad = mdlg.Find("EndLoading").GetComponent<EndLoading>();
		endLoad.Show(null);
		
		exit = mdlg.Find("ExitDlg").GetComponent<ExitDlg>();
		
		setting = mdlg.Find("Setting").GetComponent<SettingDlg>();
		
		review = mdlg.Find("ReviewDlg").GetComponent<ReviewDlg>();
		
		giftDlg = mdlg.Find("GiftDlg").GetComponent<GiftDlg>();
		
		newPlayerGiftDlg = mdlg.Find("NewPlayerGiftDlg").GetComponent<NewPlayerGiftDlg>();
		
		loginReward = mdlg.Find("LoginRewardDlg").GetComponent<LoginRewardDlg>();
		
		exit.Hide();
		setting.Hide();
		review.Hide();
		giftDlg.Hide();
		newPlayerGiftDlg.Hide();
		loginReward.Hide();
		
		SendNotification(Notifications.SHOW_MAIN, true);
	}
	
	public override IList<int> ListNotificationInterests() {
		IList<int> notes = new List<int>();
		
		notes.Add(Notifications.SHOW_MAIN);
		notes.Add(Notifications.SHOW_SELECT_LEVEL);
		notes.Add(Notifications.SHOW_EXIT_DLG);
		notes.Add(Notifications.SHOW_SETTING);
		notes.Add(Notifications.SHOW_SHOP);
		notes.Add(Notifications.SHOW_REVIEW);
		notes.Add(Notifications.RECEIVE_PAYMENT_SUCCESS);
		notes.Add(Notifications.RECEIVE_PAYMENT_FAIL);
		notes.Add(Notifications.SHOW_GIFT_DLG); 
		notes.Add(Notifications.MAIN_STOP_SCENE_RUN);
		notes.Add(Notifications.ALERT_BTN_CLICK);
		notes.Add(Notifications.SHOW_NEW_PLAYER_GIFT);
		notes.Add(Notifications.SHOW_LOGIN_REWARD);
		
		return notes;
	}		

	public override void HandleNotification(INotification notification) {
		
		object body = notification.Body;
		int name = notification.Name;
		Action action = notification.Action;
		
		switch(name) {
			case Notifications.SHOW_MAIN: {
				// The body's text goes through bool.Parse. Null gives false, a boxed true or
				// "True" gives true, and any other text throws a FormatException.
				main.Show(body==null?false : bool.Parse(body.ToString()));
				break;
			}
			case Notifications.SHOW_SELECT_LEVEL: {
				Facade.Instance.RemoveMediator(this.MediatorName);
				loading.Load("SelectLevel");
				break;
			}
			case Notifications.SHOW_EXIT_DLG: {
				exit.Show();
				break;
			}
			case Notifications.SHOW_SETTING: {
				setting.Show();
				break;
			}
			case Notifications.SHOW_SHOP: {
				// The body must be a boxed bool. It and the scene name are stored in Global before
				// this mediator is removed and the Shop scene loads.
				Global.shopShowAllBtn = (bool)body;
				Global.shopFromScene = "MainMenu";
				Facade.Instance.RemoveMediator(this.MediatorName);
				loading.Load("Shop");
				break;
			}
			case Notifications.SHOW_REVIEW: {
				review.Show();
				break;
			}
			case Notifications.RECEIVE_PAYMENT_SUCCESS: {
				main.receivePayment((int)body);
				break;
			}
			case Notifications.RECEIVE_PAYMENT_FAIL: {
				main.receivePaymentFail((int)body);
				break;
			}
			case Notifications.SHOW_GIFT_DLG: {
				giftDlg.Show((bool)body);
				break;
			}
			case Notifications.MAIN_STOP_SCENE_RUN: {
				main.sceneRun.stopRun();
				break;
			}
			case Notifications.ALERT_BTN_CLICK: {
				break;
			}
			case Notifications.SHOW_NEW_PLAYER_GIFT: {
				newPlayerGiftDlg.Show();
				break;
			}
			case Notifications.SHOW_LOGIN_REWARD: {
				loginReward.Show();
				break;
			}
		}
	}
	#endregion
}
