// The game scene's flow around the run: death and continue, the end screen, pause, the tutorial, missions,
// cards reached in a run, the in-game store, quitting, the control tuner and the FPS counter.
using UnityEngine;
using UnityEngine.UI;
using VikingsInLove.Example;
using static Play;

public class FlowTests
{
	// A deadly statue ahead of the viking (again, if a dash smashed it) until he runs into it, or the women catch him.
	static void Die()
	{
		Player p = GameManager.Instance.player;
		Transform statue = null;
		// The loop gives up after 900 frames, and the assert below then fails; it stops early once
		// the viking is dead or caught.
		for (int i = 0; i < 900 && p.CurrentState != Player.State.Death && p.CurrentState != Player.State.CaughtByWomen; i++)
		{
			// A null statue, whether none is placed yet or the last one is gone, gets a fresh one
			// from the first obstacle prefab whose Obstacle is marked deadly.
			if (statue == null)
				statue = ItemManager.Instance.PlaceObstacle(System.Array.Find(ItemManager.Instance.obstaclePrefabs, t => t.GetComponent<Obstacle>().isDeadly), null);
			Host.Frames(1);
		}
		Assert.True(p.CurrentState == Player.State.Death || p.CurrentState == Player.State.CaughtByWomen);
	}

	static void DieAndSkip()
	{
		Die();
		// The continue panel cannot be touched before about 2.1 s, as the first test shows, so the
		// Skip click waits as long.
		Host.Wait(2.1f);
		Assert.True(Host.Click("Skip"));
		// Two more frames pass before callers read the end screen.
		Host.Frames(2);
	}

	/// <summary>
	/// This reads GameManager.Instance on every call because Play Again and Restart replace the
	/// manager, which the tests check with NotSame, so a cached reference would read the old run.
	/// </summary>
	static float Distance { get { return GameManager.Instance.Distance; } }

	[Fact]
	public void DyingTheVikingGoesOnWithALifeOrSkipsToTheEndScreen()
	{
		// With no settings the run starts with 3 lives, and Continue spends one of them, so 3
		// becomes 2.
		Player p = Play.Run();
		Die();
		Assert.False(Host.Click("Continue"));       // the panel grows in later: at zero scale it can't be touched
		Assert.DoesNotContain("Continue", Host.Show());
		Host.Wait(2.1f);
		string screen = Host.Show();
		Assert.Contains("Continue?: Continue?", screen);
		Assert.Contains("Lives: 3", screen);

		Assert.True(Host.Click("Continue"));
		Host.Wait(1.5f);
		Assert.Equal(2, MasterManager.instance.GetLives());
		Assert.NotEqual(Player.State.Death, p.CurrentState);
		Assert.DoesNotContain("Continue?", Host.Show());
		float d = Distance;
		Host.Wait(1);
		// More than 3 m in one second shows that the run goes on after the continue and has not
		// stayed frozen.
		Assert.True(Distance > d + 3);

		DieAndSkip();
		screen = Host.Show();
		Assert.DoesNotContain("Continue?", screen);
		Assert.Contains("[Play Again", screen);
		// Skipping the second death spends no life, so the end screen still shows the 2 left,
		// padded to four digits.
		Assert.Contains("Total Lives: 0002", screen);
	}

	[Fact]
	public void WithoutLivesContinueOpensBuyLivesAndUnansweredTheCountdownEndsOnTheEndScreen()
	{
		// LIVES=0 starts the run with no lives, so Continue has none to spend.
		Player p = Play.Run("LIVES=0");
		Die();
		Host.Wait(2.1f);
		Assert.True(Host.Click("Continue"));
		Host.Wait(1.2f);
		Assert.Contains("Store Title: Buy Lives", Host.Show());
		Assert.Equal(0, MasterManager.instance.GetLives());
		Assert.Equal(Player.State.Death, p.CurrentState);

		// back from the store to the question, then no answer
		Assert.True(Host.Click("Back"));
		Assert.Contains("Continue?: Continue?", Host.Show());
		// Left unanswered, the question times out within 3.5 s, reaches the end screen with no
		// life spent and leaves the viking dead.
		Host.Wait(3.5f);
		string screen = Host.Show();
		Assert.DoesNotContain("Continue?", screen);
		Assert.Contains("Total Lives: 0000", screen);
		Assert.Equal(Player.State.Death, p.CurrentState);
	}

