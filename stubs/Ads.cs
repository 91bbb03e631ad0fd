// Stand-ins for the ad SDKs: AdBuddiz's interstitial and a banner. They show nothing to anyone and
// log each call; the banner keeps whether it is up.
using UnityEngine;

public static class AdBuddizBinding
{
	public static void ShowAd() { Debug.Log("ad: AdBuddiz interstitial"); }
}

public static class AdBanner
{
	public static bool IsUp;

	public static void Create()
	{
		IsUp = true;
		Debug.Log("ad: banner up");
	}

	public static void Destroy()
	{
		IsUp = false;
		Debug.Log("ad: banner down");
	}
}
