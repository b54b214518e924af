/*
 * Represents one reusable track object (obstacle, pickup, enemy, boss or trigger) whose behavior
 * is chosen by its type value. reset prepares the object at a new position, restoring its parts,
 * physics constraints and random movement speeds for its type. checkHit is called with the camera
 * z and returns true when the caller should recycle the object; it advances timers by
 * Time.fixedDeltaTime, so it is meant to run once per fixed step. OnCollisionEnter and hurt react
 * to physics contacts and bullet damage, and can change the score, flash the car or shake the
 * camera. Static fields cache the car height, player, camera transform and scene half-width for
 * every item.
 */
using UnityEngine;
using System.Collections.Generic;
using NorvaDex.Utils;

public class Item : MonoBehaviour {

	/// <summary>
	/// Values are explicit integers, and some checks compare them after casting to int.
	/// </summary>
	public enum ITEM_TYPE{
		SUGAR = 0,
		OBSTACLE = 1,

		BOX = 2,
		TNT_BOX = 3,

		OREO = 4,
		BIG_COOKIE = 5,
		BIG_MOUTH = 6,
		RUN_MAN = 7,
		JUMP_MAN = 8,
		FLY_MAN = 9,

		SUGAR_BALL = 10,

		CHANGE_AREO = 11,
		CHANGE_SMALL = 12,
		CHANGE_BOTTLE = 13,
		SMALL_OBSTACLE = 14,

		FORK = 15,
		BOTTLE = 16,
		FENCE = 17,

		TOMATO = 18,
		BALLOON = 19,
		BANANA = 20,
		SCENE_TURN_TRIGGER = 21,

		HELP_TRIGGER = 22,

		MAGNET = 23,

		WEAPON = 24,
		SPEED = 25,
		CUP = 26,
	};
	
	/// <summary>
	/// -1 means not computed yet; reset sets it once from the player's box collider height plus
	/// 2.2, so a collider height of 3 gives 5.2.
	/// </summary>
	private static float carHeight = -1f;
	/// <summary>
	/// Reassigned from PlayerCar.instance on every checkHit call.
	/// </summary>
	private static PlayerCar player = null;
	private static Transform camTrans = null;
	/// <summary>
	/// -1 means not computed yet; reset sets it once to Game.sceneHalfW - 1, and it serves as the x
	/// limit where runners and fliers turn back.
	/// </summary>
	private static float sceneHalfW = -1f;
	
	//加分
	public ITEM_TYPE type;
	public int score = 0;
	//是否阻挡
	public bool isBlock = false;
	
	//碰撞相关数据
	private Transform trans;
	/// <summary>
	/// Set once a collected sugar or cup reaches car height; the sugar or cup then stays pinned
	/// behind the car until its shrink tween recycles it.
	/// </summary>
	private bool scaled = false;
	
	private GameObject propEffect;
	
	//飞行速度
	private float moveX = 0.2f;
	/// <summary>
	/// Distance moved per checkHit call along z, randomized in reset for the moving types.
	/// </summary>
	private float moveZRatio = 0;
	
	private Rigidbody rigid;
	
	/// <summary>
	/// Captured on the first reset of a box-like item, indexed by child order, so each later reset
	/// can put scattered parts back.
	/// </summary>
	private Vector3[] partsOriginPos;
	private Vector3[] partsOriginAngle;
	/// <summary>
	/// Null means no scatter direction has been chosen yet; reset clears it and initPartsDir fills
	/// it once.
	/// </summary>
	private Vector3[] partsDir = null;
	private Vector3[] partsAngle;
	
	private bool hited = false;
	
	/// <summary>
	/// Seconds since the item was hit, in fixed steps; 0.5 s recycles broken items and 0.3 s snaps
	/// collected sugar onto the car.
	/// </summary>
	private float crashTime = 0;
	
	private static Vector3 shakePos = new Vector3(1,1,0);
	
	private Vector3 randDir = Vector3.zero;
	private Vector3 randAngle = Vector3.zero;
	/// <summary>
	/// Vector3.back marks "not captured"; the first reset stores the real angles so later resets
	/// can restore them.
	/// </summary>
	private Vector3 originAngle = Vector3.back;
	
	//fence use
	private Bounds leftBounds;
	private Bounds midBounds;
	private Bounds rightBounds;
	
	private bool dropZero = false;
	
	//oreo body
	private Transform oreoBody;
	/// <summary>
	/// Uses the same Vector3.back sentinel for the Oreo body's local rotation.
	/// </summary>
	private Vector3 oreoBodyAngle = Vector3.back;
	
	//hurtable item 
	private bool hurtState = false;
	/// <summary>
	/// Time spent in the red hurt tint, advanced by updateState.
	/// </summary>
	private float hurtTime = 0f;
	public Transform[] hurtParts;
	public int initBlood = 100;
	private int blood;
	/// <summary>
	/// Passed to player.flashCar whenever this item damages the car.
	/// </summary>
	public int lossLife = -1;
	
	public int id;
	
	[HideInInspector]
	public Bounds bounds;
	
