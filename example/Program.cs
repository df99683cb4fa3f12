// The start: the host's part that Unity plays when it runs the game. It loads the scenes, plays
// the current level as a player would and prints the log; the progress is saved in PlayerPrefs
// (the file named by UNITY_PLAYERPREFS), so a second run continues from it.
using System.Linq;
using UnityEngine;

public static class Program {
	public static void Main() {
		Scenes.Boot();
		Scenes.RunUntil(() => Host.LoadedScenes.Contains(Scenes.MainMenu) && Object.FindObjectOfType<Levels>().Loaded);
		Host.Run(1);
		foreach (UI_DailyRewardItem day in Object.FindObjectsOfType<UI_DailyRewardItem>()) {
			if (day.animator.IsSet("Available")) day.GetComponent<UnityEngine.UI.Button>().onClick.Invoke();
		}
		Host.Run(2.5f);
		Levels levels = Object.FindObjectOfType<Levels>();
		Debug.Log("== Main menu: current level " + levels.CurrentLevel.name + ", coins " + Object.FindObjectOfType<TotalCurrency>().Total);
		Object.FindObjectOfType<UI_CurrentLevel>().PlayCurrentLevel();
		Scenes.PlayLevel();
		Debug.Log("== Now playing " + levels.InGameLevel.name + "; saved progress: " + PlayerPrefs.GetString("levels"));
		Debug.Log("== Coins " + Object.FindObjectOfType<TotalCurrency>().Total + ", stars " + Object.FindObjectOfType<TotalStars>().Collected + " of " + Object.FindObjectOfType<TotalStars>().Total);
	}
}
