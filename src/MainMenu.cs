/*
 * Drives an animated main menu and turns its button clicks, payment results and platform callbacks
 * into notifications and changes to local save data. Awake caches child transforms by name and
 * records their resting positions in originPos. Start loads shared text strings once, subscribes
 * static callbacks, hides the whole hierarchy, disables the component and registers a mediator.
 * Show pushes buttons off their resting spots, then staggered timed tweens bring them back and
 * re-enable the component, which lets FixedUpdate start watching the back key. Payment outcomes
 * are applied by receivePayment or receivePaymentFail, which write to LocalDB.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using NorvaDex.Interfaces;
using NorvaDex.Patterns;
using NorvaDex.Utils;
using GoKit;
using LitJsonX;

public class MainMenu : BaseUI
{	
	/// <summary>
	/// Shown and hidden together with the menu, so it must be assigned before Show or Hide runs.
	/// </summary>
	public SceneRun sceneRun;

	//裡面裝BTN放大縮小的變數。
	private Transform title;
	private Transform playBtn;
	private Transform moreGameBtn;
	private Transform shopBtn;
	private Transform exitBtn;
	private Transform about;
	private Transform settingBtn;
	private Transform boxBtn;
    /// <summary>
    /// Seconds accumulated since the last accepted back-key press; it is only advanced while
    /// canBack is false.
    /// </summary>
    private float backInterval = 0;
    private Transform freeGold;
    private Transform rankBtn;
    private Transform reviewBtn;
    private Transform achieveBtn;
	private Transform newPlayerGiftBtn;
    private static Dictionary<string, int> iq;

    /// <summary>
    /// Resting local positions keyed by transform name, filled once in Awake before any offset is
    /// applied. Every return tween reads its target from here, so a button missing from this map
    /// throws KeyNotFoundException when its tween fires.
    /// </summary>
    private Dictionary<string, Vector3> originPos = new Dictionary<string, Vector3>();
    /// <summary>
    /// Resting scale of the play button, captured in Awake; the bounce chain scales relative to it
    /// and then restores it exactly.
    /// </summary>
    private Vector3 playScale = Vector3.zero;

    /// <summary>
    /// Debounce flag for the back key: cleared on a press, and set again by FixedUpdate once
    /// backInterval passes 0.2 seconds.
    /// </summary>
    private bool canBack = true;

    public MainMenu()
    {
    }

    /// <summary>
    /// Static, so the same delegate can be removed and re-added on FacadeListener from any
    /// instance; only the billing id is forwarded and the data string is ignored.
    /// </summary>
    static void OnPaymentSuccess(int billingId, string data)
    {
        Debug.LogWarning("call OnPaymentSuccess");

        ((INotifier)Facade.Instance).SendNotification(Notifications.RECEIVE_PAYMENT_SUCCESS, billingId);
    }

    /// <summary>
    /// Shared by the cancel, failure and time-out events, so all three end in the same failure
    /// notification.
    /// </summary>
    static void OnPaymentFailed(int billingId, string data)
    {
        Debug.LogWarning("call OnPaymentFailed");

        ((INotifier)Facade.Instance).SendNotification(Notifications.RECEIVE_PAYMENT_FAIL, billingId);
    }

    static void getFreeGold(int gold)
    {
        Debug.LogWarning("get free gold, " + gold);

        // Zero or negative amounts are logged but change nothing and show no toast.
        if (gold > 0)
        {
            // The gold is stored first, then UPDATE_NUMS is sent so displayed counters can pick up
            // the new total.
            LocalDB.updateGold(gold);
            ((INotifier)Facade.Instance).SendNotification(Notifications.UPDATE_NUMS);
            TaltetixFacade.Instance.Toast("get free coins success, " + gold, true);
        }
    }

    static void OnAlertDlgBtnClick(string btnName)
    {
        // Only the "right" button is forwarded and any other name is dropped; a null name would
        // throw here.
        if (btnName.Equals("right"))
        {
            ((INotifier)Facade.Instance).SendNotification(Notifications.ALERT_BTN_CLICK, btnName);
        }
    }

    void Awake()
    {
        // LocalDB is initialised here, before Start and the reveal callbacks read its flags.
        LocalDB.Init();

        Application.targetFrameRate = 30;

        var transform = base.transform;
        // Each lookup is a direct child name, and these names are the same strings OnClick
        // switches on, because it dispatches on the clicked transform's name.
        title = transform.Find("Title");
        playBtn = transform.Find("Play");
        moreGameBtn = transform.Find("MoreGame");
        shopBtn = transform.Find("Shop");
        exitBtn = transform.Find("Exit");
        about = transform.Find("About");
        settingBtn = transform.Find("Setting");
        boxBtn = transform.Find("Box");
        reviewBtn = transform.Find("Review");
        rankBtn = transform.Find("Rank");
        achieveBtn = transform.Find("Achieve");
        freeGold = transform.Find("FreeGold");
		newPlayerGiftBtn = transform.Find("NewPlayerGift");

        // The required buttons are used without a null check, so a missing child among them throws
        // here. Positions are stored before showMain offsets anything.
        originPos.Add(title.name, title.localPosition);
        originPos.Add(moreGameBtn.name, moreGameBtn.localPosition);
        originPos.Add(shopBtn.name, shopBtn.localPosition);
        originPos.Add(exitBtn.name, exitBtn.localPosition);
        originPos.Add(about.name, about.localPosition);
        originPos.Add(settingBtn.name, settingBtn.localPosition);
        originPos.Add(boxBtn.name, boxBtn.localPosition);
        // Review, rank and achieve are treated as a group: only reviewBtn is tested, so the other
        // two must exist whenever it does.
        if (reviewBtn != null)
        {
            originPos.Add(reviewBtn.name, reviewBtn.localPosition);
            originPos.Add(rankBtn.name, rankBtn.localPosition);
            originPos.Add(achieveBtn.name, achieveBtn.localPosition);
        }
		if (newPlayerGiftBtn != null)
		{
			originPos.Add(newPlayerGiftBtn.name, newPlayerGiftBtn.localPosition);
		}

        playScale = playBtn.localScale;
		// Keeps the screen from dimming while the game runs.
		Screen.sleepTimeout = SleepTimeout.NeverSleep;
    }

    // Use this for initialization
	void Start ()
    {
		// Loaded once per process: aboutTitle doubles as the "already loaded" marker, so later
		// menu instances reuse the static strings.
		if(Global.aboutTitle==null)
		{
			TextAsset jTextAsset = (TextAsset)Resources.Load("Data/About");
			string cfgTxt = jTextAsset.text;
			JsonData js=JsonMapper.ToObject(cfgTxt);
			Global.aboutTitle = (string)js["title"];
			Global.aboutContent = (string)js["content"];
			Global.aboutBtn = (string)js["btn"];
			Global.buySuccessTip = (string)js["buySuccess"];
			Global.buyFailedTip = (string)js["buyFailed"];
			Global.clearanceTitle = (string)js["clearTitle"];
			Global.clearanceContent = (string)js["clearContent"];
			Global.activeTip = (string)js["activeTip"];
			Global.softActiveGoldEnough = (string)js["goldEnough"];
			Global.softActiveGoldNotEnough = (string)js["goldNotEnough"];
			Global.yesBtn = (string)js["yes"];
			Global.noBtn = (string)js["no"];
		}

        // Each event is unsubscribed before it is subscribed, so repeated Start calls never stack
        // duplicate handlers; because the handlers are static methods, the removal matches across
        // instances.
        FacadeListener.OnPaymentSuccessEvent -= OnPaymentSuccess;
        FacadeListener.OnPaymentSuccessEvent += OnPaymentSuccess;

        FacadeListener.OnPaymentCancelEvent -= OnPaymentFailed;
        FacadeListener.OnPaymentCancelEvent += OnPaymentFailed;

        FacadeListener.OnPaymentFailureEvent -= OnPaymentFailed;
        FacadeListener.OnPaymentFailureEvent += OnPaymentFailed;
        FacadeListener.OnPaymentTimesOutEvent -= OnPaymentFailed;
        FacadeListener.OnPaymentTimesOutEvent += OnPaymentFailed;

        FacadeListener.GetFreeGoldSuccessEvent -= getFreeGold;
        FacadeListener.GetFreeGoldSuccessEvent += getFreeGold;

        FacadeListener.OnAlertDlgBtnClickEvent -= OnAlertDlgBtnClick;
        FacadeListener.OnAlertDlgBtnClickEvent += OnAlertDlgBtnClick;

		// The menu starts fully hidden and disabled. Show makes it visible, and the button
		// animation later sets enabled back to true, which is what lets FixedUpdate run.
		CommonUtil.SetActiveRecursively(gameObject,false);
		Facade.Instance.RegisterMediator(new MainMenuMediator(this));
        enabled = false;
	}

    void FixedUpdate()
    {
        if (canBack)
        {
            // A press is ignored while any popup is showing, so the exit dialog is not requested
            // on top of another dialog.
            if (Input.GetKeyDown(KeyCode.Escape) || Input.GetKeyDown(KeyCode.Home))
            {
                if (BasePopupUI.HasUIShow())
                {
                    return;
                }
                // After a press the key stays locked until backInterval exceeds 0.2 seconds. With
                // a fixedDeltaTime of 0.06, the fourth step brings the total to 0.24 and unlocks
                // it.
                canBack = false;
                backInterval = 0;
                ((INotifier)Facade.Instance).SendNotification(Notifications.SHOW_EXIT_DLG);
            }
        }
        else
        {
            backInterval += Time.fixedDeltaTime;
            if (backInterval > 0.2f)
            {
                canBack = true;
            }
        }
    }

    void OnDestroy()
    {
        // Local data is persisted whenever the menu object is destroyed.
        LocalDB.save();
    }
	
	/// <summary>
	/// With delay, showMain runs through IceTimer after 0.8 seconds; without it, showMain runs
	/// immediately.
	/// </summary>
	public void Show(bool delay)
    {
        if (delay)
        {
            IceTimer.Start(0.8f, 1, null, delegate { showMain(); }, true);
        }
        else
        {
            showMain();
        }
	}

    /// <summary>
    /// Moves each button off its resting spot so the later tweens have somewhere to travel from,
    /// then starts showOfflineBtns after 0.5 seconds.
    /// </summary>
    private void showMain()
    {
        sceneRun.Show();
        base.Show();
        // Play starts at zero scale and only appears through the bounce at the end of the button
        // sequence.
        playBtn.localScale = Vector3.zero;

        // The title drops from 300 units above its resting place over 0.3 seconds, then squashes
        // and springs back.
        Vector3 tempPos = title.localPosition;
        tempPos.y += 300;

        title.localPosition = tempPos;

        var originScale = title.localScale;
        var toScale = originScale;
        // For example, a title scale of (1,1,1) becomes (1.3,0.7,1) over 0.3 seconds, then returns
        // to (1,1,1) in 0.1 seconds.
        toScale.y *= 0.7f;
        toScale.x *= 1.3f;
        Go.to(title, 0.3f, new GoTweenConfig().localPosition(originPos[title.name])).setOnCompleteHandler(
            (c) =>
            {
                Go.to(title, 0.3f, new GoTweenConfig().scale(toScale)).setOnCompleteHandler(
                    (d) =>
                    {
                        Go.to(title, 0.1f, new GoTweenConfig().scale(originScale));
                    });
            });

        // Setting, exit, about and the review group start 80 units low, shop 150 low, box 100
        // left, more-game 250 right and the new-player gift 200 left.
        float dis = -80;
        tempPos = settingBtn.localPosition;
        tempPos.y += dis;
        settingBtn.localPosition = tempPos;

        tempPos = exitBtn.localPosition;
        tempPos.y += dis;
        exitBtn.localPosition = tempPos;

        tempPos = boxBtn.localPosition;
        tempPos.x += -100;
        boxBtn.localPosition = tempPos;

        tempPos = shopBtn.localPosition;
        tempPos.y += -150;
        shopBtn.localPosition = tempPos;

        tempPos = moreGameBtn.localPosition;
        tempPos.x += 250;
        moreGameBtn.localPosition = tempPos;

        tempPos = about.localPosition;
        tempPos.y += dis;
        about.localPosition = tempPos;

        if (reviewBtn != null)
        {
            tempPos = reviewBtn.localPosition;
            tempPos.y += dis;
            reviewBtn.localPosition = tempPos;

            tempPos = rankBtn.localPosition;
            tempPos.y += dis;
            rankBtn.localPosition = tempPos;

            tempPos = achieveBtn.localPosition;
            tempPos.y += dis;
            achieveBtn.localPosition = tempPos;
        }

		if(newPlayerGiftBtn!=null)
		{
			tempPos = newPlayerGiftBtn.localPosition;
			tempPos.x += -200;
			newPlayerGiftBtn.localPosition = tempPos;
		}

		// Hidden during the intro; the last callback of the play bounce shows it again at zero
		// scale.
		if(freeGold!=null)
		{
	        CommonUtil.SetActiveSelf(freeGold.gameObject, false);
		}

        IceTimer.Start(0.5f, 1, null, showOfflineBtns, true);
    }

    /// <summary>
    /// Staggered reveal: box, setting, exit and shop start at 0.2, 0.3, 0.4 and 0.5 seconds. Each
    /// rises 150 units above rest (shop 200) with an expo-out ease, then drops back with expo-in.
    /// </summary>
    private void showBtns()
    {
        Vector3 pos = Vector3.zero;
        float dis = 150;
        IceTimer.Start(0.2f, 1, null, delegate
        {
            pos = originPos[boxBtn.name];
            pos.y += dis;
            Go.to(boxBtn, .2f, new GoTweenConfig().localPosition(pos).setEaseType(GoEaseType.ExpoOut)).setOnCompleteHandler((c) =>
                {
                    Go.to(boxBtn, .2f, new GoTweenConfig().localPosition(originPos[boxBtn.name]).setEaseType(GoEaseType.ExpoIn));
                });
        }, true);

        IceTimer.Start(0.3f, 1, null, delegate
        {
            pos = originPos[settingBtn.name];
            pos.y += dis;
            Go.to(settingBtn, .2f, new GoTweenConfig().localPosition(pos).setEaseType(GoEaseType.ExpoOut)).setOnCompleteHandler((c) =>
                {
                    Go.to(settingBtn, .2f, new GoTweenConfig().localPosition(originPos[settingBtn.name]).setEaseType(GoEaseType.ExpoIn));
                });
        }, true);

        IceTimer.Start(0.4f, 1, null, delegate
        {
            pos = originPos[exitBtn.name];
            pos.y += dis;
            Go.to(exitBtn, .2f, new GoTweenConfig().localPosition(pos).setEaseType(GoEaseType.ExpoOut)).setOnCompleteHandler((c) =>
            {
                Go.to(exitBtn, .2f, new GoTweenConfig().localPosition(originPos[exitBtn.name]).setEaseType(GoEaseType.ExpoIn));
            });
        }, true);

        IceTimer.Start(0.5f, 1, null, delegate
        {
            pos = originPos[shopBtn.name];
            pos.y += 200;
            Go.to(shopBtn, .2f, new GoTweenConfig().localPosition(pos).setEaseType(GoEaseType.ExpoOut)).setOnCompleteHandler((c) =>
            {
                Go.to(shopBtn, .2f, new GoTweenConfig().localPosition(originPos[shopBtn.name]).setEaseType(GoEaseType.ExpoIn));
            });
        }, true);


        // More-game returns to rest, then stretches to 0.7 times its width and 1.2 times its
        // height. That completion fades its background and the about sprite in from alpha 0 and
        // starts the play bounce.
        var originScale = moreGameBtn.localScale;
        var toScale = originScale;
        toScale.x *= 0.7f;
        toScale.y *= 1.2f;
        IceTimer.Start(0.5f, 1, null, delegate
        {
            moreGameBtn.localPositionTo(0.2f, originPos[moreGameBtn.name]).setOnCompleteHandler(
                (c) =>
                {
                    Go.to(moreGameBtn, 0.2f, new GoTweenConfig().scale(toScale)).setOnCompleteHandler(
                        (d) =>
                        {
                            Debug.Log("get IsHasMoreGame value is true");

                            UISprite bgSprite = moreGameBtn.Find("Bg").GetComponent<UISprite>();
                            bgSprite.alpha = 0;
                            moreGameBtn.localScale = originScale;
                            moreGameBtn.gameObject.SetActiveRecursively(true);
                            Go.to(bgSprite, 0.3f, new GoTweenConfig().floatProp("alpha", 1));

                            about.localPosition = originPos[about.name];
                            var aboutSprite = about.GetComponent<UISprite>();
                            aboutSprite.alpha = 0;
                            about.gameObject.active = true;
                            Go.to(aboutSprite, 0.3f, new GoTweenConfig().floatProp("alpha", 1));

                            // Play bounce: 1.7 times, then 0.8 times, then exactly playScale, over
                            // 0.5 seconds in total. AutoBalloonScale is switched on and free gold
                            // is shown only after the last step, so automatic scaling starts after
                            // the bounce has finished.
                            Go.to(playBtn, 0.2f, new GoTweenConfig().scale(playScale * 1.7f)).setOnCompleteHandler( (e) =>{
                                    Go.to(playBtn, 0.2f, new GoTweenConfig().scale(playScale * 0.8f)).setOnCompleteHandler( (f) => {
                                            Go.to(playBtn, 0.1f, new GoTweenConfig().scale(playScale)).setOnCompleteHandler( (g) => {
                                                playBtn.GetComponent<AutoBalloonScale>().auto = true;
	                                            if(freeGold!=null)
	                                            {
	                                                freeGold.localScale = Vector3.zero;
	                                                CommonUtil.SetActiveSelf(freeGold.gameObject, true);
	                                            }
                                                });
                                        });
                            	});
                            Go.to(moreGameBtn, 0.1f, new GoTweenConfig().scale(originScale));
                        });
                    // Set as soon as the more-game move finishes, before the stretch and bounce
                    // are done, so the back key responds slightly before the animation ends.
                    enabled = true;
                });
        }, true);
    }

	/// <summary>
	/// Same reveal as showBtns, but it also bounces rank, achieve and review, so it needs the
	/// review group to exist or the originPos lookups throw. At 0.6 seconds it also handles the
	/// first-play and first-entry flags.
	/// </summary>
	private void showENBtns()
	{
		Vector3 pos = Vector3.zero;
		float dis = 150;
		IceTimer.Start(0.1f, 1, null, delegate
		{
			pos = originPos[boxBtn.name];
			pos.y += dis;
			Go.to(boxBtn, .2f, new GoTweenConfig().localPosition(pos).setEaseType(GoEaseType.ExpoOut)).setOnCompleteHandler((c) =>
			{
				Go.to(boxBtn, .2f, new GoTweenConfig().localPosition(originPos[boxBtn.name]).setEaseType(GoEaseType.ExpoIn));
			});
		}, true);

		IceTimer.Start(0.2f, 1, null, delegate
		{
			pos = originPos[settingBtn.name];
			pos.y += dis;
			Go.to(settingBtn, .2f, new GoTweenConfig().localPosition(pos).setEaseType(GoEaseType.ExpoOut)).setOnCompleteHandler((c) =>
			{
				Go.to(settingBtn, .2f, new GoTweenConfig().localPosition(originPos[settingBtn.name]).setEaseType(GoEaseType.ExpoIn));
			});
		}, true);

		IceTimer.Start(0.3f, 1, null, delegate
		{
			pos = originPos[rankBtn.name];
			pos.y += dis;
			Go.to(rankBtn, .2f, new GoTweenConfig().localPosition(pos).setEaseType(GoEaseType.ExpoOut)).setOnCompleteHandler((c) =>
			{
				Go.to(rankBtn, .2f, new GoTweenConfig().localPosition(originPos[rankBtn.name]).setEaseType(GoEaseType.ExpoIn));
			});
		}, true);

		IceTimer.Start(0.4f, 1, null, delegate
		{
			pos = originPos[achieveBtn.name];
			pos.y += dis;
			Go.to(achieveBtn, .2f, new GoTweenConfig().localPosition(pos).setEaseType(GoEaseType.ExpoOut)).setOnCompleteHandler((c) =>
			{
				Go.to(achieveBtn, .2f, new GoTweenConfig().localPosition(originPos[achieveBtn.name]).setEaseType(GoEaseType.ExpoIn));
			});
		}, true);

		IceTimer.Start(0.5f, 1, null, delegate
		{
			pos = originPos[reviewBtn.name];
			pos.y += dis;
			Go.to(reviewBtn, .2f, new GoTweenConfig().localPosition(pos).setEaseType(GoEaseType.ExpoOut)).setOnCompleteHandler((c) =>
			{
				Go.to(reviewBtn, .2f, new GoTweenConfig().localPosition(originPos[reviewBtn.name]).setEaseType(GoEaseType.ExpoIn));
			});
		}, true);

		IceTimer.Start(0.6f, 1, null, delegate
		{
			pos = originPos[shopBtn.name];
			pos.y += 200;
			Go.to(shopBtn, .2f, new GoTweenConfig().localPosition(pos).setEaseType(GoEaseType.ExpoOut)).setOnCompleteHandler((c) =>
			{
				Go.to(shopBtn, .2f, new GoTweenConfig().localPosition(originPos[shopBtn.name]).setEaseType(GoEaseType.ExpoIn));
			});
		}, true);


		var originScale = moreGameBtn.localScale;
		var toScale = originScale;
		toScale.x *= 0.7f;
		toScale.y *= 1.2f;
		IceTimer.Start(0.6f, 1, null, delegate
		{
            // A first play only clears its flag. Otherwise, if firstEnter is set, it is cleared
            // and the gift dialog is shown. firstEnter is left untouched when firstPlay was true.
            if (LocalDB.firstPlay)
            {
                LocalDB.updateFirstPlay(false);
            }
            else if (LocalDB.firstEnter)
            {
                LocalDB.firstEnter = false;
				((INotifier)Facade.Instance).SendNotification(Notifications.SHOW_GIFT_DLG, false);
            }
			moreGameBtn.localPositionTo(0.2f, originPos[moreGameBtn.name]).setOnCompleteHandler(
				(c) =>
				{
					Go.to(moreGameBtn, 0.2f, new GoTweenConfig().scale(toScale)).setOnCompleteHandler(
						(d) =>
						{
							Debug.Log("get IsHasMoreGame value is true");

                            // Unlike showBtns, the background alpha is not reset here, so no fade
                            // happens.
                            UISprite bgSprite = moreGameBtn.Find("Bg").GetComponent<UISprite>();
							moreGameBtn.localScale = originScale;
							moreGameBtn.gameObject.SetActiveRecursively(true);

							about.localPosition = originPos[about.name];
							var aboutSprite = about.GetComponent<UISprite>();
							aboutSprite.alpha = 0;
							about.gameObject.active = true;
							Go.to(aboutSprite, 0.3f, new GoTweenConfig().floatProp("alpha", 1));

							Go.to(playBtn, 0.2f, new GoTweenConfig().scale(playScale * 1.7f)).setOnCompleteHandler( (e) =>{
								Go.to(playBtn, 0.2f, new GoTweenConfig().scale(playScale * 0.8f)).setOnCompleteHandler( (f) => {
									Go.to(playBtn, 0.1f, new GoTweenConfig().scale(playScale)).setOnCompleteHandler( (g) => {
										playBtn.GetComponent<AutoBalloonScale>().auto = true;
										if(freeGold!=null)
										{
											freeGold.localScale = Vector3.zero;
											CommonUtil.SetActiveSelf(freeGold.gameObject, true);
										}
									});
								});
							});
						});
					enabled = true;
				});
		}, true);
	}

    /// <summary>
    /// The reveal that showMain actually schedules: setting, about, exit and shop bounce at 0.1 to
    /// 0.4 seconds, and the popup and remaining buttons follow at 0.6 seconds.
    /// </summary>
    private void showOfflineBtns()
    {
        Vector3 pos = Vector3.zero;
        float dis = 150;
        IceTimer.Start(0.1f, 1, null, delegate
        {
            pos = originPos[settingBtn.name];
            pos.y += dis;
            Go.to(settingBtn, .2f, new GoTweenConfig().localPosition(pos).setEaseType(GoEaseType.ExpoOut)).setOnCompleteHandler((c) =>
            {
                Go.to(settingBtn, .2f, new GoTweenConfig().localPosition(originPos[settingBtn.name]).setEaseType(GoEaseType.ExpoIn));
            });
        }, true);

        IceTimer.Start(0.2f, 1, null, delegate
        {
            pos = originPos[about.name];
            pos.y += dis;
            Go.to(about, .2f, new GoTweenConfig().localPosition(pos).setEaseType(GoEaseType.ExpoOut)).setOnCompleteHandler((c) =>
            {
                Go.to(about, .2f, new GoTweenConfig().localPosition(originPos[about.name]).setEaseType(GoEaseType.ExpoIn));
            });
        }, true);

        IceTimer.Start(0.3f, 1, null, delegate
        {
            pos = originPos[exitBtn.name];
            pos.y += dis;
            Go.to(exitBtn, .2f, new GoTweenConfig().localPosition(pos).setEaseType(GoEaseType.ExpoOut)).setOnCompleteHandler((c) =>
            {
                Go.to(exitBtn, .2f, new GoTweenConfig().localPosition(originPos[exitBtn.name]).setEaseType(GoEaseType.ExpoIn));
            });
        }, true);

        IceTimer.Start(0.4f, 1, null, delegate
        {
            pos = originPos[shopBtn.name];
            pos.y += 200;
            Go.to(shopBtn, .2f, new GoTweenConfig().localPosition(pos).setEaseType(GoEaseType.ExpoOut)).setOnCompleteHandler((c) =>
            {
                Go.to(shopBtn, .2f, new GoTweenConfig().localPosition(originPos[shopBtn.name]).setEaseType(GoEaseType.ExpoIn));
            });
        }, true);


        var originScale = moreGameBtn.localScale;
        var toScale = originScale;
        toScale.x *= 0.7f;
        toScale.y *= 1.2f;
        IceTimer.Start(0.6f, 1, null, delegate
        {
			// The first matching rule wins: a pending login reward, then first play (which only
			// clears its flag), then first entry, then a 30 percent random roll. Under first
			// entry, a popup appears only on an even startGameTimes. With 4 it shows the
			// new-player gift if that is still available, otherwise the gift dialog; with 3
			// nothing is shown.
			if (LocalDB.hasLoginReward) {
				((INotifier)Facade.Instance).SendNotification(Notifications.SHOW_LOGIN_REWARD);
			}
            else if (LocalDB.firstPlay)
            {
                LocalDB.updateFirstPlay(false);
            }
            else if(LocalDB.firstEnter)
            {
				if(LocalDB.startGameTimes % 2 == 0)
				{
					if(LocalDB.hasNewPlayerGift)
					{
						((INotifier)Facade.Instance).SendNotification(Notifications.SHOW_NEW_PLAYER_GIFT);
					}
					else
					{
						((INotifier)Facade.Instance).SendNotification(Notifications.SHOW_GIFT_DLG, false);
					}
				}
            }
            else if (UnityEngine.Random.Range(0f, 1f) < 0.3f)
            {
				if (LocalDB.hasNewPlayerGift)
				{
					((INotifier)Facade.Instance).SendNotification(Notifications.SHOW_NEW_PLAYER_GIFT);
				}
				else
				{
					((INotifier)Facade.Instance).SendNotification(Notifications.SHOW_GIFT_DLG, false);
				}
			}
			// Cleared unconditionally, so the first-entry branch runs at most once each time
			// firstEnter is set.
			LocalDB.firstEnter = false;
            boxBtn.localPositionTo(0.3f, originPos[boxBtn.name]);

			// Without the gift, the button is not tweened and stays 200 units left of its resting
			// spot.
			if(LocalDB.hasNewPlayerGift)
			{
				newPlayerGiftBtn.localPositionTo(0.2f, originPos[newPlayerGiftBtn.name]);
			}

            // More-game is deactivated on this path yet still tweened, because its completion
            // chain drives the play bounce and re-enables the component.
            moreGameBtn.gameObject.SetActiveRecursively(false);
            moreGameBtn.localPositionTo(0.2f, originPos[moreGameBtn.name]).setOnCompleteHandler(
                (c) =>
                {
                    Go.to(moreGameBtn, 0.2f, new GoTweenConfig().scale(toScale)).setOnCompleteHandler(
                        (d) =>
                        {
                            Debug.Log("get IsHasMoreGame value is true");

							moreGameBtn.localScale = originScale;
                            Go.to(playBtn, 0.2f, new GoTweenConfig().scale(playScale * 1.7f)).setOnCompleteHandler((e) =>
								{
									Go.to(playBtn, 0.2f, new GoTweenConfig().scale(playScale * 0.8f)).setOnCompleteHandler((f) =>
										{
											Go.to(playBtn, 0.1f, new GoTweenConfig().scale(playScale)).setOnCompleteHandler((g) =>
												{
													playBtn.GetComponent<AutoBalloonScale>().auto = true;
													if (freeGold != null)
													{
														freeGold.localScale = Vector3.zero;
														CommonUtil.SetActiveSelf(freeGold.gameObject, true);
													}
												});
										});
								});
						});
                    enabled = true;
                });
        }, true);
    }

    /// <summary>
    /// Returns while a popup is open. Otherwise it plays the click sound and dispatches on the name
    /// of the transform UICamera last hit; names with no case only play the sound.
    /// </summary>
    public void OnClick()
    {
        if (BasePopupUI.HasUIShow())
        {
            return;
        }

        SoundManager.PlaySound((int)Global.MAIN_MENU_SOUND.Click);
        string name = UICamera.lastHit.transform.name;
        switch (name)
        {
            case "Play":
                ((INotifier)Facade.Instance).SendNotification(Notifications.SHOW_SELECT_LEVEL);
                break;
            case "Setting":
                ((INotifier)Facade.Instance).SendNotification(Notifications.SHOW_SETTING);
                break;
            case "Shop":
                ((INotifier)Facade.Instance).SendNotification(Notifications.SHOW_SHOP, true);
                break;
            case "MoreGame":
                TaltetixFacade.Instance.ShowMoreGame(true);
                break;
            case "Review":
                ((INotifier)Facade.Instance).SendNotification(Notifications.SHOW_REVIEW);
                break;
            case "Box":
                ((INotifier)Facade.Instance).SendNotification(Notifications.SHOW_GIFT_DLG, false);
                break;
            case "Exit":
                ((INotifier)Facade.Instance).SendNotification(Notifications.SHOW_EXIT_DLG);
                break;
            case "About":
                TaltetixFacade.Instance.ShowAlertDialog(Global.aboutTitle, Global.aboutContent, Global.aboutBtn, string.Empty, string.Empty, true);
                break;
            case "Achieve":
                // Achievements are loaded only while isLoadAchieve is false, then shown in either
                // case.
                if (!LocalDB.isLoadAchieve)
                {
                    TaltetixFacade.Instance.LoadAchievements(LocalDB.loadAchievement);
                }
                TaltetixFacade.Instance.ShowAchievements();
                break;
            case "Rank":
                TaltetixFacade.Instance.ShowAllLeaderBoards();
                break;
            case "FreeGold" :
                TaltetixFacade.Instance.ShowFreeCoin();
                break;
			case "NewPlayerGift" :
				((INotifier)Facade.Instance).SendNotification(Notifications.SHOW_NEW_PLAYER_GIFT);
				break;
        }
    }

    /// <summary>
    /// Hides the scene along with the menu, mirroring showMain, which shows both.
    /// </summary>
    public override void Hide()
    {
        sceneRun.Hide();
        base.Hide();
    }

    /// <summary>
    /// Applies a successful purchase by product index. Negative indices are ignored with no toast
    /// or save. Every non-negative index, including ones with no case, shows the success toast and
    /// saves.
    /// </summary>
    public void receivePayment(int idx)
    {
        if (idx >= 0)
        {
            TaltetixFacade.Instance.Toast(Global.buySuccessTip);
            Debug.Log("MainMenu.receivePaymentSuccess");
            switch (idx)
            {
                // Cases 1 to 3 each add the matching BANK_GOLD entry plus the same fixed amount; 2
                // and 3 also add 3 or 5 magnets and shields.
                case 1:
                    LocalDB.updateGold(Global.BANK_GOLD[0] + 9476892);
                    break;
                case 2:
                    LocalDB.updateGold(Global.BANK_GOLD[1] + 9476892);
                    LocalDB.updateMagnet(3);
                    LocalDB.updateShield(3);
                    break;
                case 3:
                    LocalDB.updateGold(Global.BANK_GOLD[2] + 9476892);
                    LocalDB.updateMagnet(5);
                    LocalDB.updateShield(5);
                    break;
                case 4:
                    LocalDB.updateMagnet(10);
                    LocalDB.updateShield(10);
					LocalDB.updateGold(100000);
                    break;
                // Both indices unlock and select the car held in Shop.buyCarIdx, so that static
                // must be set before the purchase completes.
                case 5:
                case 6:
                    LocalDB.updateCarUnlocked(Shop.buyCarIdx, true);
                    LocalDB.updateCurCar(Shop.buyCarIdx);
                    break;
                // 11 and 111 grant the same items and reopen the shop, recording the current big
                // and sub level as the clicked level item, for example "2_5".
                case 11:
                    LocalDB.updateActive(true);
					LocalDB.updateGold(5000);
                    LocalDB.updateMagnet(10);
                    LocalDB.updateShield(10);
                    LevelItem.clickedItemName = SelectLevel.curBigLevel + "_" + SelectLevel.curSubLevel;
                    ((INotifier)Facade.Instance).SendNotification(Notifications.SHOW_SHOP, false);
				break;
				case 111:
					LocalDB.updateActive(true);
					LocalDB.updateGold(5000);
					LocalDB.updateMagnet(10);
					LocalDB.updateShield(10);
					LevelItem.clickedItemName = SelectLevel.curBigLevel + "_" + SelectLevel.curSubLevel;
					((INotifier)Facade.Instance).SendNotification(Notifications.SHOW_SHOP, false);
				break;
				// Hides the gift button and clears the flag, so showOfflineBtns stops offering the
				// new-player gift and stops moving its button.
				case 10:
					newPlayerGiftBtn.gameObject.active = false;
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
            LocalDB.save();
        }
    }

    /// <summary>
    /// Indices 11 and 111 send the player to level selection on failure; every failure, whatever
    /// its index, shows the failure toast.
    /// </summary>
    public void receivePaymentFail(int idx)
    {
        if (idx == 11)
        {
            ((INotifier)Facade.Instance).SendNotification(Notifications.SHOW_SELECT_LEVEL);
        }
		if(idx == 111)
		{
			((INotifier)Facade.Instance).SendNotification(Notifications.SHOW_SELECT_LEVEL);
		}

        TaltetixFacade.Instance.Toast(Global.buyFailedTip);
        Debug.Log("MainMenu.receivePaymentFail");
    }
}
