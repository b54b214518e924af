/*
 * Level select screen holding three pages of 15 level items, placed 854 units apart inside a
 * horizontally scrolling container. Awake loads LocalDB, builds the item grid and caches the
 * buttons, counters and drag area. Update turns mouse drags into scroll offsets, and on release
 * checkPage snaps to a page through setPage, which tweens the container, page marker and 3D
 * backdrop and sets up the lock panel. OnClick dispatches on the hit object's name, and
 * receivePayment and receivePaymentFail apply billing results to LocalDB.
 */
using System;
using NorvaDex.Patterns;
using NorvaDex.Utils;
using UnityEngine;

public class SelectLevel : BaseUI
{
	/// <summary>
	/// OnClick swaps in this name for any page_index item button, so all level items share one
	/// case.
	/// </summary>
	private const string LEVEL_ITEM_NAME = "123";

	private const float ALPHA_DIS = 0.01f;

	public static int curBigLevel = 0;

	public static int curSubLevel;

	public Transform scrollLevel;

	public Transform scenes;

	public Transform[] neighbourScene = new Transform[2];

	private bool mouseDown;

	private Vector3 mouseDownPos = Vector3.zero;

	private Vector3 mouseMoveDis = Vector3.zero;

	private Transform leftBtn;

	private Transform rightBtn;

	private float leftOriginX;

	private float rightOriginX;

	/// <summary>
	/// Container x for each page: 0, -854 and -1708, filled in by initLevels.
	/// </summary>
	private float[] levelsPosX = new float[3];

	private float btnMoveX = 0.6f;

	private float[] pageIconX = new float[3];

	private Transform selectPageIcon;

	private float mouseMinY;

	private float mouseMaxY;

	private float mouseMinX;

	private float mouseMaxX;

	private AnimNum goldNum;

	private AnimNum starNum;

	private UISpriteAnimation bigLevel;

	/// <summary>
	/// Drag distance for the current gesture; a positive value means the content was dragged left,
	/// toward the next page.
	/// </summary>
	private float scrollDis;

	private float alphaDis = 0.01f;

	private Vector3[] scenePos = new Vector3[3];

	private GameObject sceneLock;

	private AnimNum curStarNum;

	private AnimNum needStarNum;

	private AnimNum totalScoreNum;

	/// <summary>
	/// Indexed as [page, row * 5 + column].
	/// </summary>
	private LevelItem[,] items = new LevelItem[3, 15];

	/// <summary>
	/// A gesture longer than this counts as a scroll instead of a click.
	/// </summary>
	private float scrollMinDisX = 12f;

	private Transform submitBtn;

	private void Awake()
	{
		LocalDB.Init();
		initLevels();
		Transform transform = base.transform;
		leftBtn = transform.Find("Left");
		leftOriginX = leftBtn.localPosition.x;
		rightBtn = transform.Find("Right");
		rightOriginX = rightBtn.localPosition.x;
		float num = Mathf.Abs(neighbourScene[1].localPosition.z - neighbourScene[0].localPosition.z);
		Transform transform2 = transform.Find("Page");
		Vector3 localPosition = scenes.localPosition;
		int i = 0;
		for (int num2 = 3; i < num2; i++)
		{
			pageIconX[i] = transform2.Find("Page" + (i + 1)).localPosition.x;
			// Page i's backdrop z is -i times the gap between the two neighbour scenes, so page 0
			// sits at z 0.
			localPosition.z = -num * (float)i;
			scenePos[i] = localPosition;
		}
		selectPageIcon = transform2.Find("Select");
		goldNum = transform.Find("Gold").GetComponent<AnimNum>();
		starNum = transform.Find("Star").GetComponent<AnimNum>();
		bigLevel = transform.Find("BigLevel").Find("BigNum").GetComponent<UISpriteAnimation>();
		bigLevel.RebuildSpriteList();
		Vector3 size = scrollLevel.GetComponent<BoxCollider>().size;
		// The drag zone is the collider size, centered in an 854x480 layout and scaled to the
		// screen. With a collider width of 654 and scaleX 1, x runs from 100 to 754.
		mouseMinX = (854f - size.x) * 0.5f * LocalDB.scaleX;
		mouseMaxX = 854f * LocalDB.scaleX - mouseMinX;
		mouseMinY = (480f - size.y) * 0.5f * LocalDB.scaleY;
		mouseMaxY = 480f * LocalDB.scaleY - mouseMinY;
		transform2 = transform.Find("SceneLock");
		sceneLock = transform2.gameObject;
		curStarNum = transform2.Find("CurStar").GetComponent<AnimNum>();
		needStarNum = transform2.Find("NeedStar").GetComponent<AnimNum>();
		submitBtn = transform.Find("Submit");
		if (submitBtn != null)
		{
			totalScoreNum = transform.Find("ScoreNum").GetComponent<AnimNum>();
		}
	}

