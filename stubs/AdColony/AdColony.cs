// Stand-in for the AdColony SDK (rewarded video ads, "V4VC"): there is no ad network here, so no video
// is ever available unless a test makes one available with MakeVideoAvailableForTest.
public static class AdColony
{
	public delegate void AdColonyV4VCResult(bool success, string name, int amount);

	public static AdColonyV4VCResult OnV4VCResult;

	static readonly List<string> zones = new List<string>();
	static int videosAvailable;

	public static void Configure(string app_version, string app_id, params string[] zone_ids)
	{
		zones.Clear();
		zones.AddRange(zone_ids);
	}

	public static bool IsV4VCAvailable(string zone_id)
	{
		return videosAvailable > 0 && zones.Contains(zone_id);
	}

	// Plays an available video (it is used up) and reports the reward.
	public static void ShowV4VC(bool popup, string zone_id)
	{
		if (!IsV4VCAvailable(zone_id))
			return;
		videosAvailable--;
		if (OnV4VCResult != null)
			OnV4VCResult(true, zone_id, 1);
	}

	// For tests only: one rewarded video becomes available in every configured zone.
	public static void MakeVideoAvailableForTest()
	{
		videosAvailable++;
	}
}
