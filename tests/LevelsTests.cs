/*
 * Checks level progress: numbering, unlocking, stars and first-time bonuses, and how all of it is
 * stored as JSON under the PlayerPrefs key "levels" and read back after Restart. Saved parses that
 * string for inspection. StartFromHome starts a level and waits for PreGame. Complete reports the
 * given number of cleared waves to Streaks before ending the level, so the stars awarded follow
 * from that count. Several tests edit the saved JSON directly before restarting, to test loading
 * paths.
 */
using System;
using System.Linq;
using SimpleJSON;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

public class LevelsTests : GameTest {
	/// <summary>
	/// The as cast yields null if the stored text does not parse to a JSON object.
	/// </summary>
	private static JSONObject Saved() {
		return JSON.Parse(PlayerPrefs.GetString("levels")) as JSONObject;
	}

	/// <summary>
	/// Starts the level from the home screen and waits for its pre-game screen.
	/// </summary>
	private static void StartFromHome(Levels levels, int index) {
		levels.OnStartLevel(levels.AllLevels[index]);
		AwaitGame();
	}

	private static void AwaitGame() {
		Host.Run(1);
		Assert.True(Scenes.RunUntil(() => Scenes.GameState() == "PreGame"));
	}

	/// <summary>
	/// Completes the level in play with a streak of the given waves, out of two.
	/// </summary>
	private static void Complete(Levels levels, int waves) {
		// Each call counts one cleared wave. Two waves yield three stars, one wave yields one
		// star, and 0 is used where only completion matters.
		for (int i = 0; i < waves; i++) {
			Object.FindObjectOfType<Streaks>().OnWaveCleared();
		}
		levels.OnInGameLevelComplete();
	}

	[Fact]
	public void FreshStartNumbersLevelsAndMakesTheFirstCurrent() {
		Levels levels = Boot();

		// Seven levels are numbered from 1 in order. Only the first is unlocked and current, and
		// the first pack is open.
		Assert.True(levels.Loaded);
		Assert.Equal(new[] { 1, 2, 3, 4, 5, 6, 7 }, levels.AllLevels.Select(l => l.number));
		Assert.Equal(levels.AllLevelPacks[0], levels.OpenedLevelPack);
		Assert.Equal("Level 1", levels.CurrentLevel.name);
		Assert.True(levels.CurrentLevel.IsUnlocked);
		Assert.False(levels.AllLevels[1].IsUnlocked);
	}

	[Fact]
	public void LevelTileStartsItsLevelThroughTheFade() {
		Levels levels = Boot();
		// Opens level select and waits for the three tiles of the first pack. Playing a tile fades
		// out first, and the game scene is loaded only after that, within one second.
		Object.FindObjectOfType<UI_LoadScene>().Load();
		Assert.True(Scenes.RunUntil(() => Object.FindObjectsOfType<UI_Level>().Length == 3));
		Object.FindObjectsOfType<UI_Level>().First(t => t.level.name == "Level 1").OnPlay();
		Host.Run(0.3f);

		Assert.True(Object.FindObjectOfType<UI_Transition>().GetComponent<Animator>().IsSet("FadeOut"));
		Assert.DoesNotContain(Scenes.GameScene, Host.LoadedScenes);
		Assert.True(Scenes.RunUntil(() => Host.LoadedScenes.Contains(Scenes.GameScene), 1));
		Level level = levels.InGameLevel;
		Assert.Equal("Level 1", level.name);
		// A started level has three hearts. Starting saves currentLevel and a lastPlayed value
		// that DateTime.TryParse accepts.
		Assert.Equal(3, level.GetComponent<Hearts>().Remaining);
		Assert.Equal("Level 1", (string)Saved()["currentLevel"]);
		Assert.True(DateTime.TryParse(Saved()["lastPlayed"], out DateTime played));
		Assert.Contains("Analytics ON_LEVEL_START LEVEL_NAME=Level 1", log.ToString());
	}

