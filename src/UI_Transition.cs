using UnityEngine;

/// <summary>
/// Plays the fade out animation, then loads the scene once fadeTime has passed.
/// </summary>
public class UI_Transition : MonoBehaviour {

	public float fadeTime = 0.5f;

	private string scene;

	public void FadeToLevel(string scene) {
		Animator animator = GetComponent<Animator>();
		if (animator != null) {
			animator.SetTrigger("FadeOut");
		}

		this.scene = scene;
		Invoke("LoadScene", fadeTime);
	}

	private void LoadScene() {
		SceneLoading.Load(scene);
	}
}
