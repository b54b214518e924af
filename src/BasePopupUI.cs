/*
 * Base for popups that dim the screen with a background sprite at half alpha and fade it out on
 * hide. All popups share one static root UIPanel, found from the transform root on Start or Show.
 * HasUIShow reports whether that panel currently holds any widgets, which subclasses use to avoid
 * stacking popups.
 */
using System;
using UnityEngine;
using NorvaDex.Patterns;
using NorvaDex.Utils;

public abstract class BasePopupUI : BaseUI
{
    private System.Action onComplete;

    protected BasePopupUI()
    {
    }
    public UISprite bg;
    /// <summary>
    /// Set false by the first Hide call. Subclasses check it to skip their resume or notify side
    /// effects on that first call.
    /// </summary>
    protected bool firstHide = true;
    public float bgFadeOutTime = 0.2f;
    private static UIPanel root = null;
    void Start()
    {
        if (root == null)
        {
            root = transform.root.GetComponent<UIPanel>();
        }   
    }
    public override void Show()
    {
        if(bg != null)
        {
            // Stops any running fade, so a popup reopened mid-fade is not hidden by the old tween.
            Go.killAllTweensWithTarget(bg);
            bg.alpha = 0.5f;
            bg.gameObject.SetActiveSelf(true);
        }
        if (root == null)
        {
            root = transform.root.GetComponent<UIPanel>();
        }   

        base.Show();
    }

    void bgFadeOut(float time = 0,System.Action onComplete = null)
    {
        if(bg == null)
        {
            return;
        }
        Go.killAllTweensWithTarget(bg);
        this.onComplete = onComplete;

        // A time of zero or less hides the background at once and calls onComplete synchronously.
        if(time > 0)
        {
            Go.to(bg,time,new GoTweenConfig().floatProp("alpha",0,false).onComplete((c)=>{
                bg.gameObject.SetActiveSelf(false);
                if(onComplete != null)
                {
                    onComplete();
                }
            }));
        }else{
            bg.gameObject.SetActiveSelf(false);
            if(onComplete != null)
            {
                onComplete();
            }
        }   
    }

    public override void Hide()
    {
        firstHide = false;
        // firstHide is cleared before this check, so hiding an inactive popup still counts as the
        // first hide.
        if(!CommonUtil.GetActive(gameObject)) return;
        
        bgFadeOut(bgFadeOutTime);
        base.Hide();
    }
    public static bool HasUIShow()
    {
        // No root panel found yet means no popup is counted as showing.
        if(root == null)
            return false;
        return root.widgets.size > 0;
    }
}