	[Fact]
	public void HomeScreenStartsTheCurrentLevelDirectlyWithoutAFade() {
		Levels levels = Boot();
		// With the transition object destroyed, playing the current level loads the game scene
		// within one frame.
		Object.Destroy(Object.FindObjectOfType<UI_Transition>().gameObject);
		Object.FindObjectOfType<UI_CurrentLevel>().PlayCurrentLevel();
		Host.Frame();

		Assert.Contains(Scenes.GameScene, Host.LoadedScenes);
		Assert.Equal(levels.AllLevels[0], levels.InGameLevel);
		Assert.True(levels.InGameLevel.GetComponent<FirstTime>().IsPlayerFirstTime);
	}

	[Fact]
	public void CompletionAwardsStarsByStreakKeepsTheBestAndUnlocksTheNext() {
		Levels levels = Boot();
		Stars stars = levels.AllLevels[0].GetComponent<Stars>();
		StartFromHome(levels, 0);
		Complete(levels, 2);
		Assert.Equal(3, stars.HighestAwarded);

		// Replaying with a one-wave streak earns 1 star this game, but HighestAwarded keeps the
		// earlier 3. TotalStars counts 3, the best per level, not 3 + 1.
		StartFromHome(levels, 0);
		Complete(levels, 1);

		Assert.Equal(1, stars.AchievedThisGame);
		Assert.Equal(3, stars.HighestAwarded);
		Assert.Equal(3, Object.FindObjectOfType<TotalStars>().Collected);
		Assert.True(levels.AllLevels[1].IsUnlocked);
		Assert.Equal(levels.AllLevels[1], levels.CurrentLevel);
		Assert.Equal(2, Saved()["list"].Count);
	}

	[Fact]
	public void WaveTimerScoringAwardsStarsByTheShareOfTimeLeft() {
		Levels levels = Boot();
		StartFromHome(levels, 0);
		// Streaks is removed so that WaveTimerScoring alone decides the stars. Clearing the first
		// wave after 3 s of play earns 2.
		Object.Destroy(Object.FindObjectOfType<Streaks>());
		WaveTimerScoring scoring = Object.FindObjectOfType<Game>().gameObject.AddComponent<WaveTimerScoring>();
		Object.FindObjectOfType<UI_PreGame>().TriggerStart();
		Assert.True(Scenes.RunUntil(() => Object.FindObjectOfType<BlockDetector>().detectedBlocks.Count > 0));
		Host.Run(3);

		scoring.OnWaveCleared(Object.FindObjectOfType<BlockWaveSpawner>().Current.GetComponent<BlockWaveTimer>());
		levels.OnInGameLevelComplete();

		Assert.Equal(2, levels.AllLevels[0].GetComponent<Stars>().AchievedThisGame);
	}

	[Fact]
	public void FinishingAPackMovesToTheNextUnlockedPackOrBackToLevelSelect() {
		Levels levels = Boot();
		// Levels 1 and 3 completed without streaks leave pack 2 locked. StartNextLevel after Level
		// 3, the last level of pack 1, therefore returns to level select.
		levels.UnlockUpToLevel("Level 3");
		StartFromHome(levels, 0);
		Complete(levels, 0);
		StartFromHome(levels, 2);
		Complete(levels, 0);
		Assert.False(levels.AllLevelPacks[1].IsUnlocked);
		levels.StartNextLevel();
		Assert.True(Scenes.RunUntil(() => Host.LoadedScenes.Contains(Scenes.LevelSelect), 2));

		StartFromHome(levels, 0);
		// Three stars each on Levels 1 and 2 give 6 in total and unlock pack 2, whose PackStars
		// shows 0 of 12.
		Complete(levels, 2);
		levels.StartNextLevel();
		AwaitGame();
		Assert.Equal("Level 2", levels.InGameLevel.name);
		Complete(levels, 2);
		Assert.Equal(6, Object.FindObjectOfType<TotalStars>().Collected);
		Assert.Equal(0, Object.FindObjectOfType<PackStars>().Collected);
		Assert.Equal(12, Object.FindObjectOfType<PackStars>().Total);
		Assert.True(levels.AllLevelPacks[1].IsUnlocked);
		levels.StartNextLevel();
		AwaitGame();
		// From Level 3, StartNextLevel now enters the unlocked pack with Level 4 and opens that
		// pack.
		Complete(levels, 0);
		levels.StartNextLevel();
		Assert.Equal("Level 4", levels.InGameLevel.name);
		Assert.Equal(levels.AllLevelPacks[1], levels.OpenedLevelPack);
	}