	private void Start()
	{
		Facade.Instance.RegisterMediator(new SelectLevelMediator(this));
	}

	private void Update()
	{
		if (Input.GetKeyDown(KeyCode.Escape))
		{
			Facade.Instance.SendNotification(0);
			return;
		}
		Vector3 mousePosition = Input.mousePosition;
		if (mouseDown)
		{
			mouseMoveDis = mouseDownPos - mousePosition;
			// Resetting the down position each frame makes mouseMoveDis a per-frame delta rather
			// than a running total.
			mouseDownPos = mousePosition;
			setPos(mouseMoveDis.x);
			// The final frame's movement is applied before the release snaps to a page.
			if (Input.GetMouseButtonUp(0))
			{
				mouseDown = false;
				checkPage();
			}
		}
		else if (Input.GetMouseButtonDown(0) && mousePosition.x > mouseMinX && mousePosition.x < mouseMaxX && mousePosition.y > mouseMinY && mousePosition.y < mouseMaxY)
		{
			// Drags start only inside the zone, and scrollDis restarts so each gesture is measured
			// on its own.
			mouseDown = true;
			mouseDownPos = mousePosition;
			scrollDis = 0f;
		}
	}

	private void FixedUpdate()
	{
		Vector3 mousePosition = leftBtn.localPosition;
		Vector3 localPosition = rightBtn.localPosition;
		// The arrows bob in opposite directions by btnMoveX each step and reverse at ±15 from
		// their origins. At 0.6 per step, a full sweep from one limit to the other takes 50 steps.
		if (mousePosition.x > leftOriginX + 15f)
		{
			mousePosition.x = leftOriginX + 15f;
			localPosition.x = rightOriginX - 15f;
			btnMoveX = 0f - btnMoveX;
		}
		else if (mousePosition.x < leftOriginX - 15f)
		{
			mousePosition.x = leftOriginX - 15f;
			localPosition.x = rightOriginX + 15f;
			btnMoveX = 0f - btnMoveX;
		}
		mousePosition.x += btnMoveX;
		localPosition.x -= btnMoveX;
		leftBtn.localPosition = mousePosition;
		rightBtn.localPosition = localPosition;
	}

	private void OnApplicationFocus(bool value)
	{
	}

	public override void Show()
	{
		base.Show();
		// The backdrop jumps straight to the current page, while setPage with -1 scrolls the items
		// over the default 0.3 s.
		scenes.localPosition = scenePos[curBigLevel];
		setPage(curBigLevel, -1f);
		goldNum.setNum(LocalDB.gold - -9476892);
		starNum.setNum(LocalDB.totalStar - -9476892);
		if (submitBtn != null)
		{
			totalScoreNum.setNum(LocalDB.totalScore - -9476892);
			// Submit is offered only when the total score exceeds the value stored under
			// .totalScore., which is written when a submit succeeds.
			if (LocalDB.totalScore > PlayerPrefs.GetInt(".totalScore.", -9476893))
			{
				CommonUtil.SetActiveRecursively(submitBtn.gameObject, true);
			}
			else
			{
				CommonUtil.SetActiveRecursively(submitBtn.gameObject, false);
			}
		}
		base.enabled = true;
	}

	private void initLevels()
	{
		Transform parent = scrollLevel;
		Transform transform = parent.Find("Item");
		Transform transform2 = parent.Find("ItemX");
		Transform transform3 = parent.Find("ItemY");
		float num = 0f;
		float num2 = 0f;
		Vector3 localPosition = transform.localPosition;
		Vector3 localScale = transform.localScale;
		// The spacing comes from the gap between the template Item and the ItemX and ItemY
		// markers. The markers and the template are destroyed once 3 × 3 × 5 = 45 clones exist.
		num = Mathf.Abs(localPosition.x - transform2.localPosition.x);
		num2 = Mathf.Abs(localPosition.y - transform3.localPosition.y);
		UnityEngine.Object.Destroy(transform2.gameObject);
		UnityEngine.Object.Destroy(transform3.gameObject);
		LevelItem.initPos = localPosition;
		LevelItem.initScale = localScale;
		LevelItem.disX = num;
		LevelItem.disY = num2;
		int i = 0;
		int num3 = 0;
		int num4 = 0;
		float num5 = 0f;
		int num6 = 3;
		int num7 = 3;
		int num8 = 5;
		float num9 = (float)Screen.width - 854f;
		if (num9 < 0f)
		{
			num9 = 0f;
		}
		for (; i < num6; i++)
		{
			num5 = (float)i * 854f;
			levelsPosX[i] = num5 * -1f;
			for (num3 = 0; num3 < num7; num3++)
			{
				for (num4 = 0; num4 < num8; num4++)
				{
					// The item at row 2, column 3 is stored at index 13 of its page.
					items[i, num3 * num8 + num4] = new LevelItem(UnityEngine.Object.Instantiate(transform) as Transform, parent, i, num3, num4, num5);
				}
			}
		}
		UnityEngine.Object.Destroy(transform.gameObject);
	}

