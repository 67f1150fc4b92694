using UnityEngine;
using System.Collections;

/// <summary>
/// Flickers the light of the parent it is attached to
/// different ranges to randomize how the light will flicker
/// </summary>
public class lightFlicker : MonoBehaviour {
	private float minFlickerSpeed;
	private float maxFlickerSpeed;
	private float timeOn;
	private float timeOff;
	private float changeTime;
	// Use this for initialization
	void Start () {
		timeOn = 0.1f;
		timeOff = 0.5f;
		// A change time of zero makes the first Update toggle the light at once.
		changeTime = 0.0f;
		minFlickerSpeed = 1.0f;
		maxFlickerSpeed = 2.0f;
	}
	
	/// <summary>
	/// changes the light on and off over different time periods.
	/// Associated with a fearLight of an enemy prefab in tutorial
	/// </summary>
	void Update () {
		//if it is time to change time the light will be on and off
		if(Time.time > changeTime){
			// Each on or off phase lasts a random 0.1 to 0.5 seconds, chosen fresh at every
			// toggle.
			float val = Random.Range(timeOn,timeOff);
			//switch the state of the off and on
			GetComponent<Light>().enabled = !GetComponent<Light>().enabled;
			if(GetComponent<Light>().enabled){
				changeTime = Time.time + val;
			}
			else{
				changeTime = Time.time + val;
			}
		}
	}
	/// <summary>
	/// Delaying turning light on
	/// </summary>
	/// <param name="time">desired time to delay</param>
	IEnumerator delay(float time){
		yield return new WaitForSeconds(time);
		GetComponent<Light>().enabled = true;
	}
}
