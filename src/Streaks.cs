using UnityEngine;

/// <summary>
/// Scores a play by its longest run of waves cleared without a broken rule, over the level's
/// wave count.
/// </summary>
public class Streaks : MonoBehaviour {
	private int streak;
	private int highestStreak;

	public float HighestStreakRatio {
		get {
			BlockWaveSpawner spawner = FindObjectOfType<BlockWaveSpawner>();
			if (spawner == null || spawner.WaveCount == 0) {
				return 0;
			}
			return (float)highestStreak / spawner.WaveCount;
		}
	}

	private void Start() {
		Rules rules = FindObjectOfType<Rules>();
		if (rules != null) {
			rules.AddListener(OnRuleBroken);
		}
	}

	public void OnWaveCleared() {
		streak++;
	}

	private void OnRuleBroken(Rule rule) {
		EndStreak();
	}

	public void OnLevelComplete() {
		EndStreak();
	}

	private void EndStreak() {
		if (streak > highestStreak) {
			highestStreak = streak;
		}
		streak = 0;
	}

	private void OnDestroy() {
		Rules rules = FindObjectOfType<Rules>();
		if (rules != null) {
			rules.RemoveListener(OnRuleBroken);
		}
	}
}
