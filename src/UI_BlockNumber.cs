using UnityEngine;

/// <summary>
/// A block of a wave; once its disappear animation has ended it leaves the track.
/// </summary>
public class UI_BlockNumber : MonoBehaviour {
	public void OnDisappearDone() {
		BlockWaveSpawner spawner = GetComponentInParent<BlockWaveSpawner>();
		BlockTutorial tutorial = FindObjectOfType<BlockTutorial>();
		if (tutorial != null && tutorial.breaksNeeded > 0) {
			tutorial.breaksNeeded--;
		}

		gameObject.SetActive(false);
		if (spawner != null) {
			spawner.OnBlockCleared();
		}
	}
}
