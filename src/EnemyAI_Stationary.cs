/*
 * Makes a stationary guard sweep its vision cone across the directions from its position to each
 * Path point, back and forth or round a loop, pausing Pause_Duration at each point. Start
 * precomputes each point's direction and heading and the unsigned angles between neighbouring
 * points; Update turns the cone Speed degrees per frame until the current gap is covered, then
 * moves index on and pauses. While the Enemy component reports an alert, chase replaces the sweep:
 * the guard turns to the player, walks to where the player was, walks back to its start and turns
 * back to its sweep facing. With blinking set, the timer and delay coroutines switch the cone off
 * and on by blinkPattern.
 */
using UnityEngine;
using System.Collections;

public class EnemyAI_Stationary : MonoBehaviour {
    public Transform[] Path;
    public float Speed;
    public float Pause_Duration;
    public float Radius;
    public float Segments;
    public float Angle;

    /// <summary>
    /// Durations in seconds read at indexes 0 to 3: off for [0], on for [1], off for [2], on for
    /// [3]; the cycle restarts when blinkIndex reaches the array length.
    /// </summary>
    public float[] blinkPattern;
    public bool Increment;
    public bool isCircular;
    public bool blinking;
    public bool finishedRotating;

    float currentRotatingAngleValue;
    Vector3 directionFacing;
    Vector3 directionBetweenEnemyAndPlayer;
    float distanceToPlayer;
    float angleBetweenEnemyAndPlayer;

    GameObject player;
    Player p;
    Enemy e;

    bool pause;

    float tempRotatingAngle;

    /// <summary>
    /// Gap index: gap i runs between point i and point i+1, and on a circular path the last gap
    /// runs from the last point back to point 0.
    /// </summary>
    int index;
    int blinkIndex;

    Vector3[] dirs;
    /// <summary>
    /// Unsigned, from Vector3.Angle, so 0 to 180; which way the guard turns comes from Increment.
    /// </summary>
    float[] anglesBtwnPoints;
    float[] anglesFromPointsAndEnemy;

    /// <summary>
    /// True when the cone may be switched off again; cleared at switch-off and set by delay after
    /// the on period.
    /// </summary>
    bool on;
    float blinkingTime;

    bool isAlert;
    bool firstChaseUpdate;
    Vector3 tempDirFacing;
    Vector3 startingPos;
    Vector3 playerPos;
    Vector3 oldPlayerPos;
    Vector3 dirToPlayer;

    float chaseDirAngle;
    float chasePlayerAngle;
    float chaseCurrentRotatingAngle;
    float chaseTempRotatingAngle;

    float step;
    public float movement_speed;

    bool chaseIncrement;

    //wolf closed eyes sprite
    public Sprite sleepingWolfOpen;
    public Sprite sleepingWolfClosed;

    public bool goingHome;
    public bool lastRotation;

    PolygonCollider2D visionCone;

    //Used for vision cone
    Mesh myMesh;
    float segmentAngle;
    float actualAngle;
    Vector3[] verts;
    Vector3[] normals;
    int[] triangles;
    Vector2[] uvs;

