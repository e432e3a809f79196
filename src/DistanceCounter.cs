using UnityEngine;
using UnityEngine.UI;

public class DistanceCounter : MonoBehaviour {

	// Update is called once per frame
	void Update () {
		// Rounded to whole metres. Mathf.RoundToInt sends halves to the even number: 12.5 gives
		// 12, 13.5 gives 14.
		GetComponent<Text>().text = Mathf.RoundToInt(GameManager.Instance.Distance) + " m";
	}

}