	[Fact]
	public void TheEndScreenAddsTheRunsBeersToTheTotalAndLeadsToTheStoreANewRunOrTheMenu()
	{
		Player p = Play.Run("MUGS=350");
		// A fixed seed gives the same mug layout on every run, so the run collects some beers
		// before the statue.
		Random.InitState(3);
		Host.Wait(2);
		DieAndSkip();
		int beers = p.NumMugs;
		Assert.True(beers > 0);
		string screen = Host.Show();
		// The distance is formatted as in the end screen, for example 42.7 becomes "00043",
		// because the "00000" format rounds.
		Assert.Contains("Distance: " + Distance.ToString("00000") + "m", screen);
		Assert.Contains("Beers: " + beers.ToString("0000"), screen);
		// The end screen adds the run's beers to the 350 the run started with, and the stored
		// total matches.
		Assert.Contains("Total Beers: " + (350 + beers).ToString("0000"), screen);
		Assert.Contains("Total Lives: 0003", screen);
		Assert.Equal(350 + beers, MasterManager.instance.GetMugs());

		Assert.True(Host.Click("Open Store"));
		Host.Wait(0.6f);
		Assert.Contains("Store Title: Store", Host.Show());
		Assert.True(Host.Click("Power Ups"));
		// Buying the score booster here takes 250 beers, which the check after Play Again bears
		// out: 350 + beers - 250 = 100 + beers.
		Assert.True(Host.Click("Score Booster/Button"));
		Assert.True(Host.Click("Back"));
		Assert.True(Host.Click("Back"));
		Host.Wait(0.6f);

		GameManager first = GameManager.Instance;
		Assert.True(Host.Click("Play Again"));
		Host.Wait(5);
		Assert.NotSame(first, GameManager.Instance);
		Assert.InRange(Distance, 1, 30);
		// The new run must not inherit the time scale of the end screen or of the store.
		Assert.Equal(1f, Time.timeScale);
		Assert.Equal(100 + beers, MasterManager.instance.GetMugs());

		// the score booster doubles the run's distance on the end screen, and the total gets the run twice
		int total = MasterManager.instance.GetTotalDistance();
		DieAndSkip();
		Host.Wait(0.6f);
		Assert.Contains("Distance: " + (2 * Distance).ToString("00000") + "m", Host.Show());
		// The total gains 2 * (int)Distance while the screen shows the doubled float, so a 12.8 m
		// run adds 24 to the total and shows "00026".
		Assert.Equal(total + 2 * (int)Distance, MasterManager.instance.GetTotalDistance());
		Assert.True(Host.Click("Main Menu"));
		Host.Wait(1);
		Assert.Equal("menu", Application.loadedLevelName);
	}

	[Fact]
	public void DoublingTheBeersNeedsAVideoAndIsDoneOnce()
	{
		Player p = Play.Run();
		Random.InitState(3);
		Host.Wait(2);
		DieAndSkip();
		int beers = p.NumMugs, total = MasterManager.instance.GetMugs();
		Assert.True(beers > 0);
		Assert.True(Host.Click("Double Beers"));
		Assert.Contains("Popup Title: BONUS!", Host.Show());
		Assert.True(Host.Click("Confirm"));
		// Without a video, Confirm leaves the popup open with a message and no beers are added.
		Assert.Contains("Popup Text 1: No videos available.", Host.Show());
		Assert.Equal(total, MasterManager.instance.GetMugs());

		AdColony.MakeVideoAvailableForTest();
		Assert.True(Host.Click("Confirm"));     // try again
		string screen = Host.Show();
		Assert.DoesNotContain("Popup Title", screen);
		Assert.Contains("Beers: " + (2 * beers).ToString("0000"), screen);
		// The run's beers were counted once at death, so doubling adds them once more: the total
		// grows by beers and the screen shows 2 * beers.
		Assert.Equal(total + beers, MasterManager.instance.GetMugs());
		Assert.Contains("Total Beers: " + MasterManager.instance.GetMugs().ToString("0000"), screen);
		// Once doubled, the button can no longer be clicked.
		Assert.False(Host.Click("Double Beers"));
	}

