using System.Collections;
using System.Collections.Generic;
using UnityEngine;


/// <summary>
/// Builds a flat fan-shaped cone mesh, turns it to follow the parent's movement, and sets
/// Player.gameOver when the player is inside it.
/// </summary>
public class DynamicMesh : MonoBehaviour
{

    public float Radius;
    public float Angle;
    public float segments = 2f;
    public float Max_Distance_from_Player; //This determines the max distance the player can see
    public float speed;
    public bool lightOff;

    Mesh myMesh;
    float segmentAngle;
    float actualAngle;
    Vector3[] verts;
    Vector3[] normals;
    int[] triangles;
    Vector2[] uvs;

    SpriteRenderer parent;
    Vector3 currentParentPosition;
    Vector3 previousParentPosition;

    GameObject player;
    Vector3 currentPlayerPosition;


    Vector3 directionBetweenParentAndPlayer;
    Vector3 directionParentFacing;
    float distanceFromPlayer;
    float angleBetweenParentAndPlayer;

    //Changing cone direction variables
    float numerator; float denominator; float tanTheta; float tempAngle;
    int currentPathDirection; int previousPathDirection;
    public Transform pathEndPoint; public Transform pathStartPoint;
    bool waiting;


    void Start()
    {

        //Initializes the mesh
        myMesh = this.gameObject.GetComponent<MeshFilter>().mesh;
        myMesh.Clear();

        //Sets up the mesh cone
        actualAngle = 90f - (Angle);
        segmentAngle = Angle * 2f / segments;

        // Each segment owns three vertices (apex plus two rim points), so no vertices are shared;
        // segments is truncated to int.
        verts = new Vector3[(int)segments * 3];
        normals = new Vector3[(int)segments * 3];
        triangles = new int[(int)segments * 3];
        uvs = new Vector2[(int)segments * 3];


        for (int i = 0; i < verts.Length; i++)
        {
            verts[i] = new Vector3(0, 0, 0);
            normals[i] = Vector3.up;
        }

        float angle = actualAngle;
        // Slice edges are duplicated: the second rim point of one slice matches the first of the
        // next.
        for (int i = 0; i < verts.Length; i += 3)
        {
            verts[i + 1] = new Vector3(Mathf.Cos(Mathf.Deg2Rad * angle) * Radius, 0, Mathf.Sin(Mathf.Deg2Rad * angle) * Radius);
            angle += segmentAngle;
            verts[i + 2] = new Vector3(Mathf.Cos(Mathf.Deg2Rad * angle) * Radius, 0, Mathf.Sin(Mathf.Deg2Rad * angle) * Radius);
        }


        for (int i = 0; i < triangles.Length; i += 3)
        {

            triangles[i] = 0;
            // Winding i, i+2, i+1 sets which side of the fan faces the camera; swapping these
            // flips the visible face.
            triangles[i + 1] = i + 2;
            triangles[i + 2] = i + 1;
        }

        for (int i = 0; i < uvs.Length; i++)
        {
            // UVs take x and y, but the rim lies in the x-z plane, so every v is 0.
            uvs[i] = new Vector2(verts[i].x, verts[i].y);
        }

        myMesh.vertices = verts;
        myMesh.normals = normals;
        myMesh.triangles = triangles;
        myMesh.uv = uvs;


        if (lightOff)
        {
            //Turns off the light cones
            this.GetComponent<MeshRenderer>().enabled = false;
        }


        waiting = false;

        parent = GetComponentInParent<SpriteRenderer>();
        currentParentPosition = parent.transform.position;
        previousParentPosition = currentParentPosition;

        player = GameObject.FindGameObjectWithTag("Player");
        currentPlayerPosition = player.transform.position;

        directionBetweenParentAndPlayer = currentParentPosition - currentPlayerPosition;

        //Changing cone direction
        previousPathDirection = currentPathDirection;
        numerator = pathEndPoint.position.y - currentParentPosition.y;
        denominator = pathEndPoint.position.x - currentParentPosition.x;
        tanTheta = numerator / denominator;
        // Atan of a ratio only gives -90 to 90 degrees, and a zero denominator gives infinity, so a
        // vertical path yields plus or minus 90.
        tempAngle = Mathf.Atan(tanTheta) * Mathf.Rad2Deg;


    }

