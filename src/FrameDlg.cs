/*
 * Base for popup dialogs that open with a frame animation. Show squashes the background to 0.1
 * tall and grows it back over 0.2 s, then activates the content and calls the subclass's
 * frameComplete. The child lookups happen once, on the first Show.
 */
using UnityEngine;
using Prime31;
using NorvaDex.Utils;

public abstract class FrameDlg : BasePopupUI
{    
    protected Transform content;
    protected Transform dlgBg;    
    private Transform title;
    
    private float bgOriginScaleY = 1;
    private Vector3 titleOriginScale=Vector3.one;

    public override void Show()
    {
        base.Show();        
        // The background is "Bg" or, failing that, "Shade". The title is optional, and its
        // auto-rotate stays off until its pop ends.
        if (content == null)
        {
            Transform cur = this.transform;
            content = cur.Find("Content");

            dlgBg = cur.Find("Bg");

            if (dlgBg == null)
            {
                dlgBg = cur.Find("Shade");
            }
            bgOriginScaleY = dlgBg.localScale.y;

            title = content.Find("Title");
            if (title != null)
            {
                titleOriginScale = title.localScale;
                title.GetComponent<UIAutoRotate>().auto = false;
            }
        }
        // The content stays hidden while the background opens.
        CommonUtil.SetActiveRecursively(content.gameObject, false); 
        Vector3 scale = dlgBg.localScale;
        scale.y = 0.1f;
        dlgBg.localScale = scale;

        scale.y = bgOriginScaleY;
        dlgBg.scaleTo(0.2f, scale).setOnCompleteHandler(delegate(AbstractGoTween obj)
        {
            if (title != null)
            {

                // The title pops from 0.1 to 1.5 times its scale in 0.2 s, then settles in 0.15 s;
                // frameComplete runs without waiting for this.
                title.localScale = titleOriginScale * 0.1f;
                title.scaleTo(0.2f, titleOriginScale * 1.5f).setOnCompleteHandler(delegate(AbstractGoTween obj2)
                {
                    title.scaleTo(0.15f, titleOriginScale);
                    title.GetComponent<UIAutoRotate>().auto = true;
                });
            }           
            CommonUtil.SetActiveRecursively(content.gameObject, true);            
            frameComplete();
        });
    }
    protected abstract void frameComplete();
}
