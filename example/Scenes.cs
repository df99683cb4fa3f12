// The host's part of the start: Unity loads the game's scenes from scene files, which are not
// written here; this builds the same objects when a scene loads, and acts as the player would.
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using TMPro;

/// <summary>
/// Builds the objects of each scene as it loads, and plays them for the player.
/// </summary>
public static class Scenes {
	/// <summary>
	/// Loading and MainMenu are bare scene names while the other three are asset paths; Build
	/// compares the string it is given against these exactly, so a scene reported in the other form
	/// matches no branch and gets only the Transition overlay.
	/// </summary>
	public const string Loading = "Loading";
	public const string MainMenu = "MainMenu";
	public const string LevelSelect = "Assets/Scenes/LevelSelect.unity";
	public const string GameScene = "Assets/Scenes/Game.unity";
	public const string Transition = "Assets/Scenes/Transition.unity";

	/// <summary>
	/// Holder for prefabs and reward items under services. Boot sets it, and Prefab reads it, so
	/// Prefab must not run before Boot has reached that point.
	/// </summary>
	private static GameObject assets;

	/// <summary>
	/// The objects kept across scenes, the assets, and the first scene.
	/// </summary>
	public static void Boot() {
		// Subscribed before the first LoadScene, so the Loading scene and every later one is built
		// by Build.
		Host.SceneLoaded += Build;
		// Root leaves services inactive, so AddComponent does not wake the components added below;
		// they come up only when services is switched on at the end, with every field already set.
		GameObject services = Root("Services");
		Object.DontDestroyOnLoad(services);
		GameObject levels = Child(services, "Levels");
		levels.AddComponent<Levels>();
		// Two packs. Pack 1 is always unlocked and has three levels; Pack 2 needs six stars and
		// has four. Numbers run on as p * 3 + l, so Pack 2's l = 1..4 gives Level 4 to Level 7.
		for (int p = 0; p < 2; p++) {
			GameObject pack = Child(levels, "Pack " + (p + 1));
			pack.AddComponent<LevelPack>().alwaysUnlocked = p == 0;
			if (p > 0) pack.AddComponent<PackStars>().starsNeeded = 6;
			for (int l = 1; l <= 3 + p; l++) {
				GameObject level = Child(pack, "Level " + (p * 3 + l));
				level.AddComponent<Level>().scene = GameScene;
				level.AddComponent<Stars>();
				level.AddComponent<Hearts>();
				level.AddComponent<FirstTime>();
			}
		}
		// Indices follow creation order: levels' children are Pack 1 and Pack 2, so
		// GetChild(0).GetChild(2) is Level 3 and GetChild(1).GetChild(3) is Level 7. offerItem
		// must equal a skin name made below, here Block Skin 2 and Block Skin 8, because
		// OffersList matches skins by name.
		OfferReward offer = levels.transform.GetChild(0).GetChild(2).gameObject.AddComponent<OfferReward>();
		offer.offerItem = "Block Skin 2";
		offer.freeOffer = true;
		offer = levels.transform.GetChild(1).GetChild(3).gameObject.AddComponent<OfferReward>();
		offer.offerItem = "Block Skin 8";
		offer.levelReward = OfferReward.LevelRewardOffer.RewardedVideoBlockSkin;
		// GetChild(0).GetChild(1) is Level 2, the level marked to ask for a rating.
		levels.transform.GetChild(0).GetChild(1).GetComponent<Level>().rateGame = true;
		services.AddComponent<TotalStars>();
		// This coin Currency is the one Home copies into every UI_Home.
		services.AddComponent<TotalCurrency>().currencyReference = Asset<Currency>("coin");
		services.AddComponent<LegacyPlayerDataResolver>();
		services.AddComponent<AnalyticsWrapper>();
		services.AddComponent<IronSourceHandler>();
		services.AddComponent<RemoteConfigManager>();
		services.AddComponent<SplitTestHandler>();
		services.AddComponent<OffersList>();

		Skins skins = Asset<Skins>("Skins");
		// Nine block skins and nine backgrounds (0 to 8), six sounds and two tap buttons, each on
		// its own object under services/Skins. List order is creation order, so blockSkins[5] is
		// Block Skin 5.
		for (int i = 0; i < 9; i++) {
			skins.blockSkins.Add(Skin<BlockSkin>(services, "Block Skin " + i));
			skins.bgSkins.Add(Skin<BGSkin>(services, "Background " + i));
		}
		for (int i = 0; i < 6; i++) {
			skins.soundSkins.Add(Skin<SoundSkin>(services, "Sound " + i));
		}
		skins.tapButtonSkins.Add(Skin<TapButtonSkin>(services, "Tap Button 0"));
		skins.tapButtonSkins.Add(Skin<TapButtonSkin>(services, "Tap Button 1"));

		// Must be set before the first Reward call, because Reward builds its object through
		// Prefab under this holder.
		assets = Child(services, "Assets");
		Reward("Rewards/Coins100", 100, null);
		Reward("Rewards/Coins200", 200, null);
		// A skin with zero coins: isCoin is false and displayName is the skin's name, Block Skin
		// 5.
		Reward("Rewards/BlockSkin", 0, skins.blockSkins[5]);
		services.SetActive(true);
		// Switched off after services comes on, so the prefabs and reward items under it are
		// hidden from searches that skip inactive objects, such as FindObjectOfType.
		assets.SetActive(false);
		SceneManager.LoadScene(Loading);
	}

