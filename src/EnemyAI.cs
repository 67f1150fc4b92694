/*
 * Walks an enemy back and forth, or round a loop, along waypoint transforms, stopping at each
 * waypoint to turn its vision cone toward the next segment, and catches the player inside that
 * cone. Update switches between a moving phase, which runs until the enemy lands exactly on the
 * next waypoint, and a turning phase, which steps the facing 1.5 degrees per frame until goalAngle
 * is covered. The phases share angle, tempAngle, goalAngle and the added360/sub360 flags, which
 * carry the heading wrap from one waypoint to the next. Flashlights reads the turn state through
 * the public getters.
 */
using UnityEngine;
using System.Collections;

public class EnemyAI : MonoBehaviour {

	public Transform[] path;
	public bool increment;

	public float speed;
	public float Radius;
	public float segments;
	/// <summary>
	/// Half-width of the vision cone in degrees: the fan spans angle minus Angle to angle plus
	/// Angle, and detection allows Angle plus 2.
	/// </summary>
	public float Angle;
	public float Max_Distance;

	public bool isCircular;
	public bool finishedRotating;
	public float pause_duration;

	GameObject player;

	int currentIndex;
	int nextIndex;

	Vector3 currentPosition;
	float step;

	/// <summary>
	/// Heading of the current segment in degrees from Atan2, so -180 to 180 at Start; from the
	/// first waypoint on, a negative heading is raised by 360 and added360 is set.
	/// </summary>
	float angle;
	Mesh myMesh;
	float segmentAngle;
	float actualAngle;
	Vector3[] verts;
	Vector3[] normals;
	int[] triangles;
	Vector2[] uvs;
	float numerator;
	float denominator;
	float tanTheta;
	Vector3 dirFacing;
	Vector3 normalizedDirFacing;
	/// <summary>
	/// Angle the cone is drawn at during a turn; it starts at the old heading and moves 1.5 degrees
	/// per frame.
	/// </summary>
	float tempAngle;

	bool pause;
	float currentRotatingAngle;
	/// <summary>
	/// currentRotatingAngle counts degrees turned so far; the turn ends once it reaches goalAngle,
	/// the unsigned gap between old and new heading.
	/// </summary>
	float goalAngle;

	Vector3 dirToPlayer;
	float angleToPlayer;
	float distToPlayer;

    Player p;

    float x;
    float y;

    Vector3 tempFacing;
    /// <summary>
    /// Facing used for detection and returned by getDirectionFacing; during a turn it is rotated in
    /// step with tempAngle, then set to dirFacing when the turn ends.
    /// </summary>
    Vector3 previousDirFacing;

    Vector3 difference;
    float xIncrementValue;
    float yIncrementValue;

    bool added360;
    /// <summary>
    /// added360 marks a heading raised by 360; at the next waypoint it becomes sub360, which tells
    /// the goalAngle step to undo the shift.
    /// </summary>
    bool sub360;

    int savedIndex;

    bool waiting;
    bool first;


    // Use this for initialization
    void Start () {
        finishedRotating = false;
        GameObject[] players = GameObject.FindGameObjectsWithTag("Player");
        if (players[0].name.Equals("Ingrid"))
        {
            player = players[0];
        }
        else
        {
            player = players[1];
        }
        p = player.GetComponent<Player>();

		currentIndex = 0;
		nextIndex = currentIndex + 1;


		currentPosition = transform.position;

		dirFacing = path [nextIndex].position - currentPosition;
        previousDirFacing = dirFacing;
		numerator = path [nextIndex].position.y - currentPosition.y;
		denominator = path [nextIndex].position.x - currentPosition.x;
		tanTheta = numerator / denominator;
		angle = Mathf.Atan2(numerator, denominator) * Mathf.Rad2Deg;
		drawMesh (angle);

		pause = false;
        waiting = false;
        if (name == "specialWolf")
        {
            first = true;
        }

	}

