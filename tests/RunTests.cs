// The run in the game scene: countdown, distance and speed, jumps and glides, switching down, the dash,
// the ways to Asgard and Helheim and back, and the women's catch.
using UnityEngine;
using UnityEngine.UI;
using VikingsInLove.Example;
using static Play;

/// <summary>
/// Every test drives the one GameManager.Instance through the console host, so the assembly
/// attribute in Play turns off parallel runs; each test starts again through Play.Menu or Play.Run.
/// </summary>
public class RunTests
{
	/// <summary>
	/// Read anew on each use, so after a second Play.Run in the same test it gives the new game's
	/// manager.
	/// </summary>
	static GameManager Game { get { return GameManager.Instance; } }
	static WomenGroup Women { get { return GameManager.Instance.womenGroup; } }

	/// <summary>
	/// Walks up from the platform under the viking to its ScrollingLayer; null while he has no
	/// platform, as in the air or while dropping through one.
	/// </summary>
	static ScrollingLayer Layer(Player p)
	{
		return p.CurrPlatform == null ? null : p.CurrPlatform.GetComponentInParent<ScrollingLayer>();
	}

	/// <summary>
	/// Both checks are needed: a landed, running viking has state Run and jumpState None.
	/// </summary>
	static bool Running(Player p) { return p.CurrentState == Player.State.Run && p.jumpState == Player.JumpState.None; }

	// Runs on (cheat mode) to that distance, dashing the women back when they come close; then lands.
	static void RunTo(float meters)
	{
		// Each pass either presses right or lets one frame go; it presses whenever the women are
		// right of x = -8, so they are pushed back before they reach him.
		while (Game.Distance < meters)
			if (Women.transform.position.x > -8f) Host.Press(KeyCode.RightArrow);
			else Host.Frames(1);
		// Reaching the distance can find him in the air or mid-dash, so this waits up to 3 s for
		// him to run on the ground before the caller goes on.
		Assert.True(Until(() => Running(Game.player), 3));
	}

	// Puts an item ahead of the viking on the bottom platforms, as the tutorial does.
	static void Place(Transform prefab)
	{
		// PlaceSpecialItem returns false while it cannot place the item yet, so it is retried once
		// a frame; after 600 frames, 10 s at the 60 frames a second that Until counts, the test
		// fails.
		for (int i = 0; !ItemManager.Instance.PlaceSpecialItem(prefab); i++)
		{
			Assert.True(i < 600);
			Host.Frames(1);
		}
	}

	/// <summary>
	/// Gives the prefab of the first special item that carries a T component, such as
	/// Item&lt;ThorHammer&gt;(); null if none does.
	/// </summary>
	static Transform Item<T>() where T : Component
	{
		foreach (ItemManager.SpecialItem item in ItemManager.Instance.specialItems)
			if (item.prefab.GetComponent<T>() != null) return item.prefab;
		return null;
	}

	// Tap, then jump again with space and hold it: the viking glides down.
	static void JumpTwiceAndGlide()
	{
		// Sixteen frames after the tap he is still rising, so space makes the second jump; it
		// stays held until the caller sets it false, and the glide begins only once he falls.
		Host.Tap();
		Host.Frames(16);
		Input.SetKey(KeyCode.Space, true);
	}

	// Jumps twice up to an upper platform as one comes, to land with at least 3 m of it ahead.
	static void ToUpperPlatform(Player p)
	{
		// Up to four tries; each waits until he runs on the bottom layer with an upper block whose
		// first platform starts between x 2.5 and 4, then jumps twice.
		for (int tries = 0; tries < 4; tries++)
		{
			Assert.True(Until(() => Running(p) && Layer(p) == Game.bottomPlatformsLayer && UpperPlatformAt(2.5f, 4f), 6));
			Host.Tap();
			Host.Frames(16);
			Host.Press(KeyCode.Space);
			// The result is not checked: a try that does not land just leads to the next try.
			Until(() => p.CurrentState == Player.State.Run, 3);
			// He must be on the upper layer with more than 3 m of the block ahead, so a later
			// swipe down drops him through the platform and not off its end.
			if (Layer(p) == Game.upperPlatformsLayer && Ahead(p) > 3f) return;
		}
		Assert.Fail("the viking never got onto an upper platform");
	}

