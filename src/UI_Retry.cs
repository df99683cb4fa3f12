/*
 * Retry handler: it calls FirstTimeComplete(false) on the in-game level's FirstTime component when
 * there is one, then asks the Game to retry the level.
 */
using UnityEngine;

public class UI_Retry : MonoBehaviour {
	

	public void RetryLevel()
	{
		Levels levels = GameObject.FindObjectOfType<Levels>();
		if( levels != null)
		{
			if(levels.InGameLevel !=null)
			{
				FirstTime firstTime = levels.InGameLevel.GetComponent<FirstTime>();
				if(firstTime != null)
				{
					firstTime.FirstTimeComplete(false);
				}
			}
		}

		
		Game game = GameObject.FindObjectOfType<Game>();
		// The FirstTime step still runs even when no Game exists.
		if(game==null)
		{
			return;
		}
		game.OnLevelRetry();
	}
}
