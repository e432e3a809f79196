using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Base store UI. The level setters write the PlayerPrefs keys that GameManager reads when it loads
/// level prefabs.
/// </summary>
public abstract class BaseStore : MonoBehaviour {
	public CharacterCard[] characters;

	// called when the player has tapped once on the center ReverseCoin (gold)
	public abstract void RevealCard();
	// called when the player has tapped twice on the center ReverseCoin and wants to buy its contents
	public abstract void BuyCard();
	// display the popup to buy beers
	public abstract void ShowBuyBeer();
	// called when the player has tapped in the leftmost or rightmost button to show a popup
	// clicking the popup may (confirm buying the item) or may not (cancel/exit popup) call the
	// method in the last parameter
	public abstract void ShowPopup(bool show, CharacterCard cc = null, string title = "",
											 string message1 = "", string message2 = "",
											 ConfirmPopup callback = null);

	
	// This would be protected but Unity crashes with this, oh well...
	public void SetCharacter(string character)
	{
		// The value is stored under "theme".
		PlayerPrefs.SetString("theme", character);
	}
	
	public void SetUpperLevel(string upperLevel)
	{
		// The key must match the one GameManager reads. The value names a prefab under
		// Resources/Levels.
		PlayerPrefs.SetString("UPPER_LEVEL", upperLevel);
	}
	
	public void SetMidLevel(string midLevel)
	{
		PlayerPrefs.SetString("MID_LEVEL", midLevel);
	}
	
	public void SetLowerLevel(string lowerLevel)
	{
		PlayerPrefs.SetString("LOWER_LEVEL", lowerLevel);
	}
}
