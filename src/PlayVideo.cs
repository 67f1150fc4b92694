/*
 * Starts a movie and its audio together, and draws the movie scaled to fit the camera's pixel area
 * on each GUI pass.
 */
using UnityEngine;

public class PlayVideo : MonoBehaviour {
	
	public MovieTexture movTexture;
	private float height;
	private float width;
	private Rect r;


	// Use this for initialization
	void Start () {
		Screen.fullScreen = true;
		Rect rect = Camera.main.pixelRect;
		height = rect.height;
		width = rect.width;
		r = new Rect(0, 0, width, height);
		movTexture.Play (); 
		GetComponent<AudioSource> ().Play ();
	}
	
	void OnGUI () {

		GUI.DrawTexture(r, movTexture, ScaleMode.ScaleToFit);

		// This runs on every GUI call, so once the movie stops the flag is set again on each pass.
		if (!movTexture.isPlaying) {
			GameObject.Find ("Ingrid Controller").GetComponent<XboxController>().finishedPlaying = true;
		}
	}
}
