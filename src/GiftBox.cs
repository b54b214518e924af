/*
 * Singleton gift box that hides itself in Awake and later pops in by scaling from zero up to its
 * authored scale. A click on the child named "Box" opens the more-games view, but only when the
 * config flag allows it.
 */
using UnityEngine;
using NorvaDex.Patterns;
using NorvaDex.Interfaces;
using NorvaDex.Utils;

public class GiftBox : MonoBehaviour {
	/// <summary>
	/// Holds the most recently awakened box; show and hide are called through it.
	/// </summary>
	public static GiftBox instance = null;
	
	/// <summary>
	/// Captured in Awake before hide runs, so show can tween back to the authored scale instead of
	/// zero.
	/// </summary>
	private Vector3 originScale = Vector3.zero;
	
	void Awake () {
		originScale = transform.localScale;
		instance = this;
		hide();
	}
	
	public void show(){
		Transform box = transform;
		CommonUtil.SetActiveRecursively(box.gameObject, true);
		box.localScale = Vector3.zero;
		box.scaleTo(0.2f, originScale);
		enabled = false;
	}
	
	public void hide(){
		enabled = false;
		CommonUtil.SetActiveRecursively(transform.gameObject, false);
	}
	
	public void OnClick(){
		SoundManager.PlaySound( (int)Global.GAME_SOUND.Click , -1 ,false , 0 );
		string name = UICamera.lastHit.transform.name;
		switch(name){
		case "Box":
			if(TaltetixConf.moreOn){
				TaltetixFacade.Instance.ShowMoreGame(true);
			}
			break;
		}
	}
}
