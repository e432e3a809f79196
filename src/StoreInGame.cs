/*
 * Runs the in-game store panel: it slides the panel on and off screen, switches between the root
 * store and its sub-panels, spends the player's mugs on power-ups, shields and character cards,
 * and passes real-money purchases to Soomla's StoreInventory. Navigation is tracked by _lastMenu
 * plus _menuStack, which Back unwinds one step at a time. One shared popup serves every
 * confirmation; ShowPopup stores the card and callback that ConfirmPopup, RevealCard and BuyCard
 * use later. Start must run first, since it creates _menuStack.
 */
using System;
using System.Collections.Generic;
using Soomla.Store;
using UnityEngine;
using UnityEngine.Assertions;
using UnityEngine.UI;
using Toggle = UnityEngine.UI.Toggle;

public class StoreInGame : BaseStore
{
    public Text title;
    public Text mugs;
    public Text lives;

    public GameObject storeParent;
    public GameObject cardsParent;
    public GameObject shieldsParent;
    public GameObject powerUpsParent;
    public GameObject freeBeerParent;
    public GameObject heartsParent;
    public GameObject buyBeerParent;
    public GameObject charactersParent;
    public GameObject levelsParent;

    public GameObject popupParent;
    public Text popUpTitle;
    public Text popUpText1;
    public Text popUpText2;
    /// <summary>
    /// Action for the popup's confirm button; every ShowPopup call replaces it, so closing with
    /// ShowPopup(false) leaves none.
    /// </summary>
    private ConfirmPopup _confirmCallback;

    /// <summary>
    /// Card charged by RevealCard and BuyCard; set only when ShowPopup receives a card, so it
    /// survives popups opened without one.
    /// </summary>
    private CharacterCard _selectedChar;

    public void UpdateLivesAndMugs()
    {
        // The 00000 format pads to five digits, so 42 shows as 00042; values above 99999 print in
        // full.
        mugs.text = MasterManager.instance.GetMugs().ToString("00000");
        lives.text = MasterManager.instance.GetLives().ToString("00000");
    }

    /// <summary>
    /// Sub-panels that Back can restore; the hearts and buy-beer panels have no entry and never set
    /// _lastMenu.
    /// </summary>
    private enum EMENU
    {
        NONE,
        POWERUPS,
        SHIELDS,
        FREEBEER,
        CARDS
    }

    /// <summary>
    /// Panel currently open; pushed onto _menuStack when another panel is opened going forward.
    /// </summary>
    private EMENU _lastMenu;

    private Stack<EMENU> _menuStack;

    /// <summary>
    /// Requested visibility, so a repeated Show call with the same value returns at once.
    /// </summary>
    private bool _showing = false;

    void Start()
    {
        // Every menu method relies on this stack existing; the panel then starts hidden with the
        // popup cleared.
        _menuStack = new Stack<EMENU>();
        gameObject.SetActive(false);
        ShowPopup(false, null);
    }

    void Update()
    {
    }

    public void Show(bool show)
    {
        if (_showing == show)
            return;
        _showing = show;
        // Activated even when hiding, so the slide-out tween has an active object to move; hiding
        // leaves it active but off screen.
        gameObject.SetActive(true);

        // SHOW HEARTS AND MUGS
        mugs.text = MasterManager.instance.GetMugs().ToString("00000");
        lives.text = MasterManager.instance.GetLives().ToString("00000");
        // Each open or close resets the view to the root panel.
        ShowStore();

        Vector3 to = transform.localPosition;
        // Moves 1260 local units up to show and down to hide, so a show followed by a hide returns
        // the panel to its resting spot.
        to.y += show ? 1260 : -1260;

        // Ignoring time scale keeps the half-second slide running while Time.timeScale is zero.
        LeanTween.moveLocal(gameObject, to, .5f).setIgnoreTimeScale(true).setEase(LeanTweenType.easeOutQuad).setOnComplete(
            CheckNewCards);
    }

    private void CheckNewCards()
    {
        // Replays the new_cards animation on NewStuff[1] when that marker is still active after
        // the slide ends.
        if (HUD.Instance.endScreen.NewStuff[1].activeSelf)
        {
            HUD.Instance.endScreen.NewStuff[1].GetComponent<Animator>().Play("new_cards");
        }
    }

