/*
 * Drives one level card in the in-game store. Each level's state is stored in PlayerPrefs under
 * its identifier followed by _STATE. UpdateState reads the saved state and raises LOCKED to
 * NOT_BOUGHT once the distance reaches targetMeters. It then sets the images, button label and
 * cost text to match. A click selects the level for its category when the card is available;
 * otherwise it tries to unlock or buy the card, and either path saves a new state and refreshes
 * the card.
 */
using UnityEngine;
using UnityEngine.UI;

public class LevelCard : MonoBehaviour
{
    public enum E_LEVELS : byte
    {
        VILLAGE,
        GIANTS,
        SHIP,
        FOREST,
        HARBOR
    }
    public enum E_LEVEL_CAT : byte
    {
        UPPER,
        MID,
        LOWER
    }
    public enum E_LEVEL_STATE : byte
    {
        AVAILABLE,
        NOT_BOUGHT,
        LOCKED,
        DISABLED
    }
    public StoreInGame store;
    public E_LEVEL_STATE state;
    public E_LEVEL_CAT category;
    public E_LEVELS identifier;
    public int targetMeters;
    public int beerCost;
    public GameObject lockedImage;
    public GameObject unlockedImage;
    public GameObject button;
    public Text buttonText;
    public Text costText;

    void Awake()
    {
        // Every card starts as LOCKED until UpdateState reads the saved state.
        state = E_LEVEL_STATE.LOCKED;
    }

    void Start()
    {
    }
	
    void Update()
    {
    }

    public void UpdateState(float dist)
    {
        // A missing key reads as LOCKED, and a card already DISABLED stays DISABLED whatever was
        // saved; Enum.Parse throws if the saved string is not a member name.
        string stateStr = PlayerPrefs.GetString(identifier.ToString() + "_STATE", "LOCKED");
		if( state == E_LEVEL_STATE.DISABLED )
			stateStr = "DISABLED";
        E_LEVEL_STATE s = (E_LEVEL_STATE)System.Enum.Parse(typeof(E_LEVEL_STATE), stateStr);
        // For example, with targetMeters 500 and dist 620, NOT_BOUGHT is saved and the message
        // shown; this happens only once, since the saved state is no longer LOCKED afterwards.
        if (s == E_LEVEL_STATE.LOCKED && dist >= targetMeters)
        {
            s = E_LEVEL_STATE.NOT_BOUGHT;
            PlayerPrefs.SetString(identifier.ToString() + "_STATE", "NOT_BOUGHT");
            MissionComplete.instance.ShowMessage("You have found a new level card!", false, 0);
        }
        state = s;

        lockedImage.SetActive(state == E_LEVEL_STATE.LOCKED);
        unlockedImage.SetActive(!(state == E_LEVEL_STATE.LOCKED));
        // The button shows for every state except AVAILABLE, labelled Unlock for LOCKED, Use for
        // NOT_BOUGHT and Oops... for DISABLED, while the card's own Button responds only when
        // AVAILABLE.
        button.SetActive(!(state == E_LEVEL_STATE.AVAILABLE));
        buttonText.gameObject.SetActive(!(state == E_LEVEL_STATE.AVAILABLE));
        buttonText.text = (state == E_LEVEL_STATE.LOCKED ? "Unlock" : (state == E_LEVEL_STATE.NOT_BOUGHT ? "Use" : "Oops..."));
        costText.text = (state == E_LEVEL_STATE.LOCKED ? targetMeters + " Meters" : (state == E_LEVEL_STATE.NOT_BOUGHT ? beerCost + " Beers" : string.Empty));
        GetComponent<Button>().interactable = state == E_LEVEL_STATE.AVAILABLE;
    }

    public void ButtonClick()
    {
        if (state == E_LEVEL_STATE.AVAILABLE)
        {
            switch (category)
            {
                case E_LEVEL_CAT.UPPER:
                    store.SetUpperLevel(identifier.ToString());
                    break;
                case E_LEVEL_CAT.MID:
                    store.SetMidLevel(identifier.ToString());
                    break;
                case E_LEVEL_CAT.LOWER:
                    store.SetLowerLevel(identifier.ToString());
                    break;
            }
        }
        else if (state == E_LEVEL_STATE.LOCKED)
        {
            Unlock();
        }
        else if (state == E_LEVEL_STATE.NOT_BOUGHT)
        {
            Buy();
        }
    }

    /// <summary>
    /// Compares the lifetime distance from MasterManager, whereas the refresh is given the current
    /// run's distance.
    /// </summary>
    private void Unlock()
    {
        if (MasterManager.instance.GetTotalDistance() >= targetMeters)
            PlayerPrefs.SetString(identifier.ToString() + "_STATE", "NOT_BOUGHT");
        UpdateState(GameManager.Instance.Distance);
    }

    /// <summary>
    /// Saves AVAILABLE directly; beerCost is only displayed by this class.
    /// </summary>
    private void Buy()
    {
        PlayerPrefs.SetString(identifier.ToString() + "_STATE", "AVAILABLE");
        UpdateState(GameManager.Instance.Distance);
    }
}
