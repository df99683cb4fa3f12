using UnityEngine;
using SimpleJSON;

/// <summary>
/// Stars of a level: the count earned in this play and the best ever awarded, which is saved.
/// </summary>
public class Stars : MonoBehaviour {

	public const int maxStars = 3;

	private static string highestKey = "highest";

	public float star1Ratio = 0.3f;
	public float star2Ratio = 0.6f;
	public float star3Ratio = 1f;

	private int achievedThisGame;
	public int AchievedThisGame { get { return achievedThisGame; } }
	private int highestAwarded;
	public int HighestAwarded { get { return highestAwarded; } }

	public void OnLevelStart() {
		achievedThisGame = 0;
	}

	public void OnAchievedStar() {
		if (achievedThisGame < maxStars) {
			achievedThisGame++;
		}
	}

	public void OnLevelComplete() {
		if (achievedThisGame > highestAwarded) {
			highestAwarded = achievedThisGame;
		}
	}

	public void OnAwardedByVideo() {
		achievedThisGame = maxStars;
		highestAwarded = maxStars;
	}

	public JSONObject Serialize() {
		JSONObject json = new JSONObject();
		json[highestKey] = highestAwarded;
		return json;
	}

	/// <summary>
	/// An empty object (nothing saved) restores zero stars.
	/// </summary>
	public void Deserialize(JSONObject data) {
		highestAwarded = data[highestKey].AsInt;
	}

	public void Clear() {
		achievedThisGame = 0;
		highestAwarded = 0;
	}
}
