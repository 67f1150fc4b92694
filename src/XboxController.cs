/*
 * Reads gamepad input each frame and routes it to one of four modes, chosen by flags and by the
 * object's name: walking the player character, driving a cursor over a keypad minigame, driving a
 * main-menu cursor, or waiting on a transition scene. In walking mode ingrid() raycasts ahead,
 * moves the CharacterController and handles the pause, sneak, hide, scrapbook and pickup buttons.
 * It then calls setAnimation(), which picks one Animator trigger from the stick direction after
 * updateAnimationTriggers() clears the rest. Most game state lives on the shared Player object,
 * whose flags both gate this input and are set by it. Start() must run first, since it caches the
 * Animator, both controllers and the async scene load.
 */
using System;
using XInputDotNetPure; // Required in C#

using UnityEngine;
using UnityEngine.UI;


public class XboxController : MonoBehaviour {
    public Sprite[] transitions;
    public Player player;
	private Animator anim;
	private AnimatorStateInfo animStateInfo;
	private Vector3 movementVector;
	private CharacterController characterController;
	public float movementSpeedX;
	public float movementSpeedY;
	private bool pause;
	private bool playingAnimation;
	private bool unhiding;
	/// <summary>
	/// bool to test if the transition shots are finished
	/// needed to transition scenes after
	/// </summary>
	public bool finishedPlaying;
	private GameObject[] particleEffects;
	public bool isCursor;
	public bool isTransition;
	private int index;
	private int speedHash = Animator.StringToHash("Speed");
	private float jumpPower = 15.0f;
	private float gravity = 40.0f;
	public int numbersEntered;
	public string code;
	private GameScreen gui;
	public Sprite[] numbersForKeypad;
	private int keypadTime;
	private int time;
	private int startTime;
	private bool startedWaiting;
	private bool pressingLeftTrigger;
	private bool pressingRightTrigger;
	/// <summary>
	/// Index order matters: 0 to 3 are Up, Down, Left and Right, 4 to 7 the diagonals, 8 Idle, 9
	/// and 10 the two hide sides, and 11 Caught; processHide() and setAnimation() address triggers
	/// by these positions.
	/// </summary>
	private int[] hashCodes = new int[12]{Animator.StringToHash("Up"),Animator.StringToHash("Down"),Animator.StringToHash("Left"),Animator.StringToHash("Right"),
	Animator.StringToHash("Up_Left"),Animator.StringToHash("Up_Right"),Animator.StringToHash("Down_Left"),Animator.StringToHash("Down_Right"),Animator.StringToHash("Idle"),
	Animator.StringToHash("Hide_Left"),Animator.StringToHash("Hide_Right"), Animator.StringToHash("Caught")};
	/// <summary>
	/// Right, left, up, down and zero; setAnimation() measures the stick's angle against the first
	/// four and treats the fifth as standing still.
	/// </summary>
	private Vector3[] mainDirs = new Vector3[5]{new Vector3(1.0f,0.0f,0.0f),new Vector3(-1.0f,0.0f,0.0f),new Vector3(0.0f,1.0f,0.0f),new Vector3(0.0f,-1.0f,0.0f), new Vector3(0.0f,0.0f,0.0f)};
	private RuntimeAnimatorController run;
	private RuntimeAnimatorController sneak;
	private bool firstOpenKeypad;
	private AsyncOperation loader;

