using UnityEngine;

/// <summary>
/// Plays its game-over animation when the level ends.
/// </summary>
public class UI_OnGameOver : MonoBehaviour {
	public void Trigger() {
		Animator animator = GetComponent<Animator>();
		if (animator != null) {
			animator.SetTrigger("OnGameOver");
		}
	}
}
