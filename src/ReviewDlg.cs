/*
 * Review prompt popup: Show pauses any running game and ends the progress display. Escape, Yes and
 * No all hide the popup and send notification 6 with true, and only Yes records the review and
 * opens the vote URL when voting is on.
 */
using NorvaDex.Patterns;
using NorvaDex.Utils;
using UnityEngine;

public class ReviewDlg : BasePopupUI
{
	private void Update()
	{
		if (Input.GetKeyDown(KeyCode.Escape))
		{
			Hide();
			Facade.Instance.SendNotification(6, true);
		}
	}

	public override void Show()
	{
		// Returns early when already active, so a repeated Show does not pause the game a second
		// time.
		if (CommonUtil.GetActive(gameObject))
		{
			return;
		}
		if (Game.instance != null)
		{
			Game.instance.pause(true);
			GameUI.instance.endProgress(true);
		}
		base.Show();
		base.enabled = true;
	}

	public void OnClick()
	{
		SoundManager.PlaySound(0);
		string name = UICamera.lastHit.transform.name;
		switch (name)
		{
		case "Yes":
			if (TaltetixConf.voteOn)
			{
				Application.OpenURL(TaltetixConf.voteUrl);
			}
			LocalDB.updateReview(1);
			Hide();
			Facade.Instance.SendNotification(6, true);
			break;
		case "No":
			Hide();
			Facade.Instance.SendNotification(6, true);
			break;
		}
	}
}
