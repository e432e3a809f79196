using UnityEngine;

// Lives in the menu scene and is kept across scenes: the player's mugs, lives and total distance
public class MasterManager : MonoBehaviour {

	public static MasterManager instance = null;

	public int startMugs = 0;
	public int startLives = 3;

	public CardsManager cardsManager { get; private set; }

	void Awake(){
		// the menu loads again: keep the first one
		if(instance != null && instance != this){
			Destroy(gameObject);
			return;
		}

		instance = this;
		cardsManager = GetComponent<CardsManager>();
		DontDestroyOnLoad(gameObject);
	}

	public int GetMugs(){
		return PlayerPrefs.GetInt("MUGS", startMugs);
	}

	public void UpdateMugs(int mugs){
		PlayerPrefs.SetInt("MUGS", mugs);
	}

	public int GetLives(){
		return PlayerPrefs.GetInt("LIVES", startLives);
	}

	public void UpdateLives(int lives){
		PlayerPrefs.SetInt("LIVES", lives);
	}

	public int GetTotalDistance(){
		return PlayerPrefs.GetInt("TOTAL_DISTANCE", 0);
	}

	public void UpdateTotalDistance(int distance){
		PlayerPrefs.SetInt("TOTAL_DISTANCE", distance);
	}
}