	/// <summary>
	/// True when any upper block's first platform has its left edge within [from, to], both ends
	/// included.
	/// </summary>
	static bool UpperPlatformAt(float from, float to)
	{
		foreach (PlatformBlock block in Game.upperPlatformsLayer.GetComponentsInChildren<PlatformBlock>())
			if (block.FirstPlatformCollider.bounds.min.x >= from && block.FirstPlatformCollider.bounds.min.x <= to) return true;
		return false;
	}

	/// <summary>
	/// Distance from the viking to the right end of the last platform of his block; CurrPlatform
	/// must not be null, so call it only after he has landed.
	/// </summary>
	static float Ahead(Player p)
	{
		return p.CurrPlatform.GetComponentInParent<PlatformBlock>().LastPlatformCollider.bounds.max.x - p.transform.position.x;
	}

	// ---------------------------------------------------------------- playing the run

	[Fact]
	public void AfterTheCountdownTheVikingRunsTheDistanceGrowsAndTheSpeedGoesUpAt200m()
	{
		Play.Menu();
		Assert.True(Host.Click("Tap To Play"));
		Assert.True(Host.Click("BJORN"));
		// Within 1 s of choosing BJORN the countdown shows 3; after 2.5 s more he is still Idle at
		// 0 m, and 1.1 s later he runs, the 3.6 s that Play.Run waits.
		Assert.True(Until(() => Host.Show().Contains("Countdown: 3"), 1));
		Host.Wait(2.5f);
		Player p = Game.player;
		Assert.Equal(Player.State.Idle, p.CurrentState);
		Assert.Equal(0f, Game.Distance);
		Host.Wait(1.1f);
		Assert.Equal(Player.State.Run, p.CurrentState);
		Assert.DoesNotContain("Countdown:", Host.Show());
		float start = Game.Distance;
		Host.Wait(2);
		// Two seconds at 6 m/s make 12 m; the range allows for frame timing.
		Assert.InRange(Game.Distance - start, 11f, 13f);      // 6 m a second
		Assert.Contains("Distance: " + Mathf.RoundToInt(Game.Distance) + " m", Host.Show());

		Game.cheatMode = true;
		// At 190 m the bottom layer is still at 6; past 200 m both platform layers are at 6.5, and
		// the camera's scroll speed matches it to two places half a second later.
		RunTo(190);
		Assert.Equal(6f, Game.bottomPlatformsLayer.speed);
		RunTo(205);
		Assert.Equal(6.5f, Game.bottomPlatformsLayer.speed);
		Assert.Equal(6.5f, Game.upperPlatformsLayer.speed);
		Host.Wait(0.5f);
		Assert.Equal(6.5f, Game.currScrollSpeed, 2);
	}

	[Fact]
	public void TapJumpsTapAgainJumpsTwiceAndHoldingSpaceWhileFallingGlides()
	{
		Player p = Play.Run();
		Rigidbody2D body = p.GetComponent<Rigidbody2D>();
		Host.Tap();
		Assert.Equal(Player.State.Jump, p.CurrentState);
		Assert.True(body.velocity.y > 5f);
		Host.Frames(16);
		Host.Tap();
		Assert.Equal(Player.State.DoubleJump, p.CurrentState);
		float up = body.velocity.y;
		// The second jump gives a higher upward speed than the first, over 10 against over 5.
		Assert.True(up > 10f);
		Host.Tap();                     // a third tap in the air does nothing
		Assert.Equal(Player.State.DoubleJump, p.CurrentState);
		// The third tap adds no speed: state is unchanged and gravity has already slowed him.
		Assert.True(body.velocity.y < up);
		// Space is held only once he falls faster than 2 m/s, since a glide needs a fall.
		Assert.True(Until(() => body.velocity.y < -2f, 2));
		Host.Hold(KeyCode.Space, 0.5f);
		Assert.Equal(Player.JumpState.Glide, p.jumpState);
		Assert.True(body.velocity.y > -2.5f);   // falling freely it would be below -11 m/s by now
		Assert.Contains("Viking=glide", Host.Show());
		Assert.True(Until(() => p.CurrentState == Player.State.Run, 4));
	}