    private void ShowLastMenu()
    {
        // Resets to the root first, so the reopened sub-panel only has to switch itself on.
        ShowStore();

        if (_menuStack.Count > 0)
        {
            // Reopens with back set to true so the popped entry is not pushed again. Example:
            // root, then Shields (pushes NONE), then Hearts (pushes SHIELDS); Back pops SHIELDS
            // and reopens shields, and a second Back pops NONE and lands on the root.
            var lastMenu = _menuStack.Pop();
            switch (lastMenu)
            {
                case EMENU.CARDS:
                    ShowCards(true);
                    break;
                case EMENU.POWERUPS:
                    ShowPowerups(true);
                    break;
                case EMENU.SHIELDS:
                    ShowShields(true);
                    break;
                case EMENU.FREEBEER:
                    ShowFreeBeer(true);
                    break;
                // NONE, or any value without a panel here, falls back to the root.
                default:
                    _lastMenu = EMENU.NONE;
                    ShowStore();
                    break;
            }
        }
        else
        {
            _lastMenu = EMENU.NONE;
            ShowStore();
        }
    }

    /// <summary>
    /// From the root, Back closes the store; on build index 1 with the continue screen up, it
    /// closes the store and reshows that screen; otherwise it steps back one panel.
    /// </summary>
    public void Back()
    {
        if (storeParent.activeSelf)
            Show(false);
        else if (Application.loadedLevel == 1 && HUD.Instance.continueScreen.isShowing)
        {
            Show(false);
            HUD.Instance.continueScreen.Show(true);
        }
        else
            ShowLastMenu();
    }

    private void ShowStore()
    {
        // Leaves charactersParent and levelsParent untouched; only the cards view switches those.
        title.text = "Store";
        storeParent.SetActive(true);
        cardsParent.SetActive(false);
        shieldsParent.SetActive(false);
        powerUpsParent.SetActive(false);
        freeBeerParent.SetActive(false);
        buyBeerParent.SetActive(false);
        heartsParent.SetActive(false);
    }

    public void ShowCards(bool back = false)
    {
        // A forward open records the panel it came from; ShowLastMenu passes true so the entry is
        // not pushed twice.
        if (!back) _menuStack.Push(_lastMenu);

        _lastMenu = EMENU.CARDS;
        // Lays the cards out in a row by ascending reveal price, repeatedly finding the cheapest
        // in a shrinking copy of characters. At least one card is needed, since charList[0] is
        // read up front.
        List<CharacterCard> charList = new List<CharacterCard>();
        charList.AddRange(characters);
        int tempIndex = int.MaxValue;
        CharacterCard tempChar = charList[0];
        int i = 0;

        // arrange those chars
        const float gap = 640;
        Vector3 from = charList[0].transform.localPosition;
        Vector3 to = from;
        var cardsManager = CardsManager.instance;

        int cost = 0;
        while (charList.Count > 0)
        {
            foreach (CharacterCard cc in charList)
            {
                cost = cardsManager.GetCharCardRevealPrice(cc.identifier);

                // The strict comparison keeps the earlier card on equal prices, so ties follow the
                // order of characters.
                if (cost < tempIndex)
                {
                    tempChar = cc;
                    tempIndex = cost;
                }
            }

            to = from;
            // Example: prices 300, 100 and 200 put the 100 card at from.x, the 200 card at from.x
            // + 640 and the 300 card at from.x + 1280.
            to.x += i * gap;
            tempChar.transform.localPosition = to;
            tempIndex = int.MaxValue;
            i++;

            charList.Remove(tempChar);
            if (charList.Count > 0)
            {
                // Seeds the next search with the first remaining card, so a pass with no strictly
                // lower price still places a card.
                tempChar = charList[0];
                tempIndex = cardsManager.GetCharCardRevealPrice(tempChar.identifier);
            }
        }

        title.text = "Cards";
        storeParent.SetActive(false);
        cardsParent.SetActive(true);
        // ShowCharacters reads HUD.Instance.newCards to mark new cards, so it must run before that
        // list is cleared below.
        ShowCharacters();
        foreach (CharacterCard cc in characters)
        {
            cc.UpdateState();
        }
        // On build index 1, once the cards have been shown, the new-stuff markers are turned off
        // and the new-card list emptied.
        if (Application.loadedLevel == 1)
        {
            HUD.Instance.endScreen.ToggleNewStuff(false);
            HUD.Instance.newCards.Clear();
        }
    }

    public void ShowShields(bool back = false)
    {
        if (!back) _menuStack.Push(_lastMenu);

        _lastMenu = EMENU.SHIELDS;
        title.text = "Shields";
        storeParent.SetActive(false);
        // Only the root is switched off here, unlike ShowHearts and ShowBuyBeer, which set every
        // panel explicitly.
        shieldsParent.SetActive(true);
    }

