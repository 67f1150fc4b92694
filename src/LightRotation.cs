using UnityEngine;


//This script is for rotating the light cones of the stationary enemies to either look left and right, or up and down
public class LightRotation : MonoBehaviour
{
    //This is for the rotational speed of the light
    public float speed;

    //The direction the parent is facing
    private Vector3 parentFacing;

    //The parent gameobject
    private GameObject parent;

    //The number of degrees the parent will need to turn
    private float degreesToRotate;

    //The current position of the light on its timeline
    private float count;

    // Start is called before the first frame update
    void Start()
    {            
        // Needs a parent; the parent must carry EnemyAI_Stationary, or EnemyAI when that is
        // missing or paused.
        parent = transform.parent.gameObject;
        //The count set to 0 degrees
        count = 0f;

    }

    // Update is called once per frame
    void Update()
    {
        //Grabs the parent's direction
        if(parent.GetComponent<EnemyAI_Stationary>() != null && !parent.GetComponent<EnemyAI_Stationary>().isPause()){

            parentFacing = parent.GetComponent<EnemyAI_Stationary>().getDirectionFacing();
            //Grabs the number of degrees to rotate
            degreesToRotate = parent.GetComponent<EnemyAI_Stationary>().degreesToRotate();

        // count is not reset in the shown code, so once it passes degreesToRotate the cone stops
        // stepping.
        if (count <= degreesToRotate)
        {
            // speed is added both to count and to the raw quaternion x, so it is a per-frame step,
            // not scaled by Time.deltaTime.
            count += speed;
   
            //If we are incrementing we are rotating to the right
            if(parent.GetComponent<EnemyAI_Stationary>().Increment == true)
            {
                //Rotate to the right
                Quaternion rot = this.GetComponent<Transform>().rotation;
                // Builds the quaternion component by component with w forced to 0; Unity
                // normalizes it when assigned, so the resulting turn is not speed degrees.
                rot = new Quaternion(rot.x + speed, rot.y, rot.z, 0.0f);
                this.GetComponent<Transform>().rotation = rot;
            }
            //If we are not incrementing, we are rotating to the left
            else
            {
                //Rotate to the left
                Quaternion rot = this.GetComponent<Transform>().rotation;
                rot = new Quaternion(rot.x - speed, rot.y, rot.z, 0.0f);
                this.GetComponent<Transform>().rotation = rot;
            }
        }
        }
        else{

            //This is for the enemyAI script, and will still be used for the boss enemy
            parentFacing = parent.GetComponent<EnemyAI>().getDirectionFacing();

        }


        
        }

    }