	[Fact]
	public void SwipingDownOnAnUpperPlatformDropsTheVikingToTheBottomPlatforms()
	{
		Player p = Play.Run();
		Game.cheatMode = true;
		ToUpperPlatform(p);
		Assert.Equal("Platform Upper", p.CurrPlatform.tag);
		// Top of the upper platform's collider: after the drop his feet must be below it.
		float top = p.CurrPlatform.GetComponent<Collider2D>().bounds.max.y;
		Host.SwipeDown();
		Host.Frames(12);
		Assert.True(p.Feet.transform.position.y < top);     // through the platform, not off its end
		// Twelve frames after the swipe he has no platform, and within 1 s he lands on a bottom
		// one.
		Assert.Null(p.CurrPlatform);
		Assert.True(Until(() => p.CurrPlatform != null, 1));
		Assert.Equal("Platform Bottom", p.CurrPlatform.tag);
		Assert.Same(Game.bottomPlatformsLayer, Layer(p));
		Assert.Equal(Player.State.Run, p.CurrentState);
	}

	[Fact]
	public void WithAFullHeartBarASwipeRightDashes()
	{
		// The test relies on this pref giving a full heart bar from the start, as checked half a
		// second later.
		Player p = Play.Run("purpleCupActive=1");
		Image bar = HUD.Instance.heartBar.GetComponent<Image>();
		Host.Wait(0.5f);
		Assert.Equal(1f, bar.fillAmount);
		Host.SwipeRight();
		Assert.Equal(Player.State.SwipePower, p.CurrentState);
		// The dash spends the whole heart level at once; the bar shows 0 by 0.4 s, when he is
		// right of x = -4.
		Assert.Equal(0f, p.HeartLevel);
		Host.Wait(0.4f);
		Assert.True(p.transform.position.x > -4f);
		Assert.Equal(0f, bar.fillAmount);
		Assert.Contains("Viking=lovepower", Host.Show());
	}

	[Fact]
	public void GTakesTheVikingUpToAsgardAndFallingOffTheCloudsBringsHimBack()
	{
		Player p = Play.Run();
		Host.Wait(1);
		Host.Press(KeyCode.G);
		// The level changes at the press, while he is still in the mega jump.
		Assert.Equal(Player.Level.Asgard, p.CurrentLevel);
		Assert.Equal(Player.State.MegaJump, p.CurrentState);
		Assert.True(Until(() => Layer(p) == Game.cloudsLayer, 3));
		Assert.True(p.IsOnClouds);
		// The mid level is turned off while he is in Asgard; back in the village the upper level
		// is off.
		Assert.False(Game.midLevel.gameObject.activeSelf);
		// the gaps between the clouds grow until he falls through one
		Assert.True(Until(() => p.CurrentState == Player.State.SwitchingDown, 25));
		// Falling through the clouds brings him back to the village level while he is still
		// switching down.
		Assert.Equal(Player.Level.Village, p.CurrentLevel);
		Assert.True(Until(() => p.CurrentState == Player.State.Run, 3));
		Assert.False(p.IsOnClouds);
		Assert.Same(Game.bottomPlatformsLayer, Layer(p));
		Assert.False(Game.upperLevel.gameObject.activeSelf);
	}

