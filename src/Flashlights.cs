/*
 * Turns a light that is a child of an enemy so it follows the enemy's facing. With moving false it
 * rotates around the parent about z by speed per frame across the current gap from
 * EnemyAI_Stationary, then holds for Pause_Duration; with moving true it turns about its local x
 * axis only while the EnemyAI parent is paused at a waypoint, up to that turn's degreesToRotate. A
 * speed or Pause_Duration of zero leaves the light still.
 */
using UnityEngine;
using System.Collections;

public class Flashlights : MonoBehaviour {
    public float speed;
    public float Pause_Duration;
    
    public bool moving;

    Vector3 parentFacing;
    GameObject parent;
    float degreesToRotate;
    float count;
    bool pause;

	// Use this for initialization
	void Start () {
        parent = transform.parent.gameObject;
        Debug.Log("Parent: " + parent.name);
        count = 0;
    }
	
	// Update is called once per frame
	void Update () {
        if (speed != 0 && Pause_Duration != 0)
        {
            if (!moving)
            {
                if (!pause)
                {
                    parentFacing = parent.GetComponent<EnemyAI_Stationary>().getDirectionFacing();
                    degreesToRotate = parent.GetComponent<EnemyAI_Stationary>().degreesToRotate();
                    // The <= test lets one extra step through: speed 2 on a 45-degree gap gives 23
                    // steps and 46 degrees, matching the parent's sweep.
                    if (count <= degreesToRotate)
                    {
                        count += speed;
                        if(parent.GetComponent<EnemyAI_Stationary>().Increment)
                        {
                            transform.RotateAround(parent.transform.position, Vector3.forward, speed);
                        }
                        else
                        {
                            transform.RotateAround(parent.transform.position, Vector3.forward, -speed);
                        }
                    }
                    else
                    {
                        pause = true;
                        StartCoroutine(timer(Pause_Duration));
                    }
                }
            }
            else
            {
                if (parent.GetComponent<EnemyAI>().isPause())
                {
                    parentFacing = parent.GetComponent<EnemyAI>().getDirectionFacing();
                    Debug.Log("ParentFacing: " + parentFacing);
                    degreesToRotate = parent.GetComponent<EnemyAI>().degreesToRotate();
                    if (count <= degreesToRotate)
                    {
                        count += speed;

                        if (parent.GetComponent<EnemyAI>().increment)
                        {
                            // The sense follows the parent's increment flag; count is reset after
                            // each turn so the next starts from zero.
                            transform.rotation *= Quaternion.Euler((speed) * (Vector3.right));
                        }
                        else
                        {
                            transform.rotation *= Quaternion.Euler((-speed) * (Vector3.right));
                        }
                    }
                    else
                    {
                        Debug.Log("DegreesToRotate: " + degreesToRotate);
                        Vector3 currentFacing = parent.GetComponent<EnemyAI>().getDirFacing();
                        Debug.Log("currentFacing: " + currentFacing);
                        // A negative cosine means the old and new facings are more than 90
                        // degrees apart, and the light is flipped 180 degrees.
                        float cosine = Vector3.Dot(currentFacing.normalized, parentFacing.normalized);
                        Debug.Log(cosine);
                        // Between cosine 0.9 (about 25.8 degrees) and 0, the light also turns by
                        // degreesToRotate minus the angle between old and new facing; at 0.9 or
                        // above nothing is added.
                        if ( cosine < 0.9f && cosine > 0f)
                        {
                            float angle = Mathf.Acos(cosine) * Mathf.Rad2Deg;
                            transform.rotation *= Quaternion.Euler((degreesToRotate - angle) * Vector3.right);
                        }
                        else if (cosine < 0)
                        {
                            transform.rotation *= Quaternion.Euler(180 * Vector3.right);
                        }
                        
                        count = 0;
                    }
                }
                
            }
            
        }
	}

    IEnumerator timer(float time)
    {
        yield return new WaitForSeconds(time);
        pause = false;
        count = 0;
    }
}
