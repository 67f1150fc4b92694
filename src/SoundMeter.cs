/*
 * Drives an enemy's sound bar from the player's flags on every frame. While the player is noisy
 * and moving and the parent Enemy is alert, progress rises by a fixed step. Outside the sound
 * radius it drains by the same step, clamped to 0–100. The marker slides along the bar in
 * proportion, and one of Sound1, Sound2 and Sound3 shows the current band. Reaching 100 turns the
 * parent enemy toward the player and, once the turn finishes, ends the game.
 */
using UnityEngine;
public class SoundMeter : MonoBehaviour
{
	private float MAX, MIN;
	private Player player;
	private GameScreen gameScreen;
    public float enemyType;
    public GameObject soundBar;
	public GameObject soundBarMarker;
	public bool stationary;
	float incrementVal;
	float progress;
	private Vector2 location;
	private float startMarkerPos, endMarkerPos;
	private Vector3 tempPos;

	void Start()
	{
		MAX = 100;
		MIN = 0;
		// The player is the first Player-tagged object if it is named Ingrid, otherwise the
		// second. So when the first has another name, the scene needs at least two tagged objects.
		GameObject[] playerList = GameObject.FindGameObjectsWithTag("Player");
		GameObject ingrid;
		if( playerList[0].name.Equals("Ingrid") ) {
			ingrid = playerList[0];
		}
		else {
			ingrid = playerList[1];
		}
		player = ingrid.GetComponent<Player>();
		gameScreen = GameObject.FindObjectOfType<Canvas>().GetComponent<GameScreen>();
        // This is the step per frame. With enemyType 20, each frame adds or removes 5, so an empty
        // bar fills after 20 noisy frames.
        incrementVal = (MAX - MIN) / enemyType;
		progress = MIN;

		startMarkerPos = soundBarMarker.transform.localPosition.x;
		endMarkerPos = 3.24f;

	}

