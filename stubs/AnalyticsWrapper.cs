// Stand-in for the analytics service, an outside service that is not rebuilt: each event is
// written to the log with its parameters instead of being sent.
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Reports game events; here each one is one Debug.Log line.
/// </summary>
public class AnalyticsWrapper : MonoBehaviour {

	public void OnLevelStart(string level) {
		Dictionary<string, object> parameters = new Dictionary<string, object>();
		parameters["LEVEL_NAME"] = level;
		LogGenericEvent("ON_LEVEL_START", parameters);
	}

	public void OnLevelComplete(string level, int stars, int lives) {
		LogGenericEvent("ON_LEVEL_COMPLETE", LevelParameters(level, stars, lives));
	}

	public void OnFullStarsOffer(string level, int stars, int lives) {
		LogGenericEvent("ON_FULL_STARS_OFFER", LevelParameters(level, stars, lives));
	}

	public void LogGenericEvent(string name, Dictionary<string, object> parameters) {
		string line = "Analytics " + name;
		foreach (KeyValuePair<string, object> parameter in parameters) {
			line += " " + parameter.Key + "=" + parameter.Value;
		}
		Debug.Log(line);
	}

	private Dictionary<string, object> LevelParameters(string level, int stars, int lives) {
		Dictionary<string, object> parameters = new Dictionary<string, object>();
		parameters["LEVEL_NAME"] = level;
		parameters["STARS"] = stars;
		parameters["LIVES"] = lives;
		return parameters;
	}
}
