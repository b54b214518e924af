/*
 * On-screen test controls: two held buttons nudge the PlayerCar on the object named "Car" 0.2
 * units left or right along x.
 */
using UnityEngine;

public class KeyTest : MonoBehaviour {
	private PlayerCar car;
	
	// Use this for initialization
	void Start () {
		GameObject obj = GameObject.Find("Car");
		if(obj != null){
			car = obj.GetComponent<PlayerCar>();
		}
	}
	
	
	void OnGUI () {
		if(GUI.RepeatButton(new Rect(0, 250, 100, 50), "Left")){
			if(car != null){
				car.transform.position += new Vector3(-0.2f, 0, 0);
			}
			else{
				// While the car is still unfound, a press only retries the lookup and moves
				// nothing, so that press is spent finding it.
				GameObject obj = GameObject.Find("Car");
				if(obj != null){
					car = obj.GetComponent<PlayerCar>();
				}
			}
		}
		
		if(GUI.RepeatButton(new Rect(110, 250, 100, 50), "Right")){
			if(car != null){
				car.transform.position += new Vector3(0.2f, 0, 0);
			}
			else{
				GameObject obj = GameObject.Find("Car");
				if(obj != null){
					car = obj.GetComponent<PlayerCar>();
				}
			}
		}
	}
}