	private static void Build(string scene) {
		// Each scene root starts inactive and is switched on only at the end, once all its
		// components are configured.
		GameObject root = Root(scene);
		if (scene == Loading) {
			LoadMenu menu = root.AddComponent<LoadMenu>();
			menu.loadTimeout = 3;
			menu.loadingUI = Child(root, "Loading UI").transform;
		} else if (scene == Transition) {
			root.AddComponent<SceneTag>().sceneTag = "transition";
			root.AddComponent<UI_Transition>();
			root.AddComponent<Animator>();
		} else if (scene == MainMenu) {
			BuildMainMenu(root);
		} else if (scene == LevelSelect) {
			BuildLevelSelect(root);
		} else if (scene == GameScene) {
			BuildGame(root);
		}
		// Every scene except Loading and Transition, including one that matches no branch, gets a
		// LoadScene aimed at Transition. That LoadScene is held back by the transition tag set on
		// the Transition root.
		if (scene != Loading && scene != Transition) {
			LoadScene overlay = root.AddComponent<LoadScene>();
			overlay.scene = Transition;
			overlay.dontLoadIfTagsArePresent.Add("transition");
		}
		root.SetActive(true);
	}

	private static void BuildMainMenu(GameObject root) {
		Child(root, "Current Level").AddComponent<UI_CurrentLevel>().gameObject.AddComponent<TextMeshProUGUI>();
		Child(root, "Coins").AddComponent<UI_TotalCurrency>().gameObject.AddComponent<TextMeshProUGUI>();
		// Child returns the Coins object made on the line above, so the Animator joins
		// UI_TotalCurrency on the same object.
		Child(root, "Coins").AddComponent<Animator>().controller = Controller("Idle", "OnCounterChanged", "Counter", ScriptableObject.CreateInstance<OnCounterChangedState>());
		// Home needs an active TotalCurrency, so the menu can only be built after Boot.
		Home(root, "Play", "MainMenu", LevelSelect);
		Child(root, "Levels Button").AddComponent<UI_LoadScene>().sceneName = LevelSelect;
		Child(root, "Delete Data").AddComponent<UI_DeleteAllData>().sceneName = MainMenu;
		Child(root, "No More Levels").AddComponent<UI_OnNoMoreLevels>().gameObject.AddComponent<Text>();
		Child(root, "First Play Bonus").AddComponent<UI_FirstPlayBonus>().gameObject.AddComponent<Animator>();

		UI_OffersMainMenu offers = Child(root, "Offers").AddComponent<UI_OffersMainMenu>();
		offers.levelText = Child(offers.gameObject, "Level").AddComponent<TextMeshProUGUI>();
		offers.icon = Child(offers.gameObject, "Icon").AddComponent<Image>();
		offers.tapButtonEffect = Child(offers.gameObject, "Tap Effect");
		offers.godRays = new GameObject[0];

		UI_SoundOption sound = Child(root, "Sound").AddComponent<UI_SoundOption>();
		sound.toggle = sound.gameObject.AddComponent<Toggle>();
		sound.checkImage = Child(sound.gameObject, "Check").AddComponent<Image>();
		sound.on = Asset<Sprite>("Sound On");
		sound.off = Asset<Sprite>("Sound Off");

		UI_DailyRewards daily = Child(root, "Daily Rewards").AddComponent<UI_DailyRewards>();
		daily.gameObject.AddComponent<Animator>();
		daily.rewardsContainer = Child(daily.gameObject, "Days");
		// The daily reward prefab sits under the inactive assets holder, not in the scene root.
		GameObject prefab = Prefab("Daily Reward");
		UI_DailyRewardItem item = prefab.AddComponent<UI_DailyRewardItem>();
		prefab.AddComponent<Button>();
		item.animator = prefab.AddComponent<Animator>();
		prefab.AddComponent<AudioSource>();
		item.text = Child(prefab, "Text").AddComponent<TextMeshProUGUI>();
		item.icon = Child(prefab, "Icon").AddComponent<Image>();
		daily.rewardsPrefab = prefab;

		for (int p = 0; p < 2; p++) {
			UI_LevelPack pack = Child(root, "Pack Tile " + (p + 1)).AddComponent<UI_LevelPack>();
			// Tile p takes the p-th LevelPack found. Both packs live under services, which must be
			// active for the search to return them.
			pack.levelPack = Object.FindObjectsOfType<LevelPack>()[p];
			// states[0] is Idle, the first state Controller adds. The extra Unlock state runs on
			// OnUnlock and returns to Idle through its own untriggered transition.
			AnimatorController controller = Controller("Idle", "OnOpen", "Open", ScriptableObject.CreateInstance<OpenPackState>());
			controller.states[0].AddTransition(controller.AddState("Unlock", ScriptableObject.CreateInstance<UnlockPackState>()).AddTransition(controller.states[0]), "OnUnlock");
			pack.gameObject.AddComponent<Animator>().controller = controller;
		}
	}