    // Use this for initialization
    void Start() {
        visionCone = GetComponentInChildren<PolygonCollider2D>();
        on = true;
        finishedRotating = false;
        index = 0;
        blinkIndex = 0;
        pause = false;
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
        e = GetComponent<Enemy>();
        isAlert = e.getAlertStatus();
        goingHome = false;
        firstChaseUpdate = true;

        currentRotatingAngleValue = 0;

        dirs = new Vector3[Path.Length];
        anglesFromPointsAndEnemy = new float[Path.Length];
        if (isCircular)
            anglesBtwnPoints = new float[Path.Length];
        else
            anglesBtwnPoints = new float[Path.Length - 1];

        for (int i = 0; i < Path.Length; i++)
        {
            dirs[i] = Path[i].position - transform.position;
            anglesFromPointsAndEnemy[i] = calculateAngle(Path[i].position, i);
        }
        directionFacing = dirs[0];
        // With one point there are no gaps, and Update only draws the facing ray.
        if (Path.Length > 1)
        {
            for (int counter = 0; counter < anglesBtwnPoints.Length; counter++)
            {
                if (counter == dirs.Length - 1 && isCircular)
                {
                    anglesBtwnPoints[counter] = Vector3.Angle(dirs[counter], dirs[0]);
                }
                else
                {
                    anglesBtwnPoints[counter] = Vector3.Angle(dirs[counter], dirs[counter + 1]);
                }
            }
        }

        tempRotatingAngle = anglesFromPointsAndEnemy[0];
        drawMesh(tempRotatingAngle);

        if (blinking)
        {
            blinkingTime = blinkPattern[blinkIndex];
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (blinkIndex == blinkPattern.Length && blinking)
        {
            blinkIndex = 0;
        }

        if (!player.GetComponent<Player>().pause && !player.GetComponent<Player>().interacting && !player.GetComponent<Player>().scrapbookOpen)
        {
 
            if (blinking)
            {
                // While blinking, any overlap of the enabled cone collider with the player's
                // position catches a non-hiding player, whatever the facing angle.
                if (GetComponentInChildren<MeshRenderer>().enabled && GetComponentInChildren<PolygonCollider2D>().OverlapPoint(player.transform.position))
                {
                    if (!p.isHiding)
                    {
                        p.gameOver = true;
                        p.caughtByCop = true;
                    }
                }
            }
            // Switch-off step: takes the off time from [0] at the start of the cycle and from [2]
            // afterwards, and the timer then turns the cone back on.
            if (blinking && on)
            {
                if (name == "wolf walking_5")
                {
                    GetComponent<SpriteRenderer>().sprite = sleepingWolfClosed;
                }
                GetComponentInChildren<MeshRenderer>().enabled = false;
                GetComponentInChildren<PolygonCollider2D>().enabled = false;
                on = false;

                if (blinkIndex == 0)
                {
                    blinkingTime = blinkPattern[0];
                }
                else
                {
                    blinkingTime = blinkPattern[2];
                }

                blinkIndex++;
                StartCoroutine(timer(blinkingTime, true));
            }

            distanceToPlayer = Vector3.Distance(transform.position, player.transform.position);
            directionBetweenEnemyAndPlayer = player.transform.position - transform.position;
            angleBetweenEnemyAndPlayer = Vector3.Angle(directionBetweenEnemyAndPlayer, directionFacing);


            // Once alerted, the guard chases in place of its sweep until chase() clears isAlert.
            if (e.getAlertStatus())
            {
                isAlert = true;
            }

            step = movement_speed * Time.deltaTime;
            if (isAlert)
            {
                chase();
            }
            else if (pause || Path.Length == 1)
            {
                Debug.DrawRay(transform.position, directionFacing);
            }
            else
            {
                // A gap ends once the turned degrees reach its size; Speed 2 on a 45-degree gap
                // ends after 23 frames and 46 degrees.
                if (currentRotatingAngleValue >= Mathf.Abs(anglesBtwnPoints[index]))
                {
                    currentRotatingAngleValue = 0;

                    // Update index - decide whether to increment or decrement
                    index = Increment ? index += 1 : index -= 1;
                    
                    // Example, three points, not circular: incrementing past gap 1 gives index 2,
                    // the last point, so Increment flips, the cone angle snaps to point 2 and
                    // index returns to 1. Decrementing past gap 0 gives -1, so Increment flips and
                    // index, angle and facing snap to point 0. On a circular path index
                    // Path.Length-1 is a real gap and stays.
                    if (index == Path.Length - 1 || index < 0 || index == Path.Length)
                    {
                        if (isCircular && index == Path.Length)
                        {
                            index = 0;
                            tempRotatingAngle = anglesFromPointsAndEnemy[index];
                            directionFacing = dirs[index];
                        }
                        else if (isCircular && index < 0)
                        {
                            // Going back past the first point, the sweep goes on with the gap that
                            // closes the loop.
                            index = Path.Length - 1;
                        }
                        else if (!isCircular)
                        {
                            if (index < 0)
                            {
                                Increment = !Increment;
                                index = Increment ? index += 1 : index -= 1;
                                tempRotatingAngle = anglesFromPointsAndEnemy[index];
                                directionFacing = dirs[index];
                            }
                            else
                            {
                                Increment = !Increment;
                                tempRotatingAngle = anglesFromPointsAndEnemy[index];
                                // Decide index here
                                index = Increment ? index += 1 : index -= 1;
                            }
                        }
                    }

                    // Each finished gap starts a pause; the turn step below still runs on this
                    // frame.
                    pause = true;
                    StartCoroutine(timer(Pause_Duration, false));
                }

                // Increment turns counter-clockwise about z; mesh angle, facing vector and
                // collider transform all turn by the same Speed so drawing and detection stay
                // aligned.
                if (Increment)
                {
                    currentRotatingAngleValue += Speed;
                    tempRotatingAngle += Speed;
                    directionFacing = Quaternion.Euler(0, 0, Speed) * directionFacing;
                    visionCone.transform.rotation *= Quaternion.Euler((Speed) * (Vector3.forward));
                }
                else
                {
                    currentRotatingAngleValue += Speed;
                    tempRotatingAngle -= Speed;
                    directionFacing = Quaternion.Euler(0, 0, -Speed) * directionFacing;
                    visionCone.transform.rotation *= Quaternion.Euler((-Speed) * (Vector3.forward));
                }

                drawMesh(tempRotatingAngle);
                Debug.DrawRay(transform.position, directionFacing);
            }
        }
    }


    /// <summary>
    /// Runs each frame while isAlert. The first call saves the sweep facing in tempDirFacing and
    /// the start position, and takes the signed angle to the player, negative when the cross
    /// product's z is negative (clockwise). Later calls either turn tempDirFacing Speed degrees
    /// toward the target or, once the turn is done, take the next stage: walk to playerPos, half
    /// turn, walk home, turn back to the sweep facing, finish.
    /// </summary>
    void chase()
    {
        if (firstChaseUpdate)
        {
            tempDirFacing = directionFacing;
            startingPos = transform.position;
            chaseTempRotatingAngle = anglesFromPointsAndEnemy[0];
            firstChaseUpdate = false;

            playerPos = player.transform.position;
            dirToPlayer = playerPos - startingPos;
            chasePlayerAngle = Vector3.Angle(tempDirFacing, dirToPlayer);
            Vector3 cross = Vector3.Cross(tempDirFacing, dirToPlayer);
            if (cross.z < 0)
            {
                chasePlayerAngle = -chasePlayerAngle;
            }

            chaseCurrentRotatingAngle = 0;
        }

        oldPlayerPos = playerPos;
        // The target follows the player only while alerted and heading out; otherwise it stays
        // where it was last seen.
        if (e.getAlertStatus() && !goingHome)
        {
            playerPos = player.transform.position;
        }

        dirToPlayer = playerPos - transform.position;

        if (!goingHome)
        {
            chaseDirAngle = calculateAngle(playerPos, -1);
        }
        else
        {
            chaseDirAngle = calculateAngle(startingPos, -1);
            // At the start position the offset is zero and calculateAngle divides 0 by 0, giving
            // NaN; the heading of Path[0] is used then.
            if (float.IsNaN(chaseDirAngle))
            {
                chaseDirAngle = calculateAngle(Path[0].position, -1);
            }
        }

        float tempPlayerAngle = chasePlayerAngle;
        // A new player position restarts the turn with a fresh signed angle measured from the
        // current facing.
        if (oldPlayerPos != playerPos)
        {
            chasePlayerAngle = Vector3.Angle(tempDirFacing, dirToPlayer);
            Vector3 cross = Vector3.Cross(tempDirFacing, dirToPlayer);
            if (cross.z < 0)
            {
                chasePlayerAngle = -chasePlayerAngle;
            }
        }
        if (tempPlayerAngle != chasePlayerAngle)
        {
            chaseCurrentRotatingAngle = 0;
        }


        if (chasePlayerAngle > 0)
        {
            chaseIncrement = true;
        }
        else
            chaseIncrement = false;

        // Change direction of rotation, once the enemy reaches its point
        if (chaseCurrentRotatingAngle >= Mathf.Abs(chasePlayerAngle))
        {
            // Reaching playerPos starts the way home with a half turn toward startingPos.
            if (transform.position == playerPos && !goingHome)
            {
                goingHome = true;
                chaseCurrentRotatingAngle = 0;
                chasePlayerAngle = 180;
                chaseTempRotatingAngle = calculateAngle(startingPos, -1);
            }
            else if (lastRotation)
            {
                // The turn back is done; clearing these lets the next alert start a new chase, and
                // Update sets isAlert again if the Enemy still reports one.
                isAlert = false;
                goingHome = false;
                lastRotation = false;
                firstChaseUpdate = true;
            }
            else if (goingHome && transform.position == startingPos)
            {
                // Home again: measures the signed turn from the chase facing back to
                // directionFacing, which the sweep left untouched during the chase.
                chaseCurrentRotatingAngle = 0;

                chasePlayerAngle = Vector3.Angle(tempDirFacing, directionFacing);
                Vector3 cross = Vector3.Cross(tempDirFacing, directionFacing);
                if (cross.z < 0)
                {
                    chasePlayerAngle = -chasePlayerAngle;
                }
                if (chasePlayerAngle > 0)
                {
                    chaseIncrement = true;
                }
                else
                    chaseIncrement = false;

                lastRotation = true;
            }
            else if (goingHome)
            {
                transform.position = Vector3.MoveTowards(transform.position, startingPos, step);
            }
            else {
                chaseTempRotatingAngle = chaseDirAngle;
                transform.position = Vector3.MoveTowards(transform.position, playerPos, step);
            }
        }
        else
        {
            // Decide increment or decrement
            if (chaseIncrement)
            {
                chaseTempRotatingAngle = chaseTempRotatingAngle + Speed;
                tempDirFacing = Quaternion.Euler(0, 0, Speed) * tempDirFacing;
            }
            else
            {
                chaseTempRotatingAngle = chaseTempRotatingAngle - Speed;
                tempDirFacing = Quaternion.Euler(0, 0, -Speed) * tempDirFacing;
            }
            chaseCurrentRotatingAngle += Speed;
            drawMesh(chaseTempRotatingAngle);
        }
        dirToPlayer = player.transform.position - transform.position;
        float angleToPlayer = Vector3.Angle(tempDirFacing, dirToPlayer);
        checkForPlayer(angleToPlayer, distanceToPlayer);
    }

    void checkForPlayer(float angleToPlayer, float distToPlayer)
    {
        // Detection needs the cone renderer enabled, so blink off periods hide the player.
        if (GetComponentInChildren<MeshRenderer>().enabled == true)
        {
            // The reach is the length of directionFacing, which rotation keeps equal to the
            // guard's distance to the Path point it was last set from.
            if (angleToPlayer < (Angle + 2) && distToPlayer < directionFacing.magnitude && !p.isHiding)
            {
                if (p.beingConsumedByFear || !p.gameOver)
                {
                    p.gameOver = true;
                    p.caughtByCop = true;
                }
            }
        }
    }

    /// <summary>
    /// Atan of dy/dx gives -90 to 90 degrees; the result moves into the left half-plane using the
    /// signs of dirs[index] for a Path point, or of tempDirFacing when index is negative. Example:
    /// offset (-1, 1) gives -45, then 135. A zero x offset gives 90 or -90.
    /// </summary>
    float calculateAngle(Vector3 pointPos, int index)
    {
        float startX, startY, tanTheta;
        float angle = 0;
        startY = pointPos.y - transform.position.y;
        startX = pointPos.x - transform.position.x;
        tanTheta = startY / startX;
        
        angle = Mathf.Atan(tanTheta) * Mathf.Rad2Deg;
        if (index < 0)
        { 
            if (tempDirFacing.x < 0 && tempDirFacing.y > 0)
            {
                angle += 180;
            }
            else if (tempDirFacing.x < 0 && tempDirFacing.y < 0)
            {
                angle -= 180;
            }
        }
        else
        {
            if (dirs[index].x < 0 && dirs[index].y > 0)
            {
                angle += 180;
            }
            else if (dirs[index].x < 0 && dirs[index].y < 0)
            {
                angle -= 180;
            }
        }
        return angle;
    }

    /// <summary>
    /// Same fan layout as EnemyAI's drawMesh: Segments triangles from the origin to arc points at
    /// Radius, spanning a minus Angle to a plus Angle.
    /// </summary>
    void drawMesh(float a)
    {
        myMesh = gameObject.GetComponentInChildren<MeshFilter>().mesh;
        myMesh.Clear();

        actualAngle = a - Angle;
        segmentAngle = (Angle * 2) / Segments;

        verts = new Vector3[(int)Segments * 3];
        normals = new Vector3[(int)Segments * 3];
        triangles = new int[(int)Segments * 3];
        uvs = new Vector2[(int)Segments * 3];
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

    IEnumerator timer(float time, bool blink)
    {
        yield return new WaitForSeconds(time);
        // The same coroutine serves blinking and the sweep pause. A blink timer starts the next
        // "on" phase; a pause timer ends the pause.
        if (blink)
        {
            // On time: [1] after the first off period, [3] after the second.
            if (blinkIndex == 1)
            {
                blinkingTime = blinkPattern[1];
            }
            else
            {
                blinkingTime = blinkPattern[3];
            }
            blinkIndex++;
            if (name == "wolf walking_5")
            {
                GetComponent<SpriteRenderer>().sprite = sleepingWolfOpen;
            }
            GetComponentInChildren<MeshRenderer>().enabled = true;
            GetComponentInChildren<PolygonCollider2D>().enabled = true;
            // The cone is live again now; delay sets on only after the on period, which lets
            // Update start the next off period.
            StartCoroutine(delay(blinkingTime));
        }
        else
        {
            pause = false;
        }
    }

    IEnumerator delay(float time)
    {
        yield return new WaitForSeconds(time);
        on = true;
        GetComponentInChildren<MeshRenderer>().enabled = true;
    }
    public void rotateTowardPlayer()
    {
        finishedRotating = true;
    }

    public Vector3 getDirectionFacing()
    {
        return directionFacing;
    }

    public bool isPause()
    {
        return pause;
    }

    public float degreesToRotate()
    {
        // Size of the current gap, read by Flashlights to match the sweep.
        return anglesBtwnPoints[index];
    }
}