	[HideInInspector]
	public bool canMove = true;
	/// <summary>
	/// The component starts disabled, and reset keeps it disabled; per-step logic runs only through
	/// checkHit.
	/// </summary>
	void Awake()
	{
		enabled = false;
		trans = transform;
	}

	/// <summary>
	/// Bullets are checked first for every type, then weapon pickups, then blocking items. A
	/// blocking item knocks away boxes it touches, or settles the score when it hits the car.
	/// </summary>
	void OnCollisionEnter(Collision info)
	{
		string name = info.transform.name;
		if(name.Equals("Bullet")){
			//子弹
			if(hurtParts.Length > 0){
				if(rigid != null){
					rigid.velocity = Vector3.zero;
					rigid.angularVelocity = Vector3.zero;
				}
				this.hurt(Bullet.damage);
			}
		}else if(type == ITEM_TYPE.WEAPON){
			//武器
			if(name.Equals("Car")){
				hited = true;
				Game.instance.recycleItem(this);
				PlayerCar.instance.changeWeapon(id);
			}
		}else if(isBlock){
			// 阻挡物
			Item item1 = info.transform.GetComponent<Item>();
			if(item1 != null){//如果碰撞到的是垃圾
				if(!item1.hited){//如果该垃圾没有被撞击，则将其撞击掉
					switch(item1.type){
					case ITEM_TYPE.BOX:
					case ITEM_TYPE.TNT_BOX:
						item1.hited = true;
						item1.crashTime = 0;
						// A hit box with no parts direction yet gets one; hitCar false sends the parts
						// toward -z.
						if(null == item1.partsDir)item1.initPartsDir(false);
						break;
					default:
						break;
					}
				}
			}else if(name.Equals("Car")){
				hited = true;
				crashTime = 0;//记录撞击时间
				int addScore = score;
				// While flashing, the collider is turned off so the car passes through. Only boxes
				// keep their score, clamped to at least 0: a box worth 50 gives +50, and an
				// obstacle worth 30 gives 0.
				if(PlayerCar.flashState){//如果配车处于闪屏状态，则此时撞击任何阻挡物都不得分
					collider.enabled = false;
					if((int)ITEM_TYPE.BOX != (int)type 
						&& (int)ITEM_TYPE.TNT_BOX != (int)type)
					{
						addScore = 0;
					}
					if(addScore < 0){
						addScore = 0;
					}
				}else{
					// Stops any running camera tween so a new shake does not stack on it.
					Go.killAllTweensWithTarget(camTrans);
					switch(type){
					case ITEM_TYPE.BOX:
						SoundManager.PlaySound(19);
						if(null == partsDir)initPartsDir(true);
						break;
					case ITEM_TYPE.TNT_BOX:
						//只要碰撞到了tnt盒子，配车就会闪屏，可能会被炸死
						if(!PlayerCar.oreoState){
							Go.to(camTrans, 0.2f, 
								new GoTweenConfig()
								.shake(shakePos, GoShakeType.Position)
								.setUpdateType(GoUpdateType.FixedUpdate)
							);
							SoundManager.PlaySound(17);
							player.flashCar(lossLife);
						}
						
						if(null == partsDir)initPartsDir(true);
						break;
					case ITEM_TYPE.RUN_MAN:
						// Unfreezing lets physics throw the runner; without Oreo state, the hit
						// costs 200 points.
						rigid.constraints = RigidbodyConstraints.None;
						if(!PlayerCar.oreoState){
							addScore = -200;
						}
						break;
					case ITEM_TYPE.JUMP_MAN:{
						if(!PlayerCar.oreoState){
							addScore = -200;
						}
						break;}
					case ITEM_TYPE.FLY_MAN:
						rigid.constraints = RigidbodyConstraints.None;
						if(!PlayerCar.oreoState){
							Go.to(camTrans, 0.2f, 
							    new GoTweenConfig()
							    .shake(shakePos, GoShakeType.Position)
								.setUpdateType(GoUpdateType.FixedUpdate)
							);
							SoundManager.PlaySound(17);
							player.flashCar(lossLife);
							addScore = 0;
						}
						if(null == partsDir)initPartsDir(true);
						break;
					case ITEM_TYPE.SUGAR_BALL:
						if(!PlayerCar.oreoState){
							Go.to(camTrans, 0.2f, 
								new GoTweenConfig()
								.shake(shakePos, GoShakeType.Position)
								.setUpdateType(GoUpdateType.FixedUpdate)
							);
							SoundManager.PlaySound(17);
							player.flashCar(lossLife);
							addScore = 0;
							
							// In a boss fight the ball also gets an upward impulse of 50.
							if(PlayerCar.fightingBoss){
								rigid.AddForce(new Vector3(0, 50, 0), ForceMode.Impulse);
								SoundManager.PlaySound(26, LocalDB.soundVolume, false, 0.5f);
							}
						}else{
							rigid.constraints = RigidbodyConstraints.None;
						}
						break;
					case ITEM_TYPE.OBSTACLE:
						if(!PlayerCar.oreoState){
							Go.to(camTrans, 0.2f, 
								new GoTweenConfig()
								.shake(shakePos, GoShakeType.Position)
								.setUpdateType(GoUpdateType.FixedUpdate)
							);
							SoundManager.PlaySound(17);
							player.flashCar(lossLife);
							
							if(addScore > 0){
								addScore = 0;
							}
						
							// Pushes the obstacle away from the side that was hit. A contact to
							// the right of centre applies (-10,0,20), and a contact to the left
							// applies (10,0,20).
							if(info.contacts.Length > 0){
								Vector3 pos = info.contacts[0].point;
								if(pos.x > trans.position.x){
									rigid.AddForceAtPosition(new Vector3(-10, 0, 20), pos, ForceMode.Impulse);
								}else{
									rigid.AddForceAtPosition(new Vector3(10, 0, 20), pos, ForceMode.Impulse);
								}
							}
						}
						break;
					default:
						if(!PlayerCar.oreoState){
							SoundManager.PlaySound(17);
							if(PlayerCar.fightingBoss){
								if(type == ITEM_TYPE.BIG_MOUTH){
									SoundManager.PlaySound(26, LocalDB.soundVolume, false, 0.5f);
								}else if(type == ITEM_TYPE.BIG_COOKIE){
									SoundManager.PlaySound(26, LocalDB.soundVolume, false, 0.5f);
								}
							}
							Go.to(camTrans, 0.2f, 
							    new GoTweenConfig()
							    .shake(shakePos, GoShakeType.Position)
								.setUpdateType(GoUpdateType.FixedUpdate)
							);
							player.flashCar(lossLife);
							if(addScore > 0){
								addScore = 0;
							}
						}else{
							rigid.constraints = RigidbodyConstraints.None;
						}
						
						break;
					}
				}
				// Zero shows no popup, but the score update still runs with 0.
				if(addScore > 0){
					GameUI.instance.showScore("+"+addScore, trans.position, true);
				}else if(addScore < 0){
					GameUI.instance.showScore(addScore.ToString(), trans.position, false);
				}
				Global.updateScore(addScore);
			}
		}
	}
	
