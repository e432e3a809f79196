/*
 * Runs the main menu and store screen of a Unity scene. It slides the store panel open and closed,
 * switches between the store, options, credits, shields, power-ups, free beer, cards and buy
 * panels, and keeps the mug and life counters in step with MasterManager. Some purchases go
 * through Soomla's StoreInventory.BuyItem, and the balance-changed handlers restyle the bought
 * items. Power-ups, BuyShield and character cards subtract mugs directly through MasterManager.
 * Many panel changes happen in two steps, an animation and then a delayed Invoke that reads
 * panelToDisable, so each click handler sets that field before the delayed method fires. One
 * shared popup, filled by ShowPopup, holds the confirm callback and selected card, and rewarded
 * AdColony videos grant mugs according to flags set just before the ad is shown.
 */
using UnityEngine;
using System.Collections;
using Soomla;
using Soomla.Store;
using System;
using System.Collections.Generic;
using UnityEngine.UI;

namespace Soomla.Store
{
    namespace ViLStore
    {
        /// <summary>
        /// Derives from BaseStore and overrides its RevealCard, BuyCard, ShowBuyBeer and ShowPopup,
        /// so code that holds this object as a BaseStore reaches these versions.
        /// </summary>
        public class StoreScript : BaseStore
        {
            /// <summary>
            /// Music source started in Start unless muted and paused or resumed by
            /// ToggleMusicEnabled; soundOff and musicOff below are indicator objects kept active
            /// while the matching mute flag is 1.
            /// </summary>
            [Header ("Sound")]
            public AudioSource musicSource;

            public GameObject soundOff;
            public GameObject musicOff;

            /// <summary>
            /// Panels swapped in the store area; back() picks its branch by comparing enabledPanel
            /// against these references, so the Inspector assignments decide how back navigation
            /// behaves.
            /// </summary>
            [Header ("Paineis")]
            public GameObject buyBeerPanel;

            public GameObject buyHeartsPanel;
            public GameObject StorePanel;
            public GameObject OptionsPanel;
            public GameObject creditsPanel;
            public GameObject ShieldsPanel;
            public GameObject PowerUpsPanel;
            public GameObject FreebeerPanel;
            public GameObject CardsPanel;

            public GameObject painelNotEnoughBeer;
            public GameObject painelConfirmItemBuy;
            /// <summary>
            /// Written by the click handlers and read later by the Invoke-delayed changePanelTo
            /// methods; a second click inside the 0.1 s delay replaces it before the first delayed
            /// call runs.
            /// </summary>
            private GameObject panelToDisable;

            /// <summary>
            /// Panel currently shown in the store area; changePanel, setaCima and back() call
            /// SetActive on it, so it must reference a panel before any of them runs.
            /// </summary>
            public GameObject enabledPanel;
            private GameObject lastPanelEnabled; // last active panel used for returning when we are on PowerUp

            public GameObject panelTitulo;
            public GameObject panelInicialStore;
            public GameObject painelSeta;
            public GameObject buttonTapToPlay;
            public GameObject textTapToPlay;
            public GameObject panel;
            public GameObject backgroundImg;
            public GameObject realBackgroundBranco;
            public GameObject chooseYourViking;
            public GameObject painelCartas;
            public GameObject logo;
            public GameObject logoBranco;
            public GameObject vikingCardsParent;

            public Text mugs;
            public Text lives;

            /// <summary>
            /// Together these hold the slide state read by setaCima: both false means closed,
            /// storeAnim alone means half open, storeAnimFull alone means the full store, options
            /// or credits view.
            /// </summary>
            private bool storeAnim;
            private bool storeAnimFull;
            public Text beerInv;
            public Text heartInv;
            public Text titulo;
            public Text tutorialButtonText;
            public Image arrowGlow;
            public GameObject loadingText;
            public GameObject loadingObj;
            public GameObject loadingScreen;
            /// <summary>
            /// Set in Awake by the first StoreScript to wake; this class never clears it.
            /// </summary>
            public static StoreScript instance = null;

            /// <summary>
            /// Direction flag for FadePingPong: true lowers the glow alpha, false raises it.
            /// </summary>
            private bool glowSwitch = false;
            /// <summary>
            /// Real time of the last glow step; using Time.realtimeSinceStartup keeps the glow
            /// moving even while Time.timeScale is zero.
            /// </summary>
            private float lastGlowTime;
            /// <summary>
            /// Sprite put on an item's base image by the Bought methods to show the item as owned.
            /// </summary>
            public Sprite basePressed;

            /// <summary>
            /// Each shield has a base image, a button and a price label; the unlock methods read
            /// the price from a child named Image under the base's parent, and the Bought methods
            /// restyle all three.
            /// </summary>
            [Header ("Shields")]
            public Image woodenBase;
            public Button woodenButton;
            public Text woodenTextPrice;

            public Image vikingBase;
            public Button vikingButton;
            public Text vikingTextPrice;

            public Image metalBase;
            public Button metalButton;
            public Text metalTextPrice;

            public Image silverBase;
            public Button silverButton;
            public Text silverTextPrice;

            public Image goldBase;
            public Button goldButton;
            public Text goldTextPrice;

            [Header ("PowerUps")]
            public Image superCanecaBase;

            public Button superCanecaButton;
            public Text superCanecaTextPrice;
            public Image superBarrilCervejaBase;
            public Button superBarrilCervejaButton;
            public Text superBarrilCervejaTextPrice;
            public Image coinSuperMagnetBase;
            public Button coinSuperMagnetButton;
            public Text coinSuperMagnetTextPrice;
            public Image superShieldBase;
            public Button superShieldButton;
            public Text superShieldTextPrice;
            public Image scoreBoostBase;
            public Button scoreBoostButton;
            public Text scoreBoostTextPrice;
            public Image capaceteOdinBase;
            public Button capaceteOdinButton;
            public Text capaceteOdinTextPrice;
            public Image tacaRoxaBase;
            public Button tacaRoxaButton;
            public Text tacaRoxaTextPrice;
            public Image tacaDouradaBase;
            public Button tacaDouradaButton;
            public Text tacaDouradaTextPrice;

            [Header ("Misc")]
            public GameObject popupParent;
            public Text popUpTitle;
            public Text popUpText1;
            public Text popUpText2;
            public Text storeTitleText;

            /// <summary>
            /// Action run by ConfirmPopup; each ShowPopup call replaces it, and passing no callback
            /// clears it.
            /// </summary>
            private ConfirmPopup _confirmCallback;
            /// <summary>
            /// Card given to the latest ShowPopup; RevealCard and BuyCard act on it, and any
            /// ShowPopup call without a card resets it to null.
            /// </summary>
            private CharacterCard _selectedChar;

            //rewarded ad
            private bool doubleMugs = false;
            /// <summary>
            /// Set together with or instead of doubleMugs just before an ad; OnV4VCResult reads
            /// both to pick the reward and then resets them.
            /// </summary>
            private bool addMugs = false;
            /// <summary>
            /// Soomla item id chosen by an unlock method; yesBuyItem sends it to BuyItem and clears
            /// it only when that call returns without throwing.
            /// </summary>
            string				itemIdToBuy	= string.Empty;
            /// <summary>
            /// Arguments for AdColony.Configure; ConfigureZoneString fills appId and zoneID right
            /// before that call, and zoneID is reused by every availability check and ShowV4VC
            /// call.
            /// </summary>
            private string appVersion = "1.0";
            private string appId = string.Empty;
            private string zoneID = string.Empty;


            /*
             * INITIAL LOAD
             */