	[Fact]
	public void KDivesToHelheimAndHJumpsBackToTheVillage()
	{
		Player p = Play.Run();
		Host.Wait(1);
		Host.Press(KeyCode.K);
		Assert.Equal(Player.Level.Dead, p.CurrentLevel);
		Assert.Equal(Player.State.DiveToLandOfDead, p.CurrentState);
		Assert.True(Until(() => Layer(p) == Game.bottomDeadPlatformsLayer, 3));
		Assert.Equal(Player.State.Run, p.CurrentState);
		Assert.False(Game.midLevel.gameObject.activeSelf);
		// In Helheim the lower level's background is on screen.
		Assert.True(Game.lowerLevel.transform.Find("Background Layer").GetComponentInChildren<Renderer>().isVisible);

		Host.Press(KeyCode.H);
		// H sets the level back at once and starts a mega jump up to the bottom platforms.
		Assert.Equal(Player.Level.Village, p.CurrentLevel);
		Assert.Equal(Player.State.MegaJump, p.CurrentState);
		Assert.True(Until(() => Layer(p) == Game.bottomPlatformsLayer, 3));
		Assert.False(Game.lowerLevel.gameObject.activeSelf);
		// landed, he runs again: the women can catch him there
		Assert.True(Running(p));
		Assert.Contains("Viking=run", Host.Show());
		Assert.True(p.IsStandingOnLayer(Game.bottomPlatformsLayer));
	}

	[Fact]
	public void TheWomenCloseInAndCatchTheVikingOnTheBottomPlatforms()
	{
		Player p = Play.Run();
		Game.cheatMode = true;          // he can't fall or trip: only the women end this run
		float start = Women.transform.position.x;
		Host.Wait(10);
		// Over 10 s the women move more than 1 m to the right; they catch him within 25 s more.
		Assert.True(Women.transform.position.x > start + 1f);
		Assert.True(Until(() => p.CurrentState == Player.State.CaughtByWomen, 25));
		Assert.Same(Game.bottomPlatformsLayer, Layer(p));
		Assert.Contains("Viking=die women", Host.Show());
		Host.Wait(0.5f);
		// Read half a second after the catch; 2 s later the Continue screen shows and the distance
		// has not moved.
		float distance = Game.Distance;
		Host.Wait(2);
		Assert.Contains("Continue?", Host.Show());
		Assert.Equal(distance, Game.Distance);
	}

	// ---------------------------------------------------------------- the run's rules and limits

	[Fact]
	public void TheSpeedGoesUpOnlyOnTheGroundEvery100mAndAt300mTheDragonBlockBringsThorsHammer()
	{
		Player p = Play.Run();
		Game.cheatMode = true;
		ScrollingLayer layer = Game.bottomPlatformsLayer;
		RunTo(190);
		// The result is ignored: the jump starts about 197 m, so he is in the air when the 200 m
		// mark passes.
		Until(() => Game.Distance >= 197, 2);
		JumpTwiceAndGlide();            // over the 200 m mark in the air
		Assert.True(Until(() => Game.Distance > 201, 2));
		Assert.NotEqual(Player.JumpState.None, p.jumpState);
		// In the air the speed stays at 6; it rises to 6.5 on the first frame after he lands.
		Assert.Equal(6f, layer.speed);
		Input.SetKey(KeyCode.Space, false);
		Assert.True(Until(() => p.CurrentState == Player.State.Run, 4));
		Host.Frames(1);
		Assert.Equal(6.5f, layer.speed);
		RunTo(290);
		Assert.Equal(6.5f, layer.speed);
		RunTo(301);
		// Past 300 m the speed is 7, and within 10 s the dragon block sends him to Asgard.
		Assert.Equal(7f, layer.speed);
		Assert.True(Until(() => p.CurrentLevel == Player.Level.Asgard, 10));
		Assert.Equal(Player.State.MegaJump, p.CurrentState);
	}

