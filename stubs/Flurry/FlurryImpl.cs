// Stand-in for the Flurry analytics plugin: events are recorded in LoggedEvents and written to the log
// instead of being sent.
using UnityEngine;

public class FlurryImpl
{
	public static FlurryImpl instance = new FlurryImpl();

	// Every event logged, in order, as (name, value).
	public readonly List<KeyValuePair<string, string>> LoggedEvents = new List<KeyValuePair<string, string>>();

	public void LogEvent(string eventName, string value)
	{
		LoggedEvents.Add(new KeyValuePair<string, string>(eventName, value));
		Debug.Log("Flurry event: " + eventName + " " + value);
	}
}
