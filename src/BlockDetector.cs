using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Detects the blocks of the dropped wave that are on the track; disabling it clears what it saw.
/// </summary>
public class BlockDetector : MonoBehaviour {
	public List<UI_BlockNumber> detectedBlocks = new List<UI_BlockNumber>();

	private void Update() {
		detectedBlocks.Clear();
		BlockWaveSpawner spawner = FindObjectOfType<BlockWaveSpawner>();
		if (spawner != null && spawner.Current != null) {
			detectedBlocks.AddRange(spawner.Current.GetComponentsInChildren<UI_BlockNumber>());
		}
	}

	private void OnDisable() {
		detectedBlocks.Clear();
	}
}
