using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Sends the waves, its child objects, one at a time; a wave's children are its blocks. A cleared
/// wave is reported to the scoring, and the last one to Objective_ClearAllBlockWaves.
/// </summary>
public class BlockWaveSpawner : MonoBehaviour {
	public bool rememberLastIndex;

	private List<GameObject> waves = new List<GameObject>();
	private int index = -1;
	private bool dropped;

	private GameObject current;
	public GameObject Current { get { return current; } }
	public int WaveCount { get { return waves.Count; } }

	/// <summary>
	/// True once the dropped wave has no block left on the track.
	/// </summary>
	public bool TrackIsEmpty { get { return dropped && current.GetComponentsInChildren<UI_BlockNumber>().Length == 0; } }

	private void Awake() {
		foreach (Transform wave in transform) {
			waves.Add(wave.gameObject);
			wave.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Makes the next wave current, or the same one again after a wave retry.
	/// </summary>
	public void PrepareNewWave() {
		if (!rememberLastIndex || index < 0) {
			index++;
		}
		rememberLastIndex = false;
		dropped = false;

		if (current != null) {
			current.SetActive(false);
		}
		current = index < waves.Count ? waves[index] : null;
	}

	public void DropNewWave() {
		if (current == null) {
			return;
		}

		foreach (Transform block in current.transform) {
			block.gameObject.SetActive(true);
		}
		current.SetActive(true);
		dropped = true;
	}

	public void StartNewWave() {
		BlockWaveTimer timer = current.GetComponent<BlockWaveTimer>();
		if (timer != null) {
			timer.TimerStarted = true;
		}
	}

	/// <summary>
	/// Called by a block that has left the track; a cleared wave stops its timer.
	/// </summary>
	public void OnBlockCleared() {
		if (!TrackIsEmpty) {
			return;
		}

		BlockWaveTimer timer = current.GetComponent<BlockWaveTimer>();
		if (timer != null) {
			timer.TimerStarted = false;
		}
		Streaks streaks = FindObjectOfType<Streaks>();
		if (streaks != null) {
			streaks.OnWaveCleared();
		}
		WaveTimerScoring scoring = FindObjectOfType<WaveTimerScoring>();
		if (scoring != null) {
			scoring.OnWaveCleared(timer);
		}

		if (index == waves.Count - 1) {
			Objective_ClearAllBlockWaves objective = FindObjectOfType<Objective_ClearAllBlockWaves>();
			if (objective != null) {
				objective.OnAllCleared();
			}
		}
	}
}
