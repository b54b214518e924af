/*
 * Runs in edit mode to prepare a track piece's "Body" child. It turns off shadow casting and
 * receiving, and stores half the z size of the mesh bounds in HalfLength. It optionally shifts the
 * body back by that amount, makes sure a MeshCollider exists, and removes any Animation component.
 */
using UnityEngine;

[ExecuteInEditMode]
public class Scene : MonoBehaviour {

	Transform trans;
	public float boundWidth;
	public bool isCircle = false;
    public bool isSpiral = false;
	public Transform fistCube;
	public Transform
		lastCube;
	public bool isEnd = false;
	public bool isStart = false;

	public bool hasSlope;

	public bool bossScene = false;

	public float speedScale = 1;

    [HideInInspector]
    public float HalfLength;

	void Update () {
		// Disabled at once, so the setup happens once per enable.
		enabled = false;
		trans = transform;
		var body = trans.Find("Body");
		MeshRenderer mr = body.GetComponent<MeshRenderer>();
		if(mr == null)
		{
			Debug.LogError("No MeshRender!!!");
			return;
		}
		mr.castShadows = false;
		mr.receiveShadows = false;
        HalfLength = mr.bounds.size.z*0.5f;
        if (resetCenter)
        {
            // With resetCenter, a body whose bounds are 40 long is placed at z = -20.
            body.localPosition = new Vector3(0, 0, -HalfLength);
        }
		if(body.GetComponent<MeshCollider>() == null)
		{
			body.gameObject.AddComponent<MeshCollider>();
		}
		Animation animation = body.GetComponent<Animation>();
		if(animation != null)
		{
			// DestroyImmediate is used because this can run in edit mode, where Destroy cannot be
			// used.
			DestroyImmediate(animation);
		}
	}

	public bool resetCenter = true;
}
