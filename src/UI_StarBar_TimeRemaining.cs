using UnityEngine;

/// <summary>
/// Bar of the time left on the current wave; it fills back up at fillSpeed when a new wave's timer
/// starts full, and is Increasing meanwhile.
/// </summary>
public class UI_StarBar_TimeRemaining : MonoBehaviour {
	public float fillSpeed = 1;

	private float shown;
	private float target;

	public bool Increasing { get { return shown < target; } }

	private void Update() {
		BlockWaveSpawner spawner = FindObjectOfType<BlockWaveSpawner>();
		BlockWaveTimer timer = spawner != null && spawner.Current != null ? spawner.Current.GetComponent<BlockWaveTimer>() : null;
		if (timer != null && timer.timeLimit > 0) {
			target = timer.Remaining / timer.timeLimit;
		}

		shown = shown < target ? System.Math.Min(target, shown + fillSpeed * Time.deltaTime) : target;
	}
}
