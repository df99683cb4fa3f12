using UnityEngine;

/// <summary>
/// The time limit of the wave it sits on; it counts down while started, and at zero the wave's
/// time rule (a Rule on the same object) is broken.
/// </summary>
public class BlockWaveTimer : MonoBehaviour {
	public float timeLimit = 10;

	private float remaining;
	public float Remaining { get { return remaining; } }

	private bool timerStarted;
	public bool TimerStarted {
		get { return timerStarted; }
		set { timerStarted = value; }
	}

	/// <summary>
	/// The wave is enabled when it drops, so each drop starts with the full time.
	/// </summary>
	private void OnEnable() {
		remaining = timeLimit;
		timerStarted = false;
	}

	private void Update() {
		if (!timerStarted) {
			return;
		}

		remaining -= Time.deltaTime;
		if (remaining > 0) {
			return;
		}

		remaining = 0;
		timerStarted = false;
		Rule rule = GetComponent<Rule>();
		if (rule != null) {
			rule.Break();
		}
	}
}