            void Awake ()
            {
                // The first instance claims the static slot; a later one removes only this
                // component with Destroy(this), so its GameObject and other components stay in the
                // scene.
                if (instance == null) {
                    instance = this;
                } else {
                    Destroy (this);
                }

                // Seeds the glow timer so the first Update measures from Awake rather than from
                // zero.
                lastGlowTime = Time.realtimeSinceStartup;
            }

            void Start ()
            {
                // A missing key reads as 0, so music plays by default; writing the value back
                // normalizes it, e.g. a stored 2 counts as unmuted and is rewritten as 0.
                bool isMusicMuted = PlayerPrefs.GetInt ("MUTE_MUSIC", 0) == 1;
                if (!isMusicMuted) {
                    musicSource.Play ();
                }
                PlayerPrefs.SetInt ("MUTE_MUSIC", isMusicMuted ? 1 : 0);
                musicOff.SetActive (isMusicMuted);

                // Read and normalized the same way as the music flag, but here it only drives the
                // soundOff indicator.
                bool isSfxMuted = PlayerPrefs.GetInt ("MUTE_SFX", 0) == 1;
                PlayerPrefs.SetInt ("MUTE_SFX", isSfxMuted ? 1 : 0);
                soundOff.SetActive (isSfxMuted);

                // Fills both counters from MasterManager, whose instance must already be set when
                // Start runs.
                UpdateLivesAndMugs ();

                //initialize ViL Store
                Initialize ();
            }

            void Update ()
            {
                // The 0.001 s gap lets a step run at most once per millisecond of real time, which
                // in practice is nearly every frame; the glow only animates while the arrow object
                // is active.
                if (arrowGlow.gameObject.activeSelf && Time.realtimeSinceStartup > lastGlowTime + 0.001f) {
                    lastGlowTime = Time.realtimeSinceStartup;
                    FadePingPong (arrowGlow);
                }

            }

            /// <summary>
            /// Plays the logo animation at once and again every 5 s; each call to Init adds one
            /// more repeating schedule, so calling it twice plays the clip from two schedules.
            /// </summary>
            public void Init ()
            {
                InvokeRepeating ("abanarLogo", 0, 5f);

                SetTutorialButtonText ();
            }

            /// <summary>
            /// A missing tutorial key reads as 1, so the tutorial counts as on until the player
            /// turns it off.
            /// </summary>
            void SetTutorialButtonText ()
            {
                if (PlayerPrefs.GetInt ("tutorial", 1) == 1) {
                    tutorialButtonText.text = "Tutorial On";
                } else {
                    tutorialButtonText.text = "Tutorial Off";
                }
            }

            /// <summary>
            /// Called by Init's InvokeRepeating; logo needs an Animation component with a clip
            /// named logo, or GetComponent returns null and Play throws.
            /// </summary>
            void abanarLogo ()
            {
                logo.GetComponent<Animation> ().Play ("logo");
            }



            /*
             * GENERAL
             */

            public void changePanel (GameObject panelToEnable)
            {
                // The title is the GameObject's name, so a panel's name in the scene is the text
                // the player sees.
                titulo.text = panelToEnable.name;

                // Keeps the outgoing panel for back(); passing the panel that is already shown
                // makes lastPanelEnabled and enabledPanel the same object.
                lastPanelEnabled = enabledPanel;

                // Deactivating before activating means passing the current panel leaves it visible
                // instead of hidden.
                enabledPanel.SetActive(false);
                panelToEnable.SetActive(true);

                enabledPanel = panelToEnable;
            }

            /// <summary>
            /// Switches the menu to character selection: white background and logo replace the
            /// normal ones, the store icon slides down, tap-to-play hides, and MasterManager's
            /// cardsManager loads the viking cards under vikingCardsParent.
            /// </summary>
            public void loadScene1 ()
            {
                realBackgroundBranco.SetActive (true);
                logoBranco.SetActive (true);
                backgroundImg.SetActive (false);
                logo.SetActive (false);

                chooseYourViking.SetActive(true);
                painelCartas.SetActive(true);

                panel.GetComponent<Animator> ().Play ("icon_store_down");

                buttonTapToPlay.SetActive(false);
                textTapToPlay.SetActive(false);

                MasterManager.instance.cardsManager.LoadVikingCards(vikingCardsParent.transform);
            }

            /// <summary>
            /// Undoes each SetActive made by loadScene1 and slides the store icon back up with
            /// icon_store_up.
            /// </summary>
            public void BackToMainMenu()
            {
                realBackgroundBranco.SetActive(false);
                logoBranco.SetActive(false);
                backgroundImg.SetActive(true);
                logo.SetActive(true);

                chooseYourViking.SetActive(false);
                painelCartas.SetActive(false);

                panel.GetComponent<Animator>().Play("icon_store_up");

                buttonTapToPlay.SetActive(true);
                textTapToPlay.SetActive(true);
            }

            /// <summary>
            /// Saves the chosen theme to PlayerPrefs under theme, where it persists across the
            /// scene change, and switches on the loading screen, spinner and text before the load
            /// is scheduled.
            /// </summary>
            public void loadRealGame (string theme)
            {
                chooseYourViking.SetActive(false);
                painelCartas.SetActive(false);
                loadingScreen.SetActive(true);
                loadingObj.SetActive(true);
                loadingText.SetActive(true);

                loadingObj.GetComponent<Animator>().Play ("loading_rotation");

                PlayerPrefs.SetString ("theme", theme);

                // The scene load starts 0.25 s later, after the loading screen has been activated
                // and the rotation animation has started.
                Invoke ("LoadGame", 0.25f);
            }

            /// <summary>
            /// Starts loading the scene named game asynchronously; this menu stays on screen until
            /// Unity finishes and switches scenes.
            /// </summary>
            private void LoadGame ()
            {
                Application.LoadLevelAsync ("game");
            }

            /*
             * OPTIONS PANEL
             */

            public void clickOptions (GameObject disablePanel)
            {
                // Sets enabledPanel to OptionsPanel before the delayed swap in clickOnOptions,
                // because changePanelToOptions never sets it; back() then takes its first branch
                // and closes the store.
                titulo.text = "Options";

                enabledPanel = OptionsPanel;

                // Logs the panel name to the Unity console each time options open.
                Debug.Log (enabledPanel.name);

                clickOnOptions (disablePanel);
            }


            /*
             * BUY HEARTS AND BEER PANELS
             */
            public void setaCima ()
            {
                // Closed state: plays store1, marks the store half open, hides the glow and tap
                // text, switches to the white background, and flips the arrow 0.2 s later through
                // viraSeta.
                if (storeAnim == false && storeAnimFull == false) {
                    panel.GetComponent<Animator> ().Play ("store1");
                    storeAnim = true;

                    textTapToPlay.SetActive (false);

                    arrowGlow.gameObject.SetActive (false);
                    Invoke ("viraSeta", 0.2f);
                    backgroundImg.SetActive (false);
                    logo.SetActive (false);
                    realBackgroundBranco.SetActive (true);
                    logoBranco.SetActive (true);

                } else if (storeAnim == true && storeAnimFull == false) {
                    // Half open state: plays store2 to close, restores the glow and normal
                    // background, flips the arrow back 0.2 s later, and resets enabledPanel to
                    // StorePanel.
                    panel.GetComponent<Animator> ().Play ("store2");
                    storeAnim = false;
                    arrowGlow.gameObject.SetActive (true);
                    Invoke ("viraSetaInverse", 0.2f);

                    textTapToPlay.SetActive (true);

                    enabledPanel = StorePanel;

                    backgroundImg.SetActive (true);
                    logo.SetActive (true);
                    realBackgroundBranco.SetActive (false);
                    logoBranco.SetActive (false);

                } else if (storeAnim == false && storeAnimFull == true) {
                    // Full view state: hides every store panel, including whichever one
                    // enabledPanel points at, slides down with storeUIfullDown and clears both
                    // flags; changePanelToInitial runs 1 s after the slide starts. With both flags
                    // true no branch matches and nothing happens.
                    panelInicialStore.SetActive (true);
                    panelTitulo.SetActive (false);
                    OptionsPanel.SetActive (false);
                    enabledPanel.SetActive (false);
                    panel.GetComponent<Animator> ().Play ("storeUIfullDown");
                    storeAnimFull = false;
                    storeAnim = false;
                    Invoke ("changePanelToInitial", 1f);
                    arrowGlow.gameObject.SetActive (true);
                    Invoke ("viraSetaInverse", 0.2f);

                    textTapToPlay.SetActive (true);

                    enabledPanel = StorePanel;
                    backgroundImg.SetActive (true);
                    logo.SetActive (true);
                    realBackgroundBranco.SetActive (false);
                    logoBranco.SetActive (false);

                }
            }