	[Fact]
	public void ANewStartContinuesFromProgressSavedUnderTheLegacyKey() {
		Levels levels = Boot();
		Object.FindObjectOfType<UI_CurrentLevel>().PlayCurrentLevel();
		// After Level 1 is played through, its save is moved under levelData and "levels" is
		// emptied. Restart must then read the progress from levelData and empty that key.
		Scenes.PlayLevel();
		string saved = PlayerPrefs.GetString("levels");
		PlayerPrefs.SetString("levels", "");
		PlayerPrefs.SetString("levelData", saved);

		levels = Restart();

		Level level1 = levels.AllLevels[0];
		Assert.Equal(3, level1.GetComponent<Stars>().HighestAwarded);
		Assert.False(level1.GetComponent<FirstTime>().IsPlayerFirstTime);
		Assert.True(level1.GetComponent<FirstTime>().firstTimeBadge);
		Assert.True(levels.AllLevels[1].IsUnlocked);
		Assert.Equal("Level 2", levels.CurrentLevel.name);
		Assert.Equal("", PlayerPrefs.GetString("levelData"));
	}

	[Fact]
	public void UnlockUpToLevelKeepsTheNamedLevelUnlockedAfterARestart() {
		// UnlockUpToLevel saves at once: after Restart, Level 5 is unlocked and Level 6 is not.
		Boot().UnlockUpToLevel("Level 5");

		Levels levels = Restart();

		Assert.True(levels.AllLevels[4].IsUnlocked);
		Assert.False(levels.AllLevels[5].IsUnlocked);
	}

	[Fact]
	public void FirstCompletionEarnsTheBonusAndAttemptsOrRetriesEndIt() {
		Levels levels = Boot();
		Object.FindObjectOfType<UI_CurrentLevel>().PlayCurrentLevel();
		// The first completion pays a 50-coin bonus and sets the badge.
		Scenes.PlayLevel();
		Assert.Equal(50, Object.FindObjectOfType<TotalCurrency>().Total);
		Assert.True(levels.AllLevels[0].GetComponent<FirstTime>().firstTimeBadge);

		FirstTime second = levels.AllLevels[1].GetComponent<FirstTime>();
		Assert.True(Scenes.RunUntil(() => Scenes.GameState() == "PreGame"));
		// Retrying the next level before finishing it ends its first-time status without earning
		// the bonus. Going home from Level 3 does the same.
		Object.FindObjectOfType<UI_Retry>().RetryLevel();
		Assert.False(second.IsPlayerFirstTime);
		Assert.False(second.firstTimeBonusEarned);

		FirstTime third = levels.AllLevels[2].GetComponent<FirstTime>();
		levels.UnlockUpToLevel("Level 3");
		StartFromHome(levels, 2);
		Object.FindObjectOfType<UI_Home>().Trigger();
		Assert.False(third.IsPlayerFirstTime);
	}

