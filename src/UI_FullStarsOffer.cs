using UnityEngine;

/// <summary>
/// The full-stars video offer; its Animator shows and hides it.
/// </summary>
public class UI_FullStarsOffer : MonoBehaviour {
	public void Show() {
		SetShown(true);
	}

	public void Hide() {
		SetShown(false);
	}

	private void SetShown(bool shown) {
		Animator animator = GetComponent<Animator>();
		if (animator != null) {
			animator.SetBool("isShown", shown);
		}
	}
}
