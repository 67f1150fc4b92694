using UnityEngine;

public class Boss_Controller : MonoBehaviour
{

    public float Speed;
    public Transform[] spawnLocations;
    GameObject player;
    float step;

    // Start is called before the first frame update
    void Start()
    {
        player = GameObject.FindGameObjectWithTag("Player");

        // Random.Range with two ints excludes the upper bound, so spawn is 0 to Length - 1; an
        // empty spawnLocations array throws here.
        int spawn = Random.Range(0, spawnLocations.Length);

        transform.position = spawnLocations[spawn].position;
    }

    // Update is called once per frame
    void Update()
    {

        step = Speed * Time.deltaTime;
        // MoveTowards never overshoots, so the boss stops exactly on the player instead of
        // jittering past.
        transform.position = Vector3.MoveTowards(transform.position, player.transform.position, step);

    }
}
