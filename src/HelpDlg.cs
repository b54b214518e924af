/*
 * Help popup. It pauses the game, picks the detail, icon and title frames from the help id, and
 * pops in with a panel tween followed by an icon tween. It closes when a click started after
 * showing is released, after more than 5 s, or on Escape.
 */
using UnityEngine;
using NorvaDex.Utils;

public class HelpDlg : BasePopupUI {
	public static int curHelpId = -1;
	
	private bool mouseDown = false;
	private UISpriteAnimation detail;
	private UISpriteAnimation icon;
	private UISpriteAnimation title;
	private float showTime = 0f;
	/// <summary>
	/// Real time of the last hide; Show ignores requests for 2 s after it.
	/// </summary>
	private float hideTime = 0.0f;
	public void Show(int id){
		if(CommonUtil.GetActive(gameObject)){
			return;
		}
		// Uses real time, so game pausing does not stretch the cooldown. For example, hidden at
		// 10.0 and requested at 11.5 gives 1.5, and the request is dropped.
		if(Time.realtimeSinceStartup - hideTime < 2){
			return;
		}
		if(Game.instance!=null){
			Game.instance.pause(false);
		}
		curHelpId = id;
		Transform trans = transform;
		// The three sprite animations are looked up and rebuilt once, on the first show.
		if(detail==null){
			detail = trans.Find("Detail").GetComponent<UISpriteAnimation>();
			detail.RebuildSpriteList();
			
			icon = trans.Find("Icon").GetComponent<UISpriteAnimation>();
			icon.RebuildSpriteList();
			
			title = trans.Find("Title").GetComponent<UISpriteAnimation>();
			title.RebuildSpriteList();
		}
		// Clamps the id to the detail frames. With 20 frames, id 25 becomes 19 and -3 becomes 0.
		// The clamped id also indexes HELP_ICON_FRAME.
		if(id<0){
			id = 0;
		}else if(id>=detail.frames){
			id = detail.frames-1;
		}
		detail.gotoAndStop(id);
		detail.transform.localScale = Global.HELP_SCALE;
		
		icon.gotoAndStop(Global.HELP_ICON_FRAME[id]);
		title.gotoAndStop(id);
		title.transform.GetComponent<UISprite>().MakePixelPerfect();
		title.transform.localScale*=1.1f;
		
		base.Show();
		mouseDown = false;
		showTime = 0f;
		
		// The icon's own scale is saved before it is hidden, so it can grow from zero back to that
		// scale after the panel tween completes. Input handling turns on only when the icon tween
		// finishes.
		Vector3 iconScale = icon.transform.localScale;
		trans.localScale = Vector3.zero;
		CommonUtil.SetActiveSelf(icon.gameObject,false);
		trans.scaleTo(0.5f,Vector3.one).setOnCompleteHandler((c)=>{
			icon.transform.localScale = Vector3.zero;
			CommonUtil.SetActiveSelf(icon.gameObject,true);
			icon.transform.scaleTo(0.3f,iconScale).setOnCompleteHandler((d)=>{
					enabled = true;
			});
		});
	}
	
	/// <summary>
	/// Resumes the game except on the first hide. Hiding a visible help with id 14 re-enables
	/// shooting on the player car.
	/// </summary>
	public override void Hide () {
		mouseDown = false;
		showTime = 0f;
		
		if(!firstHide && Game.instance!=null){
			Game.instance.resume(false);
		}
		if(CommonUtil.GetActive(gameObject) && HelpDlg.curHelpId==14){
			PlayerCar.instance.updateCanShoot(true);
		}
		hideTime = Time.realtimeSinceStartup;
		base.Hide();
	}
	
	/// <summary>
	/// Closes on release of a press that began after showing, after more than 5 s, or on Escape.
	/// </summary>
	private void Update () {
		if(mouseDown) {
			if(Input.GetMouseButtonUp(0)) {
				Hide();
				return;
			}
		} else {
			if (Input.GetMouseButtonDown(0)) {
				mouseDown = true;
			}
		}
		// Checked before adding this frame's time, so the close happens on the first frame after
		// more than 5 s have built up.
		if(showTime>5){
			Hide();
			return;
		}
		showTime+=Time.deltaTime;
		if(Input.GetKeyDown(KeyCode.Escape)){
			Hide();
			return;
		}
	}
}