	void Update()
	{
		if(!player.pause && !player.interacting && !player.scrapbookOpen)
		{
			tempPos = soundBarMarker.transform.localPosition;
			
			bool alert = GetComponentInParent<Enemy>().getAlertStatus(); // check that enemy is aware of player to turn on sound meter
			
			if( player.noisy && player.moving && alert)
			{
				increaseSoundMeter ();
			}
			
			if(player.withinSoundRadius && !player.gameOver && !player.isHiding)
			{
				gameScreen.updated = true;
			}
			
			// Draining happens only outside the radius. Inside it, while the player is quiet or
			// still, progress holds.
			if( !player.withinSoundRadius)
			{
				decreaseSoundMeter();
			}
			
			if (progress >= MAX )
			{
				max ();
			}
		}
	}
	
	
	void increaseSoundMeter() 
	{
		
		SpriteRenderer[] soundMarkers = this.transform.parent.gameObject.GetComponentsInChildren<SpriteRenderer>();
		
		progress = Mathf.Min(MAX, progress + incrementVal);
		
		// Marker x scales with progress: at 50 it sits at 3.24 * 0.5 = 1.62.
		soundBarMarker.transform.localPosition = new Vector3(endMarkerPos*(progress/100), tempPos.y, tempPos.z);
		
		// Bands: below 50 shows Sound1, 50 up to 75 shows Sound2, and 75 to 100 shows Sound3.
		// Other child sprites are left untouched.
		if( progress < 50 )
		{
			for(int i = 0; i < soundMarkers.Length; i++)
			{
				if( soundMarkers[i].name.Equals("Sound1" ) ) 
				{
					soundMarkers[i].enabled = true;
				}
				else if( soundMarkers[i].name.Equals("Sound2" ) || soundMarkers[i].name.Equals("Sound3" ) ) 
				{
					soundMarkers[i].enabled = false;
				}
			}
		}
		else if( progress < 75 )
		{
			for(int i = 0; i < soundMarkers.Length; i++)
			{
				if( soundMarkers[i].name.Equals("Sound2" ) ) 
				{
					soundMarkers[i].enabled = true;
				}
				else if( soundMarkers[i].name.Equals("Sound1" ) || soundMarkers[i].name.Equals("Sound3" ) ) 
				{
					soundMarkers[i].enabled = false;
				}
			}
		}
		else if( progress <= 100 )
		{
			for(int i = 0; i < soundMarkers.Length; i++)
			{
				if( soundMarkers[i].name.Equals("Sound3" ) ) 
				{
					soundMarkers[i].enabled = true;
				}
				else if( soundMarkers[i].name.Equals("Sound1" ) || soundMarkers[i].name.Equals("Sound2" ) ) 
				{
					soundMarkers[i].enabled = false;
				}
			}
		}
	}
	
	
	void decreaseSoundMeter() 
	{
		
		SpriteRenderer[] soundMarkers = this.transform.parent.gameObject.GetComponentsInChildren<SpriteRenderer>();
		
		progress = Mathf.Max(MIN, progress - incrementVal);
		
		soundBarMarker.transform.localPosition = new Vector3(endMarkerPos*(progress/100.0f), tempPos.y, tempPos.z);
		
		// Unlike the rising path, an empty bar hides all three markers.
		if (progress == MIN ) 
		{
			for(int i = 0; i < soundMarkers.Length; i++)
			{
				if( soundMarkers[i].name.Equals("Sound1" ) || soundMarkers[i].name.Equals("Sound2") || soundMarkers[i].name.Equals("Sound3")) 
				{
					soundMarkers[i].enabled = false;
				}
			}
		}
		else if( progress < 50 )
		{
			for(int i = 0; i < soundMarkers.Length; i++)
			{
				if( soundMarkers[i].name.Equals("Sound1" ) ) 
				{
					soundMarkers[i].enabled = true;
				}
				else if( soundMarkers[i].name.Equals("Sound2" ) || soundMarkers[i].name.Equals("Sound3" ) ) 
				{
					soundMarkers[i].enabled = false;
				}
			}
		}
		else if( progress < 75 )
		{
			for(int i = 0; i < soundMarkers.Length; i++)
			{
				if( soundMarkers[i].name.Equals("Sound2") ) 
				{
					soundMarkers[i].enabled = true;
				}
				else if( soundMarkers[i].name.Equals("Sound1") || soundMarkers[i].name.Equals("Sound3" ) ) 
				{
					soundMarkers[i].enabled = false;
				}
			}
		}
		else if( progress <= 100 )
		{
			for(int i = 0; i < soundMarkers.Length; i++)
			{
				if( soundMarkers[i].name.Equals("Sound3" ) ) 
				{
					soundMarkers[i].enabled = true;
				}
				else if( soundMarkers[i].name.Equals("Sound1") || soundMarkers[i].name.Equals("Sound2" ) ) 
				{
					soundMarkers[i].enabled = false;
				}
			}
		}
	}
	
	
	void max() {
		bool rotated = false;
		// While the bar is full, max runs every frame and calls rotateTowardPlayer each time.
		// Nothing further happens until the enemy reports finishedRotating.
		if(stationary) {
			EnemyAI_Stationary enemy = GetComponentInParent<EnemyAI_Stationary>();
			enemy.rotateTowardPlayer();
			rotated = enemy.finishedRotating;
		}
		else {
			EnemyAI enemy = GetComponentInParent<EnemyAI>();
			enemy.rotateTowardPlayer();
			rotated = enemy.finishedRotating;
		}
		if(rotated) {
			// A hiding player is not caught even with a full bar. Otherwise progress resets and
			// gameOver and caughtByCop are set, after which this check passes again only while the
			// player is consumed by fear.
			if ((player.beingConsumedByFear || !player.gameOver) && !player.isHiding)
			{
				Debug.Log("SOUND METER AT MAX");
				progress = 0;
				player.gameOver = true;
				player.caughtByCop = true;
			}
		}
	}
}
