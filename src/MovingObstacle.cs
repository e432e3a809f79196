using UnityEngine;

// An obstacle that rolls toward the viking (e.g. a barrel) once it comes into view
public class MovingObstacle : MonoBehaviour
{
	public float speed = 2f;		// units a second, on top of the scrolling
	public float rollSpeed = 180f;	// degrees a second

	void Update()
	{
		if (!GetComponent<Renderer>().isVisible)
			return;

		transform.position = new Vector3(transform.position.x - speed * Time.deltaTime, transform.position.y, transform.position.z);
		transform.eulerAngles = new Vector3(transform.eulerAngles.x, transform.eulerAngles.y, transform.eulerAngles.z + rollSpeed * Time.deltaTime);
	}
}
