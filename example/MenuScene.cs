// The console host builds the "menu" scene (index 0) in code: the objects, components, field values and button wiring
// that the menu's scripts read, under the names they look up.
using Soomla.Store.ViLStore;
using UnityEngine;
using UnityEngine.UI;

namespace VikingsInLove.Example
{
	static class MenuScene
	{
		public static void Build()
		{
			Make.Obj("Main Camera", null, 0, 0).AddComponent<Camera>().tag = "MainCamera";
			Camera.main.transform.position = new Vector3(0, 0, -10);

			GameObject master = Make.Obj("MasterManager");
			master.AddComponent<MasterManager>();
			CardsManager cards = master.AddComponent<CardsManager>();
			cards.vikingCards = new GameObject[] { VikingCard("BJORN"), VikingCard("HELGA") };

			Transform canvas = Make.UI("Canvas", null, 640, 360, 1280, 720);
			StoreScript store = Make.Obj("Store Script").AddComponent<StoreScript>();
			store.musicSource = Make.Obj("Music").AddComponent<AudioSource>();

			store.backgroundImg = Make.Image("Background", canvas).gameObject;
			store.realBackgroundBranco = Make.Image("White Background", canvas, 0, 0, false).gameObject;
			store.logo = Make.Image("Logo", canvas, 0, 200).gameObject;
			store.logo.AddComponent<Animation>();
			store.logoBranco = Make.Image("White Logo", canvas, 0, 200, false).gameObject;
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
			store.panel.AddComponent<Animator>();
			Transform panel = store.panel.transform;
			store.painelSeta = Make.UI("Arrow Panel", panel, 0, 330).gameObject;
			store.painelSeta.AddComponent<Animation>();
			Make.Button("Arrow", store.painelSeta.transform, store.setaCima);
			store.arrowGlow = Make.Image("Arrow Glow", store.painelSeta.transform);

			store.panelInicialStore = Make.UI("Initial Store Panel", panel).gameObject;
			Transform initial = store.panelInicialStore.transform;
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
			Button tutorial = Make.Button("Tutorial", options, null, null, 300, 0);
			store.tutorialButtonText = Make.Text("Tutorial Text", tutorial.transform);
			tutorial.onClick.AddListener(() => store.tutorial(store.tutorialButtonText));

			store.creditsPanel = Panel("Credits", panel);
			Make.Text("Credits Text", store.creditsPanel.transform, "Vikings in Love, by its makers");
			Make.Button("Back", store.creditsPanel.transform, store.back, "Back", -500, 200);

			store.PowerUpsPanel = Panel("Power Ups", panel);
			Transform powerUps = store.PowerUpsPanel.transform;
			PowerUp(powerUps, "Super Mug", 100, store.unlockSuperCaneca, out store.superCanecaBase, out store.superCanecaButton, out store.superCanecaTextPrice);
			PowerUp(powerUps, "Super Beer Barrel", 150, store.unlockSuperBarrilCerveja, out store.superBarrilCervejaBase, out store.superBarrilCervejaButton, out store.superBarrilCervejaTextPrice);
			PowerUp(powerUps, "Super Magnet", 150, store.unlockCoinSuperMagnet, out store.coinSuperMagnetBase, out store.coinSuperMagnetButton, out store.coinSuperMagnetTextPrice);
			PowerUp(powerUps, "Super Shield", 200, store.unlockSuperShield, out store.superShieldBase, out store.superShieldButton, out store.superShieldTextPrice);
			PowerUp(powerUps, "Score Booster", 250, store.unlockScoreBoost, out store.scoreBoostBase, out store.scoreBoostButton, out store.scoreBoostTextPrice);
			PowerUp(powerUps, "Odins Helmet", 300, store.unlockCapaceteOdin, out store.capaceteOdinBase, out store.capaceteOdinButton, out store.capaceteOdinTextPrice);
			PowerUp(powerUps, "Purple Cup", 300, store.unlockTacaRoxa, out store.tacaRoxaBase, out store.tacaRoxaButton, out store.tacaRoxaTextPrice);
			PowerUp(powerUps, "Golden Cup", 400, store.unlockTacaDourada, out store.tacaDouradaBase, out store.tacaDouradaButton, out store.tacaDouradaTextPrice);

			store.ShieldsPanel = Panel("Shields", panel);
			string[] shields = { "Wooden Shield", "Viking Shield", "Metal Shield", "Silver Shield", "Gold Shield" };
			for (int i = 0; i < shields.Length; i++)
				ShieldBar(store.ShieldsPanel.transform, shields[i], i + 1, 50 * (i + 1));

			store.FreebeerPanel = Panel("Free Beer", panel);
			Make.Button("Watch Video", store.FreebeerPanel.transform, store.AdToAddMugs, "Watch a video: 500 beers");

			store.CardsPanel = Panel("Cards", panel);
			store.characters = new[] {
				CharacterCardObject(store.CardsPanel.transform, store, CharacterLoader.ETHEME.BJORN, -300),
				CharacterCardObject(store.CardsPanel.transform, store, CharacterLoader.ETHEME.HELGA, 300) };

			store.buyBeerPanel = Panel("Buy Beer", panel);
			Transform beer = store.buyBeerPanel.transform;
			store.beerInv = Make.Text("Beer Inventory", beer, "0", 0, 200);
			Make.Button("2500 Beers", beer, store.buy2500Beers, "2500 beers", -400, 0);
			Make.Button("7500 Beers", beer, store.buy7500Beers, "7500 beers", -200, 0);
			Make.Button("15000 Beers", beer, store.buy15000Beers, "15000 beers", 0, 0);
			Make.Button("50000 Beers", beer, store.buy50000Beers, "50000 beers", 200, 0);
			Make.Button("100000 Beers", beer, store.buy100000Beers, "100000 beers", 400, 0);

			store.buyHeartsPanel = Panel("Buy Lives", panel);
			Transform hearts = store.buyHeartsPanel.transform;
			store.heartInv = Make.Text("Heart Inventory", hearts, "0", 0, 200);
			Make.Button("5 Lives", hearts, store.buy5Hearts, "5 lives", -500, 0);
			Make.Button("12 Lives", hearts, store.buy12Hearts, "12 lives", -300, 0);
			Make.Button("25 Lives", hearts, store.buy25Hearts, "25 lives", -100, 0);
			Make.Button("50 Lives", hearts, store.buy50Hearts, "50 lives", 100, 0);
			Make.Button("100 Lives", hearts, store.buy100Hearts, "100 lives", 300, 0);
			Make.Button("300 Lives", hearts, store.buy300Hearts, "300 lives", 500, 0);

			store.painelNotEnoughBeer = Panel("Not Enough Beer", panel);
			store.painelConfirmItemBuy = Panel("Confirm Item Buy", panel);

			store.popupParent = Make.UI("Popup", canvas, 0, 0, 600, 400, false).gameObject;
			Transform popup = store.popupParent.transform;
			store.popUpTitle = Make.Text("Popup Title", popup, "", 0, 120);
			store.popUpText1 = Make.Text("Popup Text 1", popup, "", 0, 40);
			store.popUpText2 = Make.Text("Popup Text 2", popup, "", 0, -20);
			Make.Button("Confirm", popup, store.ConfirmPopup, "Yes", -120, -120);
			Make.Button("Cancel", popup, store.CancelPopup, "No", 120, -120);
		}

