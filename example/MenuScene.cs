// The console host builds the "menu" scene (index 0) in code: the objects, components, field values and button wiring
// that the menu's scripts read, under the names they look up.
using Soomla.Store.ViLStore;
using UnityEngine;
using UnityEngine.UI;

namespace VikingsInLove.Example
{
	/// <summary>
	/// Builds the menu scene in code, which Host registers as scene 0, "menu". Build creates the
	/// camera, a MasterManager carrying a CardsManager with two card prefabs, a canvas, and a
	/// StoreScript whose public fields it fills with the objects it makes, wiring each button to a
	/// StoreScript method. The store's sub-panels all hang under one sliding "Store Panel" and
	/// start hidden, so only the initial panel shows until a click opens another. Panel, PowerUp
	/// and CharacterCardObject build the repeated pieces and hand them back through return values
	/// or out parameters. Host's click and show commands find objects by these names.
	/// </summary>
	static class MenuScene
	{
		public static void Build()
		{
			// The tag has to be set here, because the next line reaches this camera through
			// Camera.main.
			Make.Obj("Main Camera", null, 0, 0).AddComponent<Camera>().tag = "MainCamera";
			// A z of -10 keeps the camera in front of the objects, which all sit at z 0.
			Camera.main.transform.position = new Vector3(0, 0, -10);

			GameObject master = Make.Obj("MasterManager");
			master.AddComponent<MasterManager>();
			CardsManager cards = master.AddComponent<CardsManager>();
			// One card per ETHEME value, BJORN and HELGA, made into prefabs by VikingCard.
			cards.vikingCards = new GameObject[] { VikingCard("BJORN"), VikingCard("HELGA") };

			// The canvas is 1280 by 720 with its centre at (640, 360), so a child at (0, 0) sits
			// in the middle of the screen.
			Transform canvas = Make.UI("Canvas", null, 640, 360, 1280, 720);
			StoreScript store = Make.Obj("Store Script").AddComponent<StoreScript>();
			store.musicSource = Make.Obj("Music").AddComponent<AudioSource>();

			store.backgroundImg = Make.Image("Background", canvas).gameObject;
			store.realBackgroundBranco = Make.Image("White Background", canvas, 0, 0, false).gameObject;
			store.logo = Make.Image("Logo", canvas, 0, 200).gameObject;
			store.logo.AddComponent<Animation>();
			store.logoBranco = Make.Image("White Logo", canvas, 0, 200, false).gameObject;
			// This button has no label, so show lists it only by its name; the text drawn over it
			// is a separate object at the same spot.
			store.buttonTapToPlay = Make.Button("Tap To Play", canvas, store.loadScene1, null, 0, -100).gameObject;
			store.textTapToPlay = Make.Text("Tap To Play Text", canvas, "Tap to play", 0, -100).gameObject;

			store.chooseYourViking = Make.Text("Choose Your Viking", canvas, "Choose your viking", 0, 250, false).gameObject;
			store.painelCartas = Make.UI("Viking Cards Panel", canvas, 0, 0, 1280, 400, false).gameObject;
			store.vikingCardsParent = Make.UI("Viking Cards", store.painelCartas.transform).gameObject;
			Make.Button("Back To Menu", store.painelCartas.transform, store.BackToMainMenu, "Back", 0, -250);

			store.loadingScreen = Make.Image("Loading Screen", canvas, 0, 0, false).gameObject;
			store.loadingObj = Make.Image("Loading", canvas, 0, 0, false).gameObject;
			store.loadingObj.AddComponent<Animator>();
			store.loadingText = Make.Text("Loading Text", canvas, "Loading...", 0, -80, false).gameObject;

			// the sliding store panel
			store.panel = Make.UI("Store Panel", canvas, 0, -300, 1280, 700).gameObject;
			// The arrow panel sits at y 330, near the panel's top edge, since the panel is 700
			// high and centred.
			store.panel.AddComponent<Animator>();
			Transform panel = store.panel.transform;
			store.painelSeta = Make.UI("Arrow Panel", panel, 0, 330).gameObject;
			store.painelSeta.AddComponent<Animation>();
			Make.Button("Arrow", store.painelSeta.transform, store.setaCima);
			store.arrowGlow = Make.Image("Arrow Glow", store.painelSeta.transform);

			store.panelInicialStore = Make.UI("Initial Store Panel", panel).gameObject;
			Transform initial = store.panelInicialStore.transform;
			// Each of these three calls passes the initial panel to the store method it invokes.
			Make.Button("Open Store", initial, () => store.clickOnStore(store.panelInicialStore), "Store", -300, 0);
			Make.Button("Open Options", initial, () => store.clickOptions(store.panelInicialStore), "Options", 0, 0);
			Make.Button("Open Credits", initial, () => store.clickOnCredits(store.panelInicialStore), "Credits", 300, 0);
			store.mugs = Make.Text("Mugs", initial, "", -200, 100);
			store.lives = Make.Text("Lives", initial, "", 200, 100);

			store.panelTitulo = Make.UI("Title Panel", panel, 0, 280, 1280, 100, false).gameObject;
			store.titulo = Make.Text("Title", store.panelTitulo.transform, "", 0, 0);
			store.storeTitleText = Make.Text("Store Title", store.panelTitulo.transform, "", 0, -40);
			Make.Button("Back", store.panelTitulo.transform, store.back, "Back", -500, 0);

			store.StorePanel = Panel("Store", panel);
			// The Store panel starts out as the enabled panel.
			store.enabledPanel = store.StorePanel;
			Transform storePanel = store.StorePanel.transform;
			Make.Button("Open Power Ups", storePanel, store.ClickOnPowerups, "Power Ups", -300, 100);
			Make.Button("Open Shields", storePanel, store.ClickOnShields, "Shields", 0, 100);
			Make.Button("Open Free Beer", storePanel, store.ClickOnFreeBeer, "Free Beer", 300, 100);
			Make.Button("Open Cards", storePanel, store.ClickOnCards, "Cards", -300, -100);
			Make.Button("Open Buy Beer", storePanel, store.ShowBuyBeer, "Buy Beer", 0, -100);
			Make.Button("Open Buy Lives", storePanel, store.ShowBuyLives, "Buy Lives", 300, -100);

			store.OptionsPanel = Panel("Options", panel);
			Transform options = store.OptionsPanel.transform;
			Make.Button("Back", options, store.back, "Back", -500, 200);
			Make.Button("Music", options, store.ToggleMusicEnabled, "Music", -300, 0);
			store.musicOff = Make.Text("Music Off", options, "music off", -300, -60).gameObject;
			Make.Button("Sound", options, store.ToggleSfxEnabled, "Sound", 0, 0);
			store.soundOff = Make.Text("Sound Off", options, "sound off", 0, -60).gameObject;
			// The listener is added after the label exists, because it passes
			// store.tutorialButtonText, which is only set on the next line.
			Button tutorial = Make.Button("Tutorial", options, null, null, 300, 0);
			store.tutorialButtonText = Make.Text("Tutorial Text", tutorial.transform);
			tutorial.onClick.AddListener(() => store.tutorial(store.tutorialButtonText));

			store.creditsPanel = Panel("Credits", panel);
			Make.Text("Credits Text", store.creditsPanel.transform, "Vikings in Love, by its makers");
			Make.Button("Back", store.creditsPanel.transform, store.back, "Back", -500, 200);

			store.PowerUpsPanel = Panel("Power Ups", panel);
			Transform powerUps = store.PowerUpsPanel.transform;
			// Each call fills three store fields through out parameters: the bar, its buy button
			// and the price text, with prices from 100 to 400.
			PowerUp(powerUps, "Super Mug", 100, store.unlockSuperCaneca, out store.superCanecaBase, out store.superCanecaButton, out store.superCanecaTextPrice);
			PowerUp(powerUps, "Super Beer Barrel", 150, store.unlockSuperBarrilCerveja, out store.superBarrilCervejaBase, out store.superBarrilCervejaButton, out store.superBarrilCervejaTextPrice);
			PowerUp(powerUps, "Super Magnet", 150, store.unlockCoinSuperMagnet, out store.coinSuperMagnetBase, out store.coinSuperMagnetButton, out store.coinSuperMagnetTextPrice);
			PowerUp(powerUps, "Super Shield", 200, store.unlockSuperShield, out store.superShieldBase, out store.superShieldButton, out store.superShieldTextPrice);
			PowerUp(powerUps, "Score Booster", 250, store.unlockScoreBoost, out store.scoreBoostBase, out store.scoreBoostButton, out store.scoreBoostTextPrice);
			PowerUp(powerUps, "Odins Helmet", 300, store.unlockCapaceteOdin, out store.capaceteOdinBase, out store.capaceteOdinButton, out store.capaceteOdinTextPrice);
			PowerUp(powerUps, "Purple Cup", 300, store.unlockTacaRoxa, out store.tacaRoxaBase, out store.tacaRoxaButton, out store.tacaRoxaTextPrice);
			PowerUp(powerUps, "Golden Cup", 400, store.unlockTacaDourada, out store.tacaDouradaBase, out store.tacaDouradaButton, out store.tacaDouradaTextPrice);

			store.ShieldsPanel = Panel("Shields", panel);
			// Five shield bars, ids 1 to 5, priced at 50 times the id, so 50 to 250.
			Make.ShieldBars(store.ShieldsPanel.transform);

			store.FreebeerPanel = Panel("Free Beer", panel);
			Make.Button("Watch Video", store.FreebeerPanel.transform, store.AdToAddMugs, "Watch a video: 500 beers");

			store.CardsPanel = Panel("Cards", panel);
			// The two cards sit at x -300 and 300.
			store.characters = new[] {
				CharacterCardObject(store.CardsPanel.transform, store, CharacterLoader.ETHEME.BJORN, -300),
				CharacterCardObject(store.CardsPanel.transform, store, CharacterLoader.ETHEME.HELGA, 300) };

			store.buyBeerPanel = Panel("Buy Beer", panel);
			Transform beer = store.buyBeerPanel.transform;
			store.beerInv = Make.Text("Beer Inventory", beer, "0", 0, 200);
			// The actions must be given in the order of the amounts, 2500 up to 100000.
			// BeerButtons reads buy[i] for each of its five amounts, so passing fewer actions
			// throws; LivesButtons below reads six.
			Make.BeerButtons(beer, store.buy2500Beers, store.buy7500Beers, store.buy15000Beers, store.buy50000Beers, store.buy100000Beers);

			store.buyHeartsPanel = Panel("Buy Lives", panel);
			Transform hearts = store.buyHeartsPanel.transform;
			store.heartInv = Make.Text("Heart Inventory", hearts, "0", 0, 200);
			Make.LivesButtons(hearts, store.buy5Hearts, store.buy12Hearts, store.buy25Hearts, store.buy50Hearts, store.buy100Hearts, store.buy300Hearts);

			// These two panels are created empty and hidden.
			store.painelNotEnoughBeer = Panel("Not Enough Beer", panel);
			store.painelConfirmItemBuy = Panel("Confirm Item Buy", panel);

			// The popup goes on the canvas rather than the sliding panel, and it starts hidden.
			store.popupParent = Make.Popup("Popup", canvas, out store.popUpTitle, out store.popUpText1, out store.popUpText2, store.ConfirmPopup, store.CancelPopup);
		}