	private static void BuildLevelSelect(GameObject root) {
		GameObject tile = Prefab("Level Tile");
		UI_Level uiLevel = tile.AddComponent<UI_Level>();
		AnimatorController controller = Controller("Idle", "OnPlay", "Play", ScriptableObject.CreateInstance<PlayLevelState>());
		controller.states[0].AddTransition(controller.AddState("Unlock", ScriptableObject.CreateInstance<UnlockLevelState>()).AddTransition(controller.states[0]), "OnUnlock");
		tile.AddComponent<Animator>().controller = controller;
		uiLevel.levelNameText = Child(tile, "Name").AddComponent<Text>();
		uiLevel.levelNumberText = Child(tile, "Number").AddComponent<TextMeshProUGUI>();
		uiLevel.uiStars = Child(tile, "Stars").AddComponent<UI_Stars>();
		// One Image per star, named Star 1 up to Star maxStars under Stars, in that order.
		uiLevel.uiStars.stars = Enumerable.Range(1, Stars.maxStars).Select(i => Child(uiLevel.uiStars.gameObject, "Star " + i).AddComponent<Image>()).ToArray();
		uiLevel.firstTimeBadge = Child(tile, "Badge").AddComponent<Image>();
		GameObject offer = Child(tile, "Offer");
		offer.SetActive(false);
		uiLevel.offerIcon = Child(offer, "Icon").AddComponent<Image>();
		uiLevel.buttonEffectIcon = Child(tile, "Button Effect");
		Child(root, "Level List").AddComponent<UI_Levels>().prefab = uiLevel;
		Home(root, "Home", "LevelSelect", MainMenu);
	}

