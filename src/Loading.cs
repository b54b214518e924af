/*
 * Scene-transition overlay. init caches its children once and deactivates the overlay, and it must
 * run before Load. Load shows the car clip at maxScale, saves LocalDB, and shrinks the car to
 * minScale over 0.5 s. It then swaps the car for the background and load icon and starts the
 * asynchronous level load.
 */
using UnityEngine;
using NorvaDex.Utils;

public class Loading : MonoBehaviour {
	private GameObject loadIcon;
	private GameObject bg;
	
	private Transform carClip;
	private AsyncLoader loader;
	
	public Vector3 maxScale = Vector3.one;
	public Vector3 minScale = Vector3.one;
	
	public void init(){
		// The bg null check makes repeat calls do nothing.
		if(bg==null){
			enabled = false;
			
			Transform trans = transform;
		
			carClip = trans.Find("Car");
			bg = trans.Find("Bg").gameObject;
			loadIcon = trans.Find("Load").gameObject;
			
			CommonUtil.SetActiveSelf(gameObject, false);
		}
	}
	
	public void Load(string level){
		CommonUtil.SetActiveSelf(gameObject, true);
		CommonUtil.SetActiveSelf( bg , false);
		CommonUtil.SetActiveRecursively( loadIcon , false);
		carClip.localScale = maxScale;
		CommonUtil.SetActiveRecursively( carClip.gameObject , true);
		if(loader==null){
			loader = GetComponent<AsyncLoader>();
		}
		// Local data is saved before the scene change starts.
		LocalDB.save();
		carClip.scaleTo(0.5f,minScale).setOnCompleteHandler((c)=>{
			CommonUtil.SetActiveSelf( bg , true);
			CommonUtil.SetActiveRecursively( carClip.gameObject , false);
			CommonUtil.SetActiveRecursively( loadIcon , true);
			loader.AsyncLoadLevel( level );
		});
		enabled = true;
	}
}
