// A plain stand-in for the Unity Ads service, not the service: no ad is fetched; Show prints that one was shown.
namespace UnityEngine.Advertisements {
	public static class Advertisement {
		public static void Initialize(string gameId, bool testMode) { }

		public static void Show() { Debug.Log("An ad was shown."); }
	}
}
