/*
 * Endless road backdrop. Each physics step moves the move transform forward at speed, spins the
 * wheels, and moves the front scene and ornament segments to the far end when needed. It also
 * keeps the car weaving sideways using chained tweens. Awake measures the segment length from the
 * first scene's Body mesh and then calls Show. stopRun only disables the component, which halts
 * FixedUpdate.
 */
using System;
using System.Collections.Generic;
using NorvaDex.Utils;
using UnityEngine;

public class SceneRun : MonoBehaviour
{
	public Transform move;

	public Transform car;

	public Vector2 car_move_x_range;

	public List<Transform> scenes;

	public List<Transform> ornaments;

	public Transform[] wheels;

	private Vector3 rotate = Vector3.zero;

	private bool isTweening;

	private float deltaZ;

	private float length;

	public float speed = 50f;

	private void Awake()
	{
		Transform transform = scenes[0];
		// The recycling distance is the first scene's starting z gap to move, plus 40.
		deltaZ = Mathf.Abs(transform.position.z - move.position.z) + 40f;
		// Length is the Body renderer's world-space z size minus 1, and it spaces both scenes and
		// ornaments.
		length = transform.Find("Body").GetComponent<MeshRenderer>().bounds.size.z - 1f;
		Show();
	}

	private void FixedUpdate()
	{
		move.Translate(Vector3.forward * Time.fixedDeltaTime * speed);
		Transform transform = scenes[scenes.Count - 1];
		// Example: with segments at z 0, 100 and 200 and length 100, the segment at 0 moves to 300
		// and goes to the list's end. This keeps both lists ordered by z, front first.
		if (Mathf.Abs(transform.position.z - move.position.z) < deltaZ)
		{
			Transform transform2 = scenes[0];
			Vector3 position = transform2.position;
			position.z = transform.position.z + length;
			transform2.position = position;
			scenes.RemoveAt(0);
			scenes.Add(transform2);
			transform2 = ornaments[0];
			transform = ornaments[ornaments.Count - 1];
			position = transform2.position;
			position.z = transform.position.z + length;
			transform2.position = position;
			ornaments.RemoveAt(0);
			ornaments.Add(transform2);
		}
		// isTweening stays set until the slide and straighten tweens both finish, so only one
		// weave runs at a time.
		if (!isTweening)
		{
			startTurn();
		}
		Transform transform3 = null;
		for (int num = wheels.Length - 1; num >= 0; num--)
		{
			transform3 = wheels[num];
			transform3.RotateAround(transform3.up, speed * Time.fixedDeltaTime);
		}
	}

	private void startTurn()
	{
		isTweening = true;
		Vector3 localPosition = car.localPosition;
		float num = UnityEngine.Random.Range(car_move_x_range.x, car_move_x_range.y);
		float num2 = localPosition.x - num;
		float a = Mathf.Abs(num2);
		// t is the move distance as a share of the whole x range and scales both durations. For
		// range -2..2, moving from 1 to -1 gives t 0.5, a 0.65 s turn and a 1.75 s slide.
		float t = a / Mathf.Abs(car_move_x_range.y - car_move_x_range.x);
		localPosition.x = num;
		// num2 below zero means the target lies to the right, which gives a yaw of +10; otherwise
		// the yaw is -10.
		rotate.y = ((!(num2 < 0f)) ? (-10) : 10);
		Go.to(car, Mathf.Lerp(0.3f, 1f, t), new GoTweenConfig().localRotation(Quaternion.Euler(rotate)));
		car.localPositionTo(Mathf.Lerp(0.5f, 3f, t), localPosition, false).setOnCompleteHandler(delegate
		{
			rotate.y = 0f;
			Go.to(car, 0.3f, new GoTweenConfig().localRotation(Quaternion.Euler(rotate)).onComplete(delegate
			{
				isTweening = false;
			}));
		});
	}

	public void Hide()
	{
		CommonUtil.SetActiveRecursively(gameObject, false);
		CommonUtil.SetActiveRecursively(move.gameObject, false);
	}

	public void Show()
	{
		CommonUtil.SetActiveRecursively(gameObject, true);
		CommonUtil.SetActiveRecursively(move.gameObject, true);
		// The eat effect is switched off on every Show.
		CommonUtil.SetActiveSelf(car.Find("EatEffect").gameObject, false);
		base.enabled = true;
	}

	public void stopRun()
	{
		base.enabled = false;
	}
}