    public void ShowPowerups(bool back = false)
    {
        if (!back) _menuStack.Push(_lastMenu);

        _lastMenu = EMENU.POWERUPS;
        title.text = "Power Ups";
        storeParent.SetActive(false);
        powerUpsParent.SetActive(true);
    }

    public void ShowFreeBeer(bool back = false)
    {
        if (!back) _menuStack.Push(_lastMenu);

        _lastMenu = EMENU.FREEBEER;
        title.text = "Free Beer!";
        storeParent.SetActive(false);
        freeBeerParent.SetActive(true);
    }

    public void ShowHearts()
    {
        // Always pushes and never changes _lastMenu, so Back from here reopens the panel the
        // player came from. It can be reached while the store is hidden, so it opens the store
        // first and then switches off every panel except hearts.
        _menuStack.Push(_lastMenu);
        if (!_showing) Show(true);
        title.text = "Buy Lives";
        storeParent.SetActive(false);
        cardsParent.SetActive(false);
        shieldsParent.SetActive(false);
        powerUpsParent.SetActive(false);
        freeBeerParent.SetActive(false);
        buyBeerParent.SetActive(false);
        heartsParent.SetActive(true);
    }

    public override void ShowBuyBeer()
    {
        // Same pattern as ShowHearts. It is also the confirm callback of every "Not enough beer!"
        // popup, so it closes that popup before showing the buy-beer panel.
        _menuStack.Push(_lastMenu);
        if (!_showing) Show(true);

        ShowPopup(false, null); // From cancel button
        title.text = "Buy Beer";
        storeParent.SetActive(false);
        cardsParent.SetActive(false);
        shieldsParent.SetActive(false);
        powerUpsParent.SetActive(false);
        freeBeerParent.SetActive(false);
        buyBeerParent.SetActive(true);
        heartsParent.SetActive(false);
    }

    public void ShowCharacters()
    {
        charactersParent.SetActive(true);
        // On build index 1, each card whose id is in HUD.Instance.newCards gets its "new" child
        // shown and animated, and the id is removed so the marker plays only once; other cards
        // have the marker hidden. Every card needs a child named "new", since FindChild returns
        // null otherwise.
        if (Application.loadedLevel == 1)
        {
            CharacterCard[] cards = charactersParent.GetComponentsInChildren<CharacterCard>();
            foreach (CharacterCard card in cards)
            {
                if (HUD.Instance.newCards.Contains(card.identifier))
                {
                    Transform t = card.transform.FindChild("new");
                    t.gameObject.SetActive(true);
                    t.GetComponent<Animator>().Play("new_card");
                    
                    
                    HUD.Instance.newCards.Remove(card.identifier);
                }

                else
                    card.transform.FindChild("new").gameObject.SetActive(false);
            }
        }
        // The characters and levels views are exclusive; ShowLevels flips them back.
        levelsParent.SetActive(false);
    }

    public void ShowLevels()
    {
        levelsParent.SetActive(true);
        charactersParent.SetActive(false);
    }

    public void DeactivePowerUp(UnityEngine.Object bar)
    {
        // bar must be a GameObject carrying an Image and a Button, with a child "Button" whose
        // first child holds a Text; otherwise the cast or a lookup fails.
        Transform barTran = ((GameObject)bar).transform;
        Button menuButton = barTran.GetComponent<Button>();
        Button barButton = barTran.FindChild("Button").GetComponent<Button>();
        // Shows the bar's disabled sprite and makes its buy button non-interactable, so this bar
        // cannot start the purchase again.
        barTran.GetComponent<Image>().sprite = menuButton.spriteState.disabledSprite;
        barButton.interactable = false;
        barButton.transform.GetChild(0).GetComponent<Text>().text = "Active!";
    }

