/*
 * Holds the player's state as public flags that other components set and read, and acts on some of
 * them every frame. Being inside a sound radius while not sneaking or hiding marks the player
 * noisy and switches the enemy's alert. Footstep audio starts or stops from the movement and menu
 * flags. Hiding runs through hide, which waits in the hideWait coroutine before sending the sprite
 * to the background, and then stopHide, which restores the sprite's layer and order and moves the
 * player onto the hiding spot.
 */
using UnityEngine;
using System.Collections;

public class Player : MonoBehaviour 
{
	public int oldSortingOrder;
    public bool caughtByCop;
	public Inventory inventory;
    public bool eventCue;
    public bool fearCue;
    public bool resetFear;
    public bool beatLevel;
    public bool gameOver;
	public Animator Animator;
	public bool atHidingSpot, isHiding;
    public bool inLayeredObject;
	public GameObject hidingSpot;
	public bool locked;
	public bool isSneaking;
	public bool waiting;
    public Vector3 checkPointLocation;
    public bool spawnBoss;

    /// <summary>
    /// noisy is recomputed every Update. SoundMeter reads noisy, moving and withinSoundRadius to
    /// fill or drain its bar.
    /// </summary>
    public bool pause, noisy, withinSoundRadius;

    public Enemy enemy;

    // sound variables
    public AudioSource source;
    public AudioClip walking;
    public bool moving, bossKill;    

    public Transform startingPosition;
    public bool atPlay, play, atQuit, quit;
    public bool firstHide;
    public bool atStoryElement;
    public bool interacting;
    public string storyName;
    public GameObject layeredObject;
    public GameObject deathRadius;
    public bool keypad;
    public bool textBox;
    public int textToShow;
    public GameObject keypadNumber;
    public bool atObjectToBreak;
    public bool atObjectToPickUp;
    public bool scrapbookOpen;
    public bool beingConsumedByFear;
    public bool nextPage, prevPage;
    public GameObject storyGameObject;

    // dictate player's movement
    public float MaxSpeed = 2;

	// Use this for initialization
	public void Start () 
	{
        storyName = string.Empty;
        startingPosition = transform;
		
		inventory = new Inventory();

		Animator = GetComponent<Animator>();
		oldSortingOrder = GetComponent<SpriteRenderer> ().sortingOrder;

		beingConsumedByFear = false;

		// This is a local array, separate from the layeredObject field. Every collider on each
		// object tagged "Layered Object" ignores the player's BoxCollider2D, so the player passes
		// through those objects instead of being blocked.
		GameObject[] layeredObject = GameObject.FindGameObjectsWithTag("Layered Object");
		if(layeredObject != null ) {
			foreach(GameObject lo in layeredObject) {	
				Collider2D[] layeredObjCols = lo.GetComponents<Collider2D>();
				foreach(Collider2D col in layeredObjCols) {
					Physics2D.IgnoreCollision(col, GetComponent<BoxCollider2D>());
				}
			}
		}
	}

    public void respawn()
    {
        beingConsumedByFear = false;
        caughtByCop = false;

        if (isHiding)
        {
            // stopHide also restores the sprite's layer and order and moves the player onto
            // hidingSpot.
            stopHide();
        }
        if (interacting)
        {
            interacting = false;
        }
    }
	
	// Update is called once per frame
	public void Update () 
	{
        // The player is noisy only when inside a sound radius, not sneaking or hiding, and either
        // consumed by fear or not yet at game over. The enemy's alert is switched only while
        // deathRadius is unset.
        if (withinSoundRadius && !isSneaking && !isHiding && (beingConsumedByFear || !gameOver))
        {
            noisy = true;
            if (deathRadius == null)
                enemy.AlertOn();
        }
        else
        {
            noisy = false;
            if (deathRadius == null && enemy)
                enemy.AlertOff();
        }
        // Footsteps start only while the player is moving and no flag blocks them. The else branch
        // stops a clip that is already playing as soon as any blocking flag turns on or movement
        // stops.
        if (source && !isSneaking && !isHiding && !source.isPlaying && moving && !interacting && !pause &&!scrapbookOpen)
        {
			source.Play();
        }
		else if(source && source.isPlaying) 
		{
            if(isSneaking || isHiding || !moving || interacting || pause || scrapbookOpen)
            {
				source.Stop();
            }
		}    
        // The menu's choice, recorded by XboxController.mainmenu, is acted on once.
        if (play)
        {
            play = false;
            Application.LoadLevel(1);
        }
        if (quit)
        {
            quit = false;
            Application.Quit();
        }
		
	}
	public void stopAnimation()
	{
		Animator.SetTrigger("Idle");
	}

