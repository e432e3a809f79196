using UnityEngine;

public class CharacterLoader : MonoBehaviour {

	// the playable vikings, saved by name in PlayerPrefs "theme"
	public enum ETHEME { BJORN, HELGA }
}
