// Mugs, hearts, power-ups and obstacles on the run: items put ahead of the viking as the tutorial does it.
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;
using VikingsInLove.Example;
using static Play;

public class ItemTests
{
	static ItemManager Items { get { return ItemManager.Instance; } }

	// A run in cheat mode: the viking neither falls nor hits obstacles
	static Player Cheating(params string[] bought)
	{
		Player p = Play.Run(bought);
		GameManager.Instance.cheatMode = true;
		return p;
	}

	// Puts the item on the bottom platforms ahead of the viking and runs until he has taken it
	static void Take(Transform prefab, System.Func<bool> taken)
	{
		// PlaceSpecialItem returns false while it cannot place the item yet, so it is retried for
		// up to 3 s.
		Assert.True(Until(() => Items.PlaceSpecialItem(prefab), 3f));
		Assert.True(Until(taken), prefab.name + " not taken");
	}

	// The counts the HUD item icons show, in icon order
	static string[] Counts()
	{
		// Each "Count: X" in the shown text is one icon; X runs up to the next whitespace, so a
		// count holds no spaces.
		return Regex.Matches(Host.Show(), @"Count: (\S+)").Select(m => m.Groups[1].Value).ToArray();
	}

	static string Anim(Component c) { return c.GetComponent<Animator>().currentState; }

	[Fact]
	public void RunningThroughTheMugsCountsThemOnTheHud()
	{
		Player p = Cheating();
		Host.Wait(4);
		Assert.True(p.NumMugs > 0);
		Assert.Contains("Mugs: " + p.NumMugs, Host.Show());
	}

	[Fact]
	public void TheSuperMugCountsTwoForEachMug()
	{
		int[] mugs = new int[2];
		// Both runs start from the same seeded menu and run 4 s, so they meet the same mugs. For
		// example, 7 mugs plain must give 14 with the super mug.
		for (int super = 0; super < 2; super++)
		{
			Player p = Cheating("superMugActive=" + super);
			Host.Wait(4);
			mugs[super] = p.NumMugs;
		}
		Assert.True(mugs[0] > 0);
		Assert.Equal(2 * mugs[0], mugs[1]);
	}

	[Fact]
	public void TheMugMagnetPullsInTheMugsAboveTheViking()
	{
		Player p = Cheating();
		Take(Items.specialItems[0].prefab, () => p.numPickedMagnet == 1);
		// a mug of a high row, out of reach of the running viking, not yet in the magnet's zone
		Transform high = null;
		// The exact type check leaves out anything derived from Pickup. The 1 m and 4.5 m margins
		// pick a mug above his running height and still outside the magnet's reach.
		Assert.True(Until(() => (high = Object.FindObjectsOfType<Pickup>().Select(m => m.transform).FirstOrDefault(m =>
			m.GetComponent<Pickup>().GetType() == typeof(Pickup) && m.position.y > p.transform.position.y + 1f
			&& m.position.x > p.transform.position.x + 4.5f)) != null));
		int mugs = p.NumMugs;
		Host.Wait(1.5f);
		// A taken mug is destroyed, and Unity's == makes a destroyed object equal to null.
		Assert.True(high == null, "the high mug was not pulled in");
		Assert.True(p.NumMugs > mugs);
	}

	[Fact]
	public void TakingAHeartFillsTheHeartBar()
	{
		Player p = Cheating();
		Take(Items.heart.prefab, () => p.HeartLevel > 0);
		Host.Wait(0.5f);
		// One heart fills a fifth of the bar: 0.2, compared to 3 decimals.
		Assert.Equal(0.2f, p.HeartLevel, 3);
		Assert.Equal(0.2f, HUD.Instance.heartBar.GetComponent<Image>().fillAmount, 3);
	}

	[Fact]
	public void ShieldHelmetAndGoldenCupShowTheirIconsWithCounts()
	{
		Player p = Cheating();
		Take(Items.specialItems[4].prefab, () => p.shieldLevel == 1);
		// the helmet, taken while the shield still flies to its icon, gets an icon of its own
		Assert.True(Until(() => Items.PlaceSpecialItem(Items.trophies[3].prefab), 0.2f));
		// Moved onto the viking so he takes it at once, inside the 0.1 s allowed below.
		GameObject.Find("helmet(Clone)").transform.position = p.transform.position;
		Assert.True(Until(() => p.OdinsPowerCount == 5, 0.1f));
		Take(Items.trophies[2].prefab, () => p.heartRefill == 2);
		Host.Wait(1);
		// Icon order: shield level 1, helmet power 5, golden cup refills 2.
		Assert.Equal(new[] { "1", "5", "2" }, Counts());
	}

	[Fact]
	public void MeadBarrelPowerRunsAndBeerBarrelMakesTheVikingAGiant()
	{
		Player p = Cheating();
		ScrollingLayer layer = GameManager.Instance.bottomPlatformsLayer;
		Host.Press(KeyCode.RightArrow);         // a dash, whose speed falls back over 3.5 s
		Take(Items.specialItems[5].prefab, () => p.isPowerRunActive);
		Assert.Equal("power_run", Anim(p));
		Host.Wait(0.6f);
		float top = layer.currentSpeed;         // the power run's speed holds: the dash's fall back is cancelled
		Host.Wait(0.8f);
		Assert.Equal(top, layer.currentSpeed, 2);
		Assert.True(Until(() => !p.isPowerRunActive, 4f));
		float size = p.transform.localScale.x;
		Assert.True(Until(() => Items.PlaceSpecialItem(Items.specialItems[6].prefab), 3f));
		// Set on his feet so that feet and body both touch the barrel in the same frame.
		Object.FindObjectOfType<BeerBarrel>().transform.position = p.Feet.transform.position;
		Host.Frames(1);
		Assert.True(p.isGiantPowerActive);
		Assert.Equal(1, p.numPickedBeerBarrel);     // touched by his body and his feet in one frame, taken once
		Host.Wait(1);
		Assert.True(p.transform.localScale.x > 2 * size);
		Assert.True(Until(() => !p.isGiantPowerActive, 6f));
		Assert.Equal(size, p.transform.localScale.x, 2);
	}