	//true:recycle false:don't recycle
	//camZ:camear z value
	public bool checkHit(float camZ){
		// Recycles an item that has fallen lower than its own height; with a bounds height of 2,
		// this happens below y = -2.
		if(trans.position.y < -bounds.size.y){
			return true;
		}
		
		// The hurt tint clears only while checkHit keeps being called.
		if(hurtState){
			updateState();
		}
		player = PlayerCar.instance;
		// Behind the camera, sugar and unlisted types recycle at once. Cups shrink and spin while
		// a cup task is active.
		if(trans.position.z < camZ){
			switch(type){
			case ITEM_TYPE.SUGAR:
				return true;
			case ITEM_TYPE.BOX:
			case ITEM_TYPE.TNT_BOX:
			case ITEM_TYPE.FLY_MAN:{
				// Debris stays until it is a further moveSpeed behind the camera; with camZ 10 and
				// moveSpeed 5, it is recycled once z < 5.
				if(trans.position.z < camZ-PlayerCar.moveSpeed){
					player.resetRigid();
					return true;
				}
				break;}
			case ITEM_TYPE.CUP:
				if(GameUI.isHasCupTask){
					trans.localScale = Vector3.Lerp(trans.localScale, Vector3.one*0.3f, 0.018f);
					Vector3 angle = trans.eulerAngles;
					angle.y += 2;
					trans.eulerAngles = angle;
				}else{
					return true;
				}
				break;
			default:
				return true;
			}
		}else{
			Vector3 targetPos = Vector3.zero;
			Vector3 angle = Vector3.zero;
			switch(type){
			case ITEM_TYPE.SUGAR:
			case ITEM_TYPE.CUP:
				// A collected sugar or cup moves 20% of the way to a point above the car each step
				// and snaps there after 0.3 s. Within 0.2 of that height, it is counted once, and
				// the scaled flag then takes the early branch.
				if(hited){
					targetPos = player.trans.position;
					Vector3 p = trans.position;
					if(scaled){
						p.z = targetPos.z - 7;
						p.x = targetPos.x;
						trans.position = p;
						return false;
					}
					// A car above y 90 uses carHeight as an absolute height instead of an offset.
					if(targetPos.y > 90){
						targetPos.y = carHeight;
					}else{
						targetPos.y += carHeight;
					}
					trans.position = Vector3.Lerp(p, targetPos, 0.2f);//移动糖果
					if(crashTime >= 0.3f){
						trans.position = targetPos;
					}
					
					//如果糖果的高度距离车的高度很小了执行缩小操作
					if(Mathf.Abs(targetPos.y - trans.position.y) < 0.2f){
						scaled = true;
						if(ITEM_TYPE.SUGAR == type){
							GameUI.instance.addSugar(1);
						}else{
							GameUI.instance.addCup(1);
						}
						GoKitTweenExtensions.scaleTo(trans,0.2f,Vector3.zero)
							.setOnCompleteHandler(
								(AbstractGoTween) => { 
									Game.instance.recycleItem(this);
								}
							);
					}
					
					crashTime += Time.fixedDeltaTime;
					
					return false;
				}
				
				// Cups are pulled only when secondSkillId is 7. The pull works within 40 z units
				// and moves 9% of the way per step; in bottle state it aims 3 units up and 5
				// ahead.
				if((int)ITEM_TYPE.SUGAR == (int)type || PlayerCar.secondSkillId == 7){
					targetPos = player.trans.position;
					if(PlayerCar.magnetState || PlayerCar.flashState){//如果吸铁状态或者闪屏状态
						if(Mathf.Abs(trans.position.z-targetPos.z) < 40){
							if(targetPos.y > 90){
								targetPos.y = carHeight;
							}else if(PlayerCar.bottleState){
								targetPos.y += 3;
								targetPos.z += 5;
							}
							
							trans.position = Vector3.Lerp(trans.position, targetPos, 0.09f);
							
							if(crashTime > 0.3f){
								trans.position = targetPos;
							}
							bounds = collider.bounds;
							crashTime += Time.fixedDeltaTime;
						}
					}
				}
				
				// Bottle and Oreo states test against the collider on player.trans instead of
				// player.collider.
				if(PlayerCar.bottleState || PlayerCar.oreoState){
					if(bounds.Intersects(player.trans.collider.bounds)){
						hited = true;
					}
				}else if(bounds.Intersects(player.collider.bounds)){
					hited = true;
				}
				
				// Once hit, later calls take the collected branch above. With a cup task active,
				// the cup is moved to the Water layer, placed at the task's z with x shifted by
				// the camera x, and tweened to cupTaskPos, where it is counted and recycled.
				if(hited){
					CommonUtil.SetActiveSelf(propEffect, false);
					if((int)ITEM_TYPE.SUGAR == (int)type){
						SoundManager.PlaySound(7);
					}else{
						SoundManager.PlaySound(19);
						if(GameUI.isHasCupTask){
							gameObject.layer = LayerMask.NameToLayer("Water");
							targetPos = trans.position;
							targetPos.z = GameUI.cupTaskPos.z;
							targetPos.x -= camTrans.position.x;
							trans.position = targetPos;
							GoKitTweenExtensions.positionTo(trans,1f,GameUI.cupTaskPos)
								.setOnCompleteHandler(
									(AbstractGoTween) => { 
										GameUI.instance.addCup(1);
										Game.instance.recycleItem(this);
									}
								);
						}
					}
				}
				
				// Pickups spin 2 degrees per call.
				angle = trans.eulerAngles;
				angle.y += 2;
				trans.eulerAngles = angle;
				break;
			// Scattered parts move by partsDir and partsAngle each step, by matching child index.
			// The collider turns off after 0.1 s so the debris stops blocking, and the box is
			// recycled after 0.5 s.
			case ITEM_TYPE.BOX:
				if(hited){
					if(crashTime > 0.5f){
						player.resetRigid();
						return true;
					}
					
					crashTime += Time.fixedDeltaTime;
					if(null != partsDir){
						if(crashTime > 0.1f)collider.enabled = false;
						Transform child = null;
						for(int i=trans.childCount-1; i>=0; i--){
							child = trans.GetChild(i);
							child.localPosition += partsDir[i];
							child.localEulerAngles += partsAngle[i];
						}
						
					}else{
						initPartsDir();
					}
				}
				break;
			// Works the same as BOX, except the collider stays enabled while the parts scatter.
			case ITEM_TYPE.TNT_BOX:
				if(hited){
					if(crashTime > 0.5f){
						player.resetRigid();
						return true;
					}
					
					crashTime += Time.fixedDeltaTime;
					if(null != partsDir){
						Transform child = null;
						for(int i=trans.childCount-1; i>=0; i--){
							child = trans.GetChild(i);
							child.localPosition += partsDir[i];
							child.localEulerAngles += partsAngle[i];
						}
					}else{
						initPartsDir();
					}
				}
				break;
			// Rolls the body and moves toward -z in world space.
			case ITEM_TYPE.OREO:
				oreoBody.RotateAroundLocal(Vector3.left, 0.2f);
				trans.Translate(Vector3.back * moveZRatio, Space.World);
				angle = oreoBody.eulerAngles;
				break;
			// When within 30 z units of the car, the walker is recycled and a boss fight starts
			// under this object's name; until then it moves along its local forward.
			case ITEM_TYPE.BIG_MOUTH:
				if(!hited){
					if(Mathf.Abs(trans.position.z-player.trans.position.z) < 30){
						hited = true;
						Game.instance.recycleItem(this);
						PlayerCar.instance.meetBoss(trans.name);
					}
					trans.Translate(Vector3.forward * moveZRatio);
				}
				break;
			case ITEM_TYPE.BIG_COOKIE:
				if(!hited){
					if(Mathf.Abs(trans.position.z-player.trans.position.z) < 30){
						hited = true;
						Game.instance.recycleItem(this);
						PlayerCar.instance.meetBoss(trans.name);
					}
					trans.Translate(Vector3.forward * moveZRatio);
				}
				break;
			// Before hit, the runner walks toward -z and reverses x once outside ±sceneHalfW. With
			// a limit of 9, a runner at x 9.1 flips moveX and steps back inward. After a hit, it
			// waits 0.5 s and is recycled.
			case ITEM_TYPE.RUN_MAN:
				if(hited){
					if(crashTime > 0.5f){
						player.resetRigid();
						return true;
					}
					
					crashTime += Time.fixedDeltaTime;
				}else{
					targetPos = trans.position;
					targetPos += Vector3.back * moveZRatio;
					if(targetPos.x > sceneHalfW || targetPos.x < -sceneHalfW){//碰到边缘后往回跑
						moveX = -moveX;
					}
					targetPos.x += moveX;
					trans.position = targetPos;
				}
				break;
			case ITEM_TYPE.FLY_MAN:
				if(hited){
					if(crashTime > 0.5f){
						player.resetRigid();
						return true;
					}
					crashTime += Time.fixedDeltaTime;
					if(null != partsDir){
						Transform child = null;
						for(int i=trans.childCount-1; i>=0; i--){
							child = trans.GetChild(i);
							child.localPosition += partsDir[i];
							child.localEulerAngles += partsAngle[i];
						}
					}else{
						initPartsDir();
					}
				}else{
					targetPos = trans.position;
					targetPos += Vector3.back*moveZRatio;
					if(targetPos.x > sceneHalfW || targetPos.x < -sceneHalfW){
						moveX = -moveX;
					}
					targetPos.x += moveX;
					trans.position = targetPos;
				}
				
				break;
			// A jumper moves only after being hit, drifting by randDir and spinning by randAngle
			// each step.
			case ITEM_TYPE.JUMP_MAN:
				if(hited){
					if(crashTime > 0.5f){
						player.resetRigid();
						return true;
					}
					
					trans.position += randDir;
					trans.eulerAngles += randAngle;

					crashTime += Time.fixedDeltaTime;
				}
				break;
			// During a boss fight, the ball travels forward at 1.7 times carSpeed per second;
			// otherwise it rolls toward -z.
			case ITEM_TYPE.SUGAR_BALL:
				if(hited){
					if(crashTime > 0.5f){
						player.resetRigid();
						return true;
					}
					
					crashTime += Time.fixedDeltaTime;
					if(PlayerCar.fightingBoss){
						trans.Translate(Vector3.forward * Game.carSpeed * 1.7f * Time.fixedDeltaTime, Space.World);
						trans.RotateAroundLocal(Vector3.right, 0.2f);
					}
				}else{
					if(PlayerCar.fightingBoss){
						if(canMove){
							trans.Translate(Vector3.forward * Game.carSpeed * 1.7f * Time.fixedDeltaTime, Space.World);
							trans.RotateAroundLocal(Vector3.right, 0.2f);
						}
					}else{
						trans.Translate(Vector3.back * moveZRatio, Space.World);
						trans.RotateAroundLocal(Vector3.left, 0.2f);
					}
				}
				break;
			// Power-up pickups apply their effect and return true, so they are recycled
			// immediately.
			case ITEM_TYPE.CHANGE_SMALL:
				if(!hited && !PlayerCar.smallState){
					if(bounds.Intersects(player.collider.bounds)){
						SoundManager.PlaySound(19);
						hited = true;
						player.changeSmall();
						return true;
					}
				}
				break;
			// The three part bounds were captured in reset, so the fence must not move. A hit
			// flashes the car once and leaves the fence in place.
			case ITEM_TYPE.FENCE:
				if(!hited && !PlayerCar.dying && !PlayerCar.flashState){
					if(bounds.Intersects(player.collider.bounds)
						|| leftBounds.Intersects(player.collider.bounds)
						|| midBounds.Intersects(player.collider.bounds)
						|| rightBounds.Intersects(player.collider.bounds)
						){
						hited = true;
						Go.killAllTweensWithTarget(camTrans);
						Go.to(camTrans, 0.2f, 
						    new GoTweenConfig()
						    .shake(shakePos, GoShakeType.Position)
							.setUpdateType(GoUpdateType.FixedUpdate)
						);
						SoundManager.PlaySound(17);
						player.flashCar(lossLife);
					}
				}
				break;
			case ITEM_TYPE.CHANGE_BOTTLE:
				if(!hited){
					if(bounds.Intersects(player.collider.bounds)){
						SoundManager.PlaySound(19);
						hited = true;
						player.changeBottle();
						return true;
					}
				}
				break;
			case ITEM_TYPE.CHANGE_AREO:
				if(!hited){
					if(bounds.Intersects(player.collider.bounds)){
						SoundManager.PlaySound(19);
						hited = true;
						player.changeOreo();
						return true;
					}
				}
				break;
			// Moves toward local -z while dropping 0.4 per step until y < 0.8. At that point
			// dropZero stops the motion and the small shake fires once.
			case ITEM_TYPE.FORK:
				if(!hited && !dropZero){
					trans.Translate(Vector3.back*moveZRatio);
					targetPos = trans.position;
					targetPos.y += -0.4f;
					trans.position = targetPos;
					if(trans.position.y < 0.8f){
						dropZero = true;
						Go.killAllTweensWithTarget(camTrans);
						Go.to(camTrans, 0.1f, 
						    new GoTweenConfig()
						    .shake(new Vector3(0.5f,0.5f,0), GoShakeType.Position)
							.setUpdateType(GoUpdateType.FixedUpdate)
						);
					}
				}
				break;
			case ITEM_TYPE.BANANA:
				if(!hited){
					if(bounds.Intersects(player.collider.bounds)){
						SoundManager.PlaySound(18);
						hited = true;
						player.eatBanana();
						return true;
					}
				}
				break;
			case ITEM_TYPE.HELP_TRIGGER:
				if(!hited){
					if(bounds.Intersects(player.collider.bounds)){
						SoundManager.PlaySound(19);
						hited = true;
						// Ids 100 and 101 set HelpDlg.curHelpId and show forced help with true or
						// false; any other id shows normal help for that id.
						if(id == 100){
							HelpDlg.curHelpId = 100;
							GameUI.instance.showForceHelp(true);
						}else if(id == 101){
							HelpDlg.curHelpId = 101;
							GameUI.instance.showForceHelp(false);
						}else{
							GameUI.instance.showNormalHelp(id);
						}
						return true;
					}
					angle = trans.eulerAngles;
					angle.y += 2;
					trans.eulerAngles = angle;
				}
				break;
			case ITEM_TYPE.MAGNET:
				if(!hited){
					if(bounds.Intersects(player.collider.bounds)){
						SoundManager.PlaySound(19);
						hited = true;
						player.eatMagnet();
						return true;
					}
					angle = trans.eulerAngles;
					angle.y += 2;
					trans.eulerAngles = angle;
				}
				break;
			case ITEM_TYPE.TOMATO:
				if(!hited){
					if(bounds.Intersects(player.collider.bounds)){
						SoundManager.PlaySound(19);
						hited = true;
						
						// Loads the effect lazily, and removes destroyed or childless entries from
						// bombList before spawning a new effect 3 units above the tomato.
						if(GameUI.TomatoBomb == null){
							GameUI.TomatoBomb = Resources.Load("Effect/TomatoBomb");
						}
						Transform bomb = null;
						for(int i=bombList.Count-1; i>=0; i--){
							bomb = bombList[i];
							if(bomb != null){
								if(bomb.childCount <= 0){
									bombList.RemoveAt(i);
									GameObject.Destroy(bomb.gameObject);
								}
							}else{
								bombList.RemoveAt(i);
							}
						}
						bomb = ((GameObject)GameObject.Instantiate(GameUI.TomatoBomb)).transform;
						targetPos = trans.position;
						targetPos.y += 3;
						bomb.position = targetPos;
						bombList.Add(bomb);
						
						GameUI.instance.showTomato();
						
						if(score > 0){
							GameUI.instance.showScore("+"+score, trans.position, true);
						}
						
						return true;
					}
					
					angle = trans.eulerAngles;
					angle.y += 2;
					trans.eulerAngles = angle;
				}
				break;
			case ITEM_TYPE.BALLOON:
				if(!hited){
					if(bounds.Intersects(player.collider.bounds)){
						SoundManager.PlaySound(9);
						hited = true;
						
						GameUI.instance.showBalloon(trans.position);
						
						if(score > 0){
							GameUI.instance.showScore("+"+score, trans.position, true);
						}
						
						return true;
					}
				}
				break;
			case ITEM_TYPE.SCENE_TURN_TRIGGER:
				if(!hited){
					if(bounds.Intersects(player.collider.bounds)){
						hited = true;
						SoundManager.PlaySound(19);
						Game.instance.rotateScenes();
						// Shows the score popup even when the score is 0.
						GameUI.instance.showScore("+"+score, trans.position, true);
						
						return true;
					}
				}
				break;
			case ITEM_TYPE.WEAPON:
				angle = trans.eulerAngles;
				angle.y += 2;
				trans.eulerAngles = angle;
				break;
			// Not recycled on pickup; it stays until it passes behind the camera.
			case ITEM_TYPE.SPEED:
				if(!hited){
					if(bounds.Intersects(player.collider.bounds)){
						hited = true;
						SoundManager.PlaySound(20);
						PlayerCar.instance.eatSpeed();
					}
				}
				break;
			}
		}
		
		return false;
	}
	
