/*
 * Writes the root's children as a JSON array on the component's first physics step. The file goes
 * under Assets/Resources/Data and is named after the loaded level. type selects the folder and
 * file prefix, and also which children produce records. Ornament-layer children carry their
 * rotation, Default-layer children in scene mode carry a position only, and otherwise a child with
 * an Item component carries its id. Positions and angles are rounded to one decimal, and the
 * file's first line is read back and logged.
 */
using UnityEngine;
using System.IO;
using System;
using LitJsonX;

public class ExportInfo : MonoBehaviour {

	private const string ORNAMENT_LAYER = "Ornament";
	private const string SCENE_LAYER = "Default";
	public enum Type
	{
		SCENE,
		ORNAMENT,
		PROP,
	}
	public Type type;
	void FixedUpdate () {
		// Disabled at once, so the export runs a single time.
		enabled = false;
		string path = Application.loadedLevelName+".txt";
		StreamWriter writer = null;
		Transform root = transform;
		int childCount = root.childCount;
		int i = 0;
		BaseInfo[] infos = null;
		switch(type)
		{
			case Type.SCENE:
				// SCENE mode reserves one slot beyond the children for a background entry.
				infos = new BaseInfo[childCount + 1];
				path = "Assets/Resources/Data/Scene/Scene" + path;
				break;
			case Type.ORNAMENT:
				infos = new BaseInfo[childCount];
				path = "Assets/Resources/Data/Ornament/Ornament" + path;
				break;
			case Type.PROP:
				infos = new BaseInfo[childCount];
				path = "Assets/Resources/Data/Prop/Props" + path;
				break;
		}
		writer = File.CreateText(path);
		Transform child = null;
		BaseInfo info = null;
		string[] tempStrs = null;
		string layerName = null;
		string infoName = null;
		Vector3 pos = Vector3.zero;
		Vector3 angles = Vector3.zero;
		Item item = null;
		for(;i < childCount;i++)
		{
			child = root.GetChild(i);
			info = null;
			infoName = child.name;
			// The part before the first underscore becomes the record name, so "Tree_03" gives
			// "Tree". Names without an underscore are kept whole and an error is logged.
			tempStrs = infoName.Split('_');
			if(tempStrs.Length > 1)
			{
				Debug.Log("success !!! \n"+infoName + ", after split is " + tempStrs[0] + " , " + tempStrs[1]);
				infoName = tempStrs[0];
			}else{
				Debug.LogError("error!!! \n"+infoName + ", is not split with '_' , will use " + infoName+ " !!!");
			}
			layerName = LayerMask.LayerToName(child.gameObject.layer);
			pos = child.position;
			// Mode and layer decide together: in ORNAMENT mode, a child on another layer that has
			// an Item still becomes an ItemInfo.
			if(type == Type.ORNAMENT && layerName.Equals(ORNAMENT_LAYER))
			{
				angles = child.eulerAngles;
				info = new OrnamentInfo(infoName,System.Math.Round(pos.x,1),System.Math.Round(pos.y,1),System.Math.Round(pos.z,1),
				                        System.Math.Round(angles.x,1),System.Math.Round(angles.y,1),System.Math.Round(angles.z,1));
			}else if(type == Type.SCENE && layerName.Equals(SCENE_LAYER))
			{
				info = new BaseInfo(infoName,System.Math.Round(pos.x,1),System.Math.Round(pos.y,1),System.Math.Round(pos.z,1));
			}else{
				item = child.GetComponent<Item>();
				if(item != null)
				{
					angles = child.eulerAngles;
					info = new ItemInfo(infoName, System.Math.Round(pos.x,1),System.Math.Round(pos.y,1),System.Math.Round(pos.z,1),item.id);
				}
			}
			// A child matching no branch leaves its entry null.
			infos[i] = info;
		}
		// After the loop i equals childCount, so the background goes into the extra slot. It is
		// the first camera child whose name starts with "Bg", searching from the last child,
		// stored at zero position. If none matches, the slot stays null.
		if(type == Type.SCENE)
		{
			Transform camTrans = Camera.main.transform;
			for(int j = camTrans.childCount - 1; j >= 0; j--)
			{
				if(camTrans.GetChild(j).name.StartsWith("Bg"))
				{
					infos[i] = new BaseInfo(camTrans.GetChild(j).name, 0, 0, 0);
					break;
				}
			}
		}
		string content = JsonMapper.ToJson(infos);
		writer.WriteLine(content);
		writer.Close();
		StreamReader sr = File.OpenText(path);
		string input = sr.ReadLine();
		Debug.Log(input);
		sr.Close();
	}
}

/// <summary>
/// JsonMapper serializes the public fields, so the field names become the JSON keys.
/// </summary>
public class BaseInfo
{
	public string name;
	public double x;
	public double y;
	public double z;

	public BaseInfo(string name,double x,double y, double z)
	{
		this.name = name;
		this.x = x;
		this.y = y;
		this.z = z;
	}
}
public class OrnamentInfo : BaseInfo
{
	public double aX;
	public double aY;
	public double aZ;
	public OrnamentInfo(string name,double x,double y,double z,double aX,double aY,double aZ) : base(name,x,y,z)
	{
		this.aX = aX;
		this.aY = aY;
		this.aZ = aZ;
	}
}
public class ItemInfo : BaseInfo
{
	public int id;
	public ItemInfo(string name,double x,double y,double z, int helpId) : base(name,x,y,z)
	{
		this.id = helpId;
	}
}
