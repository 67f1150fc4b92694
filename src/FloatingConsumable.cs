using UnityEngine;

/// <summary>
/// Bobs the object vertically around its starting height. For example, amplitude 0.2 gives a range
/// of ±0.2.
/// </summary>
public class FloatingConsumable : MonoBehaviour {
    public float amplitude;
    public float speed;

    private float startPos_y;
    private float new_y;

	// Use this for initialization
	void Start () {
        startPos_y = transform.position.y;
	}
	
	// Update is called once per frame
	void Update () {
        // Using Time.time makes all bobbing objects with the same speed move in phase.
        new_y = startPos_y + amplitude*Mathf.Sin(speed*Time.time);

        transform.position = new Vector3(transform.position.x, new_y, transform.position.z);
	}
}