	private static void BuildGame(GameObject root) {
		GameObject game = Child(root, "Game");
		game.AddComponent<Game>();
		game.AddComponent<Animator>().controller = GameController();
		game.AddComponent<AudioSource>();

		GameObject spawner = Child(root, "Spawner");
		spawner.AddComponent<BlockWaveSpawner>();
		// Two waves of three blocks each, and each wave has a 10-second timeLimit. A block's
		// Disappear trigger is what PlayWaves fires to break it.
		for (int w = 1; w <= 2; w++) {
			GameObject wave = Child(spawner, "Wave " + w);
			wave.AddComponent<BlockWaveTimer>().timeLimit = 10;
			wave.AddComponent<Rule>().failMessageText = "Time is up!";
			for (int b = 1; b <= 3; b++) {
				GameObject block = Child(wave, "Block " + b);
				block.AddComponent<UI_BlockNumber>();
				block.AddComponent<Animator>().controller = Controller("Idle", "Disappear", "Disappear", ScriptableObject.CreateInstance<OnDisappearDone>());
			}
		}
		GameObject announcement = Prefab("Wave Announcement");
		announcement.AddComponent<UI_Announcement>();
		announcement.AddComponent<Animator>();
		Child(root, "Announcer").AddComponent<Announcer>().latestAnnouncement = announcement.GetComponent<UI_Announcement>();
		Child(root, "Detector").AddComponent<BlockDetector>();
		Child(root, "Rules").AddComponent<Rules>();
		GameObject objectives = Child(root, "Objectives");
		objectives.AddComponent<Objectives>();
		objectives.AddComponent<Objective_ClearAllBlockWaves>();
		Child(root, "Scoring").AddComponent<Streaks>();
		Child(root, "Block Buttons").AddComponent<UI_BlockButtons>();
		Child(root, "Timer").AddComponent<UI_Timer>().gameObject.AddComponent<Text>();
		Child(root, "Star Bar").AddComponent<UI_StarBar_TimeRemaining>();
		Child(root, "Game Over").AddComponent<UI_OnGameOver>().gameObject.AddComponent<Animator>();
		Child(root, "Full Stars Offer").AddComponent<UI_FullStarsOffer>().gameObject.AddComponent<Animator>();
		Child(root, "Level Cleared").AddComponent<UI_OnLevelCleared>().gameObject.AddComponent<Animator>();
		// Child returns the Level Cleared object made above. Its UI_OnLevelCleared starts
		// disabled, and First Time Passed under it starts inactive until PlayWaves shows it.
		Child(root, "Level Cleared").GetComponent<UI_OnLevelCleared>().enabled = false;
		GameObject firstTimePassed = Child(Child(root, "Level Cleared"), "First Time Passed");
		firstTimePassed.AddComponent<UI_FirstTimePassed>().coinAmount = firstTimePassed.AddComponent<TextMeshProUGUI>();
		firstTimePassed.AddComponent<Animator>();
		firstTimePassed.SetActive(false);
		GameObject preGame = Child(root, "Pre Game");
		// UI_PreGame starts disabled, but PlayWaves still reaches it through FindObjectOfType,
		// which filters on the object being active, not on enabled.
		preGame.AddComponent<UI_PreGame>().enabled = false;
		preGame.AddComponent<Animator>();

		GameObject next = Child(root, "Next Level");
		next.AddComponent<UI_NextLevel>();
		next.AddComponent<Button>();
		next.AddComponent<Image>();
		Child(next, "Label").AddComponent<TextMeshProUGUI>();
		Child(root, "Block Smash").AddComponent<UI_BlockSmash>();
		UI_RateGame rate = Child(root, "Rate Game").AddComponent<UI_RateGame>();
		rate.gameObject.AddComponent<Animator>();
		rate.starContainer = Child(rate.gameObject, "Stars");
		// The second Child call returns the same star, so each of Star 1 to Star 5 carries
		// UI_StarRating, an Animator and a Button.
		for (int i = 1; i <= 5; i++) {
			Child(rate.starContainer, "Star " + i).AddComponent<UI_StarRating>().gameObject.AddComponent<Animator>();
			Child(rate.starContainer, "Star " + i).AddComponent<Button>();
		}

		UI_RewardOffer offer = Child(root, "Reward Offer").AddComponent<UI_RewardOffer>();
		offer.rewardedButton = Child(offer.gameObject, "Watch").AddComponent<Button>();
		Child(offer.rewardedButton.gameObject, "Coins").AddComponent<TextMeshProUGUI>();
		offer.freeOffer = Child(offer.gameObject, "Free").transform;
		offer.freeOffer.gameObject.SetActive(false);
		offer.bsMetal = Child(offer.gameObject, "Metal Blocks");
		offer.bsMetal.SetActive(false);
		offer.bsBoosterRaidersV2 = Child(offer.gameObject, "Raider Blocks");
		offer.bsBoosterRaidersV2.SetActive(false);
		UI_RewardPrompt prompt = Child(root, "Reward Prompt").AddComponent<UI_RewardPrompt>();
		prompt.promptText = prompt.gameObject.AddComponent<TextMeshProUGUI>();
		prompt.enabled = false;

		Child(root, "Back").AddComponent<UI_GameBack>();
		Child(root, "Quit").AddComponent<UI_GameQuit>();
		Child(root, "Retry").AddComponent<UI_Retry>();
		Child(root, "Wave Restart").AddComponent<UI_OnWaveRestart>();
		Home(root, "Home", "Game", MainMenu);
	}

