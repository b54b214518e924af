/*
 * Moves a fired bullet forward with a spin each physics step and sends it back through
 * PlayerCar.recycleBullet when it leaves |x| ≤ 30, passes camBg, falls behind the camera, or hits
 * something outside a list of pass-through item types. Travel step, camera references and damage
 * are static and shared by all bullets; they are filled by the first reset after lvStart clears
 * camBg, so lvStart is needed at each level start for them to refresh.
 */
using UnityEngine;
using NorvaDex.Utils;

public class Bullet : MonoBehaviour {
	[HideInInspector]
	public int id;
	public static float damage = 0f;
	
	private Transform trans;
	private static Transform camBg = null;
	private static Transform camTrans = null;
	private static Vector3 moveDis = Vector3.zero;
	
	void Awake()
	{
		// The bullet stays disabled until reset turns it on, so FixedUpdate never runs with an
		// unset trans.
		this.enabled = false;
		trans = transform;
	}
	
	void FixedUpdate()
	{
		trans.Translate(moveDis);
		Vector3 euler = trans.eulerAngles;
		euler.z -= 5f;
		trans.eulerAngles = euler;
		
		float x = trans.position.x;
		float z = trans.position.z;
		if (x < -30f || x > 30f || z > camBg.position.z || z < camTrans.position.z)
		{
			PlayerCar.instance.recycleBullet(this);
		}
	}
	
	void OnCollisionEnter(Collision info)
	{
		Item item = info.transform.GetComponent<Item>();
		// These item types let the bullet pass through; any other contact recycles it.
		if (item != null && (item.type == Item.ITEM_TYPE.CHANGE_AREO ||
							item.type == Item.ITEM_TYPE.CHANGE_SMALL ||
		                     item.type == Item.ITEM_TYPE.CHANGE_BOTTLE || 
		                     item.type == Item.ITEM_TYPE.FENCE || 
		                     item.type == Item.ITEM_TYPE.TOMATO ||
							item.type == Item.ITEM_TYPE.BANANA ||
							item.type == Item.ITEM_TYPE.SCENE_TURN_TRIGGER ||
							item.type == Item.ITEM_TYPE.HELP_TRIGGER ||
		                     item.type == Item.ITEM_TYPE.MAGNET ||
            				item.type == Item.ITEM_TYPE.CUP ||
							item.type == Item.ITEM_TYPE.SUGAR))
		{
			return;
		}

		PlayerCar.instance.recycleBullet(this);
	}

	public void reset(Vector3 dir, Vector3 pos, int idx)
	{
		if (Game.instance == null)
		{
			this.enabled = false;
			return;
		}

		id = idx;

		this.enabled = true;
		trans = this.transform;
		trans.name = "Bullet";
		trans.eulerAngles = Vector3.zero;
		// The bullet spawns 1.5 above and 5 ahead of the given position.
		pos.y += 1.5f;
		pos.z += 5f;
		trans.position = pos;
		this.rigidbody.velocity = Vector3.zero;
		this.rigidbody.angularVelocity = Vector3.zero;
		CommonUtil.SetActiveRecursively(this.gameObject, true);

		// Only the first bullet after lvStart sets the shared values; e.g. weapon level 2 scales
		// base damage by 1 + 2*0.2 = 1.4.
		if (camBg == null)
		{
			camBg = Game.instance.camBg;
			camTrans = Camera.mainCamera.transform;

			if (idx >= 0)
			{
				damage = Global.WEAPON_DAMAGE[idx] * (1f + LocalDB.weaponLevel[idx] * 0.2f);
			}
			else
			{
				damage = 0f;
			}
			// The bullet's speed is the car's plus 150 units per second, so it always moves away
			// from the car.
			moveDis = Vector3.forward * (Game.carSpeed + 150f) * Time.fixedDeltaTime;
		}
	}

	public static void lvStart()
	{
		camBg = null;
	}

	/// <summary>
	/// An explicit index gives base damage without the level bonus; otherwise the current weapon's
	/// damage is scaled by its level.
	/// </summary>
	public static void resetDamage(int weaponIndex = -1)
	{
		if (weaponIndex >= 0)
		{
			damage = Global.WEAPON_DAMAGE[weaponIndex];
		}
		else if (LocalDB.curWeaponIdx >= 0)
		{
			damage = Global.WEAPON_DAMAGE[LocalDB.curWeaponIdx] * (1f + LocalDB.weaponLevel[LocalDB.curWeaponIdx] * 0.2f);
		}
		else
		{
			damage = 0f;
		}
	}
}
