using UnityEngine;

// An obstacle that rolls toward the viking (e.g. a barrel) once it comes into view
public class MovingObstacle : MonoBehaviour
{
	public float speed = 2f;		// units a second, on top of the scrolling

	void Update()
	{
		if (!GetComponent<Renderer>().isVisible)
			return;

		transform.position = new Vector3(transform.position.x - speed * Time.deltaTime, transform.position.y, transform.position.z);
	}
}
