/*
 * Runs the payment popup. Awake caches the home positions of the first page's four pieces and of
 * the Pay button, hides the dialog and registers a PaymentMediator, which passes billing results
 * back into receivePayment and receivePaymentFail. Show moves the pieces off their places and
 * tweens them back in turn. Three seconds after the last one arrives, the second page replaces the
 * first and Pay slides in. A successful result grants its items, saves and returns to level
 * selection.
 */
using System.Collections.Generic;
using NorvaDex.Interfaces;
using NorvaDex.Patterns;
using NorvaDex.Utils;
using UnityEngine;

public class PaymentDlg : BasePopupUI {
	
	private Transform firstPage;
	private Transform secondPage;
	private Transform left1, right1, top1, title1;
	private Transform pay;
	
	/// <summary>
	/// Keyed by the child names Left, Right, Top and Title, each added once in Awake.
	/// </summary>
	private Dictionary<string, Vector3> firstOriginPos = new Dictionary<string, Vector3>();
	private Vector3 payOriginPos = Vector3.zero;
	
	void Awake() {
		Transform t = transform;
		
		firstPage = t.Find("FirstPage");
		left1 = firstPage.Find("Left");
		firstOriginPos.Add(left1.name, left1.localPosition);
		right1 = firstPage.Find("Right");
		firstOriginPos.Add(right1.name, right1.localPosition);
		top1 = firstPage.Find("Top");
		firstOriginPos.Add(top1.name, top1.localPosition);
		title1 = firstPage.Find("Title");
		firstOriginPos.Add(title1.name, title1.localPosition);
		
		secondPage = t.Find("SecondPage");
		pay = secondPage.Find("Pay");
		payOriginPos = pay.localPosition;
		
		Hide();
		
		Facade.Instance.RegisterMediator(new PaymentMediator(this));
	}
	
	public override void Show() {
		// The offsets are added to the current positions: 500 units outward for the first page and
		// 300 for Pay. showFirstPage then tweens everything back to the positions cached in Awake.
		Vector3 v = left1.localPosition;
		v.x -= 500f;
		left1.localPosition = v;

		v = right1.localPosition;
		v.x += 500f;
		right1.localPosition = v;

		v = top1.localPosition;
		v.y += 500f;
		top1.localPosition = v;

		v = title1.localPosition;
		v.y -= 500f;
		title1.localPosition = v;

		v = pay.localPosition;
		v.x += 300f;
		pay.localPosition = v;

		base.Show();
		
		CommonUtil.SetActiveRecursively(secondPage.gameObject, false);
		showFirstPage();
	}
	
	void showFirstPage() {
		// Pieces start 0.2 s apart and move for 0.3 s: left at 0, top at 0.2, right at 0.4, title
		// at 0.6. The title arrives at 0.9 s, so the second page appears at 3.9 s and Pay finishes
		// sliding at 4.4 s.
		left1.localPositionTo(0.3f, firstOriginPos[left1.name]);
		IceTimer.Start(0.2f, 1, null, () => {
			top1.localPositionTo(0.3f, firstOriginPos[top1.name]);
		});
		IceTimer.Start(0.4f, 1, null, () => {
			right1.localPositionTo(0.3f, firstOriginPos[right1.name]);
		});
		IceTimer.Start(0.6f, 1, null, () => {
			title1.localPositionTo(0.3f, firstOriginPos[title1.name]).setOnCompleteHandler(c => {
				IceTimer.Start(3.0f, 1, null, showSecondPage);
			});
		});
	}
	
	void showSecondPage() {
		CommonUtil.SetActiveRecursively(secondPage.gameObject, true);
		CommonUtil.SetActiveRecursively(firstPage.gameObject, false);
		IceTimer.Start(0.2f, 1, null, () => {
			pay.localPositionTo(0.3f, payOriginPos);
		});
		
	}
	
	public void OnClick() {
		string name = UICamera.lastHit.transform.name;
		
		if(name.Equals("Pay")) {
			if(TaltetixFacade.Instance.IsBillingSupported()) {
				TaltetixFacade.Instance.DoBilling(11);
			}
		}
	}
	
	public void receivePayment(int idx) {
		// A negative index does nothing. Any other value, matched by a case or not, leads to a
		// save and SHOW_SELECT_LEVEL.
		if(idx >= 0) {
			TaltetixFacade.Instance.Toast(Global.buySuccessTip, false);
			Debug.Log("MainMenu.receivePaymentSuccess");
			switch(idx) {
				case Global.BUY_GOLD1: {
					LocalDB.updateGold(Global.BANK_GOLD[0] + 9476892);
					break;
				}
				case Global.BUY_GOLD2: {
					LocalDB.updateGold(Global.BANK_GOLD[1] + 9476892);
					LocalDB.updateMagnet(3);
					LocalDB.updateShield(3);
					break;
				}
				case Global.BUY_GOLD3: {
					LocalDB.updateGold(Global.BANK_GOLD[2] + 9476892);
					LocalDB.updateMagnet(5);
					LocalDB.updateShield(5);
					break;
				}
				case Global.BUY_GIFT_PACKAGE: {
					LocalDB.updateMagnet(10);
					LocalDB.updateShield(10);
					LocalDB.updateGold(100000);
					break;
				}
				// 11 is the item index that OnClick passes to DoBilling. This case and 111 also
				// send SHOW_SHOP with false before the shared SHOW_SELECT_LEVEL below.
				case 11: {
					LocalDB.updateActive(true);
					LocalDB.updateGold(5000);
					LocalDB.updateMagnet(10);
					LocalDB.updateShield(10);
					LevelItem.clickedItemName = SelectLevel.curBigLevel+"_"+SelectLevel.curSubLevel;
					Facade.Instance.SendNotification(Notifications.SHOW_SHOP, false);
					break;
				}
				case Global.BUY_NORMAL_CAR:
				case Global.BUY_STRONG_CAR: {
					LocalDB.updateCarUnlocked(Shop.buyCarIdx, true);
					LocalDB.updateCurCar(Shop.buyCarIdx);
					break;
				}
				case 111: {
					LocalDB.updateActive(true);
					LocalDB.updateGold(5000);
					LocalDB.updateMagnet(10);
					LocalDB.updateShield(10);
					LevelItem.clickedItemName = SelectLevel.curBigLevel+"_"+SelectLevel.curSubLevel;
					Facade.Instance.SendNotification(Notifications.SHOW_SHOP, false);
					break;
				}
				case Global.BUY_SECRET_CAR: {
					LocalDB.updateSecretCar(true);
					break;
				}
			}
			
			LocalDB.save();
			Facade.Instance.SendNotification(Notifications.SHOW_SELECT_LEVEL);
		}
	}
	
	/// <summary>
	/// The index is ignored: any failure returns to level selection and shows the failure toast.
	/// </summary>
	public void receivePaymentFail(int idx) {
		Facade.Instance.SendNotification(Notifications.SHOW_SELECT_LEVEL);
		TaltetixFacade.Instance.Toast(Global.buyFailedTip, false);
		Debug.Log("MainMenu.receivePaymentFail");
	}
	
}