            /// <summary>
            /// Runs 0.2 s after the store closes: resets the glow arrow to scale 1.3, plays the
            /// reverse arrow flip and shows the tap-to-play button again.
            /// </summary>
            public void viraSetaInverse ()
            {
                Vector3 originalScale = new Vector3 (1.3f, 1.3f, 1);
                arrowGlow.transform.localScale = originalScale;
                painelSeta.GetComponent<Animation> ().Play ("setaCima180Inverse");

                buttonTapToPlay.SetActive (true);
            }

            /// <summary>
            /// Runs 0.2 s after the store half opens: flips the arrow and hides tap-to-play while
            /// the store is showing.
            /// </summary>
            public void viraSeta ()
            {
                painelSeta.GetComponent<Animation> ().Play ("setaCima180");

                buttonTapToPlay.SetActive (false);
            }

            /// <summary>
            /// First step of opening the full store: refresh the counters, play store2, mark the
            /// full view and remember the panel to hide; changePanelToStore finishes the swap 0.1 s
            /// later.
            /// </summary>
            public void clickOnStore (GameObject panelDisable)
            {
                UpdateLivesAndMugs ();

                titulo.text = "Store";
                panel.GetComponent<Animator> ().Play ("store2");
                storeAnim = false;
                storeAnimFull = true;
                panelToDisable = panelDisable;
                Invoke ("changePanelToStore", 0.1f);
            }

            /// <summary>
            /// Same two-step opening as clickOnStore, finished by changePanelToOptions 0.1 s later;
            /// the tutorial label is refreshed now so it is current when options appear.
            /// </summary>
            public void clickOnOptions (GameObject panelDisable)
            {
                panel.GetComponent<Animator> ().Play ("store2");
                storeAnim = false;
                storeAnimFull = true;

                panelToDisable = panelDisable;

                Invoke ("changePanelToOptions", 0.1f);

                SetTutorialButtonText ();
            }

            /// <summary>
            /// Same two-step opening for credits, finished by changePanelToCredits 0.1 s later; the
            /// tutorial label refresh mirrors clickOnOptions.
            /// </summary>
            public void clickOnCredits (GameObject panelDisable)
            {
                panel.GetComponent<Animator> ().Play ("store2");
                storeAnim = false;
                storeAnimFull = true;

                panelToDisable = panelDisable;

                Invoke ("changePanelToCredits", 0.1f);

                SetTutorialButtonText ();
            }

            /// <summary>
            /// Delayed half of clickOnCredits, so it hides the panelToDisable stored there;
            /// enabledPanel stays as it was, and back() hides creditsPanel in every branch.
            /// </summary>
            void changePanelToCredits ()
            {
                painelSeta.SetActive (false);
                panelToDisable.SetActive (false);
                creditsPanel.SetActive (true);
                panel.GetComponent<Animator> ().Play ("storeUIfull");
                storeAnimFull = true;
            }

            /// <summary>
            /// Swaps StorePanel for the power-ups panel at once, with no animation, and records
            /// StorePanel as the panel back() returns to.
            /// </summary>
            public void ClickOnPowerups()
            {
                lastPanelEnabled = StorePanel;
                enabledPanel = PowerUpsPanel;
                panelToDisable = StorePanel;

                panelToDisable.SetActive(false);

                enabledPanel.SetActive(true);

                storeTitleText.text = "Power Ups";
            }

            /// <summary>
            /// Same immediate swap for shields; trataPainelShields then restyles every shield
            /// already owned in Soomla's inventory, since the panel's look is only updated by code.
            /// </summary>
            public void ClickOnShields()
            {
                lastPanelEnabled = StorePanel;
                enabledPanel = ShieldsPanel;
                panelToDisable = StorePanel;

                panelToDisable.SetActive(false);

                enabledPanel.SetActive(true);
                trataPainelShields();

                storeTitleText.text = "Shields";
            }

            /// <summary>
            /// Same immediate swap to the free beer panel, with StorePanel as the back target.
            /// </summary>
            public void ClickOnFreeBeer()
            {
                lastPanelEnabled = StorePanel;
                enabledPanel = FreebeerPanel;
                panelToDisable = StorePanel;

                panelToDisable.SetActive(false);

                enabledPanel.SetActive(true);

                storeTitleText.text = "Free Beer";
            }

            /// <summary>
            /// Same immediate swap to the cards panel, with StorePanel as the back target.
            /// </summary>
            public void ClickOnCards()
            {
                lastPanelEnabled = StorePanel;
                enabledPanel = CardsPanel;
                panelToDisable = StorePanel;

                panelToDisable.SetActive(false);

                enabledPanel.SetActive(true);

                storeTitleText.text = "Cards";
            }


            /// <summary>
            /// Delayed half of clickOnStore; sets enabledPanel first so back() sees the store,
            /// hides the arrow panel and the remembered panel, then plays storeUIfull.
            /// </summary>
            void changePanelToStore ()
            {
                enabledPanel = StorePanel;
                painelSeta.SetActive (false);
                panelToDisable.SetActive (false);
                panelTitulo.SetActive (true);
                StorePanel.SetActive (true);
                panel.GetComponent<Animator> ().Play ("storeUIfull");
                storeAnimFull = true;

                storeTitleText.text = "Store";
            }

            /// <summary>
            /// Delayed half of clickOnOptions; it leaves enabledPanel alone, so the caller must set
            /// it, as clickOptions does with OptionsPanel.
            /// </summary>
            void changePanelToOptions ()
            {
                painelSeta.SetActive (false);
                panelToDisable.SetActive (false);
                OptionsPanel.SetActive (true);
                panel.GetComponent<Animator> ().Play ("storeUIfull");
                storeAnimFull = true;
            }

            /// <summary>
            /// Invoked 1 s after setaCima's full-view collapse; hides the store content and title
            /// and shows the initial store panel again.
            /// </summary>
            void changePanelToInitial ()
            {
                StorePanel.SetActive (false);
                panelTitulo.SetActive (false);
                panelInicialStore.SetActive (true);
            }

