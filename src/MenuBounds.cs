/*
 * Each frame clamps this object's position so it stays inside the main camera's visible area.
 */
using UnityEngine;

public class MenuBounds : MonoBehaviour { 

	void Update() { 

		Vector3 viewportPosition = Camera.main.WorldToViewportPoint(transform.position);
		viewportPosition.x = Mathf.Clamp01(viewportPosition.x);
		viewportPosition.y = Mathf.Clamp01(viewportPosition.y);
		transform.position = Camera.main.ViewportToWorldPoint(viewportPosition);
	}
}
