using UnityEngine;

/// <summary>
/// Forwards a restart request to Game as a video watch with the set ad placement.
/// </summary>
public class UI_OnWaveRestart : MonoBehaviour
{
	public string adPlacementName = string.Empty;


	/// <summary>
	/// Pass on to Game class
	/// </summary>
	public void OnWaveRestart()
	{
		Game game = FindObjectOfType<Game>();
		if(game == null)
		{
			return;
		}

		// An empty placement name is passed as it stands.
		game.OnWatchVideo(adPlacementName);
	}
}
