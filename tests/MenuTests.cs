using Soomla.Store;
using UnityEngine;
using UnityEngine.UI;
using VikingsInLove.Example;

public class MenuTests
{
	[Fact]
	public void ChoosingAVikingStartsTheGameWithIt()
	{
		Play.Menu();
		Assert.True(Host.Click("Tap To Play"));
		Assert.Contains("Choose Your Viking", Host.Show());
		// HELGA is not yet revealed, so the click does not succeed.
		Assert.False(Host.Click("HELGA"));
		Assert.True(Host.Click("BJORN"));
		Host.Wait(1);
		Assert.Equal("game", Application.loadedLevelName);
		Assert.Equal("BJORN", PlayerPrefs.GetString("theme"));
	}

	[Fact]
	public void TogglingMusicSoundAndTutorialInOptionsIsShownAndSaved()
	{
		OpenOptions();
		// Play.Menu stored tutorial as 0.
		Assert.Contains("Tutorial Text: Tutorial Off", Host.Show());
		Assert.True(Music().isPlaying);
		Assert.True(Host.Click("Music"));
		Assert.True(Host.Click("Sound"));
		Assert.True(Host.Click("Tutorial"));
		string shown = Host.Show();
		Assert.Contains("Music Off", shown);
		Assert.Contains("Sound Off", shown);
		Assert.Contains("Tutorial Text: Tutorial On", shown);
		Assert.False(Music().isPlaying);
		Assert.Equal(1, PlayerPrefs.GetInt("MUTE_MUSIC"));
		Assert.Equal(1, PlayerPrefs.GetInt("MUTE_SFX"));
		Assert.Equal(1, PlayerPrefs.GetInt("tutorial"));

		// Each toggle is also stored as 1 in PlayerPrefs.
		Assert.True(Host.Click("Back"));
		// 1.5 s for the panel to close before the screen is read.
		Host.Wait(1.5f);
		// Bracketed names in the shown text are buttons; the options' buttons are gone once the
		// panel closes.
		Assert.DoesNotContain("[Music]", Host.Show());
		Assert.True(Host.Click("Open Credits"));
		Host.Wait(0.5f);
		Assert.Contains("Credits Text", Host.Show());
		Assert.True(Host.Click("Back"));
		Host.Wait(1.5f);
		shown = Host.Show();
		Assert.DoesNotContain("Credits Text", shown);
		Assert.Contains("[Tap To Play]", shown);
	}

	[Fact]
	public void TheStoreOpensEachOfItsPanelsAndBackReturnsToIt()
	{
		OpenStore();
		string[,] panels = { { "Power Ups", "Buy Super Mug" }, { "Shields", "Wooden Shield" }, { "Free Beer", "Watch Video" },
			{ "Cards", "HELGA Button" }, { "Buy Beer", "2500 Beers" }, { "Buy Lives", "5 Lives" } };
		for (int i = 0; i < panels.GetLength(0); i++)
		{
			Assert.True(Host.Click("Open " + panels[i, 0]));
			string shown = Host.Show();
			// The newline makes the whole title line match, so a longer title starting the same
			// way does not count.
			Assert.Contains("Title: " + panels[i, 0] + "\n", shown);
			Assert.Contains("[" + panels[i, 1], shown);
			// While a panel is open, none of the store's own panel buttons is shown.
			Assert.DoesNotContain("[Open ", shown);
			Assert.True(Host.Click("Back"));
			shown = Host.Show();
			Assert.Contains("Title: Store\n", shown);
			Assert.DoesNotContain("[" + panels[i, 1], shown);
			Assert.Contains("[Open " + panels[i, 0], shown);
		}
		Assert.True(Host.Click("Back"));
		Host.Wait(1.5f);
		Assert.DoesNotContain("[Open Power Ups", Host.Show());
		Assert.Contains("[Tap To Play]", Host.Show());
	}

	[Fact]
	public void BuyingAPowerUpAndAShieldForBeerTakesThePricesAndMarksThemActive()
	{
		OpenStore(150); // just enough for the super mug (100) and the wooden shield (50)
		Assert.True(Host.Click("Open Power Ups"));
		Assert.True(Host.Click("Buy Super Mug"));
		// 150 - 100 = 50 left.
		Assert.Equal(50, MasterManager.instance.GetMugs());
		Assert.Equal(1, PlayerPrefs.GetInt("superMugActive"));
		// A second buy of the active super mug does not succeed.
		Assert.False(Host.Click("Buy Super Mug"));

		Assert.True(Host.Click("Back"));
		Assert.True(Host.Click("Open Shields"));
		Assert.True(Host.Click("Wooden Shield/Button"));
		// 50 - 50 = 0 left.
		Assert.Equal(0, MasterManager.instance.GetMugs());
		Assert.Equal(1, PlayerPrefs.GetInt("activeShield"));
		Assert.Equal("Active!", Label("Wooden Shield"));
		Assert.Equal("Buy", Label("Viking Shield"));
		Assert.False(Host.Click("Viking Shield/Button"));
		// The other shield is refused because one is active, not for lack of beer, since no popup
		// shows.
		Assert.DoesNotContain("Not enough beer!", Host.Show());
	}

