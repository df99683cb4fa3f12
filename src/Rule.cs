using UnityEngine;

/// <summary>
/// One rule of a wave; breaking it tells Rules, which fails the wave.
/// </summary>
public class Rule : MonoBehaviour {
	public string failMessageText;

	public void Break() {
		Rules rules = FindObjectOfType<Rules>();
		if (rules != null) {
			rules.OnRuleBroken(this);
		}
	}
}
