/*
 * Each frame, copies the target's local position onto this object on the chosen axes and keeps its
 * own value on the others; with no axis chosen, nothing is written.
 */
using UnityEngine;

public class PositionFollower : MonoBehaviour
{	
	public GameObject target;

	public bool followX;
	public bool followY;
	public bool followZ;

	private Vector3 _tempPos;

	void Update()
	{
		this._tempPos.x = followX ? target.transform.localPosition.x : transform.localPosition.x;
		this._tempPos.y = followY ? target.transform.localPosition.y : transform.localPosition.y;
		this._tempPos.z = followZ ? target.transform.localPosition.z : transform.localPosition.z;

		if (followX || followY || followZ) {
			transform.localPosition = this._tempPos;
		}
	}
}