	[Fact]
	public void RevealingHelgaForBeerMakesHerAVikingToChoose()
	{
		OpenStore(100);
		Assert.True(Host.Click("Open Cards"));
		string shown = Host.Show();
		Assert.Contains("Locked Distance: 500m", shown);
		Assert.Contains("Card HELGA/Cost: 60 Beers", shown);
		Assert.DoesNotContain("Viking: HELGA", shown);
		// The card stays locked until revealed or reached by distance.
		Assert.False(Host.Click("Card HELGA"));

		Assert.True(Host.Click("HELGA Button"));
		Assert.Contains("Popup Title: Mistery Card!", Host.Show());
		Assert.True(Host.Click("Confirm"));
		shown = Host.Show();
		Assert.DoesNotContain("Popup Title", shown);
		Assert.Contains("Viking: HELGA", shown);
		Assert.DoesNotContain("[HELGA Button", shown);
		// 100 - 60 = 40 left.
		Assert.Equal(40, MasterManager.instance.GetMugs());
		Assert.Equal("HELGA", PlayerPrefs.GetString("theme"));
		// Both cards can now be chosen.
		Assert.True(Host.Click("Card BJORN"));
		Assert.True(Host.Click("Card HELGA"));

		CloseStore();
		Assert.True(Host.Click("Tap To Play"));
		Assert.True(Host.Click("HELGA"));
	}

	[Fact]
	public void WatchingAVideoForFreeBeerWhenNoneIsAvailableSaysSoAndGivesNothing()
	{
		OpenStore(20);
		Assert.True(Host.Click("Open Free Beer"));
		Assert.True(Host.Click("Watch Video"));
		Assert.Contains("Popup Text 1: No videos available.", Host.Show());
		Assert.Equal(20, MasterManager.instance.GetMugs());
	}

	[Fact]
	public void BuyingBeerOrLivesForMoneyIsRefusedAsUnpaidAndAPaidPurchaseShowsInTheInventory()
	{
		OpenStore(20);
		Assert.True(Host.Click("Open Buy Lives"));
		Assert.True(Host.Click("5 Lives"));
		// The purchase was not paid, so the inventory stays at 0 and the mugs and lives below stay
		// unchanged.
		Assert.Contains("Heart Inventory: 0\n", Host.Show());
		Assert.True(Host.Click("Back"));
		Assert.True(Host.Click("Open Buy Beer"));
		Assert.True(Host.Click("2500 Beers"));
		Assert.Contains("Beer Inventory: 0\n", Host.Show());
		Assert.Equal(20, MasterManager.instance.GetMugs());
		Assert.Equal(3, MasterManager.instance.GetLives());

		// After this payment, the same click adds the beer.
		StoreInventory.PayForTest("beer2500");
		Assert.True(Host.Click("2500 Beers"));
		Assert.Contains("Beer Inventory: 2500\n", Host.Show());
	}

	// rule: with one beer too few, a power-up, a shield or a card asks to buy more beer, takes nothing, and "Yes" opens Buy Beer
	[Theory]
	[InlineData("Power Ups", "Buy Super Mug", 100, "superMugActive")]
	[InlineData("Shields", "Wooden Shield/Button", 50, "activeShield")]
	[InlineData("Cards", "HELGA Button", 60, "HELGA_CARD_STATE")]
	public void NotEnoughBeerAsksToBuyMoreAndTakesNothing(string panel, string buy, int price, string bought)
	{
		// One beer short, e.g. 99 for the super mug.
		OpenStore(price - 1);
		// -9 comes back when the key is absent, so the check holds whether or not the key was
		// stored before.
		int before = PlayerPrefs.GetInt(bought, -9);
		Assert.True(Host.Click("Open " + panel));
		Assert.True(Host.Click(buy));
		string shown = Host.Show();
		Assert.Contains("Popup Title: Not enough beer!", shown);
		Assert.Contains("You need " + price + " beers", shown);
		Assert.Equal(price - 1, MasterManager.instance.GetMugs());
		Assert.Equal(before, PlayerPrefs.GetInt(bought, -9));

		Assert.True(Host.Click("Confirm"));
		shown = Host.Show();
		Assert.DoesNotContain("Popup Title", shown);
		Assert.Contains("Title: Buy Beer\n", shown);
		Assert.Contains("[2500 Beers", shown);
	}

