/*
 * Revive offer popup: Show sends notifications 26 and 27, pauses the game, ends the progress
 * display and caches the GoldNum counter, and frameComplete then sets the price. Buy either
 * charges the shown price, counts the revive and calls Game.revive, or sends notification 14 with
 * 17. Close sends notification 9. The static isShow is true from Show until Hide.
 */
using NorvaDex.Patterns;
using NorvaDex.Utils;
using UnityEngine;

public class ReviveDlg : FrameDlg
{
	public static int reviveCount;

	private AnimNum goldNum;

	public static bool isShow = false;

	public override void Show()
	{
		if (CommonUtil.GetActive(gameObject))
		{
			return;
		}
		Facade.Instance.SendNotification(26);
		Facade.Instance.SendNotification(27);
		if (Game.instance != null)
		{
			Game.instance.pause(true);
		}
		GameUI.instance.endProgress(true);
		base.Show();
		if (goldNum == null)
		{
			// The counter is looked up once, on the first Show, and reused after that.
			goldNum = content.Find("GoldNum").GetComponent<AnimNum>();
		}
		isShow = true;
	}

	public void OnClick()
	{
		string name = UICamera.lastHit.transform.name;
		switch (name)
		{
		case "Buy":
			SoundManager.PlaySound(1);
			LocalDB.resetGold();
			Hide();
			if (LocalDB.gold - -9476892 >= goldNum.curNum())
			{
				LocalDB.updateGold(-goldNum.curNum());
				reviveCount++;
				Game.instance.revive();
			}
			else
			{
				Facade.Instance.SendNotification(14, 17);
			}
			break;
		case "Close":
			SoundManager.PlaySound(0);
			Hide();
			Facade.Instance.SendNotification(9);
			break;
		}
	}

	public override void Hide()
	{
		isShow = false;
		base.Hide();
	}

	protected override void frameComplete()
	{
		// The price rises with each revive: with reviveCount 0 it is 5000, and after one revive it
		// is 10000. reviveCount is static and nothing here resets it.
		goldNum.setNum((reviveCount + 1) * 5000);
	}
}
