/*
 * Saves the world position at Start, then after each frame's updates pulls the locked axes back to
 * it while unlocked axes keep whatever movement gave them.
 */
using UnityEngine;

public class PositionLocker : MonoBehaviour
{
	public bool lockX;
	public bool lockY;
	public bool lockZ;
	
	private Vector3 _startingPos;
	private Vector3 _tempPos;
	
	void Start()
	{
		this._startingPos = transform.position;
	}
	
	void LateUpdate()
	{
		this._tempPos.x = lockX ? this._startingPos.x : transform.position.x;
		this._tempPos.y = lockY ? this._startingPos.y : transform.position.y;
		this._tempPos.z = lockZ ? this._startingPos.z : transform.position.z;
		
		if (lockX || lockY || lockZ) {
			transform.position = this._tempPos;
		}	
	}
}