	// rules: an active power-up is not charged again; the active shield is shown on opening and no other can be bought
	[Fact]
	public void AnActivePowerUpOrShieldCannotBeBoughtAgain()
	{
		OpenStore(1000);
		// Stored after the store opens; the panels read them when they open.
		PlayerPrefs.SetInt("superMugActive", 1);
		PlayerPrefs.SetInt("activeShield", 3);
		Assert.True(Host.Click("Open Power Ups"));
		// Whether the click succeeds is not checked; the balance check below shows nothing was
		// charged.
		Host.Click("Buy Super Mug");
		Assert.True(Host.Click("Back"));
		Assert.True(Host.Click("Open Shields"));
		// One frame for the shields panel to show the active shield.
		Host.Frames(1);
		Assert.Equal("Active!", Label("Metal Shield"));
		Assert.Equal("Buy", Label("Wooden Shield"));
		Assert.False(Host.Click("Wooden Shield/Button"));
		Assert.False(Host.Click("Metal Shield/Button"));
		Assert.Equal(1000, MasterManager.instance.GetMugs());
		Assert.Equal(3, PlayerPrefs.GetInt("activeShield"));
	}

	// rules: music comes back on when toggled again; mutes are kept when the menu loads again
	[Fact]
	public void MusicTurnsBackOnAndMutesAreKeptWhenTheMenuLoadsAgain()
	{
		OpenOptions();
		Assert.True(Host.Click("Music"));
		Assert.True(Host.Click("Music"));
		Assert.True(Music().isPlaying);
		Assert.DoesNotContain("Music Off", Host.Show());
		Assert.Equal(0, PlayerPrefs.GetInt("MUTE_MUSIC"));

		Assert.True(Host.Click("Music"));
		Assert.True(Host.Click("Sound"));
		Assert.True(Host.Click("Back"));
		Host.Wait(1.5f);
		Assert.True(Host.Click("Tap To Play"));
		Assert.True(Host.Click("BJORN"));
		Host.Wait(3.6f);                // the pause button shows once the run starts
		Assert.True(Host.Click("Pause"));
		Assert.True(Host.Click("Main Menu"));
		Host.Wait(1);
		Assert.Equal("menu", Application.loadedLevelName);
		// The music mute survives the reload of the menu.
		Assert.False(Music().isPlaying);
		Assert.True(Host.Click("Arrow"));
		Host.Wait(1);
		Assert.True(Host.Click("Open Options"));
		Host.Wait(0.5f);
		Assert.Contains("Music Off", Host.Show());
		Assert.Contains("Sound Off", Host.Show());
	}

	// rule: a video that becomes available pays 500 beers ("Try again?" plays it)
	[Fact]
	public void AnAvailableVideoPaysFiveHundredBeers()
	{
		OpenStore(20);
		Assert.True(Host.Click("Open Free Beer"));
		Assert.True(Host.Click("Watch Video"));
		// Made available after the "No videos" popup, so Confirm on that popup plays it.
		AdColony.MakeVideoAvailableForTest();
		Assert.True(Host.Click("Confirm"));
		// 20 + 500 = 520.
		Assert.Equal(520, MasterManager.instance.GetMugs());
		Assert.True(Host.Click("Back"));
		Assert.True(Host.Click("Back"));
		Host.Wait(1.5f);
		// The HUD pads the mugs to five digits.
		Assert.Contains("Mugs: 00520", Host.Show());
	}

	static void OpenOptions()
	{
		Play.Menu();
		Assert.True(Host.Click("Arrow"));
		Host.Wait(1);
		Assert.True(Host.Click("Open Options"));
		Host.Wait(0.5f);
	}

	static void OpenStore(int beers = 0)
	{
		Play.Menu();
		// Set after the fresh start so the store opens with exactly this balance.
		PlayerPrefs.SetInt("MUGS", beers);
		Assert.True(Host.Click("Arrow"));
		Host.Wait(1);
		Assert.True(Host.Click("Open Store"));
		Host.Wait(0.5f);
	}

	static void CloseStore()
	{
		// Up to 5 Backs, stopping at the first click that does not succeed.
		for (int i = 0; i < 5 && Host.Click("Back"); i++) { }
		Host.Wait(1.5f);
	}

	static AudioSource Music() { return GameObject.Find("Music").GetComponent<AudioSource>(); }

	// the label of a shield bar's buy button
	static string Label(string bar) { return GameObject.Find(bar).transform.Find("Button/Label").GetComponent<Text>().text; }
}