	public void hide()
	{
        isHiding = true;
	    float playerPosX = transform.position.x;
		float hidingSpotPosX = hidingSpot.transform.position.x;
		if( playerPosX > hidingSpotPosX ) {
			// The delay depends on the side the player is on: 0.665 s when the player is right of
			// the spot, 0.74 s otherwise.
			StartCoroutine(hideWait(.665f));
		}
		else {
			StartCoroutine(hideWait(.74f));
		}
	}

	public void stopHide()
	{
		isHiding = false;
		print ("player wants to unhide");
        float playerPosY = transform.position.y;

        float hidingSpotPosY;
		// The comparison height comes from a child named Base if there is one; otherwise it is the
		// spot's y plus its collider's vertical offset.
		Transform baseHidingSpot = hidingSpot.transform.FindChild("Base");
		if( baseHidingSpot == null ) {
			hidingSpotPosY = hidingSpot.GetComponent<Collider2D>().offset.y + hidingSpot.transform.position.y;
		}
		else {
			hidingSpotPosY = baseHidingSpot.position.y;
		}

        GetComponent<SpriteRenderer>().sortingLayerName = "Middleground";

        // GetComponentInChildren also searches the object itself, so this is the spot's own
        // Transform, and childCount counts the spot's direct children.
        Transform hidingSpotChildTransform = hidingSpot.GetComponentInChildren<Transform>();
        ParticleSystem particleSystem = hidingSpot.GetComponentInChildren<ParticleSystem>();

        if (hidingSpotChildTransform.childCount > 0 && particleSystem == null)
        {
            Debug.Log("Player Pos: " + playerPosY);
            Debug.Log("Hiding Pos: " + hidingSpotPosY);

            // Above the base, the player is drawn one order behind the spot, so a spot at order 3
            // gives 2. At or below the base, the player gets order 5.
            if (playerPosY > hidingSpotPosY)
            {
                GetComponent<SpriteRenderer>().sortingOrder = hidingSpot.GetComponent<SpriteRenderer>().sortingOrder - 1;
            }
            else
            {
                GetComponent<SpriteRenderer>().sortingOrder = 5;
            }
        }
        else if (hidingSpotChildTransform.childCount > 0 && inLayeredObject)
        {
            GetComponent<SpriteRenderer>().sortingOrder =  layeredObject.GetComponent<SpriteRenderer>().sortingOrder - 1;
        }
        else
        {
            // For a spot with no children, this undoes hideWait, which turned these colliders off.
            Collider2D[] hidingSpotColliders = hidingSpot.GetComponents<Collider2D>();
            foreach (Collider2D c in hidingSpotColliders)
            {
                c.enabled = true;
            }

            GetComponent<SpriteRenderer>().sortingOrder = 2;
        }
        transform.position = hidingSpot.transform.position;
	}

	public void updateInventory(Collider2D other)
	{
		inventory.addItem(other.gameObject.name, other.gameObject);
        print(inventory.toString());
	}

	IEnumerator hideWait (float time)
	{
		waiting = true;

		Transform hidingSpotChildTransform = hidingSpot.GetComponentInChildren<Transform>();
		if (hidingSpotChildTransform.childCount > 0)
		{
			Debug.Log("I Should Have a child");
		}
		else
		{
			Collider2D[] hidingSpotColliders = hidingSpot.GetComponents<Collider2D>();
			foreach(Collider2D c in hidingSpotColliders)
			{
				c.enabled = false;
			}
		}
	
		yield return new WaitForSeconds(time);
		waiting = false;
        // The player is drawn behind the spot until stopHide sets the Middleground layer again.
        GetComponent<SpriteRenderer>().sortingLayerName = "Background";
        GetComponent<SpriteRenderer>().sortingOrder = -1;
	}
}
