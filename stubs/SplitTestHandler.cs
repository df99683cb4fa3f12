// Stand-in for the split-test (A/B testing) service, an outside service that is not rebuilt: it
// resolves when started and answers every key from DefaultConfig.
using UnityEngine;

/// <summary>
/// Gives the split test's values; here the defaults from DefaultConfig.
/// </summary>
public class SplitTestHandler : MonoBehaviour {

	private bool isResolved;
	public bool IsResolved { get { return isResolved; } }

	private void Start() {
		isResolved = true;
	}

	public string GetStringValue(string key) {
		object value;
		if (DefaultConfig.Parameters.TryGetValue(key, out value)) {
			return value.ToString();
		}
		return "";
	}
}