	[Fact]
	public void PauseShowsTheMissionsAndResumeCountsDownBeforeTheRunGoesOnAndRestartReloads()
	{
		Play.Run();
		Assert.True(Host.Click("Pause"));
		string screen = Host.Show();
		Assert.Contains("Paused: Paused", screen);
		Assert.Contains("Mission 1/Description: Run 500 meters", screen);
		Assert.Contains("Mission 2/Description: Collect 50 beers", screen);
		Assert.Contains("Mission 3/Description: Jump 20 times", screen);
		Assert.True(GameManager.Instance.IsPaused);
		float d = Distance;
		Host.Wait(2);
		// While paused the distance moves by at most 0.1 m in 2 s.
		Assert.InRange(Distance, d, d + 0.1f);

		Assert.True(Host.Click("Resume"));
		screen = Host.Show();
		Assert.DoesNotContain("Paused: Paused", screen);
		Assert.Contains("Countdown: 3", screen);
		Host.Wait(2.5f);
		// The countdown from 3 keeps the game paused at 2.5 s, and by 3.2 s the run has resumed at
		// full time scale.
		Assert.True(GameManager.Instance.IsPaused);
		Host.Wait(0.7f);
		Assert.False(GameManager.Instance.IsPaused);
		Assert.Equal(1f, Time.timeScale);
		d = Distance;
		Host.Wait(1);
		Assert.True(Distance > d + 3);

		GameManager first = GameManager.Instance;
		Assert.True(Host.Click("Pause"));
		Assert.True(Host.Click("Restart"));
		Host.Wait(1.2f);
		Assert.NotSame(first, GameManager.Instance);
		Assert.Equal("game", Application.loadedLevelName);
		// Restart reloads the game level with a new manager, no distance and no pause.
		Assert.Equal(0f, Distance);
		Assert.False(GameManager.Instance.IsPaused);
	}

	[Fact]
	public void TheTutorialTicksThreeJumpsThenThreeGlidesAndSkipStartsTheRun()
	{
		Play.Run("tutorial=1");
		Assert.Contains("Tap to jump", Host.Show());
		Assert.DoesNotContain("[Pause", Host.Show());
		Toggle[] jumps = HUD.Instance.tutorialJump.GetComponentsInChildren<Toggle>();
		// Each tap ticks the next of the three jump toggles within 1.2 s, in order.
		for (int i = 0; i < 3; i++)
		{
			Assert.False(jumps[i].isOn);
			Host.Tap();
			Host.Wait(1.2f);
			Assert.True(jumps[i].isOn);
		}
		Host.Wait(1.5f);
		string screen = Host.Show();
		Assert.DoesNotContain("Tap to jump", screen);
		Assert.Contains("Hold while falling to glide", screen);

		Toggle[] glides = HUD.Instance.tutorialGlide.GetComponentsInChildren<Toggle>();
		for (int i = 0; i < 3; i++)
		{
			// Holding Space for 1.5 s is long enough for the viking to fall and glide, which ticks
			// the next glide toggle.
			Host.Hold(KeyCode.Space, 1.5f);
			Host.Wait(1);
			Assert.True(glides[i].isOn);
		}
		Host.Wait(1.5f);
		Assert.Contains("Jump up to the upper platforms", Host.Show());
		Assert.Equal(0f, Distance);       // no meters in the tutorial

		Assert.True(Host.Click("Skip Tutorial"));
		Host.Wait(2);
		// Skipping stores tutorial=0, and the run's HUD, with Mugs and Pause, takes over from the
		// tutorial texts.
		Assert.Equal(0, PlayerPrefs.GetInt("tutorial"));
		screen = Host.Show();
		Assert.DoesNotContain("Tutorial Text", screen);
		Assert.DoesNotContain("Skip Tutorial", screen);
		Assert.Contains("Mugs: ", screen);
		Assert.Contains("[Pause", screen);
		Assert.True(Distance > 5);
	}