            /// <summary>
            /// Routes by enabledPanel: store or options closes the store through setaCima, a buy
            /// panel returns to StorePanel, and anything else swaps back to lastPanelEnabled.
            /// </summary>
            public void back ()
            {
                if (enabledPanel == StorePanel || enabledPanel == OptionsPanel) {
                    // The arrow panel is shown again because the changePanelTo methods hid it;
                    // setaCima then picks its full-view or half-open branch from the two flags.
                    painelSeta.SetActive (true);
                    setaCima ();
                } else if (enabledPanel == buyBeerPanel || enabledPanel == buyHeartsPanel) {
                    // Both buy panels are hidden whichever one was open, and storeAnimFull stays
                    // true so the next back collapses the whole view.
                    painelSeta.SetActive (false);
                    titulo.text = "Store";
                    StorePanel.SetActive (true);
                    storeAnimFull = true;
                    buyBeerPanel.SetActive (false);
                    buyHeartsPanel.SetActive (false);
                    enabledPanel = StorePanel;
                } else {
                    // Trace: from Store, ClickOnPowerups sets last=Store and enabled=PowerUps;
                    // back here hides PowerUps, shows Store and swaps them to enabled=Store,
                    // last=PowerUps. With lastPanelEnabled null the panel is only hidden and
                    // enabledPanel still points to it.
                    painelSeta.SetActive (false);
                    enabledPanel.SetActive (false);
                    if (lastPanelEnabled != null) {
                        lastPanelEnabled.SetActive (true);
                        titulo.text = lastPanelEnabled.name;
                        GameObject enabledPanelAux = enabledPanel;
                        enabledPanel = lastPanelEnabled;
                        lastPanelEnabled = enabledPanelAux;
                    }
                }

                // Credits are never tracked by enabledPanel, so every back call hides them.
                creditsPanel.SetActive (false);
            }

            public void onCurrencyBalanceChanged (VirtualCurrency virtualCurrency, int balance, int amountAdded)
            {
                // Ignores the event arguments and rereads both balances by item id; concatenating
                // with the empty string turns each int into its decimal text.
                beerInv.text = "" + StoreInventory.GetItemBalance ("beer");
                heartInv.text = "" + StoreInventory.GetItemBalance ("heart");
            }

            public void onGoodBalanceChanged (VirtualGood good, int balance, int amountAdded)
            {
                // Only the panel currently open is restyled, and only when exactly one unit was
                // added; a change of 2 or a removal of -1 leaves the UI as is, and shields are
                // caught up by trataPainelShields when their panel opens.
                if (enabledPanel == ShieldsPanel)
                {
                    if (good.ItemId == "wooden_shield")
                    {
                        if (amountAdded == 1)
                        {
                            woodenShieldBought();
                        }
                    }
                    else if (good.ItemId == "viking_shield")
                    {
                        if (amountAdded == 1)
                        {
                            vikingShieldBought();
                        }
                    }
                    else if (good.ItemId == "metal_shield")
                    {
                        if (amountAdded == 1)
                        {
                            metalShieldBought();
                        }
                    }
                    else if (good.ItemId == "silver_shield")
                    {
                        if (amountAdded == 1)
                        {
                            silverShieldBought();
                        }
                    }
                    else if (good.ItemId == "gold_shield")
                    {
                        if (amountAdded == 1)
                        {
                            goldShieldBought();
                        }
                    }
                }
                else if (enabledPanel == PowerUpsPanel)
                {
                    // Same mapping for power-ups: each known id calls its Bought method, and any
                    // other id falls through with no effect.
                    if (good.ItemId == "super_caneca")
                    {
                        if (amountAdded == 1)
                        {
                            SuperCanecaBought();
                        }
                    }
                    else if (good.ItemId == "super_barril_cerveja")
                    {
                        if (amountAdded == 1)
                        {
                            SuperBarrilCervejaBought();
                        }
                    }
                    else if (good.ItemId == "coin_super_magnet")
                    {
                        if (amountAdded == 1)
                        {
                            CoinSuperMagnetBought();
                        }
                    }
                    else if (good.ItemId == "super_shield")
                    {
                        if (amountAdded == 1)
                        {
                            SuperShieldBought();
                        }
                    }
                    else if (good.ItemId == "score_booster")
                    {
                        if (amountAdded == 1)
                        {
                            ScoreBoostBought();
                        }
                    }
                    else if (good.ItemId == "capacete_odin")
                    {
                        if (amountAdded == 1)
                        {
                            CapaceteOdinBought();
                        }
                    }
                    else if (good.ItemId == "taca_roxa")
                    {
                        if (amountAdded == 1)
                        {
                            TacaRoxaBought();
                        }
                    }
                    else if (good.ItemId == "taca_dourada")
                    {
                        if (amountAdded == 1)
                        {
                            TacaDouradaBought();
                        }
                    }
                }
            }

            public void notEnoughBeerYes ()
            {
                // Closes the not-enough-beer panel and opens the beer shop; ShowBuyBeer also hides
                // the shared popup and drops its callback.
                painelNotEnoughBeer.SetActive (false);
                ShowBuyBeer ();
            }

            public void notEnoughBeerNo ()
            {
                // Only closes the panel; nothing else about the pending purchase changes.
                painelNotEnoughBeer.SetActive (false);
            }


            /*
             * check itam buy
             */
            public void yesBuyItem ()
            {
                // Sends the id chosen by an unlock method to Soomla; if BuyItem throws, the error
                // is only logged and both the id and the confirm panel stay, so confirming again
                // retries the same item.
                try
                {
                    StoreInventory.BuyItem(itemIdToBuy);
                    itemIdToBuy = string.Empty;
                    painelConfirmItemBuy.SetActive(false);
                }
                catch (Exception ex)
                {
                    Debug.LogError("SOOMLA/UNITY " + ex.Message);
                }
            }

            public void noCancelItemBuy ()
            {
                // Hides the confirm panel but keeps itemIdToBuy; the next unlock call overwrites
                // it.
                painelConfirmItemBuy.SetActive (false);
            }

            /*
             * COMPRA BEER
             */
            public void buy2500Beers ()
            {
                // Each beer pack method sends one fixed Soomla id to BuyItem and only logs a
                // failure; nothing in these methods updates the counters.
                try
                {
                    StoreInventory.BuyItem("beer2500");
                }
                catch (Exception ex)
                {
                    Debug.LogError("SOOMLA/UNITY " + ex.Message);
                }
            }

            public void buy7500Beers ()
            {
                try
                {
                    StoreInventory.BuyItem("beer7500");
                }
                catch (Exception ex)
                {
                    Debug.LogError("SOOMLA/UNITY " + ex.Message);
                }
            }

            public void buy15000Beers ()
            {
                try
                {
                    StoreInventory.BuyItem("beer15000");
                }
                catch (Exception ex)
                {
                    Debug.LogError("SOOMLA/UNITY " + ex.Message);
                }
            }

            public void buy50000Beers ()
            {
                try
                {
                    StoreInventory.BuyItem("beer50000");
                }
                catch (Exception ex)
                {
                    Debug.LogError("SOOMLA/UNITY " + ex.Message);
                }
            }

            public void buy100000Beers ()
            {
                try
                {
                    StoreInventory.BuyItem("beer100000");
                }
                catch (Exception ex)
                {
                    Debug.LogError("SOOMLA/UNITY " + ex.Message);
                }
            }

            /*
             * COMPRA HEART
             */

            public void buy5Hearts ()
            {
                // Heart packs follow the same pattern with their own fixed ids.
                try
                {
                    StoreInventory.BuyItem("heart5");
                }
                catch (Exception ex)
                {
                    Debug.LogError("SOOMLA/UNITY " + ex.Message);
                }
            }

            public void buy12Hearts ()
            {
                try
                {
                    StoreInventory.BuyItem("heart12");
                }
                catch (Exception ex)
                {
                    Debug.LogError("SOOMLA/UNITY " + ex.Message);
                }
            }

            public void buy25Hearts ()
            {
                try
                {
                    StoreInventory.BuyItem("heart25");
                }
                catch (Exception ex)
                {
                    Debug.LogError("SOOMLA/UNITY " + ex.Message);
                }
            }