	public void OnClick()
	{
		if (BasePopupUI.HasUIShow())
		{
			return;
		}
		SoundManager.PlaySound(0);
		string name = UICamera.lastHit.transform.name;
		string[] array = name.Split('_');
		// Names split into exactly two parts whose first part starts with a digit count as level
		// items. For example, 1_7 later resolves to items[1, 7].
		if (array.Length == 2)
		{
			char[] array2 = array[0].ToCharArray();
			if (char.IsNumber(array2[0]))
			{
				name = "123";
			}
		}
		switch (name)
		{
		case "Left":
			setPage(curBigLevel - 1, 0.4f);
			break;
		case "Right":
			setPage(curBigLevel + 1, 0.4f);
			break;
		case "Back":
			Facade.Instance.SendNotification(0);
			break;
		default:
		{
			if (name.Equals("123"))
			{
				// Ignores a click that ends a drag longer than the threshold, so scrolling does
				// not open a level.
				if (Mathf.Abs(scrollDis) > scrollMinDisX)
				{
					break;
				}
				int num = int.Parse(array[0]);
				int num2 = int.Parse(array[1]);
				// Items on locked pages do not react.
				if (LocalDB.sceneUnlocked[num])
				{
					items[num, num2].OnClick();
				}
				break;
			}
			switch (name)
			{
			case "Shop":
				Facade.Instance.SendNotification(12, true);
				break;
			case "Submit":
				// The button is hidden and the score stored only when connected, but the submit
				// call runs either way.
				if (NetUtil.isConnectOk)
				{
					if (submitBtn != null)
					{
						CommonUtil.SetActiveRecursively(submitBtn.gameObject, false);
					}
					PlayerPrefs.SetInt(".totalScore.", LocalDB.totalScore);
				}
				TaltetixFacade.Instance.SubmitScore("YOUR_LEADERBOARD_ID", LocalDB.totalScore - -9476892);
				break;
			}
			break;
		}
		}
	}

	public void receivePayment(int idx)
	{
		// A negative idx is ignored. Otherwise each product id grants its rewards, then the gold
		// counter is refreshed and LocalDB saved. Ids 11 and 111 grant the same rewards, and ids 5
		// and 6 unlock and select Shop.buyCarIdx.
		if (idx >= 0)
		{
			TaltetixFacade.Instance.Toast(Global.buySuccessTip);
			Debug.Log("SelectLevel.receivePaymentSuccess");
			switch (idx)
			{
			case 1:
				LocalDB.updateGold(Global.BANK_GOLD[0] - -9476892);
				break;
			case 2:
				LocalDB.updateGold(Global.BANK_GOLD[1] - -9476892);
				LocalDB.updateMagnet(3);
				LocalDB.updateShield(3);
				break;
			case 3:
				LocalDB.updateGold(Global.BANK_GOLD[2] - -9476892);
				LocalDB.updateMagnet(5);
				LocalDB.updateShield(5);
				break;
			case 4:
				LocalDB.updateMagnet(10);
				LocalDB.updateShield(10);
				LocalDB.updateGold(100000);
				if (GiftDlg.enterGame)
				{
					GiftDlg.enterGame = false;
					Facade.Instance.SendNotification(12, false);
				}
				break;
			case 11:
				LocalDB.updateActive(true);
				LocalDB.updateGold(5000);
				LocalDB.updateMagnet(10);
				LocalDB.updateShield(10);
				LevelItem.clickedItemName = curBigLevel + "_" + curSubLevel;
				Facade.Instance.SendNotification(12, false);
				break;
			case 5:
			case 6:
				LocalDB.updateCarUnlocked(Shop.buyCarIdx, true);
				LocalDB.updateCurCar(Shop.buyCarIdx);
				break;
			case 111:
				LocalDB.updateActive(true);
				LocalDB.updateGold(5000);
				LocalDB.updateMagnet(10);
				LocalDB.updateShield(10);
				LevelItem.clickedItemName = curBigLevel + "_" + curSubLevel;
				Facade.Instance.SendNotification(12, false);
				break;
			case 10:
				LocalDB.updateNewPlayerGift(false);
				LocalDB.updateGold(5000);
				LocalDB.updateMagnet(2);
				LocalDB.updateShield(2);
				LocalDB.updateWeaponUnlocked(0, true);
				LocalDB.updateCurWeapon(0);
				break;
			case 7:
				LocalDB.updateSecretCar(true);
				break;
			}
			updateGoldNums();
			LocalDB.save();
		}
	}