	// Update is called once per frame
	void Update () {
        if (!player.GetComponent<Player>().pause && !player.GetComponent<Player>().interacting && !player.GetComponent<Player>().scrapbookOpen)
        {
            if (name == "specialWolf")
            {
                Debug.Log("Distance to player: " + distToPlayer);
            }
            // Turning phase; waiting holds it still while the first-stop timer runs.
            if (pause && !waiting)
            {
                if (currentRotatingAngle >= goalAngle)
                {
                    pause = false;
                    previousDirFacing = dirFacing;
                    drawMesh(angle);
                }
                else
                {
                    // Turns counter-clockwise while behind the new heading, and on a circular path
                    // regardless of heading; otherwise clockwise.
                    if (tempAngle < angle || isCircular)
                    {
                        previousDirFacing = Quaternion.Euler(1.5f * Vector3.forward) * previousDirFacing;
                        tempAngle += 1.5f;
                    }
                    else
                    {
                        previousDirFacing = Quaternion.Euler(-1.5f * Vector3.forward) * previousDirFacing;
                        tempAngle -= 1.5f;
                    }
                    currentRotatingAngle += 1.5f;
                    drawMesh(tempAngle);
                }
            }
            else
            {
                currentPosition = transform.position;
                step = speed * Time.deltaTime;


                // Exact equality is reached because MoveTowards returns the target itself once it
                // is within one step.
                if (currentPosition == path[nextIndex].position)
                {
                    int previousIndex = currentIndex;

                    currentIndex = nextIndex;

                    if (increment)
                    {
                        nextIndex++;
                    }
                    else
                    {
                        nextIndex--;
                    }

                    // Example: three waypoints, incrementing, arriving at index 2 gives nextIndex
                    // 3; on a circular path it becomes 0, otherwise it returns to 1 and increment
                    // flips.
                    if (nextIndex >= path.Length || nextIndex < 0)
                    {
                        if (nextIndex >= path.Length && isCircular)
                        {
                            nextIndex = 0;
                        }
                        else
                        {
                            nextIndex = previousIndex;
                            increment = !increment;
                        }
                    }

                    // Starts the turn from the old heading, taken 360 lower if it had been raised,
                    // so both headings sit on one scale.
                    if (added360)
                    {
                        tempAngle = angle - 360;
                        added360 = false;
                        sub360 = true;
                    }
                    else
                    {
                        tempAngle = angle;
                    }
                    numerator = path[nextIndex].position.y - currentPosition.y;
                    denominator = path[nextIndex].position.x - currentPosition.x;
                    tanTheta = numerator / denominator;
                    angle = Mathf.Atan2(numerator, denominator) * Mathf.Rad2Deg;

                    previousDirFacing = dirFacing;
                    dirFacing = path[nextIndex].position - currentPosition;

                    if (angle < 0)
                    {
                        angle += 360;
                        added360 = true;
                        savedIndex = nextIndex;
                    }
                    // Example: old heading 90 and new Atan2 result -90 give angle 270 and
                    // goalAngle 180. At the next waypoint tempAngle becomes -90; a new heading of
                    // 0 there, with currentIndex equal to savedIndex, gives goalAngle 90.
                    if (sub360)
                    {
                        if (currentIndex == savedIndex)
                        {
                            goalAngle = Mathf.Abs(angle - tempAngle);
                        }
                        else
                        {
                            goalAngle = Mathf.Abs(angle - tempAngle - 360);
                        }
                        sub360 = false;
                    }
                    else
                    {
                        goalAngle = Mathf.Abs(angle - tempAngle);
                    }

                    // A zero gap becomes a half turn, with tempAngle pushed ahead by 180 to match.
                    if (goalAngle == 0)
                    {
                        goalAngle = 180;
                        tempAngle += 180;
                    }

                    currentRotatingAngle = 0;
                    pause = true;
                    // The first arrival slows the enemy to speed 1 and holds it for pause_duration
                    // before turning.
                    if (first)
                    {
                        first = false;
                        speed = 1f;
                        waiting = true;
                        StartCoroutine(timer(pause_duration));
                    }
                }

                if (!pause)
                {
                    transform.position = Vector3.MoveTowards(transform.position, path[nextIndex].position, step);
                }
            }
            dirToPlayer = player.transform.position - transform.position;
            distToPlayer = Vector3.Distance(transform.position, player.transform.position);
            angleToPlayer = Vector3.Angle(dirToPlayer, previousDirFacing);
            Debug.DrawRay(transform.position, previousDirFacing);

            checkForPlayer(angleToPlayer, distToPlayer);
        }
	}