	void Start(){
		// Each of these scenes starts loading its follow-up by build index; with
		// allowSceneActivation false the load finishes in the background, but the switch waits
		// until transition() allows it.
		if(isTransition){
			if(Application.loadedLevelName == "OpeningCutscene")
				loader = Application.LoadLevelAsync(2);
			else if(Application.loadedLevelName == "TransitionOne")
				loader = Application.LoadLevelAsync(4);
			else if(Application.loadedLevelName == "TransitionTwo")
				loader = Application.LoadLevelAsync(6);
			else if(Application.loadedLevelName == "ElevatorScene")
				loader = Application.LoadLevelAsync(7);
			else if(Application.loadedLevelName == "EndingCutscene")
				loader = Application.LoadLevelAsync(9);
			else if(Application.loadedLevelName == "Credits"){
				loader = Application.LoadLevelAsync(0);
			}
			loader.allowSceneActivation = false;
		}
		firstOpenKeypad = true;
		gui = GameObject.Find("Canvas").GetComponent<GameScreen>();
		numbersEntered = 0;
		code = String.Empty;
		characterController = GetComponent<CharacterController>();
		if(!isCursor)
			anim = GetComponentInChildren<Animator>();
		particleEffects = GameObject.FindGameObjectsWithTag("ParticleEffect");
		index = 1;
		if(!isCursor){
			run = anim.runtimeAnimatorController;
			// The sneak controller is taken from a separate object named OtherAnimator, so
			// ingrid() can swap controllers on the same Animator when B is held and released.
			sneak = GameObject.Find("OtherAnimator").GetComponent<Animator>().runtimeAnimatorController;
		}

	}

	void Update(){
		characterController.enabled = true;
		// The stick's own deflection; the movement speeds scale it where she moves.
		movementVector.x = Input.GetAxis("LeftJoystickX");
		movementVector.y = Input.GetAxis("LeftJoystickY") * -1.0f;
		// time is whole seconds since the scene loaded; startTime climbs toward it by at most one
		// per frame, so it acts as a coarse seconds counter the keypad uses to wait about a second
		// before checking a code.
		time = (int)Time.timeSinceLevelLoad;//scene timer to keep track of when to accept input
			
		if(time > startTime)
			startTime++;
		// The keypad cursor name is tested before isCursor, so an object named Keypad Cursor runs
		// keypad() even if isCursor is also set.
		if(!isCursor && !isTransition && !gameObject.name.Equals("Keypad Cursor")){
			ingrid();
		}else if(gameObject.name.Equals("Keypad Cursor")){
			keypad();
		}else if(isCursor){
			mainmenu();
		}else if(isTransition){
			transition();
		}
	}