	public void receivePaymentFail(int idx)
	{
		// After the failure toast, a failed id 4 (entered from the game) sends notification 12
		// with false, and ids 11 and 111 send notification 1.
		TaltetixFacade.Instance.Toast(Global.buyFailedTip);
		if (idx == 4)
		{
			if (GiftDlg.enterGame)
			{
				GiftDlg.enterGame = false;
				Facade.Instance.SendNotification(12, false);
			}
		}
		else if (idx == 11)
		{
			Facade.Instance.SendNotification(1);
		}
		else if (idx == 111)
		{
			Facade.Instance.SendNotification(1);
		}
		Debug.Log("SelectLevel.receivePaymentFail");
	}

	private void setPos(float moveX)
	{
		scrollDis += moveX;
		Vector3 localPosition = scrollLevel.localPosition;
		// The container moves opposite the delta, so the content follows the pointer.
		localPosition.x += 0f - moveX;
		scrollLevel.localPosition = localPosition;
	}

	private void checkPage()
	{
		// A long drag moves exactly one page in its direction. A short one snaps to the nearest
		// page: at container x -900 the distances are 900, 46 and 808, so page 1 is chosen.
		if (Mathf.Abs(scrollDis) > scrollMinDisX)
		{
			if (scrollDis > 0f)
			{
				setPage(curBigLevel + 1);
			}
			else
			{
				setPage(curBigLevel - 1);
			}
			return;
		}
		Vector3 localPosition = scrollLevel.localPosition;
		float num = Mathf.Abs(levelsPosX[levelsPosX.Length - 1]);
		int num2 = 0;
		float num3 = 0f;
		for (int num4 = levelsPosX.Length - 1; num4 >= 0; num4--)
		{
			num3 = Mathf.Abs(levelsPosX[num4] - localPosition.x);
			if (num > num3)
			{
				num = num3;
				num2 = num4;
			}
		}
		setPage(num2);
	}

	private void setPage(int page, float time = -1f)
	{
		// Running tweens are killed first, so quick page changes do not fight over the same
		// transforms.
		Go.killAllTweensWithTarget(scrollLevel);
		Go.killAllTweensWithTarget(selectPageIcon);
		Go.killAllTweensWithTarget(scenes);
		CommonUtil.SetActiveSelf(leftBtn.gameObject, true);
		CommonUtil.SetActiveSelf(rightBtn.gameObject, true);
		// The page is clamped to 0..2, and the arrow pointing past the limit is hidden.
		if (page <= 0)
		{
			page = 0;
			CommonUtil.SetActiveSelf(leftBtn.gameObject, false);
		}
		else if (page >= 2)
		{
			page = 2;
			CommonUtil.SetActiveSelf(rightBtn.gameObject, false);
		}
		curBigLevel = page;
		bigLevel.gotoAndStop(page);
		if (time < 0f)
		{
			time = 0.3f;
		}
		Vector3 localPosition = scrollLevel.localPosition;
		localPosition.x = levelsPosX[page];
		Go.to(scrollLevel, time, new GoTweenConfig().localPosition(localPosition));
		localPosition = selectPageIcon.localPosition;
		localPosition.x = pageIconX[page];
		Go.to(selectPageIcon, 0.2f, new GoTweenConfig().localPosition(localPosition));
		Go.to(scenes, 0.4f, new GoTweenConfig().localPosition(scenePos[page]));
		// The lock panel shows star counts only for the first locked page after an unlocked one,
		// when it equals maxBigLevel; in every other case it is hidden.
		if (LocalDB.sceneUnlocked[page])
		{
			if (CommonUtil.GetActive(sceneLock))
			{
				CommonUtil.SetActiveRecursively(sceneLock, false);
			}
		}
		else if (page > 0 && LocalDB.sceneUnlocked[page - 1] && LocalDB.maxBigLevel == page)
		{
			CommonUtil.SetActiveRecursively(sceneLock, true);
			curStarNum.setNum(LocalDB.totalStar - -9476892);
			needStarNum.setNum(Global.SCENE_NEED_STAR[page] - -9476892);
		}
		else if (CommonUtil.GetActive(sceneLock))
		{
			CommonUtil.SetActiveRecursively(sceneLock, false);
		}
	}

	public override void Hide()
	{
		base.Hide();
	}

	private void OnDestroy()
	{
		items = null;
	}

	public void updateGoldNums()
	{
		// Refreshes the gold counter after purchases change LocalDB.gold.
		goldNum.setNum(LocalDB.gold - -9476892);
	}
}
