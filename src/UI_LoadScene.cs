/*
 * Loads the named scene through a UI_Transition fade when one exists, and otherwise loads it
 * directly.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class UI_LoadScene : MonoBehaviour {

	public string sceneName;
	private bool loading;
	private UI_Transition currentTransition;

	public void Load()
	{
		// The flag is never cleared, so repeated presses start only one load.
		if(loading)
		{
			return;
		}
		loading = true;

		currentTransition = FindObjectOfType<UI_Transition>();
		if(currentTransition == null)
		{
			// no transition defined so just go
			SceneLoading.Load(sceneName);
			return;
		}

		currentTransition.FadeToLevel(sceneName);

	}
}