	/// <summary>
	/// Function handles the movement and input when not in a minigame
	/// </summary>
	public void ingrid(){
		
		CircleCollider2D coll = player.GetComponent<CircleCollider2D>();
		Vector3 pos = player.transform.position;
		// The ray starts 0.2 below the player's pivot and reaches 0.2 along the stick direction; a
		// hit zeroes movementVector, so the later Move and animation see no motion this frame, and
		// passes the collider to HandleCollisions.
		pos.y += -0.2f;
		RaycastHit2D hit = Physics2D.Raycast(pos, movementVector, 0.2f);//shoot out raycast to test 
		//for collision in player's direction of movement
		Debug.DrawRay(pos, movementVector.normalized * 5, Color.blue);//visual for debug mode
		//need to pass in the collider to get its gameobject since the parent does not get it
		if(hit){
			movementVector = new Vector3(0.0f, 0.0f, 0.0f);
			player.GetComponent<HandleCollisions>().processCollision(hit.collider);
		}
		// Only this longer 5-unit ray, filtered by layer mask 8192, may hit trigger colliders; the
		// setting is global, so it is switched back right after and other Physics2D queries keep
		// ignoring triggers.
		Physics2D.queriesHitTriggers = true;//raycast hits triggers
		RaycastHit2D partHit = Physics2D.Raycast(pos, movementVector, 5.0f, 8192);
		Physics2D.queriesHitTriggers = false;//set back to false
		if(partHit)
			player.GetComponent<HandleCollisions>().processParticleCollision(partHit.collider);
		Debug.DrawRay(pos, movementVector);//visual for debug mode
		if(movementVector.x != 0.0f || movementVector.y != 0.0f)
			player.moving = true;
		else
			player.moving = false;
		
		movementVector.z = 0.0f;//no going up/down
		// Start toggles pause by freezing or restoring Time.timeScale; Update still runs at
		// timeScale 0, so input keeps being read while paused.
		if(Input.GetButtonDown("Start")){
			if(!player.pause){
				Time.timeScale = 0.0f;
				player.pause = true;
				print("pause");
					
			}
			else{
				Time.timeScale = 1.0f;
				player.pause = false;
				print("unpause");
			}
		}
		if(player.pause && Input.GetButtonDown("Back")){
			// Time.timeScale persists across scene loads, so it is reset to 1 before returning to
			// scene 0; otherwise the loaded scene would start frozen.
			Time.timeScale = 1.0f;
			Application.LoadLevel(0);
		}
		if(Input.GetButton("B")){
			// The isSneaking guard makes the division happen once per hold rather than every
			// frame; release multiplies by the same 2.5, so a speed of 5 becomes 2 while sneaking
			// and 5 again after.
			if(player.isSneaking == false){
				player.isSneaking = true;
				movementSpeedX /= 2.5f;
				movementSpeedY /= 2.5f;
				anim.runtimeAnimatorController = sneak;
			}
		}
		if(Input.GetButtonUp("B")){
			if(player.isSneaking == true){
				player.isSneaking = false;
				movementSpeedX *= 2.5f;
				movementSpeedY *= 2.5f;
				anim.runtimeAnimatorController = run;
				Debug.Log(anim);
			}
		}
		if(Input.GetButtonDown("A"))
			processHide();
		// Y opens the scrapbook; because the chain is else-if, a single B press either closes the
		// scrapbook or, if it is shut, ends a story interaction, never both. The first time the
		// story9 element is dismissed it also shows text 1 and updates the scrapbook, guarded by
		// firstOpenKeypad.
		if(Input.GetButtonDown("Y") && !player.scrapbookOpen ){
			player.scrapbookOpen = true;
			Debug.Log("pressing y");
		}
		else if(Input.GetButtonDown("B") && player.scrapbookOpen){
			player.scrapbookOpen = false;
			Debug.Log("closing it, y");
		}
		else if(Input.GetButtonDown("B") && player.atStoryElement && player.interacting){
			player.interacting = false;
			if(player.storyName.Equals("story9") && firstOpenKeypad){
				firstOpenKeypad = false;
				player.textBox = true;
				player.textToShow = 1;
				gui.updateScrapbook(0,2);
			}
		}
		//player will not move if a minigame is being played or if a text is occurring
		if(  !gameObject.name.Equals("Keypad Cursor") && !player.isHiding && !player.pause && !unhiding && (player.beingConsumedByFear || !player.gameOver) && (!player.interacting && !player.scrapbookOpen)){
				
			// Movement happens only when no hiding, pausing, unhiding, interaction or open
			// scrapbook blocks it, and after game over only while beingConsumedByFear is set; the
			// stick vector is scaled per axis by the speeds and by deltaTime.
			characterController.Move(Vector3.Scale(movementVector, new Vector3(movementSpeedX, movementSpeedY, 0.0f)) * Time.deltaTime);
				
		}
			
		//animations
		if(!player.waiting && !player.pause && !unhiding && (player.beingConsumedByFear || !player.gameOver) && !isCursor && (!player.interacting && !player.scrapbookOpen)){
				
			setAnimation();
				
		}
		// unhiding was set by processHide() earlier in this same call to skip this frame's move
		// and animation; clearing it here limits that to one frame.
		unhiding = false;
		if(player.interacting)
			player.stopAnimation();
		// The analog triggers are turned into one-shot presses: pressing sets a flag, and the
		// release to zero while the scrapbook is open requests exactly one page turn and clears
		// the flag.
		if(Input.GetAxis("Left Trigger") > 0)
		{
			pressingLeftTrigger = true;
		}

		if(Input.GetAxis("Right Trigger") > 0)
		{
			pressingRightTrigger = true;
		}
		if(Input.GetAxis("Left Trigger") == 0 && player.scrapbookOpen && pressingLeftTrigger)
		{
			pressingLeftTrigger = false;
			player.prevPage = true;
		}
		if(Input.GetAxis("Right Trigger") == 0 && player.scrapbookOpen && pressingRightTrigger)
		{
			pressingRightTrigger = false;
			player.nextPage = true;
		}
	}
	/// <summary>
	/// A press is resolved by the first matching case, in this priority: start hiding, leave
	/// hiding, stay hidden, open a story element, break an object, pick one up.
	/// </summary>
	public void processHide(){

		if(player.atHidingSpot && !player.isHiding && (player.beingConsumedByFear || !player.gameOver)){

			playingAnimation = true;
			anim.speed = 1.0f;
			// With the player right of the hiding spot Hide_Left plays, otherwise Hide_Right;
			// playingAnimation stays true while hidden, so setAnimation() does not replace the
			// hide pose with Idle.
			if(player.transform.position.x > player.hidingSpot.transform.position.x){
				updateAnimationTriggers(hashCodes[9]);
				anim.SetTrigger(hashCodes[9]);
			}
			else{
				updateAnimationTriggers(hashCodes[10]);
				anim.SetTrigger(hashCodes[10]);
			}
			
			player.hide();

		}
		else if(player.atHidingSpot && player.isHiding && !player.waiting && (player.beingConsumedByFear || !player.gameOver)){

			playingAnimation = false;
			anim.ResetTrigger(hashCodes[9]);
			anim.ResetTrigger(hashCodes[10]);
			player.stopAnimation();
			player.stopHide();
			unhiding = true;

		}
		else if(player.isHiding){
			updateAnimationTriggers(hashCodes[10]);
			player.stopAnimation();

		}
		else if(player.atStoryElement && !player.interacting && !player.scrapbookOpen)
			player.interacting = true;
		else if(player.atObjectToBreak){
			// The object to break is only deactivated; its name decides which tools are removed
			// from the inventory, and eventCue flags the event on the Player.
			GameObject brokenWall = player.GetComponent<HandleCollisions>().objectToBreak;
			brokenWall.SetActive(false);
			if(brokenWall.name.Equals("wired gate")){
				player.inventory.removeItem("pliers");
			}
			else if(brokenWall.name.Equals("RockWall")){
				player.inventory.removeItem("Stake");
				player.inventory.removeItem("Hammer");
			}
			player.eventCue = true;
		}

		else if(player.atObjectToPickUp){
			GameObject objectToPickUp = player.GetComponent<HandleCollisions>().objectToPickUp; 
			objectToPickUp.SetActive(false);
			player.updateInventory(objectToPickUp.GetComponent<Collider2D>());
			// The exclusive-or shows text 3 only when exactly one of Hammer and Stake is held, so
			// picking up the second of the pair shows nothing.
			if(player.inventory.containsItem("Hammer") ^player.inventory.containsItem("Stake") && !player.GetComponent<HandleCollisions>().textShowing){
				player.textToShow = 3;
				player.textBox = true;
			}
			// Scrapbook entries are chosen by scene and object name; pickups in other scenes or
			// with other names leave the scrapbook unchanged.
			if(Application.loadedLevelName.Equals("tutorial")){
					gui.updateScrapbook(2,0);
			}else if(Application.loadedLevelName.Equals("Level1")){
				if(objectToPickUp.name.Equals("House Key"))
					gui.updateScrapbook(0,1);
				else if(objectToPickUp.name.Equals("Hammer"))
					gui.updateScrapbook(5,1);
				else if(objectToPickUp.name.Equals("Stake"))
					gui.updateScrapbook(2,1);
			}else if(Application.loadedLevelName.Equals("Level3")){
				if(objectToPickUp.name.Equals("Disease Key"))
					gui.updateScrapbook(6,3);
			}
		}
	}
	/// <summary>
	/// Handles player movement and input when in a minigame and when showing
	/// cursor in main menu.
	/// </summary>
	public void keypad(){
		// Keypad entry accepts up to four digits, each taken from the first character of the
		// touched key object's name.
		characterController.Move(Vector3.Scale(movementVector, new Vector3(movementSpeedX, movementSpeedY, 0.0f)) * Time.deltaTime);
		player.textBox = false;
		if(Input.GetButtonDown("A")){
			if(player.keypadNumber != null && numbersEntered < 4){
				Debug.Log("Player entered number: " + player.keypadNumber.name);
				// Subtracting 48, the character code of '0', turns a digit character into its
				// value; for example '7' gives 7, which indexes the digit sprite.
				int val = player.keypadNumber.name[0]-48;
				gui.numbersEnteredKeypad[numbersEntered].sprite = numbersForKeypad[val];
				gui.numbersEnteredKeypad[numbersEntered].enabled = true;
				numbersEntered++;
				code = code + player.keypadNumber.name;
			}
		}
		// After the fourth digit, keypadTime records startTime once, and the check waits until
		// startTime has advanced by one, about a second, so the four digits stay visible before
		// being judged.
		if(numbersEntered == 4){
			if(!startedWaiting){
				keypadTime = startTime;
				startedWaiting = true;
			}
			Debug.Log("entered 4 numbers: " + code);
			if(keypadTime + 1 <= startTime){
				startedWaiting = false;
				// A matching code marks the level beaten on the Player of the object found by
				// name; any other code clears the string, the count and the four digit images, so
				// entry starts over.
				if(code.Equals("2608")){
					Debug.Log("won!!!");
					GameObject player = GameObject.Find("Ingrid");
					player.GetComponent<Player>().beatLevel = true;
				}else{

					code = String.Empty;
					numbersEntered = 0;
					for(int i = 0; i < 4; i++){
						gui.numbersEnteredKeypad[i].enabled = false;
					}

				}
			}
		}
	}
	/// <summary>
	/// The cursor's overlap flags atPlay and atQuit become play or quit requests on the Player when
	/// A is pressed, and each overlap flag is cleared as it is used.
	/// </summary>
	public void mainmenu(){
		characterController.Move(Vector3.Scale(movementVector, new Vector3(movementSpeedX, movementSpeedY, 0.0f)) * Time.deltaTime);
		if(Input.GetButtonDown("A")){
			if(player.atPlay){
				player.atPlay = false;
				player.play = true;
			}
			if(player.atQuit){
				player.atQuit = false;
				player.quit = true;
			}
		}
	}
	public void transition(){
		
		// Pressing A takes the empty branch, so in that frame the scene is not activated even when
		// finishedPlaying is set; Start or the end of playback releases the waiting load.
		if (Input.GetButtonDown ("A")) {
		}else if(Input.GetButtonDown("Start") || finishedPlaying){
			loader.allowSceneActivation = true;
		}
	}

