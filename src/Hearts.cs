using UnityEngine;

/// <summary>
/// Lives of one play: full at start, one spent per revive; the count is kept after completion.
/// </summary>
public class Hearts : MonoBehaviour {

	public int hearts = 3;

	private int remaining;
	public int Remaining { get { return remaining; } }

	private bool playing;

	public void OnLevelStart() {
		remaining = hearts;
		playing = true;
	}

	public void OnRevive() {
		if (playing && remaining > 0) {
			remaining--;
		}
	}

	public void OnLevelComplete() {
		playing = false;
	}
}
