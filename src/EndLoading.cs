/*
 * Plays a loading transition and reports its progress through the static isLoading flag. The very
 * first call only clears Global.firstLoading, hides everything and ends at once. Otherwise it
 * shows the background and load icon, and when IceTimer fires after 0.5 s it swaps them for the
 * car clip. The car then scales from minScale to maxScale over 0.5 s and hides, after which
 * isLoading is cleared and the optional callback runs.
 */
using UnityEngine;
using NorvaDex.Utils;
using System;

public class EndLoading : MonoBehaviour
{
    private GameObject loadIcon;
    private GameObject bg;
    private Transform carClip;
    public Vector3 maxScale = Vector3.one;
    public Vector3 minScale = Vector3.one;
    public static bool isLoading = true;

    public void Show(Action action=null)
    {
        this.enabled = false;
        isLoading = true;
        Transform cur = this.transform;
        // Children are looked up again on each call.
        carClip = cur.Find("Car");        
        bg = cur.Find("Bg").gameObject;
        loadIcon = cur.Find("Load").gameObject;
        CommonUtil.SetActiveRecursively(carClip.gameObject, false);
        if (Global.firstLoading)
        {
            Global.firstLoading = false;
            isLoading = false;
            CommonUtil.SetActiveSelf(bg, false);
            CommonUtil.SetActiveRecursively(loadIcon, false);
            return;
        }
        CommonUtil.SetActiveSelf(bg, true);
        CommonUtil.SetActiveRecursively(loadIcon, true);
        // The car starts at minScale so the later tween grows it.
        carClip.localScale = minScale;
        IceTimer.Start(0.5f,1,null, delegate()
        {            
            CommonUtil.SetActiveRecursively(carClip.gameObject, true);
            CommonUtil.SetActiveSelf(bg, false);
            CommonUtil.SetActiveRecursively(loadIcon, false);
            carClip.scaleTo(0.5f, maxScale).setOnCompleteHandler(delegate(Prime31.AbstractGoTween obj)
            {
                CommonUtil.SetActiveRecursively(carClip.gameObject, false);
                isLoading = false;
                if (action != null)
                {
                    action();
                }
            });
        });        
    }
}