            public void buy50Hearts ()
            {
                try
                {
                    StoreInventory.BuyItem("heart50");
                }
                catch (Exception ex)
                {
                    Debug.LogError("SOOMLA/UNITY " + ex.Message);
                }
            }

            public void buy100Hearts ()
            {
                try
                {
                    StoreInventory.BuyItem("heart100");
                }
                catch (Exception ex)
                {
                    Debug.LogError("SOOMLA/UNITY " + ex.Message);
                }
            }

            public void buy300Hearts ()
            {
                try
                {
                    StoreInventory.BuyItem("heart300");
                }
                catch (Exception ex)
                {
                    Debug.LogError("SOOMLA/UNITY " + ex.Message);
                }
            }

            /*
             * FREE HEART
             */
            public void facebookLike ()
            {
            }

            public void facebookShare ()
            {
            }

            public void twitterFollow ()
            {
            }



            /*
            * PowerUp
            */
            // painel buy item magic itens
            void trataPainelPowerUps ()
            {
                // Marks each power-up with a positive Soomla balance as bought; items at zero keep
                // their current look, because nothing here restores an unbought style.
                if (StoreInventory.GetItemBalance("super_caneca") > 0)
                {
                    SuperCanecaBought();
                }
                if (StoreInventory.GetItemBalance("super_barril_cerveja") > 0)
                {
                    SuperBarrilCervejaBought();
                }
                if (StoreInventory.GetItemBalance("coin_super_magnet") > 0)
                {
                    CoinSuperMagnetBought();
                }
                if (StoreInventory.GetItemBalance("super_shield") > 0)
                {
                    SuperShieldBought();
                }
                if (StoreInventory.GetItemBalance("score_booster") > 0)
                {
                    ScoreBoostBought();
                }
                if (StoreInventory.GetItemBalance("capacete_odin") > 0)
                {
                    CapaceteOdinBought();
                }
                if (StoreInventory.GetItemBalance("taca_roxa") > 0)
                {
                    TacaRoxaBought();
                }
                if (StoreInventory.GetItemBalance("taca_dourada") > 0)
                {
                    TacaDouradaBought();
                }
            }

            public void unlockSuperCaneca ()
            {
                // The superMugActive flag blocks a second purchase; once it is 1 the method
                // returns before reading the price.
                if (PlayerPrefs.GetInt ("superMugActive", 0) == 1) {
                    return;
                }

                Transform parentObject = superCanecaButton.transform.parent;

                // Price comes from the Text under the sibling named Image; int.Parse throws
                // FormatException if that text is not a plain integer, and a missing Image child
                // ends in a NullReferenceException.
                int price = int.Parse (parentObject.FindChild ("Image").GetComponentInChildren<Text> ().text);
                int mugsAtual = MasterManager.instance.GetMugs ();
                
                //verifica se pode comprar
                if (mugsAtual >= price) {
                    // Trace: 3000 mugs and a price of 1200 leave 1800, shown as 01800; the button
                    // stops being interactable, superMugActive is stored as 1, and itemIdToBuy is
                    // set for yesBuyItem.
                    superCanecaButton.interactable = false;
                    
                    mugsAtual = mugsAtual - price;
                    
                    MasterManager.instance.UpdateMugs (mugsAtual);
                    mugs.text = mugsAtual.ToString ("00000");
                    
                    PlayerPrefs.SetInt ("superMugActive", 1);
                    itemIdToBuy = "super_caneca";
                } else {
                    // Short of mugs, the popup offers the beer shop, with ShowBuyBeer as the
                    // confirm callback.
                    ShowPopup (true, null, "Not enough beer!", "You need " + price.ToString () + " beers", "Buy more beer?", ShowBuyBeer);
                }
            }

            public void unlockSuperBarrilCerveja ()
            {
                // Same steps as unlockSuperCaneca, guarded by the superBeerActive flag.
                if (PlayerPrefs.GetInt ("superBeerActive", 0) == 1) {
                    return;
                }

                Transform parentObject = superBarrilCervejaButton.transform.parent;

                int price = int.Parse (parentObject.FindChild ("Image").GetComponentInChildren<Text> ().text);
                int mugsAtual = MasterManager.instance.GetMugs ();
                
                //verifica se pode comprar
                if (mugsAtual >= price) {
                    
                    superBarrilCervejaButton.interactable = false;
                    
                    mugsAtual = mugsAtual - price;
                    
                    MasterManager.instance.UpdateMugs (mugsAtual);

                    mugs.text = mugsAtual.ToString ("00000");

                    PlayerPrefs.SetInt ("superBeerActive", 1);
                    itemIdToBuy = "super_barril_cerveja";
                } else {
                    ShowPopup (true, null, "Not enough beer!", "You need " + price.ToString () + " beers", "Buy more beer?", ShowBuyBeer);
                }
            }

            public void unlockCoinSuperMagnet ()
            {
                // Same steps, guarded by superMagnetActive; a price equal to the balance is enough
                // and leaves 0 mugs, shown as 00000.
                if (PlayerPrefs.GetInt ("superMagnetActive", 0) == 1) {
                    return;
                }

                Transform parentObject = coinSuperMagnetButton.transform.parent;

                int price = int.Parse (parentObject.FindChild ("Image").GetComponentInChildren<Text> ().text);
                int mugsAtual = MasterManager.instance.GetMugs ();
                
                //verifica se pode comprar
                if (mugsAtual >= price) {
                    
                    coinSuperMagnetButton.interactable = false;
                    
                    mugsAtual = mugsAtual - price;
                    
                    MasterManager.instance.UpdateMugs (mugsAtual);
                    
                    mugs.text = mugsAtual.ToString ("00000");
                    
                    PlayerPrefs.SetInt ("superMagnetActive", 1);
                    itemIdToBuy = "coin_super_magnet";
                } else {
                    ShowPopup (true, null, "Not enough beer!", "You need " + price.ToString () + " beers", "Buy more beer?", ShowBuyBeer);
                }
            }

            public void unlockSuperShield ()
            {
                // Same steps, guarded by superShieldActive.
                if (PlayerPrefs.GetInt ("superShieldActive", 0) == 1) {
                    return;
                }

                Transform parentObject = superShieldButton.transform.parent;
                
                int price = int.Parse (parentObject.FindChild ("Image").GetComponentInChildren<Text> ().text);
                int mugsAtual = MasterManager.instance.GetMugs ();
                
                //verifica se pode comprar
                if (mugsAtual >= price) {
                    
                    superShieldButton.interactable = false;
                    
                    mugsAtual = mugsAtual - price;
                    
                    MasterManager.instance.UpdateMugs (mugsAtual);
                    
                    mugs.text = mugsAtual.ToString ("00000");
                    
                    PlayerPrefs.SetInt ("superShieldActive", 1);
                    itemIdToBuy = "super_shield";
                } else {
                    ShowPopup (true, null, "Not enough beer!", "You need " + price.ToString () + " beers", "Buy more beer?", ShowBuyBeer);
                }
            }

            public void unlockScoreBoost ()
            {
                // Same steps, guarded by scoreBoosterActive.
                if (PlayerPrefs.GetInt ("scoreBoosterActive", 0) == 1) {
                    return;
                }

                Transform parentObject = scoreBoostButton.transform.parent;
                
                int price = int.Parse (parentObject.FindChild ("Image").GetComponentInChildren<Text> ().text);
                int mugsAtual = MasterManager.instance.GetMugs ();
                
                //verifica se pode comprar
                if (mugsAtual >= price) {
                    
                    scoreBoostButton.interactable = false;
                    
                    mugsAtual = mugsAtual - price;
                    
                    MasterManager.instance.UpdateMugs (mugsAtual);
                    
                    mugs.text = mugsAtual.ToString ("00000");
                    
                    PlayerPrefs.SetInt ("scoreBoosterActive", 1);
                    itemIdToBuy = "score_booster";
                } else {
                    ShowPopup (true, null, "Not enough beer!", "You need " + price.ToString () + " beers", "Buy more beer?", ShowBuyBeer);
                }
            }

