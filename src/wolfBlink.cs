using UnityEngine;
using System.Collections;

/// <summary>
/// Class used to blink the dog owned in "House Level"
/// </summary>
public class wolfBlink : MonoBehaviour {

	public Sprite closedWolf;
	public Sprite openWolf;
	private float r;
	private bool closed;
	// Use this for initialization
	void Start () {
		// Starting as closed lets the first Update open the eyes and begin the cycle.
		closed = true;
	}
	
	// Update is called once per frame
	void Update () {
		//if the wolf has its eyes closed, then open them
		if(closed){
			// The integer overload excludes its upper bound, giving 1 to 9 whole seconds.
			r = Random.Range(1,10);
			GetComponent<SpriteRenderer>().sprite = openWolf;
			closed = false;
			// closed stays false through both waits, so only one blink cycle runs at a time.
			StartCoroutine(timer(r));
		}
	}
	/// <summary>
	/// If the dog has its eyes open wait for random amount of time then close them
	/// @param time where time is between 1 and 9 seconds
	/// </summary>
	IEnumerator timer(float time){
		
		yield return new WaitForSeconds(time);
		GetComponent<SpriteRenderer>().sprite = closedWolf;
		// The eyes stay closed for the same time they were open.
		StartCoroutine(timer2(time));
	}
	/// <summary>
	/// after dog has closed eyes, reset values so they can blink again.
	/// 
	/// </summary>
	IEnumerator timer2(float time){
		yield return new WaitForSeconds(time);
		closed = true;
	}
}