    /// <summary>
    /// Parses the price from the Text under the button's "Image" child, so that label must be a
    /// plain integer or Int32.Parse throws before anything changes. With too few mugs it opens the
    /// shared popup, whose confirm leads to ShowBuyBeer. Otherwise it deducts the price, stores
    /// "superMugActive" as 1, locks the bar and logs a purchase event.
    /// </summary>
    public void BuySuperMug(UnityEngine.Object button)
    {
        Transform t = ((GameObject)button).transform;
        int price = Int32.Parse(t.FindChild("Image").GetComponentInChildren<Text>().text);
        int mugnum = MasterManager.instance.GetMugs();
        if (mugnum < price)
        {
            ShowPopup(true, null, "Not enough beer!", "You need " + price + " beers", "Buy more beer?", ShowBuyBeer);
            return;
        }
        // Example: 1200 mugs and a price of 500 leave 700, shown as 00700.
        mugnum -= price;
        MasterManager.instance.UpdateMugs(mugnum);
        mugs.text = mugnum.ToString("00000");
        PlayerPrefs.SetInt("superMugActive", 1);
        DeactivePowerUp(button);
        FlurryImpl.instance.LogEvent("Buy Item", "Super Mug");
    }

    /// <summary>
    /// Same flow as BuySuperMug, storing "superBeerActive"; the mug count is read before parsing,
    /// but a parse failure still stops before any change.
    /// </summary>
    public void BuySuperBeer(UnityEngine.Object button)
    {
        int mugnum = MasterManager.instance.GetMugs();

        Transform t = ((GameObject)button).transform;
        int price = Int32.Parse(t.FindChild("Image").GetComponentInChildren<Text>().text);
        if (mugnum < price)
        {
            ShowPopup(true, null, "Not enough beer!", "You need " + price + " beers", "Buy more beer?", ShowBuyBeer);
            return;
        }

        mugnum -= price;
        MasterManager.instance.UpdateMugs(mugnum);
        mugs.text = mugnum.ToString("00000");
        PlayerPrefs.SetInt("superBeerActive", 1);
        DeactivePowerUp(button);
        FlurryImpl.instance.LogEvent("Buy Item", "Super Beer Barrel");
    }

    /// <summary>
    /// Same flow as BuySuperMug, storing "superMagnetActive".
    /// </summary>
    public void BuySuperMagnet(UnityEngine.Object button)
    {
        Transform t = ((GameObject)button).transform;
        int price = Int32.Parse(t.FindChild("Image").GetComponentInChildren<Text>().text);
        int mugnum = MasterManager.instance.GetMugs();
        if (mugnum < price)
        {
            ShowPopup(true, null, "Not enough beer!", "You need " + price + " beers", "Buy more beer?", ShowBuyBeer);
            return;
        }
        mugnum -= price;
        MasterManager.instance.UpdateMugs(mugnum);
        mugs.text = mugnum.ToString("00000");
        PlayerPrefs.SetInt("superMagnetActive", 1);
        DeactivePowerUp(button);
        FlurryImpl.instance.LogEvent("Buy Item", "Super Magnet");
    }

    /// <summary>
    /// Same flow as BuySuperMug, storing "superShieldActive".
    /// </summary>
    public void BuySuperShield(UnityEngine.Object button)
    {
        Transform t = ((GameObject)button).transform;
        int price = Int32.Parse(t.FindChild("Image").GetComponentInChildren<Text>().text);
        int mugnum = MasterManager.instance.GetMugs();
        if (mugnum < price)
        {
            ShowPopup(true, null, "Not enough beer!", "You need " + price + " beers", "Buy more beer?", ShowBuyBeer);
            return;
        }
        mugnum -= price;
        MasterManager.instance.UpdateMugs(mugnum);
        mugs.text = mugnum.ToString("00000");
        PlayerPrefs.SetInt("superShieldActive", 1);
        DeactivePowerUp(button);
        FlurryImpl.instance.LogEvent("Buy Item", "Super Shield");
    }

    /// <summary>
    /// Same flow as BuySuperMug, storing "goldenCupActive".
    /// </summary>
    public void BuyGoldCup(UnityEngine.Object button)
    {
        Transform t = ((GameObject)button).transform;
        int price = Int32.Parse(t.FindChild("Image").GetComponentInChildren<Text>().text);
        int mugnum = MasterManager.instance.GetMugs();
        if (mugnum < price)
        {
            ShowPopup(true, null, "Not enough beer!", "You need " + price + " beers", "Buy more beer?", ShowBuyBeer);
            return;
        }
        mugnum -= price;
        MasterManager.instance.UpdateMugs(mugnum);
        mugs.text = mugnum.ToString("00000");
        PlayerPrefs.SetInt("goldenCupActive", 1);
        DeactivePowerUp(button);
        FlurryImpl.instance.LogEvent("Buy Item", "Gold Cup");
    }