    // Update is called once per frame
    void Update()
    {
        currentPlayerPosition = player.transform.position;

        // Movement direction is read from the change in the parent's position since the last
        // frame; a still parent matches none of the movement branches.
        previousParentPosition = currentParentPosition;
        currentParentPosition = parent.transform.position;



        // Points from the guard to the player; Start computes the opposite direction but it is
        // overwritten here before any use.
        directionBetweenParentAndPlayer = currentPlayerPosition - currentParentPosition;

        //Changes the direction of the cone:
        if (currentParentPosition.x > previousParentPosition.x && currentParentPosition.y > previousParentPosition.y) //Going to the top right
        {
            // Only rotates from the rest pose (x about 0); the else branch flips 180 when already
            // tilted the other way, so a repeated frame does not keep spinning the cone.
            if(Mathf.Round(transform.localEulerAngles.x) == 0){
                transform.Rotate(-tempAngle, 90f, 90f);
            }
            else if(Mathf.Round(transform.localEulerAngles.x) == Mathf.Round(tempAngle)) //Case when the shortest angle to get to the same rotation is 180 degrees, we dont have to rotate 180 degrees, just the other way around
            {
                transform.Rotate(180f, 0f, 0f);
            }

            //Sets the direction the parent is facing
            if(parent.name == "Dog")
            {
                directionParentFacing = -(pathEndPoint.position - pathStartPoint.position);
            }
            else
            {
                directionParentFacing = pathEndPoint.position - pathStartPoint.position;
            }
        }
        else if(currentParentPosition.x > previousParentPosition.x && currentParentPosition.y < previousParentPosition.y) //Going to the bottom right
        {
            if(Mathf.Round(transform.localEulerAngles.x) == 0){
                transform.Rotate(-tempAngle, 90f, 90f);
            }
            else if(Mathf.Round(transform.localEulerAngles.x) == Mathf.Round(360 + tempAngle)) //Case when the shortest angle to get to the same rotation is 180 degrees, we dont have to rotate 180 degrees, just the other way around
            {
                transform.Rotate(180f, 0f, 0f);
            }

            //Sets the direction the parent is facing
            if(parent.name == "Dog")
            {
                directionParentFacing = -(pathEndPoint.position - pathStartPoint.position);
            }
            else
            {
                directionParentFacing = pathEndPoint.position - pathStartPoint.position;
            }
        }
        else if(currentParentPosition.x < previousParentPosition.x && currentParentPosition.y < previousParentPosition.y) //Going to the bottom left
        {
            if(Mathf.Round(transform.localEulerAngles.x) == Mathf.Round(360 - tempAngle))
            {
                transform.Rotate(-180f, 0f, 0f);
            }
            
            //Sets the direction the parent is facing
            if(parent.name == "Dog")
            {
                directionParentFacing = pathEndPoint.position - pathStartPoint.position;
            }
            else
            {
                directionParentFacing = -(pathEndPoint.position - pathStartPoint.position);
            }
        }
        else if(currentParentPosition.x < previousParentPosition.x && currentParentPosition.y > previousParentPosition.y) //Going to the top left
        {
            if(Mathf.Round(transform.localEulerAngles.x) == Mathf.Round(-tempAngle)){
                transform.Rotate(180f, 0f, 0f);
            }

            //Sets the direction the parent is facing
            if(parent.name == "Dog")
            {
                directionParentFacing = pathEndPoint.position - pathStartPoint.position;
            }
            else
            {
                directionParentFacing = -(pathEndPoint.position - pathStartPoint.position);
            }
        }
        else if (currentParentPosition.x > previousParentPosition.x) //Facing right
        {
            //Sets the direction the parent is facing
            directionParentFacing = parent.transform.right;

            if(Mathf.Round(transform.localEulerAngles.y) == 270){
                transform.Rotate(-180, 0, 0);
            }
            if(Mathf.Round(transform.localEulerAngles.y) != 90)
            {
                if(Mathf.Round(transform.localEulerAngles.z) != 90){
                    transform.Rotate(0,90,90); 
                }
            }
            
            
        }
        else if (currentParentPosition.x < previousParentPosition.x) //Facing left
        { 
            //Sets the direction the parent is facing
            directionParentFacing = -parent.transform.right;


            if(Mathf.Round(transform.localEulerAngles.y) == 90){
                if(Mathf.Round(transform.localEulerAngles.z) == 90){
                    transform.Rotate(180,0,0);
                }
            }
        }
        else if (currentParentPosition.y > previousParentPosition.y) //Facing up
        { 

            //These check the case for scripting boi 3, when he moves upwards
            if(Mathf.Round(transform.localEulerAngles.x) == 0){
                transform.Rotate(270,0,0);
            }else if(Mathf.Round(transform.localEulerAngles.x) == 90){
                transform.Rotate(180,0,0);
            }


            //Sets the direction the parent is facing
            directionParentFacing = parent.transform.up;


        }
        else if (currentParentPosition.y < previousParentPosition.y) //Facing down
        {

            //This check the case for scripting boi 3, when he moves downwards
            if(Mathf.Round(transform.localEulerAngles.x) == 270){
                transform.Rotate(-180,0,0);
            } else if(Mathf.Round(transform.localEulerAngles.x) == 0){
                transform.Rotate(90,0,0); //case for scripting boi 3
            }


            //Sets the direction the parent is facing
            directionParentFacing = -parent.transform.up;

            
        }

        //The case for when the enemy stops moving and has to face away from the direction it moved
        else if(parent.name == "Office2Enemy")
        {
            directionParentFacing = -(pathStartPoint.position - pathEndPoint.position);
            
            if(Mathf.Round(transform.localEulerAngles.y) == 0){
                // Fixed tilt values suit this guard's placement; they only apply while local y is
                // about 0, so they fire once.
                transform.Rotate(167.88f, 90, 90);
            }


        }
        else if(parent.name == "IdleEnemyMainLab")
        {
            directionParentFacing = -(pathStartPoint.position - pathEndPoint.position);

            if(Mathf.Round(transform.localEulerAngles.y) == 0){
                transform.Rotate(140f, 90, 90);
            }
        }
        else if(parent.name == "RandomEnemy")
        {
            directionParentFacing = -(pathStartPoint.position - pathEndPoint.position);
        }
        else if(parent.name == "BlockEnemy")
        {

            directionParentFacing = -(pathStartPoint.position - pathEndPoint.position);
        }

        //This is for when the enemy stops moving and has to face in the direction it started in the path
        if(speed == 0)
        {
            // waiting stops a second timer starting while one is running, giving one toggle every
            // 1.15 s.
            if(this.gameObject.CompareTag("LightOnOff") && !waiting)
            {
                StartCoroutine(lightTimer(1.15f));

            }

            directionParentFacing = pathEndPoint.position - pathStartPoint.position;
        }

        // Vector2.Angle ignores z; Angle is the half-width, so a player within Angle degrees of
        // facing is inside the cone.
        angleBetweenParentAndPlayer = Vector2.Angle(directionBetweenParentAndPlayer, directionParentFacing);
        distanceFromPlayer = Vector3.Distance(currentParentPosition, currentPlayerPosition);


        // Equal z is required so guards and players on other layers or floors never trigger each
        // other.
        if(angleBetweenParentAndPlayer < Angle && distanceFromPlayer < Max_Distance_from_Player && currentParentPosition.z == currentPlayerPosition.z)
        {
            Player player_script = player.GetComponent<Player>();

            if(!this.gameObject.CompareTag("LightOnOff"))
            {
                // Cones without the LightOnOff tag are forced on here, so only blinking cones can
                // spare the player.
                lightOff = false;
            }

            if(!player_script.isHiding && !lightOff) //Only shows game over if the player is not hiding, and if the cone is turned on
            {
                player_script.gameOver = true;
            }
        }

    }

    /// <summary>
    /// Flips the cone mesh and the parent's child Light together after the delay, then clears
    /// waiting so Update can schedule the next flip.
    /// </summary>
    private IEnumerator lightTimer(float time)
    {
        waiting = true;

        
        yield return new WaitForSeconds(time);

        waiting = false;

        if(!lightOff){
            //Turns off the light cones
            this.GetComponent<MeshRenderer>().enabled = false;
            parent.GetComponentInChildren<Light>().enabled = false;
            lightOff = true;
        }
        else{
            this.GetComponent<MeshRenderer>().enabled = true;
            parent.GetComponentInChildren<Light>().enabled = true;
            lightOff = false;
        }

        
    }



}
