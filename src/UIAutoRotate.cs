/*
 * Either spins an object steadily by rotateDis degrees of z per physics step, or rocks it back and
 * forth between the min and max offsets from its starting z angle. The starting angle is captured
 * on the first step.
 */
using UnityEngine;

public class UIAutoRotate : MonoBehaviour {
	private Transform trans;
	private float dis;
	private float originZ;
	public float max;
	public float min;
	public float rotateDis = 0.1f;
	public bool auto = true;
	public bool rotateCircle = false;
	void FixedUpdate () {
		if(auto)
		{
			if(trans == null)
			{
				trans = transform;
				dis = rotateDis;
				originZ = trans.eulerAngles.z;
			}
			Vector3 pos = trans.eulerAngles;
			if(rotateCircle)
			{
				pos.z += rotateDis;
			}else{
				// delta is originZ minus the current angle, wrapped to ±180. Above max the object
				// has turned too far below its origin and starts turning up, and below min it
				// starts turning down.
				var delta = Mathf.DeltaAngle(pos.z,originZ);
				if(delta > max)
				{
					dis = rotateDis;
				}else if(delta < min)
				{
					dis = -rotateDis;
				}
				pos.z += dis;
			}

			trans.eulerAngles = pos;
		}
	}
}
