/*
 * Runs one wave of play. On enter it subscribes to rule breaks, enables the spawner and prepares a
 * wave, which it drops after dropTime seconds. The wave starts when the detector first sees
 * blocks. Each update raises the complete flag when all objectives are done or the track is empty,
 * and a broken rule raises the fail flag. When a tutorial and a wave timer are present, the timer
 * pauses while blocks wait for tutorial breaks and resumes otherwise.
 */
using UnityEngine;

public class WaveState : BaseGameState
{
    public float dropTime = 1;

    private float dropTimer;

    private Rules rules;

    private Objectives objectives;

    private BlockWaveSpawner blockWaveSpawner;

    private BlockDetector blockDetector;
    private BlockTutorial blockTutorial;
    private BlockWaveTimer blockWaveTimer;

    private AnalyticsWrapper analytics;

    private bool started;

    private bool initiatedNewWave;

    protected override void OnEnter()
    {
        rules = FindObjectOfType<Rules> ();

        if (rules != null) {
			rules.AddListener (OnRuleBroken);
		}

		objectives = FindObjectOfType<Objectives> ();
		blockWaveSpawner = FindObjectOfType<BlockWaveSpawner> ();
		blockWaveSpawner.enabled = true;
		blockWaveSpawner.PrepareNewWave ();

        // The timer belongs to the wave just prepared, so it must be read after PrepareNewWave.
        blockWaveTimer = blockWaveSpawner.Current != null ? blockWaveSpawner.Current.GetComponent<BlockWaveTimer>() : null;

        initiatedNewWave = false;
		started = false;

        blockDetector = FindObjectOfType<BlockDetector>();
        blockTutorial = FindObjectOfType<BlockTutorial>();

		dropTimer = dropTime;

		SetStateFlag ("WaveState_complete", false);
		SetStateFlag ("WaveState_fail", false);
	}

	protected override void OnUpdate()
	{
        if (objectives != null && objectives.AllComplete) {
            SetStateFlag ("WaveState_complete", true);

            return;
		}

		// The countdown runs once from dropTime to zero. DropNewWave fires on the frame it crosses
		// zero and never again, since the timer then stays at or below zero.
		if (dropTimer > 0) {
			dropTimer -= Time.deltaTime;

			if (dropTimer <= 0) {
				blockWaveSpawner.DropNewWave ();
			}
		}

        if (!started && blockDetector.detectedBlocks.Count > 0) {
            started = true;
            blockWaveSpawner.StartNewWave();
        }
		
		if (!blockWaveSpawner.TrackIsEmpty) {
            if (started && blockTutorial != null && blockWaveTimer != null) {
                bool hasBlocks = blockDetector.detectedBlocks.Count > 0;

                // Pause while blocks are present and either the tutorial still needs breaks, or it
                // pauses for each new wave and this wave's timer has not yet been resumed.
                if (blockWaveTimer.TimerStarted && hasBlocks && (blockTutorial.breaksNeeded > 0 || (blockTutorial.alwaysPauseForNewWave && !initiatedNewWave))) {
                    blockWaveTimer.TimerStarted = false;
                }
                else if (!blockWaveTimer.TimerStarted && (!hasBlocks || blockTutorial.breaksNeeded == 0)) {
                    blockWaveTimer.TimerStarted = true;
                    initiatedNewWave = true;
                }
            }

			// A track that is not empty keeps the wave running.
			return;
		}

		SetStateFlag ("WaveState_complete", true);
	}

	protected override void OnExit()
	{
		// The listener is also removed in OnDestroy, so it is dropped whether the state exits or
		// is destroyed first.
		if (rules != null) {
			rules.RemoveListener (OnRuleBroken);
		}
	}

	private void OnRuleBroken(Rule rule)
	{
		Debug.Log ("Rule broken: " + rule);

		SetStateFlag ("WaveState_fail", true);
	}

	private void OnDestroy()
	{
		if (rules != null) {
			rules.RemoveListener (OnRuleBroken);
		}
	}
}
