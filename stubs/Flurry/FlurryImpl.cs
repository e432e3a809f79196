// Stand-in for the Flurry analytics plugin: events are written to the log instead of being sent.
using UnityEngine;

public class FlurryImpl
{
	public static FlurryImpl instance = new FlurryImpl();

	public void LogEvent(string eventName, string value)
	{
		Debug.Log("Flurry event: " + eventName + " " + value);
	}
}
