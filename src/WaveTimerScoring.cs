using UnityEngine;

/// <summary>
/// Scores a play by the share of wave time left when its waves were cleared.
/// </summary>
public class WaveTimerScoring : MonoBehaviour {
	private float timeLeft;
	private float timeLimit;

	public void OnWaveCleared(BlockWaveTimer timer) {
		if (timer == null) {
			return;
		}

		timeLeft += timer.Remaining;
		timeLimit += timer.timeLimit;
	}

	public void OnLevelComplete(Stars stars) {
		float ratio = timeLimit > 0 ? timeLeft / timeLimit : 0;
		int count = ratio >= stars.star3Ratio ? Stars.maxStars : ratio >= stars.star2Ratio ? 2 : ratio >= stars.star1Ratio ? 1 : 0;
		for (int i = 0; i < count; i++) {
			stars.OnAchievedStar();
		}
	}
}