	[Fact]
	public void CupChestAndSwordFillTheHeartBarAndTheSwordDashes()
	{
		Player p = Cheating();
		Take(Items.trophies[1].prefab, () => p.numPickedPurpleCup == 1);
		Assert.Equal(0.2f, p.HeartLevel, 3);
		int mugs = p.NumMugs;
		Take(Items.specialItems[1].prefab, () => p.numPickedChest == 1);
		// At least 20, since mugs on the run may be taken during the chest's take as well.
		Assert.True(p.NumMugs >= mugs + 20);
		// The cup's 0.2 plus the chest makes a full bar.
		Assert.Equal(1f, p.HeartLevel);
		Host.Wait(0.5f);
		Assert.Equal("bar_flash", Anim(HUD.Instance.heartBar));
		Take(Items.trophies[0].prefab, () => p.numPickedSword == 1);
		Assert.Equal(Player.State.SwipePower, p.CurrentState);

		// a sword taken in the boost after a continue starts no boost of its own, and taps still jump after it
		Assert.True(Until(() => p.CurrentState == Player.State.Run));
		// Without cheat mode the statue kills him, which leads to the continue.
		GameManager.Instance.cheatMode = false;
		Meet(1);
		Assert.True(Until(() => p.CurrentState == Player.State.Death));
		// The Continue button appears only after about 2 s of the death.
		Host.Wait(2.1f);
		Assert.True(Host.Click("Continue"));
		Assert.True(Until(() => p.CurrentState == Player.State.SwipePower));
		Take(Items.trophies[0].prefab, () => p.numPickedSword == 2);
		Assert.Equal(1f, p.HeartLevel);
		Assert.True(Until(() => p.CurrentState == Player.State.Run));
		Host.Tap();
		Assert.Equal(Player.State.Jump, p.CurrentState);
	}

	[Fact]
	public void PowerUpsBoughtInTheStoreStartTheRunWithThem()
	{
		Player p = Cheating("activeShield=2", "odinHelmetActive=1", "goldenCupActive=1", "purpleCupActive=1");
		Assert.Equal(2, p.shieldLevel);
		Assert.Equal(5, p.OdinsPowerCount);
		Assert.Equal(1f, p.HeartLevel);
		// Icon order: shield level 2, helmet power 5, golden cup refills 2.
		Assert.Equal(new[] { "2", "5", "2" }, Counts());
		// the golden cup fills the heart bar again after a dash
		Host.SwipeRight();
		// One of the cup's two refills fills the bar emptied by the dash, so its count drops from
		// 2 to 1.
		Assert.True(Until(() => p.heartRefill == 1, 3f));
		Assert.Equal(1f, p.HeartLevel);
		Assert.Equal(new[] { "2", "5", "1" }, Counts());
	}

	// Runs until the viking meets the obstacle put ahead of him
	static Transform Meet(int obstacle)
	{
		Transform o = Items.PlaceObstacle(Items.obstaclePrefabs[obstacle], null);
		Player p = GameManager.Instance.player;
		// A null obstacle counts as met too, since it may already be destroyed.
		Assert.True(Until(() => o == null || o.position.x - p.transform.position.x < 0.9f));
		return o;
	}

	[Fact]
	public void TrippingOverABarrelTheVikingRunsOn()
	{
		Player p = Play.Run();
		Meet(0);
		// Two frames for the hit to take effect.
		Host.Frames(2);
		Assert.Equal(Player.State.Trip, p.CurrentState);
		Assert.Equal("trip", Anim(p));
		Host.Wait(0.6f);
		Assert.Equal(Player.State.Run, p.CurrentState);
		Assert.Equal("run", Anim(p));
	}

	[Fact]
	public void ADeadlyStatueKillsTheViking()
	{
		Player p = Play.Run();
		Meet(1);
		Host.Wait(2.5f);
		Assert.Equal(Player.State.Death, p.CurrentState);
		Assert.Contains("Continue?", Host.Show());
	}

	[Fact]
	public void AShieldTakesTheStatuesHit()
	{
		Player p = Play.Run("activeShield=1");
		Meet(1);
		Host.Wait(0.5f);
		Assert.Equal(Player.State.Run, p.CurrentState);
		Assert.Equal(0, p.shieldLevel);
		// The shield is used up, so its icon goes and no count remains.
		Assert.Empty(Counts());
	}

	[Fact]
	public void ADashSmashesTheObstacle()
	{
		// The purple cup starts the run with a full bar, which the dash needs.
		Player p = Play.Run("purpleCupActive=1");
		Transform o = Items.PlaceObstacle(Items.obstaclePrefabs[0], null);
		// The swipe comes 2.5 m before the barrel, so the dash reaches it.
		Assert.True(Until(() => o.position.x - p.transform.position.x < 2.5f));
		Host.SwipeRight();
		Host.Wait(0.5f);
		Assert.True(o == null, "the barrel was not smashed");
		Assert.True(p.numDestroy >= 1);
		Assert.NotEqual(Player.State.Trip, p.CurrentState);
	}
}
