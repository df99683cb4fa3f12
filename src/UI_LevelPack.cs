using UnityEngine;

/// <summary>
/// A pack button: Open opens the pack in Levels and goes to the level-select scene.
/// </summary>
public class UI_LevelPack : MonoBehaviour {

	public LevelPack levelPack;
	public string levelSelectScene = "Assets/Scenes/LevelSelect.unity";

	public void Open() {
		FindObjectOfType<Levels>().OpenLevelPack(levelPack);

		UI_Transition transition = FindObjectOfType<UI_Transition>();
		if (transition == null) {
			SceneLoading.Load(levelSelectScene);
		} else {
			transition.FadeToLevel(levelSelectScene);
		}
	}

	public void NotEnoughStars() {
		GetComponent<Animator>().SetTrigger("NotEnoughStars");
	}
}