		/// <summary>
		/// Every sub-panel is 1280 by 500, centred on its parent, and starts inactive.
		/// </summary>
		static GameObject Panel(string name, Transform parent)
		{
			return Make.UI(name, parent, 0, 0, 1280, 500, false).gameObject;
		}

		// a viking's card in the choose-your-viking panel: a prefab that CardsManager instantiates
		static GameObject VikingCard(string theme)
		{
			// The card has no parent and no click action, and its label is the theme name, so
			// shown text and object name are the same.
			Button card = Make.Button(theme, null, null, theme);
			return Engine.MakePrefab(card.gameObject);
		}

		// a power-up bar: its base, its buy button and, under "Image", the price
		static void PowerUp(Transform parent, string name, int price, UnityEngine.Events.UnityAction buy, out Image bar, out Button button, out Text priceText)
		{
			// A click command can reach a bar's button as "Buy NAME". Show prints its price as
			// "Image/Price", because "Price" is a name it prefixes with the parent's.
			RectTransform barT = Make.UI(name, parent);
			bar = barT.gameObject.AddComponent<Image>();
			button = Make.Button("Buy " + name, barT, buy, "Buy");
			priceText = Make.Text("Price", Make.UI("Image", barT), price.ToString());
		}


		/// <summary>
		/// Two buttons: a click on the card calls CardClick, and the inner action button calls
		/// ButtonClick.
		/// </summary>
		public static CharacterCard CharacterCardObject(Transform parent, BaseStore store, CharacterLoader.ETHEME theme, float x)
		{
			Button cardButton = Make.Button("Card " + theme, parent, null, null, x, 0);
			Transform t = cardButton.transform;
			cardButton.gameObject.AddComponent<Animator>();
			CharacterCard card = cardButton.gameObject.AddComponent<CharacterCard>();
			cardButton.onClick.AddListener(card.CardClick);
			card.store = store;
			card.identifier = theme;
			// ToBuy is created before Find runs below; Transform.Find looks only at direct
			// children by name.
			Make.Image("ToBuy", t, 0, 100);
			Make.Image("glow", t);
			Make.Image("new", t, 0, 150).gameObject.AddComponent<Animator>();
			card.lockedImage = Make.Image("Locked", t).gameObject;
			// The locked distance text is a child of the Locked image, so it hides together with
			// that image.
			Make.Text("Locked Distance", card.lockedImage.transform);
			card.unlockedImage = Make.Text("Viking", t, theme.ToString(), 0, 50).gameObject;
			card.toBuyImage = t.Find("ToBuy").gameObject;
			Button action = Make.Button(theme + " Button", t, card.ButtonClick, null, 0, -150);
			card.button = action.gameObject;
			// "Button Text" and "Cost" are among the names that show prefixes with the parent's
			// name, because every card has them.
			card.buttonText = Make.Text("Button Text", action.transform);
			card.costText = Make.Text("Cost", t, "", 0, -200);
			card.selectedText = Make.Text("Selected", t, "Selected", 0, 200).gameObject;
			return card;
		}
	}
}
