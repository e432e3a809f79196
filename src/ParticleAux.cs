using UnityEngine;

// A pickup effect that keeps to the place it was played on (e.g. the scrolling block) as that moves
public class ParticleAux : MonoBehaviour
{
	private Transform follow;
	private Vector3 offset;

	public void SetFollow(Transform target)
	{
		follow = target;
		if (follow != null)
			offset = transform.position - follow.position;
	}

	void LateUpdate()
	{
		// the block may be gone: the effect stays where it is
		if (follow == null)
			return;

		transform.position = follow.position + offset;
	}
}
