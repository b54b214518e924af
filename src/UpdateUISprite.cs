/*
 * Edit-mode tool that, once per enable, walks every descendant of root. It points each UISprite at
 * atlas and each UILabel at font, adds depthAdd to their depths, and logs how many descendants it
 * visited. If root, atlas or font is unassigned, it logs an error and stops.
 */
using UnityEngine;

[ExecuteInEditMode]
public class UpdateUISprite : MonoBehaviour {


	public UIAtlas atlas;
	public UIFont font;
	public Transform root;
	public int depthAdd;
	void Update () 
	{
		enabled = false;
		if(root == null)
		{
			Debug.LogError("must assigned exist root");
			return;
		}
		if(atlas == null)
		{
			Debug.LogError("must assigned UIAtlas first");
			return;
		}
		if(font == null)
		{
			Debug.LogError("must assigned UIFont first");
			return;
		}

		Debug.LogWarning("child count, " + searchChild(root));

	}


	int searchChild(Transform trans)
	{
		int len = trans.childCount;
		// Counts direct children here and deeper descendants through recursion. A root with 2
		// children, one of which has 3 children, returns 5. Each child's subtree is processed
		// before the child itself.
		int total = len;
		Transform child = null;
		UISprite sprite = null;
		UILabel label = null;
		for(int i = len - 1; i >= 0; i--)
		{
			child = trans.GetChild(i);
			if(child.childCount > 0)
			{
				total += searchChild(child);
			}
			sprite = child.GetComponent<UISprite>();
			if(sprite != null)
			{
				sprite.atlas = atlas;
				sprite.depth+=depthAdd;
			}
			label = child.GetComponent<UILabel>();
			if(label != null)
			{
				label.font = font;
				label.depth+=depthAdd;
			}

		}
		return total;
	}
}
