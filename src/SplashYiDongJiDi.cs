/*
 * Starts loading EntrySceneName through AsyncLoader as soon as the scene starts, with no delay or
 * animation.
 */
using UnityEngine;
using NorvaDex.Utils;

public class SplashYiDongJiDi : MonoBehaviour
{
	public float WaitTime = 2.5f;
	public float HideTime = 1f;
	public string EntrySceneName = "MainMenu";
	
	private Vector3 originPosLogo;
	private Vector3 originPosLabel;
	private AsyncLoader loader;
	private float startTime;
	
	// Use this for initialization
	void Start()
	{
		this.enabled = false;
		
		loader = this.GetComponent<AsyncLoader>();
		
		loader.AsyncLoadLevel(EntrySceneName);
	}
}
