/*
 * Replays the current wave after a failure. It resets the stored retry count, stops the spawner
 * while telling it to keep its last index, restarts the block detector, revives a life on the
 * level's Hearts and tells Rules about the retry.
 */
using UnityEngine;

public class RetryWaveState : BaseGameState
{
    private static string retries = "retries";

    protected override void OnEnter()
    {
        PlayerPrefs.SetFloat(retries, 0);

        BlockWaveSpawner blockWaveSpawner = FindObjectOfType<BlockWaveSpawner> ();

        if (blockWaveSpawner != null) {
            blockWaveSpawner.rememberLastIndex = true;
            blockWaveSpawner.enabled = false;
        }

        BlockDetector blockDetector = FindObjectOfType<BlockDetector> ();

        if (blockDetector != null) {
            // Turning the detector off and then on runs its OnDisable and then its OnEnable, which
            // restarts it for the replayed wave.
            blockDetector.enabled = false;
            blockDetector.enabled = true;
        }

        Levels levels = FindObjectOfType<Levels> ();

        if (levels != null && levels.InGameLevel != null) {
            Hearts hearts = levels.InGameLevel.GetComponent<Hearts> ();

            if (hearts != null) {
                hearts.OnRevive ();
            }
        }

        Rules rules = FindObjectOfType<Rules> ();

        if (rules != null) {
            rules.OnRetry ();
        }
    }
}
