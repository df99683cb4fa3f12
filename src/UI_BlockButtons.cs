using UnityEngine;

/// <summary>
/// The buttons of the blocks on the track, its children; cleared when the level ends.
/// </summary>
public class UI_BlockButtons : MonoBehaviour {
	public void Clear() {
		foreach (Transform button in transform) {
			Destroy(button.gameObject);
		}
	}
}
