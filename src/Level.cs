/*
 * Represents one playable level and passes start, completion, reset and save events to optional
 * sibling components (Stars, Hearts, FirstTime, OfferReward), looked up with GetComponent on each
 * call. Levels drives it: StartLevel when play begins, OnComplete when the level is beaten, and
 * Serialize/Deserialize to move its progress to and from a JSON entry keyed by the GameObject
 * name. The unlock flag lives only here and changes through Unlock, Deserialize and Clear.
 */
using UnityEngine;
using SimpleJSON;

public class Level : MonoBehaviour {
	[SerializeField] public string scene;
	/// <summary>
	/// Overwritten at startup by Levels with the 1-based position of this level in its child
	/// hierarchy.
	/// </summary>
	[SerializeField] public int number;

	[SerializeField] public bool rateGame;

	private bool isUnlocked;
	public bool IsUnlocked { get { return isUnlocked; } }

	/// <summary>
	/// Sibling components are notified first, then the scene is loaded: a UI_Transition in the
	/// scene fades to it, otherwise SceneLoading loads it directly.
	/// </summary>
	public void StartLevel() {
		Stars stars = GetComponent<Stars>();
		if (stars != null) {
			stars.OnLevelStart();
		}
		
		Hearts hearts = GetComponent<Hearts>();
		if (hearts != null) {
			hearts.OnLevelStart();
		}

		FirstTime firstTime = GetComponent<FirstTime>();
		if (firstTime != null) {
			firstTime.OnLevelStart();
		}

		UI_Transition trans = GameObject.FindObjectOfType<UI_Transition>();
		if (trans == null) {
			SceneLoading.Load(scene);
		} else {
			trans.FadeToLevel(scene);
		}
	}

	/// <summary>
	/// Stars are awarded only when a Stars component exists: the wave timer and streak tracker
	/// report first, then the highest streak ratio decides how many OnAchievedStar calls to make
	/// before stars.OnLevelComplete runs.
	/// </summary>
	public void OnComplete() {
		Stars stars = GetComponent<Stars>();
		if (stars != null) {
			WaveTimerScoring timerScore = GameObject.FindObjectOfType<WaveTimerScoring>();
			if (timerScore != null) {
				timerScore.OnLevelComplete(stars);
			}

			Streaks streaks = GameObject.FindObjectOfType<Streaks>();
			if (streaks != null) {
				streaks.OnLevelComplete();

				float streakRatio = streaks.HighestStreakRatio;
				// Thresholds are tested from highest down, so the first one met wins; e.g. with
				// ratios 0.3, 0.6 and 0.9 for one, two and three stars, a streak ratio of 0.7
				// makes two calls and 0.2 makes none.
				if (streakRatio >= stars.star3Ratio) {
					stars.OnAchievedStar();
					stars.OnAchievedStar();
					stars.OnAchievedStar();
				} else if (streakRatio >= stars.star2Ratio) {
					stars.OnAchievedStar();
					stars.OnAchievedStar();
				} else if (streakRatio >= stars.star1Ratio) {
					stars.OnAchievedStar();
				}
			}

			stars.OnLevelComplete();
		}

		Hearts hearts = GetComponent<Hearts>();
		if (hearts != null) {
			hearts.OnLevelComplete();
		}

		FirstTime firstTime = GetComponent<FirstTime>();
		if (firstTime != null) {
			// Passes the current first-time state, so the flag is read before FirstTimeComplete
			// can change it.
			firstTime.FirstTimeComplete(firstTime.IsPlayerFirstTime);
		}
	}

	public FirstTime GetFirstTime() {
		return GetComponent<FirstTime>();
	}

	public void Unlock() {
		isUnlocked = true;
	}

	/// <summary>
	/// Makes the first-time bonus available again, but only while the badge has not been earned;
	/// Levels calls this when a day has passed since the last play.
	/// </summary>
	public void ResetFirstTimeBonus() {
		FirstTime first = GetComponent<FirstTime>();
		if (first != null && !first.firstTimeBadge) {
			first.IsPlayerFirstTime = true;
		}
	}

	/// <summary>
	/// These keys are the ones Deserialize and Levels read: name identifies the entry,
	/// hasBeenPlayed is the inverse of IsPlayerFirstTime, and component keys appear only when that
	/// component exists.
	/// </summary>
	public JSONObject Serialize() {
		JSONObject json = new JSONObject();
		json["name"] = base.name;
		json["isUnlocked"] = isUnlocked;

		FirstTime firstTime = GetComponent<FirstTime>();
		if (firstTime != null) {
			json["hasBeenPlayed"] = !firstTime.IsPlayerFirstTime;
			json["firstTimeBadge"] = firstTime.firstTimeBadge;
		}

		Stars stars = GetComponent<Stars>();
		if (stars != null) {
			json["stars"] = stars.Serialize();
		}

		OfferReward reward = GetComponent<OfferReward>();
		if (reward != null) {
			json["rewardOffer"] = reward.offer;
		}

		return json;
	}

	public void Deserialize(JSONObject levelData) {
		// An entry for another level is ignored, leaving this level's state untouched.
		if(base.name != levelData["name"]) {
			return;
		}

		isUnlocked = levelData["isUnlocked"].AsBool;

		FirstTime firstTime = GetComponent<FirstTime>();
		if (firstTime != null) {
			firstTime.IsPlayerFirstTime = !levelData["hasBeenPlayed"].AsBool;
			firstTime.firstTimeBadge = levelData["firstTimeBadge"].AsBool;
		}

		Stars stars = GetComponent<Stars>();
		if (stars != null) {
			stars.Deserialize(levelData["stars"].AsObject);
		}	
	}

	/// <summary>
	/// Resets in-memory progress only; nothing is written to PlayerPrefs here.
	/// </summary>
	public void Clear() {
		isUnlocked = false;

		FirstTime firstTime = GetComponent<FirstTime>();
		if (firstTime != null) {
			firstTime.IsPlayerFirstTime = true;
			firstTime.firstTimeBadge = false;
		}

		Stars star = GetComponent<Stars>();
		if (star != null) {
			star.Clear();
		}
	}
}
