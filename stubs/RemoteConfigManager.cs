// Stand-in for the remote configuration service, an outside service that is not rebuilt: the
// fetch completes on the first frame, from the defaults in DefaultConfig.
using UnityEngine;

/// <summary>
/// Fetches the remote config values; here the fetch ends on the first frame.
/// </summary>
public class RemoteConfigManager : MonoBehaviour {

	private bool hasFetchedValues;
	public bool HasFetchedValues { get { return hasFetchedValues; } }

	private void Update() {
		hasFetchedValues = true;
	}
}
