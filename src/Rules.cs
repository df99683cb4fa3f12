using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Records the last rule broken in this wave and calls its listeners with it.
/// </summary>
public class Rules : MonoBehaviour {
	private Rule lastBrokenRule;
	public Rule LastBrokenRule { get { return lastBrokenRule; } }

	public delegate void OnRuleBrokenDelegate(Rule rule);
	private List<OnRuleBrokenDelegate> listeners = new List<OnRuleBrokenDelegate>();
	public void AddListener(OnRuleBrokenDelegate del) {
		listeners.Add(del);
	}
	public void RemoveListener(OnRuleBrokenDelegate del) {
		listeners.Remove(del);
	}

	public void OnRuleBroken(Rule rule) {
		lastBrokenRule = rule;
		foreach (OnRuleBrokenDelegate del in listeners.ToArray()) {
			del(rule);
		}
	}

	/// <summary>
	/// The wave starts again with no rule broken.
	/// </summary>
	public void OnRetry() {
		lastBrokenRule = null;
	}
}
