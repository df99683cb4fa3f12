using UnityEngine;

/// <summary>
/// Moves progress saved under an older PlayerPrefs key to the current key when that key is empty.
/// </summary>
public class LegacyPlayerDataResolver : MonoBehaviour {

	public string legacyKey = "levelData";

	public void Resolve(string key) {
		string legacy = PlayerPrefs.GetString(legacyKey);
		if (PlayerPrefs.GetString(key).Length > 0 || legacy.Length == 0) {
			return;
		}

		PlayerPrefs.SetString(key, legacy);
		PlayerPrefs.SetString(legacyKey, "");
		PlayerPrefs.Save();
	}
}
