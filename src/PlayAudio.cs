using UnityEngine;

//for SFX
public class PlayAudio : MonoBehaviour {

	public AudioSource source;
	public AudioClip clip;
	public bool playOnce;
	/// <summary>
	/// Once set, PlaySound never plays again for this object.
	/// </summary>
	bool alreadyPlayed;
	Player player;

	// Use this for initialization
	void Start () {
	
	}

	// Update is called once per frame
	void Update () {
	}

	public void PlaySound() {	
		print ("ingrid collided with me, should play sound");

		if (!alreadyPlayed) {
			source.Play ();

			// Without playOnce the sound replays on every trigger entry.
			if (playOnce) {
				alreadyPlayed = true;
			}
		}
	}
}
