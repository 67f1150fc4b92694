using UnityEngine;

/// <summary>
/// Routes every trigger and collision the player touches into flags on Player; Player acts on those
/// flags, so this class mostly sets and clears them.
/// </summary>
public class HandleCollisions : MonoBehaviour {  
	public Player player;

	//For flowers
	public Sprite openFlower;
	public Sprite closedFlower;

	//SFX for player interacting with flowers
	public AudioSource audioSrc;
	public AudioClip audioFlower;

	//detection for two 2 layered objects overlapping
	public bool inTwoLayeredObjects;
	/// <summary>
	/// Set when a second keypad number is entered before the first is left, so the first exit does
	/// not clear the number still under the player.
	/// </summary>
	bool inTwoKeypadNumbers;

	public GameObject objectToBreak;

	public GameObject objectToPickUp;

	public Sprite houseOpen;

	//finished dialogue box
	public bool textShowing;

	/// <summary>
	/// Each check below is independent, so one collider can hit several branches; order matters
	/// where later checks read textShowing.
	/// </summary>
	void OnTriggerEnter2D( Collider2D other ) {
		GameObject canvas = GameObject.Find ("Canvas");
		GameScreen gameScreen = canvas.GetComponent<GameScreen> ();

		// Reset on every entry, so a text box only blocks new text if GameScreen reports one as
		// showing right now.
		textShowing = false;

		//marking object to break is specific to level 1- it's where the keys are, the rock nd the pliers!
		if (other.gameObject.name == "wired gate"
			&& player.inventory.containsItem ("pliers")) {
			objectToBreak = other.gameObject;
			player.atObjectToBreak = true;
		}

		if (other.gameObject.name == "RockWall"	&& player.inventory.containsItem ("Hammer")
			&& player.inventory.containsItem ("Stake")) {
			objectToBreak = other.gameObject;
			player.atObjectToBreak = true;
		}

		if (other.gameObject.CompareTag ("Keypad Number")) {
			Debug.Log ("Entered number collider");
			if (player.keypadNumber != null)
			{
				inTwoKeypadNumbers = true;
			}
			player.keypadNumber = other.gameObject;
		}

		if (gameScreen && gameScreen.textBox) {
			textShowing = gameScreen.textBox;
		}

		//Text pop up conditions: if text for key item didn't show up:
		if (other.gameObject.name.Equals ("oneItemLeft") && player.inventory.containsItem ("Hammer") ^
            player.inventory.containsItem ("Stake") && !textShowing) {
			other.gameObject.SetActive (false);
			player.textToShow = 3;
			player.textBox = true;
		}

		//outside dialogue: used as triggers for text boxes and music parts of storyline progression
		if (other.gameObject.name.Contains ("textBox") && !textShowing) {
			// Reads the last character of the name as a digit, e.g. "textBox4" gives '4' - 48 = 4;
			// only single digits 0 to 9 work.
			player.textToShow = other.gameObject.name [other.gameObject.name.Length - 1] - 48; //craziness to cast char to an int
			player.textBox = true;
			// Deactivated so the same text never triggers twice on re-entry.
			other.gameObject.SetActive (false);

			//conditions for collecting text audio scrapbook file
			if (Application.loadedLevelName.Equals ("tutorial") && player.textToShow == 5) {
            	gameScreen.updateScrapbook (1, 0);
			} else if (Application.loadedLevelName.Equals ("Level1") && player.textToShow == 2) {
				gameScreen.updateScrapbook (1, 1);
			}
		}	

		//Outside dialogue: boss keys
		if (other.CompareTag ("wolfTrigger")) {
			// Disabling the collider makes this boss trigger one-shot.
			other.enabled = false;
			GameObject specialWolf = GameObject.Find ("specialWolf");
			specialWolf.GetComponent<EnemyAI> ().speed = 1f;
		}

		if (other.CompareTag ("policeTrigger")) {
			other.enabled = false;
			GameObject specialPolice = GameObject.Find ("specialPolice");
			specialPolice.GetComponent<EnemyAI> ().speed = 0.75f;
		}

		//To wait on the player to hit the right button on menu screen
		if (other.gameObject.name.Equals ("Play")) {
			player.atPlay = true;
			Debug.Log ("at play");
		} else if (other.gameObject.name.Equals ("Quit")) {
			player.atQuit = true;
			Debug.Log ("at quit");
		} 

		//Specific for Level 1 to pick up keys
		if (other.gameObject.CompareTag ("Pick up")) {
			objectToPickUp = other.gameObject;
			player.atObjectToPickUp = true;
		}

		//FOR ALL LAYERED OBJECTS: a trigger collider is needed on 
		//both the objects and the layered object to allow the player to pass over an object

		if (other.gameObject.CompareTag ("Layered Object")) {
			SpriteRenderer ren = other.GetComponent<SpriteRenderer> ();
			// Walking over one layered object while still inside another reaches here with
			// inLayeredObject already true.
			player.layeredObject = other.gameObject;
			if (ren == null) {
				ren = other.GetComponentInParent<SpriteRenderer> ();
			}

			//DIRTY: for outside and house tiles to work nicely: transparency on both the sprite and child tiles 
			if (ren != null && other.name.ToLower().Contains("maze")) {
				foreach (SpriteRenderer childRen in other.GetComponentsInChildren<SpriteRenderer>()) {
					childRen.material.color = new Color (childRen.material.color.r, childRen.material.color.g, childRen.material.color.b, 0.5f);
				}
			}

			if (ren != null && !ren.CompareTag ("Enemy")) {
				ren.material.color = new Color (ren.material.color.r, ren.material.color.g, ren.material.color.b, 0.5f);
			}

			//Get the sorting order from the Object, and put the player under it
			print ("Object: " + ren.sortingOrder);
			print ("Player Old: " + player.oldSortingOrder);
			print ("----------------------------------------------------------------------------------------------------------------------------------------------------------------------------------_");

			//Only get player's original sorting order if they are not coming through from another layered object
			if (!player.inLayeredObject && !inTwoLayeredObjects) {
				player.oldSortingOrder = player.GetComponent<SpriteRenderer> ().sortingOrder;
			}

			//Need to keep track if the player has two layered objects, only keep track of the FIRST player's sorting order
			if (player.inLayeredObject) {
				inTwoLayeredObjects = true;
			}

			player.inLayeredObject = true;
			print ("Player Updated oldSortingLayer: " + player.oldSortingOrder);

			///IF player not in any other layered objects- make sure player has the ability to go under the object
			if (!inTwoLayeredObjects) {
				player.GetComponent<SpriteRenderer> ().sortingOrder = ren.sortingOrder - 1;
			} else if (player.GetComponent<SpriteRenderer> ().sortingOrder > ren.sortingOrder - 1) {
				player.GetComponent<SpriteRenderer> ().sortingOrder = ren.sortingOrder - 1;
			}

			print ("Player New: " + player.GetComponent<SpriteRenderer> ().sortingOrder);

		}

		// Deactivated before updateInventory, so a second trigger this frame cannot pick it up
		// again.
		if (other.gameObject.CompareTag ("Consumable")) {
			other.gameObject.SetActive (false);
			player.updateInventory (other);
		}

		if (other.gameObject.CompareTag ("Enemy") && !player.isHiding) {
			player.gameOver = true;
			if (other.GetComponent<Boss_Controller> ()) {
				player.bossKill = true;
			}
		}

		//FOR all enemies- detect if within sound radius (with not noisy)
		//if makes noise, then alert to the enemy others
		if (other.gameObject.CompareTag ("Sound Radius")) {

			// Any sound radius counts, including the wolves' DeathRadius child, which sets the
			// flag but never alerts.
			player.withinSoundRadius = true;
			//Constant kill radius around wolves
			if (other.name == "DeathRadius") {
				Debug.Log ("WH:ALOIKJHPWSO:EFHW:POEIFH:WOEIFH:WOEIFHW:OEIFHJWEOFI");
				player.deathRadius = other.gameObject;
			}

			print ("within sound radius of an enemy");

			//Set the alert on the enemy so it can go to player
			if (other.name != "DeathRadius") {
				// The radius must be a child of the enemy, and the first Enemy component on that
				// parent is the one used.
				GameObject enemy = other.transform.parent.gameObject;

				//Get the player the enemy script component, and set the alert boolean to true;
				Enemy[] enemyStuff = enemy.GetComponents<Enemy> ();
				player.enemy = enemyStuff [0];

				//If not hiding or sneaking, turn on the enemies' alert
				if (!player.isHiding && !player.isSneaking) {
					enemyStuff [0].AlertOn ();
				}
			}
		}

		if (other.gameObject.CompareTag ("Finish")) {
			// Only the locked hatch needs a key; any other Finish ends the level at once.
			if (other.gameObject.name.Equals ("locked hatch")) {
				if (player.inventory.containsItem ("Hatch key")) {
					player.beatLevel = true;
				} else {
					player.locked = true;
				}
			} else {
				player.beatLevel = true;
			}
		}
		
		if (other.gameObject.CompareTag ("Locked door")) {
			player.locked = true;
		}

		if (other.gameObject.CompareTag ("SFX")) {

			PlayAudio AudioObject = other.GetComponent<PlayAudio>();
			AudioObject.PlaySound ();
		}

		if (other.gameObject.CompareTag ("Checkpoint")) {
			// Flower colour is taken before any change, so all flowers get the same RGB with alpha
			// 0.85.
			Color flowerColor = other.gameObject.GetComponentInChildren<SpriteRenderer> ().color;
			GameObject[] flowers = GameObject.FindGameObjectsWithTag ("flower");
			Animator flower_animator = other.GetComponentInChildren<Animator>();

			//play sound
			if (other.GetComponentInChildren<SpriteRenderer>().sprite == closedFlower) {
				foreach (GameObject f in flowers) {
					if (f != other && f.GetComponent<SpriteRenderer>().sprite != closedFlower) {
						// Resetting the opposite trigger first keeps a stale queued trigger from
						// flipping the animator back.
						f.GetComponent<Animator>().ResetTrigger("active");
						f.GetComponent<Animator>().SetTrigger("not_active");
						f.GetComponent<SpriteRenderer>().sprite = closedFlower;
						f.GetComponent<FlowerFade>().active = false;
						f.GetComponent<SpriteRenderer> ().color = new Color (flowerColor.r, flowerColor.g, flowerColor.b, 0.85f);
					}
				}

				audioSrc.PlayOneShot(audioFlower);
				flower_animator.ResetTrigger("not_active");
				flower_animator.SetTrigger("active");
				other.gameObject.GetComponentInChildren<FlowerFade>().active = true;
				other.gameObject.GetComponentInChildren<SpriteRenderer>().sprite = openFlower;
				other.gameObject.GetComponentInChildren<SpriteRenderer>().color = new Color (flowerColor.r, flowerColor.g, flowerColor.b, 0.85f);
			}
			player.checkPointLocation = other.transform.position;
			// The fear meter position is stored with the checkpoint so a respawn can restore both.
			gameScreen.lastFearPosition = new Vector2(gameScreen.fearMark.transform.position.x, gameScreen.fearMark.transform.position.y);
		}
		
		if (other.gameObject.CompareTag ("Hiding Spot")) {
			player.atHidingSpot = true;
			player.hidingSpot = other.gameObject;
			if (other.gameObject.name == "First hide") {
				player.firstHide = true;
			}
		}

		if (other.gameObject.CompareTag ("Story")) {
			player.atStoryElement = true;
			player.storyName = other.gameObject.name;
			player.storyGameObject = other.gameObject;
		}

		if (other.gameObject.name.Equals ("Fear cue")) {
			player.textToShow = 1;
			player.fearCue = true;
			other.enabled = false;
		}

		//check if player is in the pouncing enemies' radius- standing still or not
		//if sneaking, allow so, but keep track
		if (other.gameObject.CompareTag ("DeathRadius") && !player.isSneaking) {
			player.gameOver = true;
		}

		//light triggers death only if it's on the player
		if (other.gameObject.name.Equals("lightCollider") && !player.isHiding) {

			player.gameOver = true;
		}
	}

