using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using Soomla.Store.ViLStore;

// On the MasterManager object: the character cards' distances, prices and states, kept in PlayerPrefs
public class CardsManager : MonoBehaviour {

	/// <summary>
	/// These states are saved as ints in PlayerPrefs, so reordering the values changes what the
	/// saved states mean.
	/// </summary>
	public enum CHARACTER_CARD_STATE { AVAILABLE, NOT_BOUGHT, NOT_REVEALED }

	public static CardsManager instance = null;

	// indexed by CharacterLoader.ETHEME; an unlock distance of 0 means available from the start
	public int[] unlockDistances = { 0, 500 };
	/// <summary>
	/// These arrays are indexed by CharacterLoader.ETHEME and need an entry for every value. They
	/// are only defaults, used while PlayerPrefs holds no value for a theme.
	/// </summary>
	public int[] revealPrices = { 0, 60 };
	public int[] beerPrices = { 0, 50 };

	// one card (with a Button) per viking for the choose-your-viking panel, indexed by CharacterLoader.ETHEME
	public GameObject[] vikingCards;
	public float vikingCardSpacing = 400;

	// the not revealed cards sorted by unlock distance, so a run only checks the nearest one
	List<CharacterLoader.ETHEME> unlockList = new List<CharacterLoader.ETHEME>();
	/// <summary>
	/// An int.MaxValue means nothing is left to unlock: the distance check never passes it.
	/// </summary>
	int nextUnlockDistance = int.MaxValue;

	void Awake(){
		// a second MasterManager object (the menu loaded again) is destroyed, keep the first one
		if(instance != null && instance != this) return;
		instance = this;
	}

	public int GetCardState(CharacterLoader.ETHEME theme){
		// With no saved state, a viking is available if its unlock distance is 0 or less, and not
		// revealed otherwise.
		int defaultState = (int)(GetCharCardUnlockDistance(theme) <= 0 ? CHARACTER_CARD_STATE.AVAILABLE : CHARACTER_CARD_STATE.NOT_REVEALED);
		// The key is the theme's name plus "_CARD_STATE", as in "BJORN_CARD_STATE".
		return PlayerPrefs.GetInt(theme.ToString() + "_CARD_STATE", defaultState);
	}

	public int GetCharCardUnlockDistance(CharacterLoader.ETHEME theme){
		return PlayerPrefs.GetInt(theme.ToString() + "_CARD_DISTANCE", unlockDistances[(int)theme]);
	}

	public int GetCharCardRevealPrice(CharacterLoader.ETHEME theme){
		return PlayerPrefs.GetInt(theme.ToString() + "_CARD_REVEAL_PRICE", revealPrices[(int)theme]);
	}

	public int GetCharCardBeerPrice(CharacterLoader.ETHEME theme){
		return PlayerPrefs.GetInt(theme.ToString() + "_CARD_BEER_PRICE", beerPrices[(int)theme]);
	}

	public void ChangeCharCardstate(CharacterLoader.ETHEME theme, CHARACTER_CARD_STATE state){
		PlayerPrefs.SetInt(theme.ToString() + "_CARD_STATE", (int)state);

		// Remove returns false for a theme that is not on the list, and then the next distance is
		// left as it is.
		if(state != CHARACTER_CARD_STATE.NOT_REVEALED && unlockList.Remove(theme)){
			SetNextUnlockDistance();
		}
	}

	// Called by GameManager when the run starts
	public void OptimizeUnlockList(){
		// The list is rebuilt from the saved states, so a change made outside a run is picked up
		// here.
		unlockList.Clear();
		foreach(CharacterLoader.ETHEME theme in System.Enum.GetValues(typeof(CharacterLoader.ETHEME))){
			if(GetCardState(theme) == (int)CHARACTER_CARD_STATE.NOT_REVEALED){
				unlockList.Add(theme);
			}
		}
		// Sorted by ascending unlock distance, unlockList[0] is always the nearest card still to
		// unlock.
		unlockList.Sort((a, b) => GetCharCardUnlockDistance(a).CompareTo(GetCharCardUnlockDistance(b)));
		SetNextUnlockDistance();
	}

	void SetNextUnlockDistance(){
		nextUnlockDistance = (unlockList.Count > 0) ? GetCharCardUnlockDistance(unlockList[0]) : int.MaxValue;
	}

	// Called by GameManager every frame of the run
	public void CheckUnlockCharCards(int distance){
		// Each pass unlocks one card, removes it from the list and raises nextUnlockDistance, so
		// the loop ends. A run passing 500 and 800 in one frame unlocks both cards in one call.
		while(distance >= nextUnlockDistance){
			CharacterLoader.ETHEME theme = unlockList[0];
			ChangeCharCardstate(theme, CHARACTER_CARD_STATE.NOT_BOUGHT);
			HUD.Instance.newCards.Add(theme);
		}
	}

	public void FillLevelCards(){
		int totalDistance = MasterManager.instance.GetTotalDistance();
		foreach(LevelCard card in HUD.Instance.LevelCards){
			card.UpdateState(totalDistance);
		}
	}

	// fills the menu's choose-your-viking panel with a card per available viking
	public void LoadVikingCards(Transform parent){
		// Destroy takes effect at the frame's end, so walking the children while destroying them
		// is fine.
		foreach(Transform child in parent){
			Destroy(child.gameObject);
		}

		List<CharacterLoader.ETHEME> available = new List<CharacterLoader.ETHEME>();
		foreach(CharacterLoader.ETHEME theme in System.Enum.GetValues(typeof(CharacterLoader.ETHEME))){
			if(GetCardState(theme) == (int)CHARACTER_CARD_STATE.AVAILABLE){
				available.Add(theme);
			}
		}

		for(int i = 0; i < available.Count; i++){
			// A string is made per pass, so each button's listener keeps its own theme; a listener
			// using i would see the loop's last value.
			string theme = available[i].ToString();
			GameObject card = Instantiate(vikingCards[(int)available[i]]);
			card.name = theme;
			// False keeps the card's local position, rotation and scale rather than its world
			// ones.
			card.transform.SetParent(parent, false);
			// The cards are centred on the parent, 400 apart: two cards go to -200 and 200, three
			// to -400, 0 and 400.
			card.transform.localPosition = new Vector3((i - (available.Count - 1) * 0.5f) * vikingCardSpacing, 0, 0);
			card.GetComponent<Button>().onClick.AddListener(() => StoreScript.instance.loadRealGame(theme));
		}
	}
}
