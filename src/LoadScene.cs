/*
 * Loads a named scene when this component is enabled and unloads it when disabled, additively by
 * default. Loading is skipped when any active SceneTag carries a tag listed in
 * dontLoadIfTagsArePresent, and the loaded flag makes Unload act only after a Load went ahead.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class LoadScene : MonoBehaviour {
	public string scene;
	public bool additively = true;

	public bool loadOnEnable = true;
	public bool unloadOnDisable = true;
	public List<string> dontLoadIfTagsArePresent = new List<string>();

	private bool loaded;

	private void OnEnable() {
		if (!loadOnEnable) {
			return;
		}

		Load();
	}

	private void OnDisable() {
		if (!unloadOnDisable) {
			return;
		}

		Unload();
	}

	/// <summary>
	/// An empty tag list skips the search.
	/// </summary>
	public void Load() {
		if (dontLoadIfTagsArePresent.Count > 0) {
			SceneTag[] tags = FindObjectsOfType<SceneTag>();
			foreach(SceneTag tag in tags) {
				if(dontLoadIfTagsArePresent.Contains( tag.sceneTag )) {
					return;
				}
			}
		}

		SceneManager.LoadScene(scene, additively ? LoadSceneMode.Additive : LoadSceneMode.Single);
		loaded = true;
	}

	public void Unload() {
		// Only a scene this loader loaded is unloaded.
		if (!loaded) {
			return;
		}

		loaded = false;
		SceneManager.UnloadSceneAsync(scene);
	}
}