    /// <summary>
    /// Same flow as BuySuperMug, storing "purpleCupActive".
    /// </summary>
    public void BuyPurpleCup(UnityEngine.Object button)
    {
        Transform t = ((GameObject)button).transform;
        int price = Int32.Parse(t.FindChild("Image").GetComponentInChildren<Text>().text);
        int mugnum = MasterManager.instance.GetMugs();
        if (mugnum < price)
        {
            ShowPopup(true, null, "Not enough beer!", "You need " + price + " beers", "Buy more beer?", ShowBuyBeer);
            return;
        }
        mugnum -= price;
        MasterManager.instance.UpdateMugs(mugnum);
        mugs.text = mugnum.ToString("00000");
        PlayerPrefs.SetInt("purpleCupActive", 1);
        DeactivePowerUp(button);
        FlurryImpl.instance.LogEvent("Buy Item", "Purple Cup");
    }

    /// <summary>
    /// Same flow as BuySuperMug, storing "scoreBoosterActive".
    /// </summary>
    public void BuyScoreBooster(UnityEngine.Object button)
    {
        Transform t = ((GameObject)button).transform;
        int price = Int32.Parse(t.FindChild("Image").GetComponentInChildren<Text>().text);
        int mugnum = MasterManager.instance.GetMugs();
        if (mugnum < price)
        {
            ShowPopup(true, null, "Not enough beer!", "You need " + price + " beers", "Buy more beer?", ShowBuyBeer);
            return;
        }
        mugnum -= price;
        MasterManager.instance.UpdateMugs(mugnum);
        mugs.text = mugnum.ToString("00000");
        PlayerPrefs.SetInt("scoreBoosterActive", 1);
        DeactivePowerUp(button);
        FlurryImpl.instance.LogEvent("Buy Item", "Score Booster");
    }

    /// <summary>
    /// Same flow as BuySuperMug, storing "odinHelmetActive".
    /// </summary>
    public void BuyOdinsHelmet(UnityEngine.Object button)
    {
        Transform t = ((GameObject)button).transform;
        int price = Int32.Parse(t.FindChild("Image").GetComponentInChildren<Text>().text);
        int mugnum = MasterManager.instance.GetMugs();
        if (mugnum < price)
        {
            ShowPopup(true, null, "Not enough beer!", "You need " + price + " beers", "Buy more beer?", ShowBuyBeer);
            return;
        }
        mugnum -= price;
        MasterManager.instance.UpdateMugs(mugnum);
        mugs.text = mugnum.ToString("00000");
        PlayerPrefs.SetInt("odinHelmetActive", 1);
        DeactivePowerUp(button);
        FlurryImpl.instance.LogEvent("Buy Item", "Odins Helmet");
    }
    
    /// <summary>
    /// Unlike the power-ups, the caller supplies the price, and the shield id goes into the single
    /// "activeShield" key, so buying another shield replaces the stored one. The button's
    /// DisableStoreBar then updates the shield bars.
    /// </summary>
    public void BuyShield(UnityEngine.Object button, int id, int price)
    {
       
        int mugnum = MasterManager.instance.GetMugs();
        if (mugnum < price)
        {
            ShowPopup(true, null, "Not enough beer!", "You need " + price + " beers", "Buy more beer?", ShowBuyBeer);
            return;
        }
        mugnum -= price;
        MasterManager.instance.UpdateMugs(mugnum);
        mugs.text = mugnum.ToString("00000");
        PlayerPrefs.SetInt("activeShield", id);
        ((GameObject)button).GetComponent<DisableStoreBar>().DeactiveAllShields();
        FlurryImpl.instance.LogEvent("Buy Item", "Shield"+id);
    }

    /// <summary>
    /// Runs whatever the last ShowPopup call attached; does nothing when that was null.
    /// </summary>
    public void ConfirmPopup()
    {
        if (_confirmCallback != null)
            _confirmCallback();
    }

    /// <summary>
    /// Charges _selectedChar.revealCost against the current mugs, reveals the card and closes the
    /// popup. The card must have been passed to ShowPopup earlier.
    /// </summary>
    public override void RevealCard()
    {
        int mugNum = MasterManager.instance.GetMugs() - _selectedChar.revealCost;
        MasterManager.instance.UpdateMugs(mugNum);
        mugs.text = mugNum.ToString("00000");
        _selectedChar.Reveal();
        ShowPopup(false, null);
        FlurryImpl.instance.LogEvent("Reveal Card", _selectedChar.identifier.ToString());
    }

