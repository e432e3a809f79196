/*
 * Shows one character card in a store list and keeps its visuals in step with the card state held
 * by CardsManager.instance. UpdateState reads that state and the prices, then switches the locked,
 * unlocked, to-buy and button parts; Start calls it after marking the saved theme. Taps on a
 * locked card go through ButtonClick to a store popup, and Reveal or Buy then mark the card
 * available, refresh it and select it through CardClick.
 */
using UnityEngine;
using UnityEngine.UI;

public class CharacterCard : MonoBehaviour {


	public	enum E_CHARACTER_STATE : byte  {	AVAILABLE,
												NOT_BOUGHT,
												NOT_REVEALED };

	CardsManager          cardsManager;
	public BaseStore store;		//StoreInGame or Bar
	public E_CHARACTER_STATE state;	
	public CharacterLoader.ETHEME identifier;
	public int beerCost;
	public int targetMeters;
	public int revealCost;

	public GameObject	lockedImage;
	public GameObject	unlockedImage;
	public GameObject	toBuyImage;
	public GameObject	button;
	public GameObject	selectedText;
	public Text			buttonText;
	public Text			costText;

	void Awake(){
		// Placeholder state until UpdateState reads the real one in Start.
		state = E_CHARACTER_STATE.NOT_REVEALED;

	}

	void Start () {
		// With no "theme" key the default is BJORN's name, so only that card starts out marked as
		// selected.
		string savedTheme = PlayerPrefs.GetString("theme",CharacterLoader.ETHEME.BJORN.ToString());
		selectedText.SetActive(savedTheme.Equals(this.identifier.ToString()));	
		 
		UpdateState();
	}
	
	// Update is called once per frame
	void Update () {
	
	}


	public void UpdateState(){
		toBuyImage = this.transform.FindChild("ToBuy").gameObject;
		cardsManager = CardsManager.instance;
		// Any value other than AVAILABLE or NOT_BOUGHT falls through to NOT_REVEALED.
		int st = cardsManager.GetCardState(identifier);
		if(st == (int)CardsManager.CHARACTER_CARD_STATE.AVAILABLE) state = E_CHARACTER_STATE.AVAILABLE;
		else if(st == (int)CardsManager.CHARACTER_CARD_STATE.NOT_BOUGHT) state = E_CHARACTER_STATE.NOT_BOUGHT;
		else state = E_CHARACTER_STATE.NOT_REVEALED;

		targetMeters = cardsManager.GetCharCardUnlockDistance(identifier);
		beerCost = cardsManager.GetCharCardBeerPrice(identifier);
		// HELGA's reveal price is fixed at 60; every other card costs as many beers as its unlock
		// distance, so a 1500 m card reveals for 1500 beers.
		revealCost = (identifier == CharacterLoader.ETHEME.HELGA) ? 60 : targetMeters;

		lockedImage.SetActive(state == E_CHARACTER_STATE.NOT_REVEALED);
		
		if(lockedImage.activeInHierarchy){
			lockedImage.GetComponentInChildren<Text>().text = targetMeters + "m";
		}
		unlockedImage.SetActive(!(state == E_CHARACTER_STATE.NOT_REVEALED));
		toBuyImage.SetActive(state == E_CHARACTER_STATE.NOT_BOUGHT);
		
		// The buy/reveal button appears only for locked cards, while the card itself is clickable
		// only once it is available.
		button.SetActive(!(state == E_CHARACTER_STATE.AVAILABLE));
		buttonText.text = (state == E_CHARACTER_STATE.NOT_REVEALED) ? "Reveal" : (state == E_CHARACTER_STATE.NOT_BOUGHT) ? "Unlock" : string.Empty;
		costText.text = (state == E_CHARACTER_STATE.NOT_REVEALED) ? (revealCost + " Beers") : (state == E_CHARACTER_STATE.NOT_BOUGHT) ? (beerCost + " Beers") : string.Empty;

		GetComponent<Button>().interactable = (state == E_CHARACTER_STATE.AVAILABLE);
	}

	
	public void CardClick(){
		if(state != E_CHARACTER_STATE.AVAILABLE) return;

		// The loop includes this card, so every card is deselected before this one is marked
		// selected.
		foreach(CharacterCard cc in store.characters){
			cc.selectedText.SetActive(false);
			cc.transform.FindChild("glow").GetComponent<Image>().enabled = false;
			cc.GetComponent<Animator>().Play("Deselect");
		}

		selectedText.SetActive(true);
		GetComponent<Animator>().Play("Selected");
		store.SetCharacter(identifier.ToString());
	}
	
	public void ButtonClick(){
		if(state == E_CHARACTER_STATE.NOT_REVEALED){
			bool canAfford = MasterManager.instance.GetMugs() >= revealCost;
			if(canAfford){
				// Passing this lets the confirm callback act on this card; the not-enough-beer
				// popups pass null instead.
				store.ShowPopup(true, this, "Mistery Card!", "Reveal for " + revealCost + " beers", "Reveal?", new ConfirmPopup(store.RevealCard));
			}else{
				store.ShowPopup(true, null, "Not enough beer!", "You need " + revealCost + " beers", "Buy more beer?", new ConfirmPopup(store.ShowBuyBeer));
			}
		}else if(state == E_CHARACTER_STATE.NOT_BOUGHT){
			bool canAfford = MasterManager.instance.GetMugs() >= beerCost;
			
			if(canAfford){
				store.ShowPopup(true, this, "New card!", "You need " + beerCost + " beers", "Buy?", new ConfirmPopup(store.BuyCard));
			}else{
				store.ShowPopup(true, null, "Not enough beer!", "You need " + beerCost + " beers", "Buy more beer?", new ConfirmPopup(store.ShowBuyBeer));
			}
		}
	}
	
	public void Reveal(){
		// UpdateState must run before CardClick, which returns early unless state is already
		// AVAILABLE.
		cardsManager.ChangeCharCardstate(identifier, CardsManager.CHARACTER_CARD_STATE.AVAILABLE);
		UpdateState();
		CardClick();
	}
	
	public void Buy(){
		cardsManager.ChangeCharCardstate(identifier, CardsManager.CHARACTER_CARD_STATE.AVAILABLE);
		UpdateState();
		CardClick();
	}

	
}
