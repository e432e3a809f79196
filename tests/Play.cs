// Helpers of the tests: a fresh game through the console host, as a player starts it.
using System;
using UnityEngine;
using VikingsInLove.Example;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

static class Play
{
	// A fresh start on the menu, on repeatable levels, with the tutorial off.
	public static void Menu()
	{
		Host.Start();
		UnityEngine.Random.InitState(1);
		PlayerPrefs.SetInt("tutorial", 0);
	}

	// From a fresh menu into a run of BJORN, with what the game keeps in PlayerPrefs set first ("key=value"),
	// until the countdown is over and the viking runs.
	public static Player Run(params string[] prefs)
	{
		Menu();
		// Each pref must be "key=value" with an integer value; anything else throws.
		foreach (string pref in prefs) PlayerPrefs.SetInt(pref.Split('=')[0], int.Parse(pref.Split('=')[1]));
		Assert.True(Host.Click("Tap To Play"));
		Assert.True(Host.Click("BJORN"));
		Host.Wait(3.6f);
		return GameManager.Instance.player;
	}

	// Lets the game run until the condition holds, for at most that many seconds.
	public static bool Until(Func<bool> condition, float seconds = 6f)
	{
		// At 60 frames a second, 6 s is 360 frames. The condition is checked before each frame and
		// once after the last.
		for (int i = 0; i < seconds * 60; i++)
		{
			if (condition()) return true;
			Host.Frames(1);
		}
		return condition();
	}
}