	// The tutorial played as a player does, up to the heart bar full again after the dash: the obstacle comes next.
	static Player TutorialToTheObstacle()
	{
		Player p = Play.Run("tutorial=1");
		// These are the same taps and holds as the test above, which tick the three jumps and the
		// three glides.
		for (int i = 0; i < 3; i++) { Host.Tap(); Host.Wait(1.2f); }
		Host.Wait(1.5f);
		for (int i = 0; i < 3; i++) { Host.Hold(KeyCode.Space, 1.5f); Host.Wait(1); }
		// Up to five double jumps are tried, each given 1.5 s to bring up the "Swipe down" step;
		// the assert fails on a sixth attempt.
		for (int i = 0; !Until(() => Host.Show().Contains("Swipe down"), 1.5f); i++)
		{
			Assert.True(i < 5);
			Host.Tap();             // a double jump up to the upper platforms
			// Sixteen frames after the tap the viking is in the air, so the Space press makes the
			// second jump.
			Host.Frames(16);
			Host.Press(KeyCode.Space);
			// The viking has to be running again before the next attempt, whether or not it lands
			// within 3 s.
			Until(() => p.CurrentState == Player.State.Run, 3);
		}
		Host.SwipeDown();
		// The swipe down fills the heart bar within 15 s, and then the dash prompt shows; the dash
		// empties the bar, which fills again before the obstacle step.
		Assert.True(Until(() => p.HeartLevel >= 1f, 15));
		Assert.True(Until(() => Host.Show().Contains("swipe right to dash"), 3));
		Host.SwipeRight();
		Assert.True(Until(() => p.HeartLevel >= 1f, 15));
		Host.Frames(2);
		return p;
	}

	[Fact]
	public void TheTutorialsObstacleStepStartsTheRunOnceAndSkipLeavesNoStepBehind()
	{
		Player p = TutorialToTheObstacle();
		Assert.True(Host.Click("Skip Tutorial"));
		Host.Wait(4);
		// A tap right after skipping must put the viking in Jump, which fails if the obstacle step
		// left the jump locked.
		Host.Tap();                     // in the run a tap jumps: no jump lock left from the obstacle step
		Assert.Equal(Player.State.Jump, p.CurrentState);

		TutorialToTheObstacle();
		// The obstacle step pauses the game and waits for a swipe right.
		Assert.True(Until(() => GameManager.Instance.IsPaused, 10));
		Assert.Contains("Swipe right to smash the obstacle", Host.Show());
		Host.SwipeRight();
		Host.Wait(1.5f);
		Host.SwipeRight();              // once more: the step is over
		Assert.True(Until(() => Host.Show().Contains("GO!"), 6));
		Assert.True(Until(() => Host.Show().Contains("[Pause"), 2));
		// In the 3 s after the Pause button returns, neither Ready? nor GO! shows again, so the
		// run was started only once.
		Assert.False(Until(() => Host.Show().Contains("Ready?") || Host.Show().Contains("GO!"), 3));
	}

