// Helpers of the tests: a fresh game through the console host, as a player starts it.
using UnityEngine;
using VikingsInLove.Example;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

static class Play
{
	// A fresh start on the menu, on repeatable levels; with the tutorial off unless asked for.
	public static void Menu(bool tutorial = false)
	{
		Host.Start();
		Random.InitState(1);
		PlayerPrefs.SetInt("tutorial", tutorial ? 1 : 0);
	}

	// From the menu into a run of that viking, until the countdown is over and the viking runs.
	public static Player Run(string viking = "BJORN", bool tutorial = false)
	{
		Menu(tutorial);
		Assert.True(Host.Click("Tap To Play"));
		Assert.True(Host.Click(viking));
		Host.Wait(3.6f);
		return GameManager.Instance.player;
	}
}