	[Fact]
	public void AfterADayAwayALevelWithoutTheBadgeOffersTheBonusAgain() {
		Levels levels = Boot();
		StartFromHome(levels, 0);
		// Going home marks Level 1 as played. Once lastPlayed is moved two days back, the restart
		// reports OneDaySincePlay and shows the bonus text. Starting the badge-less level then
		// makes it first-time again.
		Object.FindObjectOfType<UI_Home>().Trigger();
		Assert.False(levels.AllLevels[0].GetComponent<FirstTime>().IsPlayerFirstTime);
		JSONObject saved = Saved();
		saved["lastPlayed"] = DateTime.Now.AddDays(-2).ToString();
		PlayerPrefs.SetString("levels", saved.ToString());

		levels = Restart();
		Assert.True(levels.OneDaySincePlay);
		Assert.True(Object.FindObjectOfType<UI_FirstPlayBonus>().GetComponent<Animator>().IsSet("ShowText"));
		levels.OnStartLevel(levels.AllLevels[0]);
		Assert.True(levels.AllLevels[0].GetComponent<FirstTime>().IsPlayerFirstTime);
	}

	[Fact]
	public void FirstTimeFailShowsTheAmountAndHidesOnceTheBonusIsGone() {
		Levels levels = Boot();
		StartFromHome(levels, 0);
		// The panel is built inactive so that coinText is assigned before OnEnable. It shows 50
		// while the bonus is open and turns itself off after RecordAttempt. It stays on for a
		// level that has no FirstTime.
		GameObject panel = new GameObject("First Time Fail");
		panel.SetActive(false);
		UI_FirstTimeFail fail = panel.AddComponent<UI_FirstTimeFail>();
		fail.coinText = panel.AddComponent<TMPro.TextMeshProUGUI>();
		panel.SetActive(true);
		Assert.Equal("50", fail.coinText.text);
		Assert.True(panel.activeSelf);

		panel.SetActive(false);
		levels.RecordAttempt();
		panel.SetActive(true);
		Assert.False(panel.activeSelf);

		Object.Destroy(levels.AllLevels[1].GetComponent<FirstTime>());
		fail.level = levels.AllLevels[1];
		panel.SetActive(true);
		Assert.True(panel.activeSelf);
	}

	[Fact]
	public void SavedProgressRules() {
		// Only Level 1 is saved as unlocked, with one star. Level 2 still ends up unlocked while
		// Level 3 and pack 2 stay locked, and Level 1 still counts as first-time.
		PlayerPrefs.SetString("levels", "{\"list\":[{\"name\":\"Level 1\",\"isUnlocked\":true,\"stars\":{\"highest\":1}},{\"name\":\"\"}]}");
		Levels levels = Boot();

		Assert.False(levels.AllLevelPacks[1].IsUnlocked);
		Assert.True(levels.AllLevels[1].IsUnlocked);
		Assert.False(levels.AllLevels[2].IsUnlocked);
		Assert.True(levels.AllLevels[0].GetComponent<FirstTime>().IsPlayerFirstTime);

		// Without PackStars, a refreshed pack is unlocked.
		Object.Destroy(levels.AllLevelPacks[1].GetComponent<PackStars>());
		levels.AllLevelPacks[1].Refresh();
		Assert.True(levels.AllLevelPacks[1].IsUnlocked);
		Level level2 = levels.AllLevels[1];
		// Level 1's serialized data loaded into Level 2 leaves Level 2 with 0 highest stars.
		level2.Deserialize(levels.AllLevels[0].Serialize());
		Assert.Equal(0, level2.GetComponent<Stars>().HighestAwarded);

		Host.Reset(true);
		// On this boot, Stars is destroyed as the Loading scene loads. Level 1 then has no Stars,
		// Level 2 is current and TotalStars reports 18.
		Host.SceneLoaded += scene => { if (scene == Scenes.Loading) Object.Destroy(Object.FindObjectOfType<Stars>()); };
		levels = Boot();
		Assert.Null(levels.AllLevels[0].GetComponent<Stars>());
		Assert.Equal("Level 2", levels.CurrentLevel.name);
		Assert.Equal(18, Object.FindObjectOfType<TotalStars>().Total);
	}
}
