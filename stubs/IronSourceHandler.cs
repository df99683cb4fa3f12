// Stand-in for the ad network's handler (interstitials and rewarded videos), an outside service
// that is not rebuilt: an ad is ready once loaded, and every ad shown is watched to the end at
// once; the results go to the scene's Game as the real ads' callbacks would.
using UnityEngine;

/// <summary>
/// Loads and shows ads; here they are only logged.
/// </summary>
public class IronSourceHandler : MonoBehaviour {
	private bool interstitialReady;
	public bool InterstitialReady { get { return interstitialReady; } }

	public void LoadInterstitial() {
		interstitialReady = true;
		Debug.Log("Ads: interstitial loaded");
	}

	public void ShowInterstitial(string placement) {
		if (!interstitialReady) {
			return;
		}

		interstitialReady = false;
		Debug.Log("Ads: interstitial shown at " + placement);
		Game game = FindObjectOfType<Game>();
		if (game != null) {
			game.OnInterstitialClosed(true);
		}
	}

	public void ShowRewardedVideo(string placement) {
		Debug.Log("Ads: rewarded video watched at " + placement);
		Game game = FindObjectOfType<Game>();
		if (game != null) {
			game.OnVideoClosed(true);
		}
	}
}