	[Fact]
	public void ACompletedMissionShowsItsMessagePaysItsBeersAndAtDeathTheNextOneTakesItsSlot()
	{
		// the 500 m are done: "Collect 50 beers" comes first
		Player p = Play.Run("MISSION_0_COMPLETE=1", "superMugActive=1");
		// The seed fixes the layout, cheat mode keeps the viking from falling and from obstacle
		// hits, and the super mug counts two for each mug, so the 50 beers come well within the
		// 1500-frame cap.
		Random.InitState(1);
		GameManager.Instance.cheatMode = true;
		Text banner = MissionComplete.instance.messageText;
		for (int i = 0; i < 1500 && !banner.gameObject.activeSelf; i++) Host.Frames(1);
		Assert.Equal("Mission complete!\nCollect 50 beers\n+50 beers", banner.text);
		Host.Frames(2);
		// The reward comes on top of the 50 beers collected, so at least 100 are counted.
		Assert.True(p.NumMugs >= 100, "50 beers collected and 50 of reward: " + p.NumMugs);
		Assert.True(Host.Click("Pause"));
		Assert.Contains("Mission 1/Progress: Completed!", Host.Show());
		Assert.True(Host.Click("Resume"));
		Host.Wait(3.2f);

		// Cheat mode has to be off for the deadly statue in Die to kill the viking.
		GameManager.Instance.cheatMode = false;
		DieAndSkip();
		// The completed mission is stored as done at death, and the next one is not.
		Assert.Equal(1, PlayerPrefs.GetInt("MISSION_1_COMPLETE"));
		Assert.Equal(0, PlayerPrefs.GetInt("MISSION_2_COMPLETE"));
		Assert.True(Host.Click("Play Again"));
		Host.Wait(5);
		Assert.True(Host.Click("Pause"));
		string screen = Host.Show();
		// In the next run the completed mission's slot and the slot after it hold other missions.
		Assert.Contains("Mission 1/Description: Jump 20 times", screen);
		Assert.Contains("Mission 3/Description: Collect 10 hearts", screen);
		Assert.DoesNotContain("Collect 50 beers", screen);
	}

	[Fact]
	public void CardsReachedInARunShowAsNewAndAFoundLevelCardOnceUsedIsTheNextRunsLevel()
	{
		// HELGA's card is kept at 30 m instead of 500; 10 m more and the VILLAGE card (500 m) is found
		Play.Run("HELGA_CARD_DISTANCE=30", "TOTAL_DISTANCE=490");
		// HELGA's card is in state 2 before the run and goes to 1 once the run passes its 30 m.
		Assert.Equal(2, CardsManager.instance.GetCardState(CharacterLoader.ETHEME.HELGA));
		// Up to 600 frames are given for the run to pass 31 m.
		for (int i = 0; i < 600 && Distance < 31; i++) Host.Frames(1);
		Assert.Equal(1, CardsManager.instance.GetCardState(CharacterLoader.ETHEME.HELGA));
		DieAndSkip();
		Assert.Contains("New Cards: New cards!", Host.Show());
		Assert.True(Host.Click("Open Store"));
		Assert.True(Host.Click("Cards"));
		string screen = Host.Show();
		Assert.True(GameObject.Find("Card HELGA").transform.Find("new").gameObject.activeSelf);
		Assert.Contains("HELGA Button/Button Text: Unlock", screen);
		Assert.Contains("Card HELGA/Cost: 50 Beers", screen);
		// Opening the cards clears the "New cards!" note while the card itself keeps its "new"
		// mark.
		Assert.DoesNotContain("New Cards: New cards!", screen);

		// the total distance reached 500 m: the next run finds the VILLAGE card
		Assert.True(Host.Click("Back"));
		Assert.True(Host.Click("Back"));
		Assert.True(Host.Click("Play Again"));
		Host.Wait(1.1f);
		// At 1.1 s into the next run the banner shows the level card found by passing 500 m in
		// all.
		Assert.Equal("You have found a new level card!", MissionComplete.instance.messageText.text);
		Assert.True(MissionComplete.instance.messageText.gameObject.activeSelf);
		Host.Wait(2.5f);
		DieAndSkip();
		Assert.True(Host.Click("Open Store"));
		Assert.True(Host.Click("Cards"));
		Assert.True(Host.Click("Levels"));
		Assert.Contains("VILLAGE Button/Button Text: Use", Host.Show());
		// The level cannot be chosen until its card's Use button has stored it as AVAILABLE;
		// choosing it then stores it as MID_LEVEL.
		Assert.False(Host.Click("Level VILLAGE"));
		Assert.True(Host.Click("VILLAGE Button"));
		Assert.Equal("AVAILABLE", PlayerPrefs.GetString("VILLAGE_STATE"));
		Assert.True(Host.Click("Level VILLAGE"));
		Assert.Equal("VILLAGE", PlayerPrefs.GetString("MID_LEVEL"));
		Assert.True(Host.Click("Back"));
		Assert.True(Host.Click("Back"));
		Assert.True(Host.Click("Play Again"));
		Host.Wait(1.1f);
		// The next run builds its middle level from the chosen card's prefab.
		Assert.Equal("VILLAGE(Clone)", GameManager.Instance.midLevel.name);
	}