            public void unlockCapaceteOdin ()
            {
                // Same steps, guarded by odinHelmetActive.
                if (PlayerPrefs.GetInt ("odinHelmetActive", 0) == 1) {
                    return;
                }

                Transform parentObject = capaceteOdinButton.transform.parent;

                int price = int.Parse (parentObject.FindChild ("Image").GetComponentInChildren<Text> ().text);
                int mugsAtual = MasterManager.instance.GetMugs ();
                
                //verifica se pode comprar
                if (mugsAtual >= price) {
                    capaceteOdinButton.interactable = false;
                    
                    mugsAtual = mugsAtual - price;
                    
                    MasterManager.instance.UpdateMugs (mugsAtual);
                    
                    mugs.text = mugsAtual.ToString ("00000");

                    PlayerPrefs.SetInt ("odinHelmetActive", 1);
                    itemIdToBuy = "capacete_odin";
                } else {
                    ShowPopup (true, null, "Not enough beer!", "You need " + price.ToString () + " beers", "Buy more beer?", ShowBuyBeer);
                }
            }

            public void unlockTacaRoxa ()
            {
                // Same steps, guarded by purpleCupActive.
                if (PlayerPrefs.GetInt ("purpleCupActive", 0) == 1) {
                    return;
                }

                Transform parentObject = tacaRoxaButton.transform.parent;

                int price = int.Parse (parentObject.FindChild ("Image").GetComponentInChildren<Text> ().text);
                int mugsAtual = MasterManager.instance.GetMugs ();
                
                //verifica se pode comprar
                if (mugsAtual >= price) {
                    tacaRoxaButton.interactable = false;
                    
                    mugsAtual = mugsAtual - price;
                    
                    MasterManager.instance.UpdateMugs (mugsAtual);
                    
                    mugs.text = mugsAtual.ToString ("00000");
                    
                    PlayerPrefs.SetInt ("purpleCupActive", 1);
                    itemIdToBuy = "taca_roxa";
                } else {
                    ShowPopup (true, null, "Not enough beer!", "You need " + price.ToString () + " beers", "Buy more beer?", ShowBuyBeer);
                }
            }

            public void unlockTacaDourada ()
            {
                // Same steps, guarded by goldenCupActive.
                if (PlayerPrefs.GetInt ("goldenCupActive", 0) == 1) {
                    return;
                }

                Transform parentObject = tacaDouradaButton.transform.parent;

                int price = int.Parse (parentObject.FindChild ("Image").GetComponentInChildren<Text> ().text);
                int mugsAtual = MasterManager.instance.GetMugs ();
                
                //verifica se pode comprar
                if (mugsAtual >= price) {
                    tacaDouradaButton.interactable = false;
                    
                    mugsAtual = mugsAtual - price;
                    
                    MasterManager.instance.UpdateMugs (mugsAtual);
                    
                    mugs.text = mugsAtual.ToString ("00000");
                    
                    PlayerPrefs.SetInt ("goldenCupActive", 1);
                    itemIdToBuy = "taca_dourada";
                } else {
                    ShowPopup (true, null, "Not enough beer!", "You need " + price.ToString () + " beers", "Buy more beer?", ShowBuyBeer);
                }
            }

            /*
             * PowerUp - muda no painel ou no visual do panel dependendo do item comprado
             */
            void SuperCanecaBought ()
            {
                // Puts basePressed on the base, turns off the Button component so it stops
                // handling clicks, and replaces the price with Bought; nothing here reverts it.
                superCanecaBase.sprite = basePressed;
                superCanecaButton.enabled = false;
                superCanecaTextPrice.text = "Bought";
            }

            void SuperBarrilCervejaBought ()
            {
                // Same restyle for superBarrilCerveja.
                superBarrilCervejaBase.sprite = basePressed;
                superBarrilCervejaButton.enabled = false;
                superBarrilCervejaTextPrice.text = "Bought";
            }

            void CoinSuperMagnetBought ()
            {
                // Same restyle for coinSuperMagnet.
                coinSuperMagnetBase.sprite = basePressed;
                coinSuperMagnetButton.enabled = false;
                coinSuperMagnetTextPrice.text = "Bought";
            }

            void SuperShieldBought ()
            {
                // Same restyle for superShield.
                superShieldBase.sprite = basePressed;
                superShieldButton.enabled = false;
                superShieldTextPrice.text = "Bought";
            }

            void ScoreBoostBought ()
            {
                // Same restyle for scoreBoost.
                scoreBoostBase.sprite = basePressed;
                scoreBoostButton.enabled = false;
                scoreBoostTextPrice.text = "Bought";
            }

            void CapaceteOdinBought ()
            {
                // Same restyle for capaceteOdin.
                capaceteOdinBase.sprite = basePressed;
                capaceteOdinButton.enabled = false;
                capaceteOdinTextPrice.text = "Bought";
            }

            void TacaRoxaBought ()
            {
                // Same restyle for tacaRoxa.
                tacaRoxaBase.sprite = basePressed;
                tacaRoxaButton.enabled = false;
                tacaRoxaTextPrice.text = "Bought";
            }

            void TacaDouradaBought ()
            {
                // Same restyle for tacaDourada.
                tacaDouradaBase.sprite = basePressed;
                tacaDouradaButton.enabled = false;
                tacaDouradaTextPrice.text = "Bought";
            }


            /*
             *SHIELDS
             */
            void trataPainelShields ()
            {
                // Reads ownership from Soomla's inventory rather than PlayerPrefs; every shield
                // with a positive balance is restyled and the rest are left untouched.
                if (StoreInventory.GetItemBalance ("wooden_shield") > 0) {
                    woodenShieldBought ();
                }
                if (StoreInventory.GetItemBalance ("viking_shield") > 0) {
                    vikingShieldBought ();
                }
                if (StoreInventory.GetItemBalance ("metal_shield") > 0) {
                    metalShieldBought ();
                }
                if (StoreInventory.GetItemBalance ("silver_shield") > 0) {
                    silverShieldBought ();
                }
                if (StoreInventory.GetItemBalance ("gold_shield") > 0) {
                    goldShieldBought ();
                }
            }



            public void unlockWoodenShield ()
            {
                // pega o objeto vinculado ao botao do shield selecionado
                // pega o objeto pai
                Transform parentObject = woodenBase.transform.parent;
                // pega o texto vinculado a um objeto chamado Image              
                int price = Int32.Parse (parentObject.FindChild ("Image").GetComponentInChildren<Text> ().text);
                // Unlike the power-ups, shields only ask for confirmation here: the confirm panel
                // opens and itemIdToBuy is set, and yesBuyItem makes the Soomla purchase. Mugs are
                // compared but not subtracted in this method.
                int mugsAtual = MasterManager.instance.GetMugs ();


                
                //verifica se pode comprar
                if (price <= mugsAtual) {
                    // A price equal to the balance passes, e.g. price 500 with 500 mugs opens the
                    // confirm panel.
                    painelConfirmItemBuy.SetActive (true);
                    itemIdToBuy = "wooden_shield";
                } else {
                    ShowPopup (true, null, "Not enough beer!", "You need " + price.ToString () + " beers", "Buy more beer?", ShowBuyBeer);
                }
            }

