/*
 * A help popup that pauses the game and pages through the frames of a detail animation, keeping
 * the icon, title and "page/total" label in step. While open, it also rocks its left and right
 * arrow buttons. Show finds its child parts on the first call only, resets to page one, then
 * scales the panel up from zero. The tween's completion handler enables the component, so Update
 * and FixedUpdate only run from then on. Escape or the Close button hides it, and Hide resumes the
 * game unless firstHide is still set. Left and Right wrap around the frame count.
 */
using UnityEngine;
using NorvaDex.Utils;

public class AllHelp : BasePopupUI
{

    private UISpriteAnimation detail;
    private UISpriteAnimation icon;
    private UISpriteAnimation title;
    private UILabel page;
    private Transform leftBtn;
    private Transform rightBtn;
    private float leftOriginX;
    private float rightOriginX;
    /// <summary>
    /// Step per physics frame in local units. FixedUpdate flips its sign at the bounds, so the two
    /// arrows swing in opposite directions within 15 units of their starting x.
    /// </summary>
    private float btnMoveX = 0.6f;
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            Hide();
        }
    }

    void FixedUpdate()
    {
        Vector3 leftPos = leftBtn.localPosition;
        Vector3 rightPos = rightBtn.localPosition;
        // Clamp, then reverse. With an origin of 100, a left arrow at 115.2 is set to 115 and the
        // right arrow to its origin minus 15, and the step becomes -0.6, so on the next frame the
        // left arrow moves to 114.4.
        if (leftPos.x > leftOriginX + 15)
        {
            leftPos.x = leftOriginX + 15;
            rightPos.x = rightOriginX - 15;
            btnMoveX = -btnMoveX;
        }
        else if (leftPos.x < leftOriginX - 15)
        {
            leftPos.x = leftOriginX - 15;
            rightPos.x = rightOriginX + 15;
            btnMoveX = -btnMoveX;
        }
        leftPos.x += btnMoveX;
        rightPos.x -= btnMoveX;
        leftBtn.localPosition = leftPos;
        rightBtn.localPosition = rightPos;

        
    }
    public override void Show()
    {
        // Refuses to open while already active, while PlayerCar.dying is set, or while the shared
        // root panel already holds any widget.
        if(CommonUtil.GetActive(this.gameObject) || PlayerCar.dying)
        {
            return;
        }
        if(BasePopupUI.HasUIShow())
        {
            return;
        }
        if(Game.instance != null)
        {
            Game.instance.pause(false);
        }
        var trans = transform;
        // detail also serves as the cache flag: the parts are looked up once and reused on later
        // shows.
        if(detail == null)
        {
            detail = trans.Find("Detail").GetComponent<UISpriteAnimation>();
            detail.RebuildSpriteList();
            icon = trans.Find("Icon").GetComponent<UISpriteAnimation>();
            icon.RebuildSpriteList();

            title = trans.Find("Title").GetComponent<UISpriteAnimation>();
            page = trans.Find("Page").GetComponent<UILabel>();

            leftBtn = trans.Find("Left");
            leftOriginX = leftBtn.localPosition.x;
            rightBtn = trans.Find("Right");
            rightOriginX = rightBtn.localPosition.x;

        }
        detail.gotoAndStop(0);
        detail.transform.localScale = Global.HELP_SCALE;
        // HELP_ICON_FRAME maps a page index to an icon frame. OnClick indexes it by page as well,
        // so it needs one entry for each detail frame.
        icon.gotoAndStop(Global.HELP_ICON_FRAME[0]);
        title.gotoAndStop(0);
        title.transform.GetComponent<UISprite>().MakePixelPerfect();
        // MakePixelPerfect resets the scale first, so this enlargement does not compound across
        // shows. Page changes use 1.1 instead.
        title.transform.localScale *= 1.2f;
        page.text = "1/" + detail.frames;

        base.Show();

        var iconScale = icon.transform.localScale;
        // Starts at zero scale. enabled is set only in the completion handler, because base.Show
        // leaves the component disabled.
        trans.localScale = Vector3.zero;
        trans.scaleTo(0.5f,Vector3.one).setOnCompleteHandler((c)=>{
            enabled = true;
        });
    }

    public override void Hide()
    {
        // firstHide stays true until BasePopupUI.Hide runs once, so the first Hide does not resume
        // the game. Resume receives true only when both camComplete and camUped are set.
        if(!firstHide && Game.instance != null)
        {
            if(Game.camComplete && Game.camUped)
            {
                Game.instance.resume(true);
            }else{
                Game.instance.resume(false);
            }
        }
        base.Hide();
    }

    public void OnClick()
    {
        SoundManager.PlaySound(0);
        var name = UICamera.lastHit.transform.name;
        switch(name)
        {
            case "Close":
                Hide();
                break;
            case "Left":
            {
                
                // Wraps backwards: with 5 frames and the view on frame 0, idx becomes -1, then 4,
                // and the label reads "5/5".
                int idx = detail.currentFrame - 1;
                if(idx < 0)
                {
                    idx = detail.frames - 1;
                }
                icon.gotoAndStop(Global.HELP_ICON_FRAME[idx]);
                page.text = (idx + 1) + "/" + detail.frames;
                detail.gotoAndStop(idx);
                detail.transform.localScale = Global.HELP_SCALE;
                title.gotoAndStop(idx);
                title.transform.GetComponent<UISprite>().MakePixelPerfect();
                title.transform.localScale *= 1.1f;
                break;
            }
            case "Right":
            {
                // Wraps forwards: with 5 frames and the view on frame 4, idx becomes 5, then 0,
                // and the label reads "1/5".
                int idx = detail.currentFrame + 1;
                if(idx >= detail.frames)
                {
                    idx = 0;
                }
                icon.gotoAndStop(Global.HELP_ICON_FRAME[idx]);
                page.text = (idx + 1) + "/" + detail.frames;
                detail.gotoAndStop(idx);
                detail.transform.localScale = Global.HELP_SCALE;
                title.gotoAndStop(idx);
                title.transform.GetComponent<UISprite>().MakePixelPerfect();
                title.transform.localScale *= 1.1f;

                break;
            }
        }
    }
}