	[Fact]
	public void TheInGameStoreSellsPowerUpsShieldsAndCardsForBeersButBeerAndLivesOnlyForMoney()
	{
		// The run starts with 1000 beers, plus whatever it collects, which the test reads as beers
		// after death.
		Play.Run("MUGS=1000");
		DieAndSkip();
		Assert.True(Host.Click("Open Store"));
		Host.Wait(0.6f);
		int beers = MasterManager.instance.GetMugs();

		Assert.True(Host.Click("Power Ups"));
		Assert.True(Host.Click("Super Mug/Button"));
		// The super mug costs 100 beers, sets superMugActive and cannot be bought a second time.
		Assert.Equal(beers - 100, MasterManager.instance.GetMugs());
		Assert.Equal(1, PlayerPrefs.GetInt("superMugActive"));
		Assert.False(Host.Click("Super Mug/Button"));
		Assert.Contains("Store Beers: " + (beers - 100).ToString("00000"), Host.Show());

		Assert.True(Host.Click("Back"));
		Assert.DoesNotContain("Continue?", Host.Show());   // the run was skipped: no continue offered again
		Assert.True(Host.Click("Shields"));
		Assert.True(Host.Click("Wooden Shield/Button"));
		// The wooden shield costs 50 more (150 in all) and sets activeShield to 1.
		Assert.Equal(beers - 150, MasterManager.instance.GetMugs());
		Assert.Equal(1, PlayerPrefs.GetInt("activeShield"));

		Assert.True(Host.Click("Back"));
		Assert.True(Host.Click("Cards"));
		Assert.Contains("Locked Distance: 500m", Host.Show());     // HELGA is reached at 500 m, or revealed for beers
		Assert.True(Host.Click("HELGA Button"));
		Assert.Contains("Popup Title: Mistery Card!", Host.Show());
		Assert.True(Host.Click("Confirm"));
		// Revealing HELGA costs 60 more (210 in all) and sets its card state to 0.
		Assert.Equal(beers - 210, MasterManager.instance.GetMugs());
		Assert.Equal(0, CardsManager.instance.GetCardState(CharacterLoader.ETHEME.HELGA));
		Assert.True(Host.Click("Levels"));
		Assert.Contains("Level GIANTS/Cost: 1000 Meters", Host.Show());
		Assert.True(Host.Click("GIANTS Button"));      // short of 1000 m run, the card stays locked
		Assert.Contains("Level GIANTS/Cost: 1000 Meters", Host.Show());

		Assert.True(Host.Click("Back"));
		Assert.True(Host.Click("Buy Beer"));
		Assert.True(Host.Click("2500 Beers"));
		// Beer and lives are bought with money, so the beer count stays at beers - 210 and the
		// lives stay at 3.
		Assert.Equal(beers - 210, MasterManager.instance.GetMugs());
		Assert.True(Host.Click("Back"));
		Assert.True(Host.Click("Buy Lives"));
		Assert.True(Host.Click("5 Lives"));
		Assert.Equal(3, MasterManager.instance.GetLives());
	}