	/// <summary>
	/// Throws when no active TotalCurrency exists, because FindObjectOfType then gives null.
	/// </summary>
	private static void Home(GameObject root, string name, string screen, string scene) {
		UI_Home home = Child(root, name).AddComponent<UI_Home>();
		home.screenName = screen;
		home.sceneName = scene;
		home.currencyReference = Object.FindObjectOfType<TotalCurrency>().currencyReference;
	}

	/// <summary>
	/// The game-state Animator: pre-game, waves, the full-stars offer, success; a failed wave
	/// waits for a revive video or a level retry.
	/// </summary>
	private static AnimatorController GameController() {
		AnimatorController c = new AnimatorController();
		AnimatorState preGame = c.AddState("PreGame", ScriptableObject.CreateInstance<PreGameState>());
		AnimatorState wave = c.AddState("Wave", ScriptableObject.CreateInstance<WaveState>(), ScriptableObject.CreateInstance<AnnouncementBehaviour>());
		AnimatorState waveComplete = c.AddState("WaveComplete", ScriptableObject.CreateInstance<WaveCompleteState>());
		AnimatorState fullStars = c.AddState("OfferFullStarsVideo", ScriptableObject.CreateInstance<OfferFullStarsVideoState>());
		AnimatorState success = c.AddState("Success", ScriptableObject.CreateInstance<SuccessState>());
		// Fail has no behaviour of its own and only waits for its two triggers.
		AnimatorState fail = c.AddState("Fail");
		AnimatorState retryWave = c.AddState("RetryWave", ScriptableObject.CreateInstance<RetryWaveState>());
		AnimatorState retryLevel = c.AddState("RetryLevel", ScriptableObject.CreateInstance<RetryLevelState>());
		// NextLevel and RetryLevel get no outgoing transition in this controller.
		AnimatorState done = c.AddState("NextLevel");
		// As Controller's nesting shows, AddTransition returns the state it was called on, so a
		// chained call adds a second exit from that same state.
		preGame.AddTransition(wave, "PreGameState_done", "Game_started");
		wave.AddTransition(waveComplete, "WaveState_complete").AddTransition(fail, "WaveState_fail");
		waveComplete.AddTransition(wave, "WaveCompleteState_next").AddTransition(fullStars, "WaveCompleteState_empty");
		fullStars.AddTransition(success, "OfferFullStarsVideo_done");
		success.AddTransition(done, "SuccessState_done").AddTransition(retryLevel, "SuccessState_retry");
		fail.AddTransition(retryWave, "Game_videoWatched").AddTransition(retryLevel, "Game_retry");
		// No trigger is given, so RetryWave goes back to Wave by itself, the way Controller's
		// second state returns to the first.
		retryWave.AddTransition(wave);
		return c;
	}

	/// <summary>
	/// Two states: from the first, a trigger leads to the second, which returns at its end.
	/// </summary>
	public static AnimatorController Controller(string idle, string trigger, string state, params StateMachineBehaviour[] behaviours) {
		// The behaviours go only on the second state; the idle state has none. For example,
		// Controller("Idle", "Disappear", "Disappear", b) gives Idle, then Disappear on that
		// trigger, then back to Idle.
		AnimatorController c = new AnimatorController();
		AnimatorState first = c.AddState(idle);
		first.AddTransition(c.AddState(state, behaviours).AddTransition(first), trigger);
		return c;
	}

	public static GameObject Root(string name) {
		GameObject root = new GameObject(name);
		root.SetActive(false);
		return root;
	}

	public static GameObject Child(GameObject parent, string name) {
		// Find-or-create over direct children only. The first child with that exact name is
		// returned, so builders call Child again to reach an object they made, and a later child
		// with the same name is never returned.
		Transform found = parent.transform.Cast<Transform>().FirstOrDefault(t => t.name == name);
		if (found != null) return found.gameObject;
		GameObject child = new GameObject(name);
		// SetParent appends, so children keep creation order, which Boot's GetChild indices depend
		// on.
		child.transform.SetParent(parent.transform);
		return child;
	}

	private static T Asset<T>(string name) where T : Object, new() {
		T asset = new T();
		asset.name = name;
		return asset;
	}

