using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The next-level button: a press, through the block smash when the scene has one, requests the
/// next level and starts it.
/// </summary>
public class UI_NextLevel : MonoBehaviour {
	private bool nextLevelRequested;
	public bool NextLevelRequested { get { return nextLevelRequested; } }

	private void Start() {
		ButtonSetup();
	}

	/// <summary>
	/// Points the button at OnPressed once, however often it is called.
	/// </summary>
	public void ButtonSetup() {
		Button button = GetComponent<Button>();
		if (button != null) {
			button.onClick.RemoveListener(OnPressed);
			button.onClick.AddListener(OnPressed);
		}
	}

	private void OnPressed() {
		UI_BlockSmash smash = FindObjectOfType<UI_BlockSmash>();
		if (smash == null) {
			RequestNextLevel();
			return;
		}

		smash.OnSmashComplete.RemoveListener(RequestNextLevel);
		smash.OnSmashComplete.AddListener(RequestNextLevel);
		smash.OnSmash();
	}

	private void RequestNextLevel() {
		if (nextLevelRequested) {
			return;
		}

		nextLevelRequested = true;
		Levels levels = FindObjectOfType<Levels>();
		if (levels != null) {
			levels.StartNextLevel();
		}
	}
}
