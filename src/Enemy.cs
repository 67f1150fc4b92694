using UnityEngine;
using System;

/// <summary>
/// Picks the guard sprite or walk animation from its facing and movement, and holds an alert flag.
/// </summary>
public class Enemy : MonoBehaviour
{

    // States to patrol, become semi-aware or fully aware
    private enum EnemyStates { Patrolling, SemiAware, FullyAware };

    // the current state the enemy is in
    public int currentState;

    // sprite receptive to animation
    public Animator Animator;

    public float lastSpeed;

    [SerializeField]
    public float Wait;

    private float x_pos;
    private float last_x_pos;

    private float y_pos;
    private float last_y_pos;

    private bool alert = false;

    private DateTime start;

    public Sprite idle_UpRight;
    public Sprite idle_UpLeft;
    public Sprite idle_DownLeft;
    public Sprite idle_DownRight;

    //This idle sprite is facing towards the right, but it is actually the Boss Monster's sprite that is facing to the right when it is idle
    public Sprite idle_Right;

    //This idle sprite is facing towards the left, but it is actually the Boss Monster's sprite that is facing to the left when it is idle
    public Sprite idle_Left;

    //This idle sprite is facing towards the up, but it is actually the Boss Monster's sprite that is facing to the up when it is idle
    public Sprite idle_Up;

    //This idle sprite is facing towards the down, but it is actually the Boss Monster's sprite that is facing to the down when it is idle
    public Sprite idle_Down;

    private Vector3 directionFacing;

    // Store the speed for the sprite's state
    private float speed;

    private bool firstEntered;

    private GameObject player;

    private int[] hashCodes =
        new int[] { 
            Animator.StringToHash("Up_Right"), 
            Animator.StringToHash("Up_Left"), 
            Animator.StringToHash("Down_Left"), 
            Animator.StringToHash("Down_Right"),
            Animator.StringToHash("Left"),
            Animator.StringToHash("Right"),
            Animator.StringToHash("Idle"),
        };

    void Start()
    {
        this.Animator = this.GetComponent<Animator>();

        lastSpeed = Animator.speed;

        x_pos = this.transform.position.x;
        y_pos = this.transform.position.y;

        last_x_pos = x_pos;
        last_y_pos = y_pos;


        firstEntered = true;



        GameObject[] players = GameObject.FindGameObjectsWithTag("Player");

        // Expects at least two Player-tagged objects when the first is not named Ingrid; with one
        // mismatched object, players[1] throws.
        if (players[0].name.Equals("Ingrid"))
        {
            player = players[0];
        }
        else
        {
            player = players[1];

        }

        SpriteRenderer[] arr = GetComponentsInChildren<SpriteRenderer>();

        for (int i = 0; i < arr.Length; i++)
        {
            if (arr[i].name.Contains("Sound"))
            {
                arr[i].enabled = false;
            }
        }

        // Needs a scene object named exactly Ingrid with a CircleCollider2D, and a
        // PolygonCollider2D on a child.
        Physics2D.IgnoreCollision(GetComponentInChildren<PolygonCollider2D>(), GameObject.Find("Ingrid").GetComponent<CircleCollider2D>()); //This ignores the collision box of the child of the enemy from the player
    }

