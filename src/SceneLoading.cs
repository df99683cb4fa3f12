using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Loads a scene through the SceneManager.
/// </summary>
public static class SceneLoading {

	public static void Load(string scene) {
		SceneManager.LoadScene(scene);
	}
}
