/*
 * Level-failed dialog built on FrameDlg. Show pauses the game, plays the failure sound, starts the
 * frame animation and caches the widgets once. frameComplete then pops the title, grows the bars,
 * tilts the frame and enables the behaviour so FixedUpdate spins the circle pieces, while
 * showFeature pulses the feature objects in a loop. OnClick routes Menu and Restart, sending both
 * through the secret car dialog while that car is locked, and starts a purchase for CheckOut.
 */
using UnityEngine;
using NorvaDex.Utils;
using NorvaDex.Patterns;
using Prime31;

public class FailedDlg: FrameDlg 
{
    public Transform[] featureObjs;
    /// <summary>
    /// Records whether the dialog was last left through Menu (true) or Restart (false).
    /// </summary>
    public static bool clickedMenu = true;

    private UISpriteAnimation bigLevel;
    private AnimNum subLevel;

    private Transform failedTitle;
    private Transform circle;
    private Transform bar1;
    private Transform bar2;
    private Transform frame;
    private Transform circleBg;

    /// <summary>
    /// Index of the feature object that showFeature pulses next.
    /// </summary>
    private int featureIdx=0;
    private Vector3 rotateDis = new Vector3(0, 0, 3);
    /// <summary>
    /// Each step turns every circle child 3 degrees one way and the circle background 1 degree the
    /// other way.
    /// </summary>
    void FixedUpdate()
    {
        for (int i = circle.childCount - 1; i >= 0; i--)
        {
            circle.GetChild(i).localEulerAngles += rotateDis;
        }
        if (circleBg != null)
        {
            circleBg.Rotate(new Vector3(0, 0, -1));
        }

    }

    public override void Show()
    {        
        if (CommonUtil.GetActive(this.gameObject))
        {
            return;
        }

        if (Game.instance != null)
        {           
            Game.instance.pause(false);
        }
        GameUI.instance.endProgress(true);
        SoundManager.PlaySound((int)Global.GAME_SOUND.GameFailed);        
        base.Show();

        if (failedTitle == null)
        {
            failedTitle = content.Find("FailedTitle");
            bigLevel = failedTitle.Find("BigLevel").GetComponent<UISpriteAnimation>();
            bigLevel.RebuildSpriteList();
            
            subLevel = failedTitle.Find("SubLevel").GetComponent<AnimNum>();

            circle = content.Find("Circle");
            bar1 = content.Find("Bar1");
            bar2 = content.Find("Bar2");
            frame = transform.Find("Bg/TopFrame/Right");
            // The bar scale is read once from bar1 and used for both bars.
            barOriginScale = bar1.localScale;
        }
        // Undoes the -11 degree tilt that frameComplete applies, so each show starts level.
        frame.localEulerAngles = Vector3.zero;
    }

    public void OnClick()
    {
        SoundManager.PlaySound((int)Global.GAME_SOUND.Click);

        string name = UICamera.lastHit.transform.name;
        switch (name)
        {
            case "Menu":
                Hide();
                clickedMenu = true;
                // While the secret car is locked, both Menu and Restart open the secret car dialog
                // after 0.1 s instead of going to their normal target.
                if (LocalDB.secretCarUnlocked)
                {
                    Facade.Instance.SendNotification(Notifications.SHOW_SELECT_LEVEL);
                }
                else
                {
                    SecretCarDlg.gameComplete = false;
                    IceTimer.Start(0.1f,1,null,delegate
                    {
                        Facade.Instance.SendNotification(Notifications.SHOW_SECRET_CAR_DLG);
                    });
                }
                break;
            case "Restart":
                Hide();
                clickedMenu = false;
                if (LocalDB.secretCarUnlocked)
                {
                    LevelItem.clickedItemName = SelectLevel.curBigLevel + "_" + SelectLevel.curSubLevel;
                    Facade.Instance.SendNotification(Notifications.ENTER_GAME, "lv" + SelectLevel.curBigLevel);
                }
                else
                {
                    SecretCarDlg.gameComplete = false;
                    IceTimer.Start(0.1f, 1, null, delegate
                    {
                        Facade.Instance.SendNotification(Notifications.SHOW_SECRET_CAR_DLG);
                    });
                }
                break;
            // Starts purchase 4 when billing is supported; the dialog stays open.
            case "CheckOut":
                if (TaltetixFacade.Instance.IsBillingSupported())
                {
                    TaltetixFacade.Instance.DoBilling(4);
                }
                break;
        }
    }

    /// <summary>
    /// Resumes the game only when the dialog was showing, this isn't the first hide, and
    /// Game.camComplete is set.
    /// </summary>
    public override void Hide()
    {
        //if it isn't shown, do nothing
        if (CommonUtil.GetActive(this.gameObject) && !firstHide)
        {
            if (Game.instance != null && Game.camComplete)
            {
                Game.instance.resume(true);
            }
        }
        base.Hide();
    }


    private Vector3 barOriginScale = Vector3.one;
    protected override void frameComplete()
    {
        // The circle background is looked for under the background first, then under the content.
        circleBg = dlgBg.Find("CircleObj");
        if (circleBg == null)
        {
            circleBg = content.Find("CircleObj");
        }
        
        bigLevel.gotoAndStop(SelectLevel.curBigLevel);
        subLevel.setNum(SelectLevel.curSubLevel + 1);

        Vector3 scale = failedTitle.localScale;
        failedTitle.localScale = scale * 0.1f;
        failedTitle.scaleTo(0.3f, scale).setOnCompleteHandler(delegate(AbstractGoTween obj)
        {
            // Both bars grow from bar1's original height to three times it. Spinning turns on only
            // after the title pops in.
            scale = barOriginScale;
            bar1.localScale = bar2.localScale = scale;
            scale.y *= 3;
            bar1.scaleTo(0.5f, scale);
            bar2.scaleTo(0.5f, scale);
            frame.localEulerAnglesTo(0.3f, new Vector3(0,0,-11));
            this.enabled = true;
        });

        featureIdx = 0;
        showFeature();
    }

    /// <summary>
    /// Kills running tweens on all feature objects, then scales the current one to 1.2 and back,
    /// over 0.15 s each way. The next object follows at once; after the last one the index wraps
    /// and the loop waits 1 s. The loop ends when the dialog is destroyed or inactive, and it does
    /// nothing when there are no feature objects.
    /// </summary>
    private void showFeature()
    {
        if (featureObjs != null && featureObjs.Length > 0)
        {
            for (int i = featureObjs.Length - 1; i >= 0; i--)
            {
                Go.killAllTweensWithTarget(featureObjs[i]);
            }
            Transform obj = featureObjs[featureIdx];
            obj.scaleTo(0.15f, Vector3.one * 1.2f).setOnCompleteHandler(delegate(AbstractGoTween go)
            {
                obj.scaleTo(0.15f, Vector3.one).setOnCompleteHandler(delegate(AbstractGoTween go2)
                {
                    featureIdx++;
                    if (featureIdx >= featureObjs.Length)
                    {
                        featureIdx = 0;
                        IceTimer.Start(1.0f, 1, null, delegate()
                        {
                            if (this == null || gameObject == null || !gameObject.active)
                            {
                                return;
                            }
                            showFeature();
                        });
                    }
                    else
                    {
                        if (this == null || gameObject == null || !gameObject.active)
                        {
                            return;
                        }
                        showFeature();
                    }
                });
            });
        }
    }
}
