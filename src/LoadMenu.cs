/*
 * Waits for a RemoteConfigManager to appear, then loads the MainMenu scene once it reports fetched
 * values or loadTimeout seconds have run out, hiding the loading UI.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class LoadMenu : MonoBehaviour {

	private static string menu = "MainMenu";

	private RemoteConfigManager rcm;
	public float loadTimeout;
	public Transform loadingUI;

	private void Awake()
	{
		rcm = GameObject.FindObjectOfType<RemoteConfigManager>();
	}

	private void Update()
	{
		if(rcm != null)
		{
			ReadyToLoad();
		} else {
			rcm = GameObject.FindObjectOfType<RemoteConfigManager>();
		}
	}

	/// <summary>
	/// loadTimeout counts down only while values are missing; a start value of zero or less loads
	/// immediately.
	/// </summary>
	private void ReadyToLoad()
	{
		if(!rcm.HasFetchedValues && loadTimeout > 0)
		{
			loadTimeout -= Time.deltaTime;
		}

		if (rcm.HasFetchedValues)
		{
			loadTimeout = 0;
			SceneManager.LoadScene(menu);
			loadingUI.gameObject.SetActive(false);
		}
		else if (loadTimeout <= 0)
		{
			loadTimeout = 0;
			SceneManager.LoadScene(menu);
			loadingUI.gameObject.SetActive(false);
		}
	}
}