            public void unlockVikingShield ()
            {
                // pega o objeto vinculado ao botao do shield selecionado
                // pega o objeto pai
                Transform parentObject = vikingBase.transform.parent;
                // pega o texto vinculado a um objeto chamado Image              
                int price = Int32.Parse (parentObject.FindChild ("Image").GetComponentInChildren<Text> ().text);
                // Same check-then-confirm flow as unlockWoodenShield, for viking_shield.
                int mugsAtual = MasterManager.instance.GetMugs ();
                
                //verifica se pode comprar
                if (price <= mugsAtual) {
                    painelConfirmItemBuy.SetActive (true);
                    itemIdToBuy = "viking_shield";
                } else {
                    ShowPopup (true, null, "Not enough beer!", "You need " + price.ToString () + " beers", "Buy more beer?", ShowBuyBeer);
                }
            }

            public void unlockMetalShield ()
            {
                // pega o objeto vinculado ao botao do shield selecionado
                // pega o objeto pai
                Transform parentObject = metalBase.transform.parent;
                // pega o texto vinculado a um objeto chamado Image              
                int price = Int32.Parse (parentObject.FindChild ("Image").GetComponentInChildren<Text> ().text);
                // Same flow for metal_shield.
                int mugsAtual = MasterManager.instance.GetMugs ();
                
                //verifica se pode comprar
                if (price <= mugsAtual) {
                    painelConfirmItemBuy.SetActive (true);
                    itemIdToBuy = "metal_shield";
                } else {
                    ShowPopup (true, null, "Not enough beer!", "You need " + price.ToString () + " beers", "Buy more beer?", ShowBuyBeer);
                }
            }

            public void unlockSilverShield ()
            {
                // pega o objeto vinculado ao botao do shield selecionado
                // pega o objeto pai
                Transform parentObject = silverBase.transform.parent;
                // pega o texto vinculado a um objeto chamado Image              
                int price = Int32.Parse (parentObject.FindChild ("Image").GetComponentInChildren<Text> ().text);
                // Same flow for silver_shield.
                int mugsAtual = MasterManager.instance.GetMugs ();
                
                //verifica se pode comprar
                if (price <= mugsAtual) {
                    painelConfirmItemBuy.SetActive (true);
                    itemIdToBuy = "silver_shield";
                } else {
                    ShowPopup (true, null, "Not enough beer!", "You need " + price.ToString () + " beers", "Buy more beer?", ShowBuyBeer);
                }
            }

            public void unlockGoldenShield ()
            {
                // pega o objeto vinculado ao botao do shield selecionado
                // pega o objeto pai
                Transform parentObject = goldBase.transform.parent;
                // pega o texto vinculado a um objeto chamado Image              
                int price = Int32.Parse (parentObject.FindChild ("Image").GetComponentInChildren<Text> ().text);
                // Same flow for gold_shield.
                int mugsAtual = MasterManager.instance.GetMugs ();
                
                //verifica se pode comprar
                if (price <= mugsAtual) {
                    painelConfirmItemBuy.SetActive (true);
                    itemIdToBuy = "gold_shield";
                } else {
                    ShowPopup (true, null, "Not enough beer!", "You need " + price.ToString () + " beers", "Buy more beer?", ShowBuyBeer);
                }

            }

            /*
             *SHIELDS - altera imagem e texto quando o item é comprado
             */
            void woodenShieldBought ()
            {
                // Restyles the shield as owned and turns off its Button component, so the unlock
                // method stops receiving clicks and never reparses the Bought label.
                woodenBase.sprite = basePressed;
                woodenButton.enabled = false;
                woodenTextPrice.text = "Bought";
            }
            
            void vikingShieldBought ()
            {
                // Same restyle for the viking shield.
                vikingBase.sprite = basePressed;
                vikingButton.enabled = false;
                vikingTextPrice.text = "Bought";
            }

            void metalShieldBought ()
            {
                // Same restyle for the metal shield.
                metalBase.sprite = basePressed;
                metalButton.enabled = false;
                metalTextPrice.text = "Bought";
            }

            void silverShieldBought ()
            {
                // Same restyle for the silver shield.
                silverBase.sprite = basePressed;
                silverButton.enabled = false;
                silverTextPrice.text = "Bought";
            }

            void goldShieldBought ()
            {
                // Same restyle for the gold shield.
                goldBase.sprite = basePressed;
                goldButton.enabled = false;
                goldTextPrice.text = "Bought";
            }



            /*
             *OPTIONS
             */
            public void tutorial (UnityEngine.UI.Text onOrOff)
            {
                // Flips the stored flag, treating a missing key as on (1), so the first press
                // turns the tutorial off.
                if (PlayerPrefs.GetInt("tutorial", 1) == 1)
                {
                    PlayerPrefs.SetInt("tutorial", 0);
                }
                else
                {
                    PlayerPrefs.SetInt("tutorial", 1);
                }

                // Rewrites the button label from the value just stored.
                SetTutorialButtonText();
            }

            public void cloudOn ()
            {
            }

            public void moreGames ()
            {
            }

            public void statistics ()
            {
            }

            public void ToggleMusicEnabled()
            {
                // Inverts and stores the mute flag before acting on the source.
                bool isMuted = PlayerPrefs.GetInt("MUTE_MUSIC", 0) == 1;
                isMuted = !isMuted;

                PlayerPrefs.SetInt("MUTE_MUSIC", isMuted ? 1 : 0);
                if (isMuted)
                {
                    musicSource.Pause();
                }
                else
                {
                    // When Start skipped Play because music began muted, the source has never
                    // played, so Play starts it; UnPause resumes a source paused by an earlier
                    // mute.
                    if (!musicSource.isPlaying)
                    {
                        musicSource.Play();
                    }
                    musicSource.UnPause();
                }

                musicOff.SetActive(isMuted);
            }

            public void ToggleSfxEnabled()
            {
                // Stores the flag and shows the indicator; no audio source changes here, so the
                // flag only takes effect where MUTE_SFX is read.
                bool isMuted = PlayerPrefs.GetInt("MUTE_SFX", 0) == 1;
                isMuted = !isMuted;

                PlayerPrefs.SetInt("MUTE_SFX", isMuted ? 1 : 0);

                soundOff.SetActive(isMuted);
            }

            /*
             *  PANEL CARDS
             * */
            public void SelectCard (GameObject obj)
            {
                // Runs the scaling in a coroutine so the short wait in SelectCardAux does not
                // block the caller.
                StartCoroutine (SelectCardAux (obj));
            }

            IEnumerator SelectCardAux (GameObject obj)
            {
                float duration = 0.25f;
                Vector3 newScale = new Vector3 (1.8f, 1.8f, 1);

                // Stopping the running tween first and waiting 0.01 s keeps a select and deselect
                // fired close together from fighting over the scale; the card then scales to 1.8
                // over 0.25 s linearly.
                iTween.Stop (obj);
                yield return new WaitForSeconds(0.01f);
                iTween.ScaleTo (obj, iTween.Hash ("scale", newScale, "time", duration, "easetype", iTween.EaseType.linear));
            }

            public void DeselectCard (GameObject obj)
            {
                StartCoroutine (DeselectCardAux (obj));
            }

            IEnumerator DeselectCardAux (GameObject obj)
            {
                float duration = 0.25f;
                Vector3 newScale = new Vector3 (2, 2, 1);
                
                // Same pattern as SelectCardAux, scaling the card back to 2 over 0.25 s.
                iTween.Stop (obj);
                yield return new WaitForSeconds(0.01f);
                iTween.ScaleTo (obj, iTween.Hash ("scale", newScale, "time", duration, "easetype", iTween.EaseType.linear));
            }