	[Fact]
	public void AfterADiveToHelheimOrAJumpBackTheDragonBlockComesOnlyAfterTheLevelsSpacing()
	{
		Player p = Play.Run();
		Game.cheatMode = true;
		// Dived at 210 m, he is in Helheim long before its dragon block, which comes 200 m after
		// the dive; the jump back restarts the village's 300 m.
		RunTo(210);
		Host.Press(KeyCode.K);
		Assert.True(Until(() => Layer(p) == Game.bottomDeadPlatformsLayer, 3));
		Assert.False(HasDragonBlock(Game.bottomDeadPlatformsLayer));     // Helheim's comes 200 m after the dive
		Host.Press(KeyCode.H);
		Assert.True(Until(() => Layer(p) == Game.bottomPlatformsLayer, 3));
		RunTo(310);
		Assert.False(HasDragonBlock(Game.bottomPlatformsLayer));         // the village's 300 m after the jump back
	}

	static bool HasDragonBlock(ScrollingLayer layer)
	{
		// GetComponentsInChildren skips inactive objects by default, so only active blocks count.
		foreach (PlatformBlock block in layer.GetComponentsInChildren<PlatformBlock>())
			if (block.tag == "Dragon Block") return true;
		return false;
	}

	[Fact]
	public void TouchGlideOnlyWhileFallingAndEndsWhenTheFingerIsLifted()
	{
		Player p = Play.Run();
		Host.Tap();
		// The touch goes down while the first jump rises and itself makes the second jump; no
		// glide starts while he still rises.
		Input.SetMousePosition(new Vector3(Screen.width / 2, Screen.height / 2, 0));
		Input.SetMouseButton(0, true);      // a touch held from the rise of the jump
		Host.Frames(5);
		Assert.Equal(Player.State.DoubleJump, p.CurrentState);
		Assert.NotEqual(Player.JumpState.Glide, p.jumpState);
		Assert.True(Until(() => p.GetComponent<Rigidbody2D>().velocity.y < 0, 2));
		Host.Frames(2);
		// Once falling, the held touch turns into a glide within two frames; lifting it leaves him
		// falling in the air.
		Assert.Equal(Player.JumpState.Glide, p.jumpState);
		Input.SetMouseButton(0, false);
		Host.Frames(2);
		Assert.Equal(Player.JumpState.OnAir, p.jumpState);
		Assert.True(Until(() => Running(p), 4));
	}

	[Fact]
	public void TheDownKeyDoesNothingOnTheBottomPlatforms()
	{
		Player p = Play.Run();
		float y = p.transform.position.y;
		Host.Press(KeyCode.DownArrow);
		Host.Wait(0.5f);
		Assert.Equal(Player.State.Run, p.CurrentState);
		Assert.Same(Game.bottomPlatformsLayer, Layer(p));
		// Half a second after the down key he runs on the same layer at the same height, feet
		// collider still on.
		Assert.Equal(y, p.transform.position.y, 2);
		Assert.True(p.Feet.GetComponent<Collider2D>().enabled);
	}

	[Fact]
	public void NoDashBelowAFullHeartBarNorTwiceWithinThreeSeconds()
	{
		Player p = Play.Run();
		Place(ItemManager.Instance.heart.prefab);
		Assert.True(Until(() => p.HeartLevel > 0, 6));
		Assert.True(Until(() => Running(p), 2));
		Host.SwipeRight();
		Assert.NotEqual(Player.State.SwipePower, p.CurrentState);
		Host.Press(KeyCode.RightArrow);
		Assert.NotEqual(Player.State.SwipePower, p.CurrentState);
		// The one placed heart raises the level to 0.2, short of full, so neither the swipe nor
		// the right arrow dashes.
		Assert.Equal(0.2f, p.HeartLevel, 3);

		// A fresh game; p and Game now refer to the new run.
		p = Play.Run();
		Game.cheatMode = true;              // dashes without hearts, but no sooner than 3 s after the last
		Host.Press(KeyCode.RightArrow);
		Assert.Equal(Player.State.SwipePower, p.CurrentState);
		Assert.True(Until(() => Running(p), 2));
		Host.Press(KeyCode.RightArrow);
		// A second dash right after the first is refused; 2.5 s later, past 3 s from the first, it
		// works.
		Assert.NotEqual(Player.State.SwipePower, p.CurrentState);
		Host.Wait(2.5f);
		Host.Press(KeyCode.RightArrow);
		Assert.Equal(Player.State.SwipePower, p.CurrentState);
	}