	/// <summary>
	/// Restores a reused item for a new spawn. The bounds are read after the position is set so
	/// they match the new spot.
	/// </summary>
	public void reset(Vector3 pos, int id){
		enabled = false;
		canMove = true;
		hited = false;
		scaled = false;
		partsDir = null;
		trans = transform;
		rigid = trans.rigidbody;
		CommonUtil.SetActiveRecursively(gameObject, true);
		if(camTrans == null){
			camTrans = Camera.mainCamera.transform;
		}
		if(rigid != null){
			rigid.velocity = Vector3.zero;
			rigid.angularVelocity = Vector3.zero;
		}
		collider.enabled = true;
		if(originAngle == Vector3.back){
			originAngle = trans.eulerAngles;
		}
		trans.eulerAngles = originAngle;
		trans.position = pos;
		bounds = collider.bounds;
		this.id = id;
		crashTime = 0;
		// Computed only once, and only if the player already exists.
		if(carHeight < 0){
			player = PlayerCar.instance;
			if(player != null){
				carHeight = ((BoxCollider)player.collider).size.y + 2.2f;
			}
		}
		
		if(sceneHalfW < 0){
			sceneHalfW = Game.sceneHalfW - 1f;
		}
		
		hurtState = false;
		hurtTime = 0f;
		blood = initBlood;
		// Clears any red tint left from a previous life.
		if(hurtParts.Length > 0){
			Material mat = null;
			for(int i=hurtParts.Length-1; i>=0; i--){
				mat = hurtParts[i].renderer.material;
				mat.SetColor("_TintColor", Color.white);
			}
		}
		
		switch(type){
		case ITEM_TYPE.SUGAR:
			if(propEffect == null){
				propEffect = trans.Find("PropEffect").gameObject;
			}
			
			trans.localScale = Vector3.one;
			bounds = collider.bounds;
			break;
		case ITEM_TYPE.CUP:
			if(propEffect == null){
				propEffect = trans.Find("PropEffect").gameObject;
			}
			trans.localScale = Vector3.one;
			bounds = collider.bounds;
			gameObject.layer = LayerMask.NameToLayer("Item");
			break;
		case ITEM_TYPE.BOX:
		case ITEM_TYPE.TNT_BOX:{
			//每次回收后都要把零件还原到原始位置
			Transform child = null;
			// Assumes the child count never changes between resets.
			if(null == partsOriginPos){
				partsOriginPos = new Vector3[trans.childCount];
				partsOriginAngle = new Vector3[trans.childCount];
				for(int i=trans.childCount-1; i>=0; i--){
					child = trans.GetChild(i);
					partsOriginPos[i] = child.localPosition;
					partsOriginAngle[i] = child.localEulerAngles;
				}
			}else{
				for(int i=trans.childCount-1; i>=0; i--){
					child = trans.GetChild(i);
					child.localEulerAngles = partsOriginAngle[i];
					child.localPosition = partsOriginPos[i];
				}
			}
			break;}
		// Falls through to the BOX case so the flier's parts are also captured and restored. moveX
		// is negated with a 70% chance.
		case ITEM_TYPE.FLY_MAN:
			rigid.constraints = RigidbodyConstraints.FreezeAll;
			moveZRatio = Random.Range(0.3f, 0.8f);
			
			moveX = Random.Range(0.08f, 0.2f);
			if(Random.Range(0f, 1f) > 0.3f){
				moveX = -moveX;
			}
			goto case ITEM_TYPE.BOX;
		case ITEM_TYPE.RUN_MAN:
			//让玩家运动的时候有x方向上的运动，
			rigid.constraints = RigidbodyConstraints.FreezeAll;
			
			moveX = Random.Range(0.08f, 0.25f);
			
			moveZRatio = Random.Range(0.3f, 0.8f);
			
			if(Random.Range(0f, 1f) > 0.3f){
				moveX = -moveX;
			}
			break;
		case ITEM_TYPE.FENCE:
			leftBounds = trans.Find("Left").collider.bounds;
			midBounds = trans.Find("Mid").collider.bounds;
			rightBounds = trans.Find("Right").collider.bounds;
			break;
		case ITEM_TYPE.FORK:
			dropZero = false;
			moveZRatio = Random.Range(1f, 2f);
			rigid.constraints = RigidbodyConstraints.FreezeAll;
			break;
		case ITEM_TYPE.SUGAR_BALL:
			moveZRatio = Random.Range(0.5f, 1f);
			// The ball can only move along y.
			rigid.constraints = RigidbodyConstraints.FreezePositionX
				| RigidbodyConstraints.FreezePositionZ
				| RigidbodyConstraints.FreezeRotation;
			if(!PlayerCar.fightingBoss){
				gameObject.layer = LayerMask.NameToLayer("Ball");
			}
			break;
		case ITEM_TYPE.JUMP_MAN:
			randDir.x = Random.Range(-0.5f, 0.5f);
			randDir.y = Random.Range(0.1f, 0.3f);
			randDir.z = Random.Range(0.8f, 1.5f);
			
			// randDir (0.2,0.15,1.0) gives a rotation step of (0.8,0.6,4).
			randAngle = randDir * 4f;
			break;
		case ITEM_TYPE.OREO:
			oreoBody = trans.Find("Body");
			if(oreoBodyAngle == Vector3.back){
				oreoBodyAngle = oreoBody.localEulerAngles;
			}
			oreoBody.localEulerAngles = oreoBodyAngle;
			moveZRatio = Random.Range(0.3f, 0.8f);
			rigid.constraints = RigidbodyConstraints.FreezeAll;
			break;
		// Disables the Boss component, puts Body on the Block layer and speeds up the run
		// animation so the boss approaches as a plain walker.
		case ITEM_TYPE.BIG_MOUTH:
			moveZRatio = Random.Range(0.3f, 0.8f);
			if(rigid != null){
				rigid.constraints = RigidbodyConstraints.FreezeAll;
			}
			Boss boss = trans.GetComponent<Boss>();
			if(boss != null){
				boss.enabled = false;
				trans.Find("Body").gameObject.layer = LayerMask.NameToLayer("Block");
				if(animation != null){
					animation[Boss.ANIM_STATE.run.ToString()].speed = 1.5f;
				}
			}
			break;
		case ITEM_TYPE.BIG_COOKIE:
			moveZRatio = Random.Range(0.3f, 0.6f);
			if(rigid != null){
				rigid.constraints = RigidbodyConstraints.FreezeAll;
			}
			Boss boss1 = trans.GetComponent<Boss>();
			if(boss1 != null){
				boss1.enabled = false;
				trans.Find("Body").gameObject.layer = LayerMask.NameToLayer("Block");
				if(animation != null){
					animation[Boss.ANIM_STATE.run.ToString()].speed = 1.5f;
				}
			}
			break;
		}
	}
	
