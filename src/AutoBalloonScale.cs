/*
 * Makes an object pulse by easing its local scale with SmoothDamp toward MaxScale, then toward
 * MinScale, and back again. The target switches once the squared length of the current scale comes
 * within accuracy of the target's squared length. Clearing auto freezes the current scale.
 */
using UnityEngine;

public class AutoBalloonScale : MonoBehaviour {


	private Transform trans;
	private float MaxScaleLength;
	private float MinScaleLength;


	public Vector3 MaxScale;
	public Vector3 MinScale;

	private	bool isExpend = true;
	private Vector3 velocity = Vector3.zero;
	public float smoothTime = 0.2f;
	public float accuracy = 0.001f;

	public bool auto = true;
	// Use this for initialization
	void Start () {
		trans = transform;
		MaxScaleLength = MaxScale.SqrMagnitude();
		MinScaleLength = MinScale.SqrMagnitude();
	}
	
	void FixedUpdate () {
		if(auto)
		{
			if(isExpend)
			{
				trans.localScale = Vector3.SmoothDamp(trans.localScale,MaxScale,ref velocity,smoothTime);
				// Only squared lengths are compared, not the vectors themselves. With a MaxScale
				// of (1,1,1), whose squared length is 3, the switch happens once the scale's
				// squared length reaches 2.999.
				if(trans.localScale.SqrMagnitude() - MaxScaleLength >= -accuracy)
				{
					isExpend = false;
				}
			}else{
				trans.localScale = Vector3.SmoothDamp(trans.localScale,MinScale,ref velocity,smoothTime);
				if(trans.localScale.SqrMagnitude() - MinScaleLength <= accuracy)
				{
					isExpend = true;
				}
			}
		}
	}
}
