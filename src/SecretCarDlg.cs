/*
 * Secret car offer popup. Show is skipped if this popup or any other popup is already showing;
 * otherwise it pauses the game, raises the preview camera above other cameras and shows the car
 * model. Buy hides the popup and starts billing item 7 if billing is supported. Cancel picks a
 * return screen from gameComplete and FailedDlg.clickedMenu, then resumes the game.
 */
using NorvaDex.Patterns;
using NorvaDex.Utils;
using UnityEngine;

public class SecretCarDlg : BasePopupUI
{
	public static bool gameComplete = true;

	public Transform carTrans;

	private Camera effectCamera;

	public override void Show()
	{
		if (CommonUtil.GetActive(gameObject) || HasUIShow())
		{
			return;
		}
		if (Game.instance != null)
		{
			Game.instance.pause(true);
		}
		if (effectCamera == null)
		{
			// The camera is the car's parent, found on the first Show and then cached.
			effectCamera = carTrans.parent.GetComponent<Camera>();
		}
		effectCamera.depth = 25f;
		CommonUtil.SetActiveRecursively(carTrans.gameObject, true);
		base.Show();
	}

	public void OnClick()
	{
		string name = UICamera.lastHit.transform.name;
		switch (name)
		{
		case "Buy":
			Hide();
			if (TaltetixFacade.Instance.IsBillingSupported())
			{
				TaltetixFacade.Instance.DoBilling(7);
			}
			break;
		case "Cancel":
			SoundManager.PlaySound(0);
			Hide();
			if (gameComplete)
			{
				Facade.Instance.SendNotification(6, true);
			}
			else if (FailedDlg.clickedMenu)
			{
				Facade.Instance.SendNotification(1);
			}
			else
			{
				// The current level is stored as page_sub, for example 1_4, so the level list can
				// mark it again.
				LevelItem.clickedItemName = SelectLevel.curBigLevel + "_" + SelectLevel.curSubLevel;
				Facade.Instance.SendNotification(2, "lv" + SelectLevel.curBigLevel);
			}
			if (Game.instance != null)
			{
				Game.instance.resume(true);
			}
			break;
		}
	}

	public override void Hide()
	{
		CommonUtil.SetActiveRecursively(carTrans.gameObject, false);
		base.Hide();
	}
}
