/*
 * Shows a pause popup listing three tasks. Show does nothing while the popup is active or the
 * player is dying; inside a game it also waits for the camera and then pauses the game, and Hide
 * resumes it under matching conditions. The first close starts the countdown. frameComplete fills
 * one row per task from Game.taskIds and Game.taskNums.
 */
using UnityEngine;

public class TaskDlg : FrameDlg
{
	/// <summary>
	/// Static, so the countdown is started only on the first close across all instances.
	/// </summary>
	public static bool firstShow = true;

	float showTime;
	float[] taskNumPosX;

	public TaskDlg () : base ()
	{
	}
	
	public override void Show()
	{
		if (NorvaDex.Utils.CommonUtil.GetActive(gameObject) || PlayerCar.dying)
			return;
		
		if (Game.instance != null)
		{
			if (! Game.camComplete)
				return;
			
			Game.instance.pause(true);
		}
		
		base.Show ();
	}
	
	public void OnClick()
	{
		SoundManager.PlaySound (0);		// button sound
		
		string name = UICamera.lastHit.transform.name;
		if (name.Equals("CloseBtn"))
		{
			this.Hide();
			if (firstShow)
			{
				firstShow = false;
				GameUI.instance.showCountDown();
			}
		}
	}
	
	public override void Hide ()
	{
		if (NorvaDex.Utils.CommonUtil.GetActive(gameObject) && ! this.firstHide && Game.instance != null && Game.camComplete)
			Game.instance.resume(true);

		base.Hide ();
	}

	protected override void frameComplete ()
	{
		bool needCache = false;
		// Num x positions are read only on the first frameComplete; needCache marks that pass.
		if (taskNumPosX == null)
		{
			needCache = true;
			taskNumPosX = new float[3];
		}
		showTime = 0;
		
		Transform content = this.content.Find ("Detail");
		Transform tmpT = null;
		UILabel timeLabel = null;
		UISpriteAnimation num = null;
		Transform numT = null;
		int taskId = 0;
		// Expects rows Detail0 to Detail2 and at least three entries in both Game arrays; the icon
		// frame equals the task id, and ids 1 and 5 show neither count nor time.
		for (int i = 0; i < 3; i++)
		{
			taskId = Game.taskIds[i];
			tmpT = content.Find("Detail" + i);
			num = tmpT.Find("Icon").GetComponent<UISpriteAnimation>();
			num.RebuildSpriteList();
			num.gotoAndStop(taskId);
			
			numT = tmpT.Find ("Num");
			if (needCache)
				taskNumPosX[i] = numT.localPosition.x;
			
			if (taskId == 1 || taskId == 5)
			{
				NorvaDex.Utils.CommonUtil.SetActiveSelf(numT.gameObject, false);
				NorvaDex.Utils.CommonUtil.SetActiveSelf(tmpT.Find("Time").gameObject, false);
			}
			else if (taskId == 4) // 生存時間
			{
				NorvaDex.Utils.CommonUtil.SetActiveSelf(numT.gameObject, false);
				timeLabel = tmpT.Find("Time").GetComponent<UILabel>();
				NorvaDex.Utils.CommonUtil.SetActiveSelf(timeLabel.gameObject, true);
				// Seconds become mm:ss: 125 gives 02:05, 45 gives 00:45 and 754 gives 12:34.
				int tmpIntQ = Game.taskNums[i] / 60;
				int tmpIntR = Game.taskNums[i] % 60;
				string tmpStr = tmpIntR.ToString();
				if (tmpIntR < 10)
					tmpStr = "0" + tmpStr;
				if (tmpIntQ > 0)
				{
					if (tmpIntQ < 10)
						timeLabel.text = "0" + tmpIntQ.ToString() + ":" + tmpStr;
					else
						timeLabel.text = tmpIntQ.ToString() + ":" + tmpStr;
				}
				else
					timeLabel.text = "00:" + tmpStr;
			}
			else
			{
				UILabel numLabel = numT.GetComponent<UILabel>();
				NorvaDex.Utils.CommonUtil.SetActiveSelf(numLabel.gameObject, true);
				numLabel.text = Game.taskNums[i].ToString();
				NorvaDex.Utils.CommonUtil.SetActiveSelf(tmpT.Find("Time").gameObject, false);
			}
		}
	}
}