	void OnTriggerExit2D( Collider2D other ) {

		// Cleared on any exit, whichever collider was left.
		player.atObjectToBreak = false;
			
		player.atObjectToPickUp = false;

		//For keypad number colliders- reset the current number from being loaded,
		//Fix for if the mouse touches two numbers at the same time bug
		if (other.gameObject.CompareTag ("Keypad Number")) {
			Debug.Log ("Exited number collider");
			if (inTwoKeypadNumbers)
			{
				inTwoKeypadNumbers = false;
			}
			else
			{
				player.keypadNumber = null;
			}
		}

		if (other.gameObject.name.Equals ("Play")) {
			player.atPlay = false;
			Debug.Log ("leaving play");
		} else if (other.gameObject.name.Equals ("Quit")) {
			player.atQuit = false;
			Debug.Log ("leaving quit");
		} 

		//For layered objects
		if (other.gameObject.CompareTag ("Layered Object")) {
			
			//If the player is not coming from another one, then reset the player's sorting order to the original one
			if (!inTwoLayeredObjects) {
				player.GetComponent<SpriteRenderer> ().sortingOrder = player.oldSortingOrder;
			}

			//If the player is not coming from another one, then just reset to false
			if (!inTwoLayeredObjects) {
				player.inLayeredObject = false;
			}

			//No longer in the two layered objects
			inTwoLayeredObjects = false;

			SpriteRenderer ren = other.GetComponent<SpriteRenderer> ();
			if (ren == null) {
				ren = other.GetComponentInParent<SpriteRenderer> ();
			}

			//DIRTY: for outside and house webs to work nicely: transparency on both the sprite and child tiles 
			if (ren != null && other.name.ToLower().Contains("maze")) {
				foreach (SpriteRenderer childRen in other.GetComponentsInChildren<SpriteRenderer>()) {
					childRen.material.color = new Color (childRen.material.color.r, childRen.material.color.g, childRen.material.color.b, 1f);
				}
			}

			if (ren != null) {
				// Alpha back to 1 undoes the 0.5 set on entry.
				ren.material.color = new Color (ren.material.color.r, ren.material.color.g, ren.material.color.b, 1f);
			}
		}
		

		if (other.gameObject.CompareTag ("Sound Radius") ) {
			player.withinSoundRadius = false;
			player.noisy = false;
			print ("leaving sound radius of an enemy");

			//only set off the alert if player isn't leaving a deathRadius
			GameObject enemy = other.transform.parent.gameObject;

			if (other.name != "DeathRadius") {
				//Get the enemy script component, and turn the alert off
				Enemy[] enemyStuff = enemy.GetComponents<Enemy> ();
				enemyStuff [0].AlertOff ();
			}

			// Cleared on any sound radius exit, not only DeathRadius.
			player.deathRadius = null;
		}

		if (other.gameObject.name.Equals ("locked hatch") || other.gameObject.CompareTag ("Locked door")) {
			player.locked = false;
		}

		if (other.gameObject.CompareTag ("Hiding Spot")) {
			player.atHidingSpot = false;
		}

		if (other.gameObject.CompareTag ("Story")) {
			player.atStoryElement = false;
			player.storyName = string.Empty;
			player.storyGameObject = null;
		}
	}