	[Fact]
	public void TheLevelShortcutsWaitFor5mAndInHelheimThorsHammerTakesTheVikingOut()
	{
		Player p = Play.Run();
		Host.Press(KeyCode.G);
		Host.Press(KeyCode.K);
		Host.Press(KeyCode.H);
		// Pressed before he has run 5 m, none of the three keys changes the level or his running.
		Assert.Equal(Player.Level.Village, p.CurrentLevel);
		Assert.Equal(Player.State.Run, p.CurrentState);

		Game.cheatMode = true;
		Assert.True(Until(() => Game.Distance > 5, 2));
		Host.Press(KeyCode.K);
		Assert.True(Until(() => Layer(p) == Game.bottomDeadPlatformsLayer, 3));
		Place(Item<ThorHammer>());          // in Helheim Thor's hammer takes him out, not up to Asgard
		// The hammer, placed on Helheim's bottom platforms, takes him out to the village within 8
		// s.
		Assert.True(Until(() => p.CurrentLevel != Player.Level.Dead, 8));
		Assert.Equal(Player.Level.Village, p.CurrentLevel);
		Assert.True(Until(() => Layer(p) == Game.bottomPlatformsLayer, 3));
	}

	[Fact]
	public void ADashPushesTheWomenBackAndTheyDoNotCatchTheVikingInTheAir()
	{
		Player p = Play.Run();
		Game.cheatMode = true;
		Host.Wait(5);
		float x = Women.transform.position.x;
		Host.Press(KeyCode.RightArrow);
		Assert.Equal(Player.State.SwipePower, p.CurrentState);
		Host.Wait(1);
		// One second after the dash the women stand further left than before it.
		Assert.True(Women.transform.position.x < x);

		// He jumps just before the women reach their catch position, so he is in the air when they
		// get there.
		Assert.True(Until(() => Running(p) && Women.transform.position.x > Women.catchX - 0.05f, 30));
		JumpTwiceAndGlide();
		Assert.True(Until(() => Women.IsOnCatchPosition, 1));
		Host.Wait(0.3f);
		Assert.NotEqual(Player.JumpState.None, p.jumpState);
		Assert.NotEqual(Player.State.CaughtByWomen, p.CurrentState);
		Input.SetKey(KeyCode.Space, false);
		// Once he lands after the glide they catch him; the message gives states and positions if
		// they do not.
		Assert.True(Until(() => p.CurrentState == Player.State.CaughtByWomen, 10), p.CurrentState + " " + p.jumpState + " " + p.transform.position + " " + Women.transform.position);
		Assert.Same(Game.bottomPlatformsLayer, Layer(p));
	}

	[Fact]
	public void RunningIntoAGapTheVikingFallsInTheWaterAndDies()
	{
		Player p = Play.Run();
		// Play.Menu seeds the random numbers with 1, so this run meets the same 1 m gap within 20
		// s.
		Assert.True(Until(() => Host.Show().Contains(" gap 1 m"), 20));     // show names the gap ahead of him
		Assert.True(Until(() => p.CurrentState == Player.State.Death, 3));
		// The fall counts once in numFallWater and the animator plays "die"; the Continue screen
		// follows 2.1 s later.
		Assert.Equal(1, p.numFallWater);
		Assert.Equal("die", p.GetComponent<Animator>().currentState);
		Host.Wait(2.1f);
		Assert.Contains("Continue?", Host.Show());
	}
}
