/*
 * Logs a message when the mouse pointer enters or leaves this object's collider.
 */
using UnityEngine;

public class MouseHover : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}

	void OnMouseEnter()
	{
		print ("mouse is on it");
	}
	
	void OnMouseExit()
	{
		print ("mouse is off it");
	}
}
