using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows the seconds left on the current wave's timer until the game completes.
/// </summary>
public class UI_Timer : MonoBehaviour {
	private bool complete;

	private void Update() {
		BlockWaveSpawner spawner = FindObjectOfType<BlockWaveSpawner>();
		Text text = GetComponent<Text>();
		if (complete || text == null || spawner == null || spawner.Current == null) {
			return;
		}

		BlockWaveTimer timer = spawner.Current.GetComponent<BlockWaveTimer>();
		if (timer != null) {
			text.text = System.Math.Ceiling(timer.Remaining).ToString();
		}
	}

	public void OnGameComplete() {
		complete = true;
	}
}