            /*
             * 
             * LERP ALPHA
             * 
             */
            void FadePingPong (Image img)
            {
                // Steps alpha by 0.005 and flips direction at the 0.5 and 1 bounds: starting at 1
                // with glowSwitch false, the flip makes it 0.995, and about 100 calls later it
                // reaches 0.5 and turns back up.
                float speed = 0.005f;

                Color newC = img.color;

                if (newC.a <= 0.5f || newC.a >= 1f)
                {
                    glowSwitch = !glowSwitch;
                }

                newC.a += glowSwitch ? -speed : speed;

                img.color = newC;
            }

            public void UpdateLivesAndMugs ()
            {
                // The 00000 format pads to five digits, e.g. 42 shows as 00042, while 123456 still
                // shows all six digits.
                mugs.text = MasterManager.instance.GetMugs ().ToString ("00000");
                lives.text = MasterManager.instance.GetLives ().ToString ("00000");
            }

            /*
             * POPUP COMPRA
             */
            public void ConfirmPopup ()
            {
                // Runs the action stored by the last ShowPopup; with none stored the confirm
                // button does nothing and the popup stays open.
                if (_confirmCallback != null)
                {
                    _confirmCallback.Invoke();
                }
            }

            public void CancelPopup ()
            {
                // Hides the popup and clears its texts, card and callback in one call.
                ShowPopup (false, null, string.Empty, string.Empty, string.Empty, null);
            }

            public void ShowBuyLives ()
            {
                // Goes through changePanel so back() can return; changePanel sets titulo from the
                // panel name, and the store title below is set separately.
                changePanel(buyHeartsPanel);
                storeTitleText.text = "Buy Lives";
            }

            public void BuyShield (UnityEngine.Object button, int id, int price)
            {
                // Trace: 1200 mugs and price 500 leave 700, shown as 00700; price 1500 against
                // 1200 shows the not-enough-beer popup and changes nothing.
                int mugsAtual = MasterManager.instance.GetMugs ();
                if (price > mugsAtual) {
                    ShowPopup (true, null, "Not enough beer!", "You need " + price.ToString () + " beers", "Buy more beer?", ShowBuyBeer);
                    return;
                }


                mugsAtual -= price;
                
                MasterManager.instance.UpdateMugs (mugsAtual);
                
                mugs.text = mugsAtual.ToString ("00000");
                
                // Only the latest id is kept as activeShield, replacing any earlier one; button
                // must be a GameObject carrying DisableStoreBar, otherwise the cast or the
                // GetComponent call throws.
                PlayerPrefs.SetInt ("activeShield", id);

                ((GameObject)button).GetComponent<DisableStoreBar>().DeactiveAllShields();
            }

            public override void RevealCard()
            {
                // Needs a card from an earlier ShowPopup; its revealCost is subtracted from the
                // mugs and the counter redrawn before Reveal runs.
                int mugsAtual = MasterManager.instance.GetMugs() - _selectedChar.revealCost;

                MasterManager.instance.UpdateMugs(mugsAtual);

                mugs.text = mugsAtual.ToString("00000");

                _selectedChar.Reveal();

                // Hiding the popup comes last because ShowPopup(false, null, ...) also clears
                // _selectedChar.
                ShowPopup(false, null, string.Empty, string.Empty, string.Empty, null);
            }

            public override void BuyCard()
            {
                // Same order as RevealCard, using the card's beerCost and then Buy.
                int mugsAtual = MasterManager.instance.GetMugs() - _selectedChar.beerCost;

                MasterManager.instance.UpdateMugs(mugsAtual);

                mugs.text = mugsAtual.ToString("00000");

                _selectedChar.Buy();

                ShowPopup(false, null, string.Empty, string.Empty, string.Empty, null);
            }

            public override void ShowBuyBeer ()
            {
                // Hides the popup first so its callback and card are dropped, then opens
                // buyBeerPanel through changePanel; back() later returns to the store from there.
                ShowPopup (false, null, string.Empty, string.Empty, string.Empty, null);
                changePanel(buyBeerPanel);
            }

            public override void ShowPopup (bool show, CharacterCard cc = null, string title = "", string message1 = "", string message2 = "", ConfirmPopup callback = null)
            {
                // Every call overwrites all six pieces of popup state, so parameters left at their
                // defaults clear them: ShowPopup(false) hides the popup and blanks its texts, card
                // and callback.
                popupParent.SetActive (show);
                popUpTitle.text = title;
                popUpText1.text = message1;
                popUpText2.text = message2;
                _selectedChar = cc;
                _confirmCallback = callback;
            }

            /*
             * VIL STORE INIT
             */
            private static VikingsInLoveEventHandler handler = new VikingsInLoveEventHandler();

            private void Initialize ()
            {
                // Registers OnV4VCResult as AdColony's reward callback before configuring;
                // ConfigureZoneString runs first because Configure takes the ids' current values.
                AdColony.OnV4VCResult = OnV4VCResult; //for rewarded ad
                ConfigureZoneString ();
                AdColony.Configure (appVersion, appId, new string [] { zoneID });
            }

            private void ConfigureZoneString ()
            {
                // Both ids are set here in one place; zoneID is also the zone that AdToAddMugs and
                // PlayV4VCAd query and show.
                appId = "YOUR_ADCOLONY_APP_ID";
                zoneID = "YOUR_ADCOLONY_ZONE_ID";
            }

            /*
            * REWARDED AD
            */
            public void ShowVideoPopup ()
            {
                // Confirming this popup runs PlayV4VCAd through ConfirmPopup.
                ShowPopup (true, null, "BONUS!", "Watch a video and", "Double your beers?", PlayV4VCAd);
            }

            public void AdToAddMugs ()
            {
                // Sets addMugs before the ad so OnV4VCResult grants 500 mugs; without a video the
                // popup's confirm button retries this same method.
                addMugs = true;
                if (AdColony.IsV4VCAvailable (zoneID))
                {
                	AdColony.ShowV4VC (false, zoneID);
                }
                else
                {
                    ShowPopup (true, null, "Ooops...", "No videos available.", "Try again?", AdToAddMugs);
                }
            }

            public void PlayV4VCAd ()
            {
                // Closes the bonus popup, then sets doubleMugs so a completed ad doubles the
                // balance; without a video the retry popup calls back into this method.
                ShowPopup (false, null, string.Empty, string.Empty, string.Empty, null);
                doubleMugs = true;
                if (AdColony.IsV4VCAvailable (zoneID))
                {
                	AdColony.ShowV4VC (false, zoneID);
                }
                else
                {
                    ShowPopup (true, null, "Ooops...", "No videos available.", "Try again?", PlayV4VCAd);
                }
            }

            private void OnV4VCResult (bool success, string name, int amount)
            {
                if (success)
                {
                    int mugsAtual = 0;
                    // doubleMugs is checked first, so with both flags set the balance doubles: 350
                    // becomes 700; with only addMugs, 350 becomes 850.
                    if (doubleMugs)
                    {
                        mugsAtual = MasterManager.instance.GetMugs() * 2; //odeio esse codigo, sorry
                    }
                    else if (addMugs)
                    {
                        mugsAtual = MasterManager.instance.GetMugs() + 500;
                    }
                    MasterManager.instance.UpdateMugs(mugsAtual);

                    mugs.text = mugsAtual.ToString ("00000"); //aqui funciona apenas pq estamos no stores

                }
                // Both flags reset whether or not the ad succeeded, so each result grants at most
                // one reward.
                doubleMugs = false;
                addMugs = false;
            }
        }
    }
}