	/// <summary>
	/// Only the first call after reset takes effect. Each child gets an x step in ±0.3 and a z step
	/// between 0.001 and 0.005 of moveSpeed, negated when hitCar is false; with moveSpeed 100, the
	/// z step falls in [0.1,0.5] or [-0.5,-0.1]. The angle step is ten times the position step.
	/// </summary>
	private void initPartsDir(bool hitCar = true){
		if(null == partsDir){
			partsDir = new Vector3[trans.childCount];
			partsAngle = new Vector3[partsDir.Length];
			Vector3 dir = Vector3.zero;
			float minZ = 0;
			float maxZ = 0;
			if(hitCar){
				minZ = PlayerCar.moveSpeed * 0.001f;
				maxZ = PlayerCar.moveSpeed * 0.005f;
			}else{
				minZ = -PlayerCar.moveSpeed * 0.005f;
				maxZ = -PlayerCar.moveSpeed * 0.001f;
			}
			for(int i=partsDir.Length-1; i>=0; i--){
				dir.x = Random.Range(-0.3f, 0.3f);
				dir.z = Random.Range(minZ, maxZ);
				partsDir[i] = dir;
				partsAngle[i] = dir*10;
			}
		}
	}
	
	/// <summary>
	/// Blood is truncated to int, so 100 minus 33.5 leaves 66. At zero or below, balloons only play
	/// a sound, while other items spawn the TNT effect and count boss kills; then the item is
	/// recycled and its positive score is added. Otherwise the tint timer restarts, and only the
	/// first hit applies the red tint.
	/// </summary>
	public void hurt(float damage){
		blood = (int)(blood - damage);
		if(blood <= 0){
			if(type != ITEM_TYPE.BALLOON){
				SoundManager.PlaySound(10);
				if(GameUI.TNTBomb == null){
					GameUI.TNTBomb = Resources.Load("Effect/TNTBoxBomb");
				}
				
				if(type == Item.ITEM_TYPE.BIG_COOKIE){
					GameUI.instance.addCookie(1);
				}else if(type == Item.ITEM_TYPE.BIG_MOUTH){
					GameUI.instance.addBigMouth(1);
				}
				Transform bomb = null;
				for(int i=bombList.Count-1; i>=0; i--){
					bomb = bombList[i];
					if(bomb != null){
						if(bomb.childCount <= 0){
							bombList.RemoveAt(i);
							GameObject.Destroy(bomb.gameObject);
						}
					}else{
						bombList.RemoveAt(i);
					}
				}
				bomb = ((GameObject)GameObject.Instantiate(GameUI.TNTBomb)).transform;
				bomb.position = trans.position;
				bombList.Add(bomb);
			}else{
				SoundManager.PlaySound(9);
			}
			
			collider.enabled = false;
			Game.instance.recycleItem(this);
			
			int score = this.score;
			if(score > 0){
				Global.updateScore(score);
				GameUI.instance.showScore("+"+score, trans.position, true);
			}
			
			return;
		}
		hurtTime = 0;
		if(hurtState)return;
		
		for(int i=hurtParts.Length-1; i>=0; i--){
			hurtParts[i].renderer.material.SetColor("_TintColor", Color.red);
		}
		hurtState = true;
	}
	
	/// <summary>
	/// Clears the tint after more than 0.07 s; at a 0.02 s fixed step, that takes four calls.
	/// </summary>
	private void updateState(){
		if(hurtTime > 0.07f){
			hurtState = false;
			Material mat = null;
			for(int i=hurtParts.Length-1; i>=0; i--){
				mat = hurtParts[i].renderer.material;
				mat.SetColor("_TintColor", Color.white);
			}
			return;
		}
		
		hurtTime += Time.fixedDeltaTime;
	}
	
	/// <summary>
	/// Shared by all items; entries are removed once destroyed or left without children.
	/// </summary>
	private static List<Transform> bombList = new List<Transform>();
}