		static GameObject Panel(string name, Transform parent)
		{
			return Make.UI(name, parent, 0, 0, 1280, 500, false).gameObject;
		}

		// a viking's card in the choose-your-viking panel: a prefab that CardsManager instantiates
		static GameObject VikingCard(string theme)
		{
			Button card = Make.Button(theme, null, null, theme);
			return Engine.MakePrefab(card.gameObject);
		}

		// a power-up bar: its base, its buy button and, under "Image", the price
		static void PowerUp(Transform parent, string name, int price, UnityEngine.Events.UnityAction buy, out Image bar, out Button button, out Text priceText)
		{
			RectTransform barT = Make.UI(name, parent);
			bar = barT.gameObject.AddComponent<Image>();
			button = Make.Button("Buy " + name, barT, buy, "Buy");
			priceText = Make.Text("Price", Make.UI("Image", barT), price.ToString());
		}

		// a shield bar with its DisableStoreBar: "Button" buys it, "Image" holds the price
		static void ShieldBar(Transform parent, string name, int id, int price)
		{
			RectTransform bar = Make.UI(name, parent);
			bar.gameObject.AddComponent<Image>();
			bar.gameObject.AddComponent<Button>().spriteState = new SpriteState { disabledSprite = Make.Blank() };
			Make.Button("Button", bar, null, "Buy");
			Make.Text("Price", Make.UI("Image", bar), price.ToString());
			DisableStoreBar d = bar.gameObject.AddComponent<DisableStoreBar>();
			d.isShield = true;
			typeof(DisableStoreBar).GetField("id", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).SetValue(d, id.ToString());
		}

		public static CharacterCard CharacterCardObject(Transform parent, BaseStore store, CharacterLoader.ETHEME theme, float x)
		{
			Button cardButton = Make.Button("Card " + theme, parent, null, null, x, 0);
			Transform t = cardButton.transform;
			cardButton.gameObject.AddComponent<Animator>();
			CharacterCard card = cardButton.gameObject.AddComponent<CharacterCard>();
			cardButton.onClick.AddListener(card.CardClick);
			card.store = store;
			card.identifier = theme;
			Make.Image("ToBuy", t, 0, 100);
			Make.Image("glow", t);
			Make.Image("new", t, 0, 150).gameObject.AddComponent<Animator>();
			card.lockedImage = Make.Image("Locked", t).gameObject;
			Make.Text("Locked Distance", card.lockedImage.transform);
			card.unlockedImage = Make.Text("Viking", t, theme.ToString(), 0, 50).gameObject;
			card.toBuyImage = t.Find("ToBuy").gameObject;
			Button action = Make.Button(theme + " Button", t, card.ButtonClick, null, 0, -150);
			card.button = action.gameObject;
			card.buttonText = Make.Text("Button Text", action.transform);
			card.costText = Make.Text("Cost", t, "", 0, -200);
			card.selectedText = Make.Text("Selected", t, "Selected", 0, 200).gameObject;
			return card;
		}
	}
}