    void Update()
    {

        // While the player is paused, interacting or in the scrapbook, nothing updates, so the
        // last-position fields also freeze.
        if (!player.GetComponent<Player>().pause && !player.GetComponent<Player>().interacting && !player.GetComponent<Player>().scrapbookOpen)
        {

            // TimeSpan.Seconds is only the seconds part (0 to 59), not total seconds, and start is
            // never set, so the gap is measured from DateTime's minimum value.
            if ((DateTime.Now - start).Seconds > Wait && alert)
            {
                print("wait over");
            }



            last_x_pos = x_pos;

            last_y_pos = y_pos;

            x_pos = this.transform.position.x;
            y_pos = this.transform.position.y;

            // No EnemyAI means a stationary guard: the animator is always off and only idle
            // sprites show.
            if (GetComponent<EnemyAI>() == null) //Check if the cone mesh sprite belongs to a stationary enemy instead of an enemy that follows the path
            {
                directionFacing = GetComponent<EnemyAI_Stationary>().getDirectionFacing();
                Animator.enabled = false; //Stops playing the animation cycle

                // Diagonal sprites are set first; the axis checks below run afterwards and may
                // replace them.
                if (directionFacing.x > 0 && directionFacing.y > 0) //Upper right
                {
                    GetComponent<SpriteRenderer>().sprite = idle_UpRight;
                }
                else if (directionFacing.x < 0 && directionFacing.y > 0) //Upper left
                {
                    GetComponent<SpriteRenderer>().sprite = idle_UpLeft;
                }
                else if (directionFacing.x < 0 && directionFacing.y < 0) //Bottom left
                {
                    GetComponent<SpriteRenderer>().sprite = idle_DownLeft;
                }
                else if (directionFacing.x > 0 && directionFacing.y < 0) //Bottom right
                {
                    GetComponent<SpriteRenderer>().sprite = idle_DownRight;
                }

                // Floor and Ceil give a small band: y in [0, 1) counts as flat for right, x in
                // (-1, 0] as flat for up, so short vectors may take the straight sprite.
                if (directionFacing.x > 0 && Mathf.Floor(directionFacing.y) == 0) //Only x is moving to the right
                {
                    GetComponent<SpriteRenderer>().sprite = idle_Right;
                }
                if (Mathf.Ceil(directionFacing.x) == 0 && directionFacing.y > 0)//Only y is moving up
                {
                    GetComponent<SpriteRenderer>().sprite = idle_Up;
                }
                if (directionFacing.x < 0 && Mathf.Ceil(directionFacing.y) == 0) //Only x is moving to the left
                {
                    GetComponent<SpriteRenderer>().sprite = idle_Left;
                }
                if (Mathf.Floor(directionFacing.x) == 0 && directionFacing.y < 0)//Only y is moving down
                {
                    GetComponent<SpriteRenderer>().sprite = idle_Down;
                }
            }
            else
            {
                directionFacing = GetComponent<EnemyAI>().getDirectionFacing();

                // Exact float equality: any movement at all, however small, counts as walking.
                if (x_pos == last_x_pos && y_pos == last_y_pos)
                {
                    this.Animator.enabled = false;
                    firstEntered = true;


                    //Sets the sprite to the type of idle sprite based on the direction the enemy is currently facing

                    if (directionFacing.x > 0 && directionFacing.y > 0) //Upper right
                    {
                        GetComponent<SpriteRenderer>().sprite = idle_UpRight;
                    }
                    else if (directionFacing.x < 0 && directionFacing.y > 0) //Upper left
                    {
                        GetComponent<SpriteRenderer>().sprite = idle_UpLeft;
                    }
                    else if (directionFacing.x < 0 && directionFacing.y < 0) //Bottom left
                    {
                        GetComponent<SpriteRenderer>().sprite = idle_DownLeft;
                    }
                    else if (directionFacing.x > 0 && directionFacing.y < 0) //Bottom right
                    {
                        GetComponent<SpriteRenderer>().sprite = idle_DownRight;
                    }

                    if (directionFacing.x > 0 && Mathf.Floor(directionFacing.y) == 0) //Only x is moving to the right
                    {
                        GetComponent<SpriteRenderer>().sprite = idle_Right;
                    }
                    if (Mathf.Ceil(directionFacing.x) == 0 && directionFacing.y > 0)//Only y is moving up
                    {
                        GetComponent<SpriteRenderer>().sprite = idle_Up;
                    }
                    if (directionFacing.x < 0 && Mathf.Ceil(directionFacing.y) == 0) //Only x is moving to the left
                    {
                        GetComponent<SpriteRenderer>().sprite = idle_Left;
                    }
                    if (Mathf.Floor(directionFacing.x) == 0 && directionFacing.y < 0)//Only y is moving down
                    {
                        GetComponent<SpriteRenderer>().sprite = idle_Down;
                    }
                }
                else
                {
                    this.Animator.enabled = true;

                    // After every stop, the first moving frame fires Idle instead of a direction,
                    // so the walk trigger comes one frame later.
                    if (firstEntered)
                    {
                        this.Animator.SetTrigger(hashCodes[6]); // idle
                        firstEntered = false;
                    }
                    else if (x_pos > last_x_pos && y_pos > last_y_pos)
                    {

                        // Wolf and dog sprites only have left and right walks, so diagonals fold
                        // to those.
                        if (this.name.ToLower().Contains("wolf") || this.name.ToLower().Contains("dog"))
                        {
                            // Clears every other trigger first so earlier triggers cannot queue up
                            // and fire after this one.
                            updateAnimationTriggers(hashCodes[5]); // right
                            this.Animator.SetTrigger(hashCodes[5]); // right
                        }
                        else
                        {
                            updateAnimationTriggers(hashCodes[0]); // up_right
                            this.Animator.SetTrigger(hashCodes[0]); // up_right
                        }

                    }
                    else if (x_pos < last_x_pos && y_pos > last_y_pos)
                    {

                        if (this.name.ToLower().Contains("wolf") || this.name.ToLower().Contains("dog"))
                        {
                            updateAnimationTriggers(hashCodes[4]); // left
                            this.Animator.SetTrigger(hashCodes[4]); // left
                        }
                        else
                        {
                            updateAnimationTriggers(hashCodes[1]); // up_left
                            this.Animator.SetTrigger(hashCodes[1]); // up_left
                        }

                    }
                    else if (x_pos < last_x_pos && y_pos < last_y_pos)
                    {

                        // Pure horizontal or vertical walking sets no trigger, so the last
                        // animation keeps playing.
                        if (this.name.ToLower().Contains("wolf") || this.name.ToLower().Contains("dog"))
                        {
                            updateAnimationTriggers(hashCodes[4]); // left
                            this.Animator.SetTrigger(hashCodes[4]); // left
                        }
                        else
                        {
                            updateAnimationTriggers(hashCodes[2]); // down_left
                            this.Animator.SetTrigger(hashCodes[2]); // down_left
                        }

                    }
                    else if (x_pos > last_x_pos && y_pos < last_y_pos)
                    {

                        if (this.name.ToLower().Contains("wolf") || this.name.ToLower().Contains("dog"))
                        {
                            updateAnimationTriggers(hashCodes[5]); // right
                            this.Animator.SetTrigger(hashCodes[5]); // right
                        }
                        else
                        {
                            updateAnimationTriggers(hashCodes[3]); // down_right
                            this.Animator.SetTrigger(hashCodes[3]); // down_right
                        }

                    }


                }
            }
        }

    }

    public void AlertOn()
    {

        this.alert = true;
    }

    public void AlertOff()
    {

        this.alert = false;
    }

    /// <summary>
    /// Resets every known trigger except hashCode; a hash missing from hashCodes is never cleared
    /// here.
    /// </summary>
    public void updateAnimationTriggers(int hashCode)
    {

        // all animation triggers
        foreach (int triggerHash in this.hashCodes)
        {

            // NOT the animation we are setting in the animator
            if (triggerHash != hashCode)
            {

                // reset the animation
                this.Animator.ResetTrigger(triggerHash);
            }
        }
    }

    public int CurrentState
    {

        //gets the game state
        get { return currentState; }

        //sets the game state
        set { currentState = value; }
    }

    public bool getAlertStatus()
    {
        return alert;
    }
}
