/*
 * Drives whole rounds of play through the shared test host and checks the game-state machine and
 * the UI that follows it. The helpers are meant to be used in order. StartLevel boots and waits
 * for PreGame, and Drop presses start and waits until the detector holds blocks. Break fires a
 * block's Disappear trigger and lets 0.3 s pass, and Fail drops and then lets the wave run out.
 * Tests read state only through Scenes.GameState, PlayerPrefs and the captured log. The order of
 * Host.Run and Host.Frame calls therefore decides what has been processed when an assertion runs.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

public class GameFlowTests : GameTest {
	/// <summary>
	/// Boots and starts the first level, returning once PreGame is reached, so every test that uses
	/// it begins in the pre-game state of Level 1.
	/// </summary>
	private static Levels StartLevel() {
		Levels levels = Boot();
		levels.OnStartLevel(levels.AllLevels[0]);
		AwaitPreGame();
		return levels;
	}

	private static void AwaitPreGame() {
		// One simulated second lets the scene switch settle before polling. RunUntil then keeps
		// stepping until the state reads PreGame, and the assertion fails the test if its limit
		// passes first.
		Host.Run(1);
		Assert.True(Scenes.RunUntil(() => Scenes.GameState() == "PreGame"));
	}

	/// <summary>
	/// Pressing start is what spawns the first wave, and up to 3 s are allowed for blocks to reach
	/// the detector. The detector is looked up again after the wait instead of being held from
	/// before it.
	/// </summary>
	private static BlockDetector Drop() {
		Object.FindObjectOfType<UI_PreGame>().TriggerStart();
		Assert.True(Scenes.RunUntil(() => Object.FindObjectOfType<BlockDetector>().detectedBlocks.Count > 0, 3));
		return Object.FindObjectOfType<BlockDetector>();
	}

	private static void Break(UI_BlockNumber block) {
		// Blocks break through their Disappear animation trigger rather than a direct call, so the
		// 0.3 s run is what lets the animation finish before the next check.
		block.GetComponent<Animator>().SetTrigger("Disappear");
		Host.Run(0.3f);
	}

	/// <summary>
	/// Starts the wave and breaks nothing, so the wave can only end through its timer. The 15 s
	/// limit bounds that wait.
	/// </summary>
	private static void Fail() {
		Drop();
		Assert.True(Scenes.RunUntil(() => Scenes.GameState() == "Fail", 15));
	}

	[Fact]
	public void WavesRunFromPreGameToSuccessAndTheNextLevel() {
		Levels levels = StartLevel();
		// The added tutorial needs one break. The BlockWaveTimer is removed from the spawner's
		// second child before play begins.
		BlockTutorial tutorial = Object.FindObjectOfType<Game>().gameObject.AddComponent<BlockTutorial>();
		tutorial.breaksNeeded = 1;
		Object.Destroy(Object.FindObjectOfType<BlockWaveSpawner>().transform.GetChild(1).GetComponent<BlockWaveTimer>());
		// Two stored retries are set so the later check can show that a success resets the count
		// to 0.
		PlayerPrefs.SetFloat("retries", 2);
		// Before start the spawner is off and only the pre-game UI runs. One more idle second
		// proves that PreGame does not leave on its own.
		Assert.False(Object.FindObjectOfType<BlockWaveSpawner>().enabled);
		Assert.True(Object.FindObjectOfType<UI_PreGame>().enabled);
		Host.Run(1);
		Assert.Equal("PreGame", Scenes.GameState());

		BlockDetector detector = Drop();
		Assert.Equal("Wave", Scenes.GameState());
		Assert.False(Object.FindObjectOfType<UI_PreGame>().enabled);
		Game game = Object.FindObjectOfType<Game>();
		// IsSet reports whether the trigger was fired on the animator, so this checks that the
		// announcement plays as the wave starts.
		Assert.True(game.GetComponentInChildren<UI_Announcement>().GetComponent<Animator>().IsSet("OnAnnounce"));
		BlockWaveTimer timer = Object.FindObjectOfType<BlockWaveSpawner>().Current.GetComponent<BlockWaveTimer>();
		Host.Run(1);
		// The wave timer waits for the first break: after one idle second it has not started, and
		// breaking a single block starts it.
		Assert.False(timer.TimerStarted);
		Break(detector.detectedBlocks[0]);
		Assert.True(timer.TimerStarted);
		// Two blocks are still detected after the first break.
		Assert.Equal(2, detector.detectedBlocks.Count);
		// Loops over a snapshot so that changes to detectedBlocks while blocks break cannot
		// disturb the iteration.
		foreach (UI_BlockNumber block in detector.detectedBlocks.ToArray()) {
			Break(block);
		}
		// Clearing every block moves the state to WaveComplete at once, and by then the
		// announcement object is gone.
		Assert.Equal("WaveComplete", Scenes.GameState());
		Assert.Null(game.GetComponentInChildren<UI_Announcement>());
		// Within 5 s the next wave is in play. Its blocks sit under the object named "Wave 2",
		// which shows that the spawner moved on.
		Assert.True(Scenes.RunUntil(() => Scenes.GameState() == "Wave" && detector.detectedBlocks.Count > 0, 5));
		Assert.Equal("Wave 2", detector.detectedBlocks[0].transform.parent.name);
		foreach (UI_BlockNumber block in detector.detectedBlocks.ToArray()) {
			Break(block);
		}
		// Clearing the last wave completes every objective, and the flow then stops in
		// OfferFullStarsVideo before reaching Success.
		Assert.True(Object.FindObjectOfType<Objectives>().AllComplete);
		Assert.True(Scenes.RunUntil(() => Scenes.GameState() == "OfferFullStarsVideo", 5));
		// The button and timer text are fetched before going back. Afterwards the button is
		// destroyed and the timer no longer rewrites its text, so a hand-written "stopped"
		// survives a frame.
		GameObject button = Scenes.Child(Object.FindObjectOfType<UI_BlockButtons>().gameObject, "Button");
		Text timerText = Object.FindObjectOfType<UI_Timer>().GetComponent<Text>();
		Assert.Equal("10", timerText.text);
		Object.FindObjectOfType<UI_GameBack>().OnBack();
		Host.Frame();
		timerText.text = "stopped";
		Host.Frame();
		Assert.Equal("stopped", timerText.text);
		// Unity's overloaded == reports a destroyed object as null, which a plain reference check
		// would not.
		Assert.True(button == null);

		Assert.Equal("Success", Scenes.GameState());
		// Success resets retries from 2 to 0 and records three stars, matching the logged LIVES=3.
		Assert.Equal(0f, PlayerPrefs.GetFloat("retries"));
		Assert.Equal(3, levels.AllLevels[0].GetComponent<Stars>().HighestAwarded);
		Assert.True(Object.FindObjectOfType<UI_OnLevelCleared>().enabled);
		Assert.True(Object.FindObjectOfType<UI_OnGameOver>().GetComponent<Animator>().IsSet("OnGameOver"));
		Assert.Contains("Analytics ON_LEVEL_COMPLETE LEVEL_NAME=Level 1 STARS=3 LIVES=3", log.ToString());
		// After Next Level is pressed, the request is not yet flagged at 0.5 s. By 1.1 s the
		// NextLevel state is reached and Level 2 is in play.
		Object.FindObjectOfType<UI_NextLevel>().GetComponent<Button>().onClick.Invoke();
		Host.Run(0.5f);
		Assert.False(Object.FindObjectOfType<UI_NextLevel>().NextLevelRequested);
		Host.Run(0.6f);
		Assert.Equal("NextLevel", Scenes.GameState());
		Assert.Equal("Level 2", levels.InGameLevel.name);
	}

	[Fact]
	public void ATimerRunningOutFailsTheWaveWithItsRule() {
		StartLevel();
		Fail();
		// The panel is built inactive so that all of its components exist before OnEnable runs.
		// Enabling it shows the time-up text and fires OnDisplay, and disabling it fires
		// CloseDisplay.
		GameObject panel = new GameObject("Fail");
		panel.SetActive(false);
		panel.AddComponent<Text>();
		panel.AddComponent<UI_FailCondition>();
		panel.AddComponent<Animator>();
		panel.AddComponent<UI_OnTimeUp>();
		panel.SetActive(true);
		Assert.Equal("Time is up!", panel.GetComponent<Text>().text);
		Assert.True(panel.GetComponent<Animator>().IsSet("OnDisplay"));
		panel.SetActive(false);
		Assert.True(panel.GetComponent<Animator>().IsSet("CloseDisplay"));
	}

	[Fact]
	public void LevelRetriesAreFreeTwiceThenGoThroughAnInterstitial() {
		StartLevel();
		// Each value is the retries count read after one retry: 1, 2, 2, then 0, then 1 up to 4,
		// 4, then 0 again.
		string[] expected = { "1", "2", "2", "0", "1", "2", "3", "4", "4", "0" };
		foreach (string retries in expected) {
			Fail();
			Object.FindObjectOfType<UI_Retry>().RetryLevel();
			Host.Frame();
			Assert.Equal("RetryLevel", Scenes.GameState());
			Assert.Equal(retries, PlayerPrefs.GetFloat("retries").ToString());
			// When the count has dropped to 0, an interstitial is loaded and shown by hand under
			// the "other" placement.
			if (retries == "0") {
				Object.FindObjectOfType<IronSourceHandler>().LoadInterstitial();
				Object.FindObjectOfType<IronSourceHandler>().ShowInterstitial("other");
			}
			AwaitPreGame();
		}
		// Only two of the four shown interstitials are triggered by hand, so the game itself
		// showed the other two. The eleven level starts are the first StartLevel plus one for each
		// of the ten retries.
		Assert.Equal(4, System.Text.RegularExpressions.Regex.Matches(log.ToString(), "Ads: interstitial shown").Count);
		Assert.Equal(11, System.Text.RegularExpressions.Regex.Matches(log.ToString(), "ON_LEVEL_START").Count);
	}

	[Fact]
	public void AWatchedVideoRevivesTheFailedWave() {
		Levels levels = StartLevel();
		// One stored retry is set, and the revive is expected to spend it and leave 0.
		PlayerPrefs.SetFloat("retries", 1);
		BlockDetector detector = Drop();
		// The first wave is cleared completely, so the failure that follows within 20 s comes from
		// the next wave and records a LastBrokenRule.
		foreach (UI_BlockNumber block in detector.detectedBlocks.ToArray()) {
			Break(block);
		}
		Assert.True(Scenes.RunUntil(() => Scenes.GameState() == "Fail", 20));
		Assert.NotNull(Object.FindObjectOfType<Rules>().LastBrokenRule);
		// Restarting the wave costs a heart (3 down to 2), clears the broken rule and respawns
		// Wave 2 with three blocks.
		Object.FindObjectOfType<UI_OnWaveRestart>().OnWaveRestart();
		Host.Frame();

		Assert.Equal("RetryWave", Scenes.GameState());
		Assert.Equal(0f, PlayerPrefs.GetFloat("retries"));
		Assert.Equal(2, levels.InGameLevel.GetComponent<Hearts>().Remaining);
		Assert.Null(Object.FindObjectOfType<Rules>().LastBrokenRule);
		Assert.True(Scenes.RunUntil(() => detector.detectedBlocks.Count == 3, 3));
		Assert.Equal("Wave 2", detector.detectedBlocks[0].transform.parent.name);

		// UpdateTimer fires OnTick and writes text only when the value changes. Repeating 3 leaves
		// the cleared text empty, while 2 writes "2".
		GameObject countdown = new GameObject("Countdown");
		Text text = countdown.AddComponent<Text>();
		countdown.AddComponent<Animator>();
		UI_ReviveCountdown revive = countdown.AddComponent<UI_ReviveCountdown>();
		revive.UpdateTimer(3);
		Assert.True(countdown.GetComponent<Animator>().IsSet("OnTick"));
		text.text = "";
		revive.UpdateTimer(3);
		Assert.Equal("", text.text);
		revive.UpdateTimer(2);
		Assert.Equal("2", text.text);
	}

	/// <summary>
	/// Triggers Disappear on every detected block, one 0.1 s frame at a time, until the flow
	/// reaches the full-stars offer. It then returns that level's Stars.
	/// </summary>
	private static Stars PlayToFullStarsOffer(Levels levels) {
		BlockDetector detector = Drop();
		while (Scenes.GameState() != "OfferFullStarsVideo") {
			detector.detectedBlocks.ForEach(b => b.GetComponent<Animator>().SetTrigger("Disappear"));
			Host.Frame(0.1f);
		}
		return levels.InGameLevel.GetComponent<Stars>();
	}

	[Fact]
	public void AWatchedFullStarsVideoGrantsFullStarsAndAFailedOneDoesNot() {
		Levels levels = StartLevel();
		// With Streaks removed, play earns no stars, so the three stars can only come from the
		// watched video.
		Object.Destroy(Object.FindObjectOfType<Streaks>());
		Stars stars = PlayToFullStarsOffer(levels);
		Assert.True(Object.FindObjectOfType<UI_FullStarsOffer>().GetComponent<Animator>().GetBool("isShown"));
		Object.FindObjectOfType<Game>().OnWatchVideo("fullStars");
		Host.Frame();
		Assert.Equal("Success", Scenes.GameState());
		Assert.False(Object.FindObjectOfType<UI_FullStarsOffer>().GetComponent<Animator>().GetBool("isShown"));
		Assert.Equal(3, stars.HighestAwarded);

		levels.OnStartLevel(levels.AllLevels[1]);
		AwaitPreGame();
		Object.Destroy(Object.FindObjectOfType<Streaks>());
		stars = PlayToFullStarsOffer(levels);
		// Without IronSourceHandler the video does not pay out. The flow still reaches Success,
		// but the second level keeps 0 stars.
		Object.Destroy(Object.FindObjectOfType<IronSourceHandler>());
		Object.FindObjectOfType<Game>().OnWatchVideo("fullStars");
		Host.Frame();
		Assert.Equal("Success", Scenes.GameState());
		Assert.Equal(0, stars.HighestAwarded);
	}

	[Fact]
	public void WithoutItsOfferUiTheFullStarsStateLeavesAndSuccessOffersTheVideo() {
		Levels levels = StartLevel();
		Object.Destroy(Object.FindObjectOfType<Streaks>());
		// With both offer UIs removed, the state is expected to pass on to Success. Splitting the
		// log at ON_LEVEL_COMPLETE limits the check to what was logged before completion.
		Object.Destroy(Object.FindObjectOfType<UI_FullStarsOffer>());
		Object.Destroy(Object.FindObjectOfType<UI_RewardOffer>());
		BlockDetector detector = Drop();
		Assert.True(Scenes.RunUntil(() => {
			detector.detectedBlocks.ForEach(b => b.GetComponent<Animator>().SetTrigger("Disappear"));
			return Scenes.GameState() == "Success";
		}, 20));
		Assert.DoesNotContain("ON_FULL_STARS_OFFER", log.ToString().Split("ON_LEVEL_COMPLETE")[0]);
		Assert.Equal(0, levels.InGameLevel.GetComponent<Stars>().HighestAwarded);

		// Watching the video after Success still grants three stars, plays the cleared-with-video
		// animation and saves highest = 3 in the first entry of the saved list.
		Object.FindObjectOfType<Game>().OnWatchVideo("fullStars");
		Assert.Equal(3, levels.InGameLevel.GetComponent<Stars>().HighestAwarded);
		Assert.True(Object.FindObjectOfType<UI_OnLevelCleared>().GetComponent<Animator>().IsSet("OnLevelCleared_OfferFullStarsSuccess"));
		Assert.Equal(3, SimpleJSON.JSON.Parse(PlayerPrefs.GetString("levels"))["list"][0]["stars"]["highest"].AsInt);
	}

	[Fact]
	public void BackAndQuitReachTheGame() {
		// Back and Quit do nothing while no Game exists. Once a Game is added to the same object,
		// Back raises OnGameBackEvent and Quit asks the host to quit.
		GameObject buttons = new GameObject("Buttons");
		buttons.AddComponent<UI_GameBack>().OnBack();
		buttons.AddComponent<UI_GameQuit>().OnQuit();
		Assert.False(Host.QuitRequested);
		bool back = false;
		buttons.AddComponent<Game>().OnGameBackEvent += () => back = true;
		buttons.GetComponent<UI_GameBack>().OnBack();
		buttons.GetComponent<UI_GameQuit>().OnQuit();
		Assert.True(back);
		Assert.True(Host.QuitRequested);
	}

	[Fact]
	public void AnimationAndUiHooksDoTheirPart() {
		GameObject go = new GameObject("Hooks");
		int done = 0;
		Objectives objectives = go.AddComponent<Objectives>();
		// The listener runs once when both objectives are complete and once more for
		// TriggerEarlyFinish, giving 2. The tap then adds 10, giving 12.
		objectives.AddListener(() => done++);
		Objective first = go.AddComponent<Objective>();
		Objective second = go.AddComponent<Objective>();
		go.AddComponent<Text>();
		UI_LevelWaveTitle title = go.AddComponent<UI_LevelWaveTitle>();
		title.levelName = "Level 1";
		title.waveName = "Wave 2";
		go.AddComponent<UI_TapArea>().onTap.AddListener(() => done += 10);
		go.AddComponent<UI_CanvasRefresh>();
		// The position is set before the frame so that ResetPosition can be seen zeroing only y:
		// (1,2,3) becomes (1,0,3). The title joins the level and wave names with a newline.
		go.transform.position = new Vector3(1, 2, 3);
		Host.Frame(0.1f);

		first.OnComplete();
		Assert.Equal(0, done);
		second.OnComplete();
		Assert.Equal(1, done);
		objectives.TriggerEarlyFinish();
		Assert.Equal(2, done);
		Assert.Equal("Level 1\nWave 2", go.GetComponent<Text>().text);
		go.GetComponent<UI_TapArea>().OnPointerDown(new PointerEventData());
		Assert.Equal(12, done);
		// The layout rebuild is not logged within the first 0.1 s frame and appears only after a
		// further 0.5 s.
		Assert.DoesNotContain("Layout rebuilt: Hooks", log.ToString());
		Host.Run(0.5f);
		Assert.Contains("Layout rebuilt: Hooks", log.ToString());
		go.GetComponent<UI_CanvasRefresh>().ResetPosition();
		Assert.Equal(new Vector3(1, 0, 3), go.transform.position);
	}
}
