using UnityEngine;
using UnityEngine.UI;

// A mission line of the pause menu, filled by MissionManager.FetchMissionText
public class MissionText : MonoBehaviour {

	public Text description;
	public Text progress;
}
