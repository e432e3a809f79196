// Stand-in for Cartoon FX's CFX_SpawnSystem (Jean Moreno): a small pool of effect instances per prefab.
// An instance is free again once it is inactive (the effect turns itself off when done).
using UnityEngine;

public class CFX_SpawnSystem
{
	static readonly Dictionary<GameObject, List<GameObject>> pools = new Dictionary<GameObject, List<GameObject>>();

	// An active instance of the prefab: a free earlier one, else a new one.
	public static GameObject GetNextObject(GameObject sourceObj)
	{
		List<GameObject> pool;
		if (!pools.TryGetValue(sourceObj, out pool))
		{
			pool = new List<GameObject>();
			pools[sourceObj] = pool;
		}
		pool.RemoveAll(go => go == null);

		GameObject obj = pool.Find(go => !go.activeSelf);
		if (obj == null)
		{
			obj = (GameObject)UnityEngine.Object.Instantiate(sourceObj);
			pool.Add(obj);
		}
		obj.SetActive(true);
		return obj;
	}
}
