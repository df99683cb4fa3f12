/*
 * Restarts the current level, allowing a number of free retries counted in PlayerPrefs. Below the
 * cap, the count goes up and the level restarts. At or over the cap, an interstitial is shown if
 * it is ready. If it is not ready, one is loaded and the level restarts anyway. Watching the
 * interstitial resets the count, marks the retry ad as seen and restarts the level.
 */
using UnityEngine;

public class RetryLevelState : BaseGameState
{
    public string adPlacementKey = string.Empty;

    public float retryCount;

    private float freeRetryCap;

    private static string retries = "retries";
    private static string seenRetryAd = "seenRetryAd";

    protected override void OnEnter()
    {
        RetryCapSetup ();

        // Counts are stored as floats, and a missing key reads as 0.
        retryCount = PlayerPrefs.GetFloat(retries);

        Levels levels = FindObjectOfType<Levels>();

        if (levels == null || levels.InGameLevel == null) {
			return;
		}

        // Example: with a cap of 2, stored counts 0 and 1 restart freely, and the third retry
        // reaches the ad branch.
        if (retryCount < freeRetryCap) {
            PlayerPrefs.SetFloat(retries, PlayerPrefs.GetFloat(retries) + 1);

			levels.OnStartLevel(levels.InGameLevel, true);
		}
        else {
			IronSourceHandler ironSourceHandler = FindObjectOfType<IronSourceHandler>();
            Game game = FindObjectOfType<Game>();

            if (!ironSourceHandler.InterstitialReady)
            {
                ironSourceHandler.LoadInterstitial();

                levels.OnStartLevel(levels.InGameLevel, true);
            } else {
                game.OnInterstitialWatchedEvent += game_OnInterstitialWatchedEvent;

                ironSourceHandler.ShowInterstitial(adPlacementKey);
            }
		}
    }

    private void RetryCapSetup ()
    {
        // After the first retry ad has been watched, the free cap rises from 2 to 4.
        if (PlayerPrefs.GetFloat(seenRetryAd) != 0) {
            freeRetryCap = 4;
        }
        else {
            freeRetryCap = 2;
        }
    }

    private void OnDestroy()
    {
        Game game = FindObjectOfType<Game>();

        if (game != null) {
            game.OnInterstitialWatchedEvent -= game_OnInterstitialWatchedEvent;
        }
    }

    private void game_OnInterstitialWatchedEvent(bool success)
    {
        // The handler unsubscribes itself first, so a later interstitial elsewhere does not
        // restart this level again.
        OnDestroy();

        Levels levels = FindObjectOfType<Levels>();

        if (levels == null || levels.InGameLevel == null) {
            return;
        }

        if (PlayerPrefs.GetFloat(seenRetryAd) == 0) {
            PlayerPrefs.SetFloat(seenRetryAd, 1);
        }

        // Resetting the count gives the player the full free-retry cap again after each watched
        // ad.
        PlayerPrefs.SetFloat(retries, 0);
        levels.OnStartLevel(levels.InGameLevel, true);
    }

    protected override void OnUpdate()
    {
    }

    protected override void OnExit()
    {
    }
}