	void OnCollisionEnter2D( Collision2D other ) {
		//no use for these
	}

	public void processParticleCollision( Collider2D other ) {
		if( other.GetComponent<ParticleSystem>() != null )
		{
			other.GetComponent<ParticleSystem> ().Emit (1);
		}
	}

	/// <summary>
	/// Called from elsewhere for solid contacts; doors open here only when GameScreen marks their
	/// number as solved.
	/// </summary>
	public void processCollision( Collider2D other ) {
		if (other.gameObject.name == "9 door L Closed"	&& 
		    GameObject.Find ("Canvas").GetComponent<GameScreen> ().num3) {

			//Disable the collider for the one door and gardens door
			other.enabled = false;
			other.GetComponent<SpriteRenderer> ().enabled = false;

			//Open the gardens door sprite for the one left and one right
			GameObject.Find ("9 door L Open L").GetComponent<SpriteRenderer>().enabled = true;
			GameObject.Find ("9 door L Open R").GetComponent<SpriteRenderer>().enabled = true;

			//Enable the gardens door collider, turn off the music
			GameObject.Find ("9 door L Open L").GetComponent<EdgeCollider2D> ().enabled = true;
			GameObject.Find ("9 door L Open R").GetComponent<EdgeCollider2D> ().enabled = true;

			// Turns off the locked-door sound trigger so it no longer plays once the door is open.
			GameObject.Find ("9 Locked Door SFX").GetComponent<EdgeCollider2D> ().enabled = false;
		}

		if (other.gameObject.name == "21 door L Closed"	&& 
		    GameObject.Find ("Canvas").GetComponent<GameScreen> ().num4) {
			
			//Disable the collider for the one door and gardens door
			other.enabled = false;
			other.GetComponent<SpriteRenderer> ().enabled = false;
			
			//Open the gardens door sprite for the one left and one right
			GameObject.Find ("21 door L Open").GetComponent<SpriteRenderer>().enabled = true;
			
			//Enable the gardens door collider, turn off the music
			GameObject.Find ("21 door L Open").GetComponent<EdgeCollider2D> ().enabled = true;
			GameObject.Find ("21 door L Open").GetComponentInChildren<BoxCollider2D> ().enabled = true;

			GameObject.Find ("21 Locked Door SFX").GetComponent<EdgeCollider2D> ().enabled = false;
		}

		if (other.gameObject.CompareTag ("Finish") ) {
			print ("at the finish");
			if (other.gameObject.name.Equals ("locked hatch")) {
				if (player.inventory.containsItem ("Hatch key")) {
					player.beatLevel = true;
				} else {
					player.locked = true;
				}
			} else if( other.gameObject.name.Equals( "hatch" ) ) {
				player.beatLevel = true;
			} else if( Application.loadedLevelName == "Level1" || Application.loadedLevelName == "tutorial" ) {
				player.beatLevel = true;
			}
		}


		if (other.gameObject.CompareTag ("Locked cage")) {

			// Locked is set first and cleared only when the key is held, which is then used up.
			player.locked = true;

			if (player.inventory.containsItem ("Cage key")) {
				player.locked = false;
				other.gameObject.GetComponent<BoxCollider2D> ().enabled = false;
				player.inventory.removeItem ("Cage key");
			}
		}

		if (other.gameObject.CompareTag ("Locked door")) {
			player.locked = true;

			// Any other Locked door name just stays locked.
			if (other.gameObject.name == "locked office door") {
				if (player.inventory.containsItem ("Office 3 key")) {
					player.locked = false;
					other.gameObject.GetComponent<BoxCollider2D> ().enabled = false;
					player.inventory.removeItem ("Office 3 key");
				} else {
					player.locked = true;
				}
			}

			if (other.gameObject.name == "locked cure door") {
				if (player.inventory.containsItem ("Cure key")) {
					player.locked = false;
					other.gameObject.GetComponent<BoxCollider2D> ().enabled = false;
					player.inventory.removeItem ("Cure key");
				} else {
					player.locked = true;
				}
			}
		}

		if (other.gameObject.CompareTag ("Enemy") && !player.isHiding) {			
			player.gameOver = true;
		}

		if (other.gameObject.name == "wired gate" && player.inventory.containsItem ("pliers")) {
			objectToBreak = other.gameObject;
			player.atObjectToBreak = true;
		}

		if (other.gameObject.name == "RockWall"	&& player.inventory.containsItem ("Hammer")
				&& player.inventory.containsItem ("Stake")) {
			objectToBreak = other.gameObject;
			player.atObjectToBreak = true;
		}

		//Opening of the house door, sfx is added to the player when they get the keys
		if (other.gameObject.name == "Locked Door" && player.inventory.containsItem ("House Key")) {
			other.gameObject.SetActive (false);
			player.inventory.removeItem ("House Key");
			Debug.Log ("Player has opened the house door, reduce fear meter");
			// Opening the house lowers the player's fear.
			player.resetFear = true;
			GameObject.Find ("House").GetComponent<SpriteRenderer> ().sprite = houseOpen;
			GameObject.Find ("Locked Door SFX").SetActive(false);
		}

		if (other.gameObject.name == "Disease Door Closed" && player.inventory.containsItem ("Disease Key")) {
			other.enabled = false;
			player.inventory.removeItem ("Disease Key");
			other.GetComponent<SpriteRenderer> ().enabled = false;
			
			GameObject.Find ("Disease Door Open").GetComponent<SpriteRenderer>().enabled = true;
			GameObject.Find ("Disease Locked Door SFX").GetComponent<EdgeCollider2D> ().enabled = false;
		}

	}

	void OnCollisionExit2D( Collision2D other ) {
		if (other.gameObject.name.Equals ("locked hatch") || other.gameObject.CompareTag ("Locked door")) {
			player.locked = false;
		}

		player.atObjectToBreak = false;
	}
}