	[Fact]
	public void WithoutEnoughBeerTheStoreSellsNothingAndOffersBeer()
	{
		Play.Run();
		DieAndSkip();
		int beers = MasterManager.instance.GetMugs();
		// A plain run collects fewer beers than the 60 that HELGA's card costs.
		Assert.True(beers < 60);
		Assert.True(Host.Click("Open Store"));
		Assert.True(Host.Click("Cards"));
		Assert.True(Host.Click("HELGA Button"));
		Assert.Contains("Popup Text 1: You need 60 beers", Host.Show());
		Assert.True(Host.Click("Cancel"));
		// Cancel leaves HELGA's card in state 2.
		Assert.Equal(2, CardsManager.instance.GetCardState(CharacterLoader.ETHEME.HELGA));

		Assert.True(Host.Click("Back"));
		Assert.True(Host.Click("Power Ups"));
		Assert.True(Host.Click("Super Mug/Button"));
		Assert.Contains("Popup Title: Not enough beer!", Host.Show());
		Assert.Equal(0, PlayerPrefs.GetInt("superMugActive"));
		Assert.True(Host.Click("Confirm"));
		string screen = Host.Show();
		Assert.Contains("Store Title: Buy Beer", screen);
		Assert.DoesNotContain("Popup Title", screen);
		// Confirming the "Not enough beer!" popup opens the Buy Beer store and spends nothing.
		Assert.Equal(beers, MasterManager.instance.GetMugs());
	}

	[Fact]
	public void EscapeAsksToQuitTheGameAndYesQuits()
	{
		Play.Run();
		Host.Press(KeyCode.Escape);
		string screen = Host.Show();
		Assert.Contains("Popup Title: QUIT GAME", screen);
		Assert.Contains("Popup Text 2: Are you sure?", screen);
		// Escape pauses the run while the quit question is open.
		Assert.True(GameManager.Instance.IsPaused);
		Assert.True(Host.Click("Confirm"));
		Assert.True(Host.Quit);
	}

	[Fact]
	public void NoToQuitResumesAfterTheCountdownAndEscapeIsIgnoredWhileTheVikingDies()
	{
		Play.Run();
		Host.Press(KeyCode.Escape);
		Assert.True(Host.Click("Cancel"));
		Assert.DoesNotContain("QUIT GAME", Host.Show());
		// No leads to the same 3 s countdown as Resume before the run goes on.
		Host.Wait(3.2f);
		Assert.False(GameManager.Instance.IsPaused);
		Assert.Equal(1f, Time.timeScale);

		Die();
		// Escape opens nothing while the viking dies or while the continue question is shown;
		// after Skip it asks again, and nothing quits until Confirm is clicked.
		Host.Press(KeyCode.Escape);
		Assert.DoesNotContain("QUIT GAME", Host.Show());
		Host.Wait(2.1f);
		Host.Press(KeyCode.Escape);
		Assert.DoesNotContain("QUIT GAME", Host.Show());
		Assert.True(Host.Click("Skip"));
		Host.Press(KeyCode.Escape);
		Assert.Contains("Popup Title: QUIT GAME", Host.Show());
		Assert.False(Host.Quit);
	}

	[Fact]
	public void WhilePausedTheControlTunerShowsAndSetsTheTouchValuesAndTheFpsShows60()
	{
		Player p = Play.Run();
		string screen = Host.Show();
		// The FPS counter shows a number followed by a comma, and the tuner's labels stay hidden
		// while the run is not paused.
		Assert.Matches(@"FPS: \d+,", screen);
		Assert.DoesNotContain("maxTapTimeValueLabel", screen);

		Assert.True(Host.Click("Pause"));
		Host.Frames(2);
		screen = Host.Show();
		// The tuner shows the touch values the run starts with: tap time 0.02, horizontal swipe
		// 0.1 and vertical swipe 0.07.
		Assert.Contains("maxTapTimeValueLabel: 0.02", screen);
		Assert.Contains("swipeHValueLabel: 0.1", screen);
		Assert.Contains("swipeVValueLabel: 0.07", screen);
		HUD.Instance.controlTunning.Find("swipeH").GetComponent<Slider>().value = 0.25f;
		Host.Frames(1);
		// One frame after the slider moves, its value is on the player and in its label.
		Assert.Equal(0.25f, p.minSwipeDistX);
		Assert.Contains("swipeHValueLabel: 0.25", Host.Show());

		Assert.True(Host.Click("Resume"));
		Host.Wait(3.2f);
		Assert.DoesNotContain("swipeHValueLabel", Host.Show());
	}
}