	public void setAnimation(){
		// angles holds the stick's angle in degrees to right, left, up and down, indexed like
		// mainDirs.
		float[] angles = new float[4];
		for(int i = 0; i < mainDirs.Length-1; i++){
			angles[i] = Vector3.Angle(mainDirs[i],movementVector); 
		}
		// Pure horizontal or vertical input plays the matching walk with speed proportional to
		// deflection; for example x = 0.5, y = 0 gives anim.speed 0.6, while full deflection plays
		// at 1.2.
		if(movementVector == mainDirs[0] || movementVector.x <= 1.0f && movementVector.x > 0.0f && movementVector.y == 0.0f && movementVector.z == 0.0f){
			if(movementVector != mainDirs[0])
				anim.speed = movementVector.x * 1.2f;
			else
				anim.speed = 1.2f;
			updateAnimationTriggers(hashCodes[3]);
			anim.SetTrigger(hashCodes[3]);
		}
		else if(movementVector == mainDirs[1] || movementVector.x >= -1.0f && movementVector.x < 0.0f && movementVector.y == 0.0f && movementVector.z == 0.0f){
			if(movementVector != mainDirs[1])
				anim.speed = movementVector.x * -1.0f * 1.2f;
			else
				anim.speed = 1.2f;
			updateAnimationTriggers(hashCodes[2]);
			anim.SetTrigger(hashCodes[2]);
		}
		else if(movementVector == mainDirs[2] || movementVector.x == 0.0f && movementVector.y > 0.0f && movementVector.y <= 1.0f && movementVector.z == 0.0f){
			if(movementVector != mainDirs[2])
				anim.speed = movementVector.y * 1.2f;
			else
				anim.speed = 1.2f;
			updateAnimationTriggers(hashCodes[0]);
			anim.SetTrigger(hashCodes[0]);
		}
		else if(movementVector == mainDirs[3] || movementVector.x == 0.0f && movementVector.y < 0.0f && movementVector.y >= -1.0f && movementVector.z == 0.0f){
			if(movementVector != mainDirs[3])
				anim.speed = movementVector.y * -1.0f * 1.2f;
			else
				anim.speed = 1.2f;
			updateAnimationTriggers(hashCodes[1]);
			anim.SetTrigger(hashCodes[1]);
		}
		else if(movementVector == mainDirs[4] && !playingAnimation){
			updateAnimationTriggers(hashCodes[8]);
			anim.SetTrigger(hashCodes[8]);
		}
		else if(movementVector.x < 0.0f && movementVector.y > 0.0f){//left up
			if(movementVector.x > -0.7 && movementVector.y < 0.7)
				anim.speed = movementVector.y * 2.5f;
			else
				anim.speed = 1.2f;
			if(angles[1] > 25.0f && angles[1] < 75.0f){
				updateAnimationTriggers(hashCodes[4]);
				anim.SetTrigger(hashCodes[4]);
			}
			else if(angles[1] > 75.0f){
				updateAnimationTriggers(hashCodes[0]);
				anim.SetTrigger(hashCodes[0]);
			}
			else if(angles[1] < 25.0f){
				updateAnimationTriggers(hashCodes[2]);
				anim.SetTrigger(hashCodes[2]);
			}
		}
		else if(movementVector.x > 0.0f && movementVector.y > 0.0f){//right up
			// Right-up measures against up, so beyond 75 degrees plays Right and under 25 plays
			// Up; the right-down and left-down cases below measure against right and down in the
			// same way.
			if(movementVector.x < 0.7 && movementVector.y < 0.7)
				anim.speed = movementVector.y * 2.5f;
			else
				anim.speed = 1.2f;
			if(angles[2] > 25.0f && angles[2] < 75.0f){
				updateAnimationTriggers(hashCodes[5]);
				anim.SetTrigger(hashCodes[5]);
			}
			else if(angles[2] > 75.0f){
				updateAnimationTriggers(hashCodes[3]);
				anim.SetTrigger(hashCodes[3]);
			}
			else if(angles[2] < 25.0f){
				updateAnimationTriggers(hashCodes[0]);
				anim.SetTrigger(hashCodes[0]);
			}
		}
		else if(movementVector.x > 0.0f && movementVector.y < 0.0f){//right down
			if(movementVector.x < 0.7 && movementVector.y > -0.7)
				anim.speed = movementVector.x * 2.5f;
			else
				anim.speed = 1.2f;
			if(angles[0] > 25.0f && angles[0] < 75.0f){
				updateAnimationTriggers(hashCodes[7]);
				anim.SetTrigger(hashCodes[7]);
			}
			else if(angles[0] > 75.0f){
				updateAnimationTriggers(hashCodes[1]);
				anim.SetTrigger(hashCodes[1]);
			}
			else if(angles[0] < 25.0f){
				updateAnimationTriggers(hashCodes[3]);
				anim.SetTrigger(hashCodes[3]);
			}
		}
		else if(movementVector.x < 0.0f && movementVector.y < 0.0f){//left down
			if(movementVector.x > -0.7 && movementVector.y > -0.7)
				anim.speed = movementVector.x * -2.5f;
			else
				anim.speed = 1.2f;
			if(angles[3] > 25.0f && angles[3] < 75.0f){
				updateAnimationTriggers(hashCodes[6]);
				anim.SetTrigger(hashCodes[6]);
			}
			else if(angles[3] > 75.0f){
				updateAnimationTriggers(hashCodes[2]);
				anim.SetTrigger(hashCodes[2]);
			}
			else if(angles[3] < 25.0f){
				updateAnimationTriggers(hashCodes[1]);
				anim.SetTrigger(hashCodes[1]);
			}
		}
	}
	/// <summary>
	/// Resetting every other trigger leaves at most this one pending, so a trigger set on an
	/// earlier frame cannot fire after the direction has changed.
	/// </summary>
	public void updateAnimationTriggers(int hashCode){
		foreach(int trigger in hashCodes){
			if(trigger != hashCode){
				anim.ResetTrigger(trigger);
			}
		}
	}
	/// <summary>
	/// Gets the hash codes.
	/// </summary>
	/// <returns>The hash codes.</returns>
	public int[] getHashCodes(){
		// The array itself is returned, so a caller that changes its entries changes the triggers
		// this class sets and resets.
		return hashCodes;
	}
}