    void checkForPlayer(float angleToPlayer, float distToPlayer)
    {
        // Catches a non-hiding player within Angle plus 2 degrees and closer than Max_Distance;
        // the flags are set only if the game isn't over yet, unless the player is being consumed
        // by fear.
        if (angleToPlayer < (Angle + 2) && distToPlayer < Max_Distance && !p.isHiding)
        {
            if (p.beingConsumedByFear || !p.gameOver)
            {
                Debug.Log(name + " has spotted the player!!!");
                p.gameOver = true;
                p.caughtByCop = true;
            }
        }
    }

    /// <summary>
    /// Rebuilds the child mesh as a fan of segments triangles centred on heading a, each with its
    /// own three vertices: slot 3k at the origin and slots 3k+1 and 3k+2 on the arc at Radius.
    /// Example: Angle 30 and segments 4 give 15-degree slices from a-30 to a+30 and 12 vertices.
    /// </summary>
    void drawMesh(float a)
    {

        myMesh = gameObject.GetComponentInChildren<MeshFilter>().mesh;
        myMesh.Clear();

        actualAngle = a - Angle;
        segmentAngle = (Angle * 2) / segments;

        verts = new Vector3[(int)segments * 3];
        normals = new Vector3[(int)segments * 3];
        triangles = new int[(int)segments * 3];
        uvs = new Vector2[(int)segments * 3];
        for (int count = 0; count < verts.Length; count++)
        {
            verts[count] = new Vector3(0, 0, 0);
            normals[count] = Vector3.up;
        }

        float startAngle = actualAngle;
        for (int i = 1; i < verts.Length; i += 3)
        {
            verts[i] = new Vector3(Mathf.Cos(Mathf.Deg2Rad * startAngle) * Radius, Mathf.Sin(Mathf.Deg2Rad * startAngle) * Radius, 0);
            startAngle += segmentAngle;
            verts[i + 1] = new Vector3(Mathf.Cos(Mathf.Deg2Rad * startAngle) * Radius, Mathf.Sin(Mathf.Deg2Rad * startAngle) * Radius, 0);
        }
        for (int i2 = 0; i2 < triangles.Length; i2 += 3)
        {
            triangles[i2] = 0;
            triangles[i2 + 1] = i2 + 2;
            triangles[i2 + 2] = i2 + 1;
        }
        for (int i3 = 0; i3 < uvs.Length; i3++)
        {
            uvs[i3] = new Vector2(verts[i3].x, verts[i3].y);
        }

        myMesh.vertices = verts;
        myMesh.normals = normals;
        myMesh.triangles = triangles;
        myMesh.uv = uvs;
    }
    public void rotateTowardPlayer()
    {
        finishedRotating = true;
    }

    public Vector3 getDirectionFacing()
    {
        return previousDirFacing;
    }
    public Vector3 getDirFacing()
    {
        return dirFacing;
    }

    public bool isPause()
    {
        return pause;
    }

    public float degreesToRotate()
    {
        return goalAngle;
    }

    public float getActualAngle()
    {
        return angle;
    }

    public bool add360()
    {
        return added360;
    }
    public bool subbed360()
    {
        return sub360;
    }

    IEnumerator timer(float time)
    {
        yield return new WaitForSeconds(time);
        waiting = false;
    }
}
