/*
 * Pauses for duration seconds after a wave. If the objectives were not all complete on entry, it
 * then asks for the next wave. Otherwise it waits for the star bar to stop increasing and raises
 * the empty flag.
 */
using UnityEngine;

public class WaveCompleteState : BaseGameState
{
	public float duration = 3;

	/// <summary>
	/// Counts down only on frames where the star bar is not increasing, so 0.3 means roughly 0.3 s
	/// of such frames before the empty flag rises.
	/// </summary>
	private float starbarTimer = 0.3F;

	private BlockWaveSpawner blockWaveSpawner;

	private float timer;

	private bool allComplete;

	protected override void OnEnter()
	{
		SetStateFlag ("WaveCompleteState_next", false);
		SetStateFlag ("WaveCompleteState_empty", false);

		timer = duration;

		allComplete = false;

		Objectives objectives = FindObjectOfType<Objectives> ();

		if (objectives != null) {
			// Read once on enter; later changes to the objectives are not seen by this state.
			allComplete = objectives.AllComplete;
		}

		blockWaveSpawner = FindObjectOfType<BlockWaveSpawner> ();
	}

	protected override void OnUpdate()
	{
		timer -= Time.deltaTime;

		if (timer > 0) {
			return;
		}

		if (!allComplete) {
			SetStateFlag ("WaveCompleteState_next", true);

			return;
		}

		UI_StarBar_TimeRemaining starbar = FindObjectOfType<UI_StarBar_TimeRemaining> ();

		if (starbar != null) {
			if (!starbar.Increasing) {
				starbarTimer -= Time.deltaTime;

				if (starbarTimer <= 0) {
					SetStateFlag ("WaveCompleteState_empty", true);
				}
			}
		}
		else {
			// Without a star bar there is nothing to wait for, so the flag rises as soon as the
			// pause ends.
			SetStateFlag ("WaveCompleteState_empty", true);
		}
	}

    protected override void OnExit()
    {
    }
}
