using UnityEngine;
using VikingsInLove.Example;

public class MenuTests
{
	[Fact]
	public void ChoosingAVikingStartsTheGameWithIt()
	{
		Play.Menu();
		Assert.True(Host.Click("Tap To Play"));
		Assert.Contains("Choose Your Viking", Host.Show());
		Assert.False(Host.Click("HELGA"));
		Assert.True(Host.Click("BJORN"));
		Host.Wait(1);
		Assert.Equal("game", Application.loadedLevelName);
		Assert.Equal("BJORN", PlayerPrefs.GetString("theme"));
	}
}
