/*
 * Removes the MeshFilter and MeshRenderer from every direct child of this object, leaving the
 * children and their other components in place.
 */
using UnityEngine;

[ExecuteInEditMode]
public class CubeTest : MonoBehaviour {
	// Update is called once per frame
	void Update () {
        // Disabling first means each enable runs the loop below once.
        enabled = false;

		//隐藏每个cube
        Transform ts = transform;

        MeshFilter mf = null;
        MeshRenderer mr = null;
        Transform child = null;
        for (int i = ts.childCount - 1; i >= 0; i--)
        {
            child = ts.GetChild(i);
            if (child != null)
            {
                mf = child.GetComponent<MeshFilter>();
                // DestroyImmediate is used because Destroy cannot be called in edit mode.
                if (mf != null) DestroyImmediate(mf);

                mr = child.GetComponent<MeshRenderer>();
                if (mr != null) DestroyImmediate(mr);
            }
        }
	}
}