	/// <summary>
	/// A fresh prefab each time its scene loads, so it holds one set of components.
	/// </summary>
	private static GameObject Prefab(string name) {
		// The first Child call makes the object if it is absent, so Destroy always has a target.
		// Once destroyed, that object no longer counts as found, and the second call builds an
		// empty one with no components from the last load.
		Object.Destroy(Child(assets, name));
		return Child(assets, name);
	}

	private static T Skin<T>(GameObject services, string name) where T : Skin {
		// A repeated name would put a second skin component on the same object.
		GameObject skin = Child(Child(services, "Skins"), name);
		skin.AddComponent<Info>().icon = Asset<Sprite>(name);
		return skin.AddComponent<T>();
	}

	private static void Reward(string path, int coins, Skin skin) {
		RewardItem item = Prefab(path).AddComponent<RewardItem>();
		// A reward is a coin reward exactly when no skin is given. For Coins100 that means amount
		// 100 and displayName "100 coins".
		item.isCoin = skin == null;
		item.amount = coins;
		item.skin = skin;
		item.displayName = item.isCoin ? coins + " coins" : skin.name;
		item.detailedName = path;
		// Registered under its path, so Resources.Load with that path and a matching type returns
		// this object.
		Host.RegisterResource(path, item.gameObject);
	}

	/// <summary>
	/// Runs frames until the condition holds, for at most the given seconds.
	/// </summary>
	public static bool RunUntil(System.Func<bool> condition, float seconds = 30) {
		// Checks first, then advances 0.1 s. The default 30 seconds gives about 300 checks, and
		// float rounding of t may add one more. With seconds at 0 or less, no frame runs and only
		// the final check counts.
		for (float t = 0; t < seconds; t += 0.1f) {
			if (condition()) return true;
			Host.Frame(0.1f);
		}
		// One last check after the final frame, so a condition met on that frame still returns
		// true.
		return condition();
	}

	public static string GameState() {
		Game game = Object.FindObjectOfType<Game>();
		// Null when no active Game exists, as outside the game scene, or when its Animator has no
		// current state. Callers compare names, so null matches none of them.
		return game == null || game.GetComponent<Animator>().CurrentState == null ? null : game.GetComponent<Animator>().CurrentState.name;
	}

	/// <summary>
	/// Plays the level in play as a player would: starts it, breaks each wave's blocks as they
	/// land and declines the full-stars video.
	/// </summary>
	public static void PlayWaves() {
		RunUntil(() => GameState() == "PreGame");
		Object.FindObjectOfType<UI_PreGame>().TriggerStart();
		// Each pass waits for landed blocks or for the full-stars offer. The loop ends on the
		// offer, or when a 30-second wait times out.
		while (RunUntil(() => GameState() == "OfferFullStarsVideo" || Object.FindObjectOfType<BlockDetector>().detectedBlocks.Count > 0) && GameState() != "OfferFullStarsVideo") {
			// ToArray copies the list first, since firing Disappear may change detectedBlocks
			// during the loop.
			foreach (UI_BlockNumber block in Object.FindObjectOfType<BlockDetector>().detectedBlocks.ToArray()) {
				Debug.Log("Player breaks " + block.transform.parent.name + " / " + block.name);
				block.GetComponent<Animator>().SetTrigger("Disappear");
			}
			Host.Run(0.5f);
		}
		// Back is how the offer is declined; the method then waits for Success.
		Object.FindObjectOfType<UI_GameBack>().OnBack();
		RunUntil(() => GameState() == "Success");
		// Child finds the existing First Time Passed under Level Cleared and switches it on.
		Child(Object.FindObjectOfType<UI_OnLevelCleared>().gameObject, "First Time Passed").SetActive(true);
	}

	/// <summary>
	/// Plays the level's waves, then presses next level, rating the game when asked.
	/// </summary>
	public static void PlayLevel() {
		PlayWaves();
		Object.FindObjectOfType<UI_NextLevel>().GetComponent<Button>().onClick.Invoke();
		UI_RateGame rate = Object.FindObjectOfType<UI_RateGame>();
		// The prompt is answered only when its Animator has onDisplay set; five stars are then
		// chosen before RateGame.
		if (rate.GetComponent<Animator>().IsSet("onDisplay")) {
			rate.UpdateStars(5);
			rate.RateGame();
		}
		// Finished once the next level is back at PreGame, or once no Game is active, as when a
		// menu loads instead.
		RunUntil(() => GameState() == "PreGame" || GameState() == null);
	}
}