    /// <summary>
    /// Works like RevealCard but charges beerCost and calls Buy. ShowPopup(false) keeps
    /// _selectedChar, so the log below still names the bought card.
    /// </summary>
    public override void BuyCard()
    {
        int mugNum = MasterManager.instance.GetMugs() - _selectedChar.beerCost;
        MasterManager.instance.UpdateMugs(mugNum);
        mugs.text = mugNum.ToString("00000");
        _selectedChar.Buy();
        ShowPopup(false);

        if (_selectedChar != null)
        {
            FlurryImpl.instance.LogEvent("Unlock Card", _selectedChar.identifier.ToString());
        }
       
    }

    public void CancelPopup()
    {
        // Restarts play through the HUD countdown only when the game is paused without the pause
        // menu showing and the player is not dead; otherwise it just closes the popup.
        if (GameManager.Instance.IsPaused &&
            !HUD.Instance.pauseMenu.gameObject.activeSelf &&
            GameManager.Instance.player.CurrentState != Player.State.Death)
        {
            HUD.Instance.StartCountdown(false);
        }
        ShowPopup(false , null);
    }

    /// <summary>
    /// Every call overwrites the title, both text lines and the callback, with the defaults
    /// clearing them, but keeps the previous card when cc is null.
    /// </summary>
    public override void ShowPopup(bool show, CharacterCard cc = null, string title = "", string message1 = "", string message2 = "", ConfirmPopup callback = null)
    {
        popupParent.SetActive(show);
        popUpTitle.text = title;
        popUpText1.text = message1;
        popUpText2.text = message2;
        if (cc != null)
            _selectedChar = cc;
        _confirmCallback = callback;
    }

    #region
    ///////////////////////////////////////////////
    // See payment scripts
    ///////////////////////////////////////////////
    public void buy5Hearts()
    {
        // Each wrapper in this region asks StoreInventory to buy one item id; any exception is
        // logged and not rethrown, so a failed purchase request leaves the store view unchanged.
        try
        {
            StoreInventory.BuyItem("heart5");
        }
        catch (Exception e)
        {
            Debug.LogError("SOOMLA/UNITY " + e.Message);
        }

    }
    public void buy12Hearts()
    {
        try
        {
            StoreInventory.BuyItem("heart12");
        }
        catch (Exception e)
        {
            Debug.LogError("SOOMLA/UNITY " + e.Message);
        }

    }
    public void buy25Hearts()
    {
        try
        {
            StoreInventory.BuyItem("heart25");
        }
        catch (Exception e)
        {
            Debug.LogError("SOOMLA/UNITY " + e.Message);
        }

    }

    public void buy50Hearts()
    {
        try
        {
            StoreInventory.BuyItem("heart50");
        }
        catch (Exception e)
        {
            Debug.LogError("SOOMLA/UNITY " + e.Message);
        }

    }

    public void buy100Hearts()
    {
        try
        {
            StoreInventory.BuyItem("heart100");
        }
        catch (Exception e)
        {
            Debug.LogError("SOOMLA/UNITY " + e.Message);
        }

    }

    public void buy300Hearts()
    {
        try
        {
            StoreInventory.BuyItem("heart300");
        }
        catch (Exception e)
        {
            Debug.LogError("SOOMLA/UNITY " + e.Message);
        }

    }

    /// <summary>
    /// Beer packs follow the same pattern, using beer item ids.
    /// </summary>
    public void buy2500Beers()
    {
        try
        {
            StoreInventory.BuyItem("beer2500");
        }
        catch (Exception e)
        {
            Debug.LogError("SOOMLA/UNITY " + e.Message);
        }

    }

    public void buy7500Beers()
    {
        try
        {
            StoreInventory.BuyItem("beer7500");
        }
        catch (Exception e)
        {
            Debug.LogError("SOOMLA/UNITY " + e.Message);
        }

    }

    public void buy15000Beers()
    {
        try
        {
            StoreInventory.BuyItem("beer15000");
        }
        catch (Exception e)
        {
            Debug.LogError("SOOMLA/UNITY " + e.Message);
        }

    }

    public void buy50000Beers()
    {
        try
        {
            StoreInventory.BuyItem("beer50000");
        }
        catch (Exception e)
        {
            Debug.LogError("SOOMLA/UNITY " + e.Message);
        }

    }

    /// <summary>
    /// Largest beer pack; as above, an exception only reaches the error log.
    /// </summary>
    public void buy100000Beers()
    {
        try
        {
            StoreInventory.BuyItem("beer100000");
        }
        catch (Exception e)
        {
            Debug.LogError("SOOMLA/UNITY " + e.Message);
        }

    }

    #endregion
}
