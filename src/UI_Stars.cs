using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows a level's stars when enabled: this play's in game, the best ever otherwise.
/// </summary>
public class UI_Stars : MonoBehaviour {

	public Level level;
	public bool inGame;
	public Image[] stars;

	private void OnEnable() {
		if (level == null) {
			return;
		}

		Stars levelStars = level.GetComponent<Stars>();
		if (levelStars == null) {
			return;
		}

		int count = inGame ? levelStars.AchievedThisGame : levelStars.HighestAwarded;
		for (int i = 0; i < stars.Length; i++) {
			stars[i].enabled = i < count;
		}
	}
}
