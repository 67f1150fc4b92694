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
        // Needs a parent carrying EnemyAI_Stationary or EnemyAI.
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

        // count is reset while the parent pauses, so each sweep turns the cone by degreesToRotate.
        if (count <= degreesToRotate)
        {
            // speed is degrees per frame, not scaled by Time.deltaTime.
            count += speed;
   
            //If we are incrementing we are rotating to the right
            if(parent.GetComponent<EnemyAI_Stationary>().Increment == true)
            {
                //Rotate to the right
                transform.rotation *= Quaternion.Euler(speed * Vector3.right);
            }
            //If we are not incrementing, we are rotating to the left
            else
            {
                //Rotate to the left
                transform.rotation *= Quaternion.Euler(-speed * Vector3.right);
            }
        }
        }
        else{
            count = 0f;

            //This is for the enemyAI script, and will still be used for the boss enemy
            if(parent.GetComponent<EnemyAI>() != null)
                parentFacing = parent.GetComponent<EnemyAI>().getDirectionFacing();

        }


        
        }

    }
