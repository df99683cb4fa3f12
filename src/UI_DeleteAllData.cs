/*
 * Wipes all PlayerPrefs, loads the configured scene, and resets star totals, level data and the
 * ownership of every Skin found.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class UI_DeleteAllData : MonoBehaviour
{
		public string sceneName;

		public void Trigger()
		{
				PlayerPrefs.DeleteAll();
				SceneManager.LoadScene(sceneName);

				// LoadScene finishes on a later frame, so these searches still find the objects in
				// the current scene.
				TotalStars stars = FindObjectOfType<TotalStars>();
				if (stars != null)
				{
						stars.Clear();
				}

				Levels levels = FindObjectOfType<Levels>();
				if (levels != null)
				{
						levels.Clear();
				}

				foreach (Skin skin in FindObjectsOfType<Skin>())
				{
						skin.isOwned = false;
				}
		}
}
