/*
 * Covers the menu screens: level select and pack tiles, home buttons, the main-menu offer,
 * loading, additive scene loading, the sound toggle and deleting all data. Count matches the
 * escaped text followed by a line end, so a log line only counts when the text ends exactly there.
 * OpenLevelSelect presses the load button and waits until the three tiles of the opened pack
 * exist.
 */
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

public class MenuTests : GameTest {
	private int Count(string line) {
		return Regex.Matches(log.ToString(), Regex.Escape(line) + "\r?\n").Count;
	}

	private static UI_Level[] OpenLevelSelect() {
		Object.FindObjectOfType<UI_LoadScene>().Load();
		Assert.True(Scenes.RunUntil(() => Object.FindObjectsOfType<UI_Level>().Length == 3));
		return Object.FindObjectsOfType<UI_Level>();
	}

	[Fact]
	public void LevelSelectShowsTheLevelsOfTheOpenedPack() {
		Levels levels = Boot();
		// Level 1 gets stars by video and a first-time completion before the screen opens. Its
		// tile therefore shows three stars and the badge, and the tiles follow level order.
		levels.AllLevels[0].GetComponent<Stars>().OnAwardedByVideo();
		levels.AllLevels[0].GetComponent<FirstTime>().FirstTimeComplete(true);
		UI_Level[] tiles = OpenLevelSelect();

		Assert.Equal(new[] { "Level 1", "Level 2", "Level 3" }, tiles.Select(t => t.levelNameText.text));
		Assert.Equal(new[] { "1", "2", "3" }, tiles.Select(t => t.levelNumberText.text));
		Assert.Equal(new[] { 3, 0, 0 }, tiles.Select(t => t.uiStars.stars.Count(s => s.enabled)));
		Assert.Equal(new[] { true, false, false }, tiles.Select(t => t.firstTimeBadge.gameObject.activeSelf));
		// Only the third tile shows an offer, and its icon is the third block skin's.
		Assert.Equal(new[] { false, false, true }, tiles.Select(t => t.offerIcon.transform.parent.gameObject.activeSelf));
		Assert.Equal(Object.FindObjectOfType<Skins>().blockSkins[2].GetComponent<Info>().icon, tiles[2].offerIcon.sprite);
		Assert.Equal(new[] { true, false, false }, tiles.Select(t => t.isCurrent));
		Assert.Equal(new[] { true, false, false }, tiles.Select(t => t.GetComponent<Animator>().GetBool("isUnlocked")));

		// Unlocking a tile takes effect after its 0.3 s animation. Going home and reopening level
		// select then lets the second tile start Level 2.
		tiles[2].OnUnlock();
		Host.Run(0.3f);
		Assert.True(levels.AllLevels[2].IsUnlocked);

		Object.FindObjectOfType<UI_Home>().Trigger();
		Assert.True(Scenes.RunUntil(() => Object.FindObjectOfType<UI_LoadScene>() != null));
		OpenLevelSelect()[1].OnPlay();
		Assert.True(Scenes.RunUntil(() => Object.FindObjectOfType<Game>() != null));
		Assert.Equal(levels.AllLevels[1], levels.InGameLevel);
	}

	[Fact]
	public void PackTileOpensItsPackOrSaysNotEnoughStars() {
		Levels levels = Boot();
		UI_LevelPack tile = Object.FindObjectsOfType<UI_LevelPack>()[1];
		// Pack 2 is locked, so its unlock trigger plays NotEnoughStars. The open trigger still
		// opens it, and level select then lists its four levels, starting with Level 4.
		tile.GetComponent<Animator>().SetTrigger("OnUnlock");
		Host.Run(0.3f);
		Assert.True(tile.GetComponent<Animator>().IsSet("NotEnoughStars"));

		tile.GetComponent<Animator>().SetTrigger("OnOpen");
		Host.Run(0.3f);
		Assert.Equal(levels.AllLevelPacks[1], levels.OpenedLevelPack);
		Assert.True(Scenes.RunUntil(() => Object.FindObjectsOfType<UI_Level>().Length == 4));
		Assert.Equal("Level 4", Object.FindObjectsOfType<UI_Level>()[0].level.name);
	}

	[Fact]
	public void HomeButtonsLogTheirClickOrTheQuitAndLoadTheirScene() {
		Levels levels = Boot();
		Assert.Equal("Level 1", Object.FindObjectOfType<UI_CurrentLevel>().GetComponent<TMPro.TextMeshProUGUI>().text);
		UI_LoadScene load = Object.FindObjectOfType<UI_LoadScene>();
		// Load is pressed twice, but level select is loaded only once.
		load.Load();
		load.Load();
		Host.Run(1);
		Assert.Equal(1, Count("Scene loaded: " + Scenes.LevelSelect));
		Object.FindObjectOfType<UI_Home>().Trigger();
		// From level select, Home logs a click with the scene-qualified button name. From a game
		// it logs ON_GAME_QUIT with stars and hearts and clears InGameLevel.
		Assert.Contains("Analytics ON_BUTTON_CLICK STATUS=ON_LEVEL LEVEL_NAME=Level 1 TOTAL_STARS=0 COIN=0 BUTTON=" + Scenes.LevelSelect + ".Home SCREEN=LevelSelect", log.ToString());
		Assert.True(Scenes.RunUntil(() => Host.LoadedScenes.Contains(Scenes.MainMenu), 1));

		levels.OnStartLevel(levels.AllLevels[0]);
		Assert.True(Scenes.RunUntil(() => Object.FindObjectOfType<Game>() != null));
		Host.Run(0.5f);
		Object.FindObjectOfType<UI_Home>().Trigger();
		Assert.Contains("Analytics ON_GAME_QUIT LEVEL_NAME=Level 1 TOTAL_STARS=0 COIN=0 STARS=0 HEARTS=3", log.ToString());
		Assert.Null(levels.InGameLevel);
		Assert.True(Scenes.RunUntil(() => Host.LoadedScenes.Contains(Scenes.MainMenu), 1));
	}

	[Fact]
	public void MainMenuOfferShowsTheFirstFreeUnownedOfferOrHides() {
		Boot();
		UI_OffersMainMenu offers = Object.FindObjectOfType<UI_OffersMainMenu>();
		// With nothing owned, the offer names Level 3 and uses the third skin's icon. Once that
		// skin is owned, the offer object is absent after Restart.
		Assert.Equal("LEVEL 3", offers.levelText.text);
		Assert.Equal(Object.FindObjectOfType<Skins>().blockSkins[2].GetComponent<Info>().icon, offers.icon.sprite);

		Object.FindObjectOfType<Skins>().blockSkins[2].OnGet();
		Restart();
		Assert.Null(Object.FindObjectOfType<UI_OffersMainMenu>());
	}

	[Fact]
	public void NoMoreLevelsTurnsItsComponentsOffOnceNoLevelRemains() {
		Boot();
		Assert.True(Object.FindObjectOfType<UI_OnNoMoreLevels>().GetComponent<Text>().enabled);

		// All seven levels are saved as unlocked with stars, so after Restart no current level
		// remains and the Text is disabled. Setting invert with hasLevels true also keeps it off.
		string all = string.Join(",", Enumerable.Range(1, 7).Select(i => "{\"name\":\"Level " + i + "\",\"isUnlocked\":true,\"stars\":{\"highest\":1}}"));
		PlayerPrefs.SetString("levels", "{\"currentLevel\":\"\",\"list\":[" + all + "]}");
		Levels levels = Restart();
		Assert.Null(levels.CurrentLevel);
		UI_OnNoMoreLevels noMore = Object.FindObjectOfType<UI_OnNoMoreLevels>();
		Assert.False(noMore.GetComponent<Text>().enabled);
		noMore.invert = true;
		noMore.hasLevels = true;
		Host.Frame();
		Assert.False(noMore.GetComponent<Text>().enabled);
	}

	[Fact]
	public void LoadingOpensTheMenuOnceOnFetchOrTimeout() {
		Boot();
		// A boot loads MainMenu and the transition scene once each.
		Assert.Equal(1, Count("Scene loaded: MainMenu"));
		Assert.Equal(1, Count("Scene loaded: " + Scenes.Transition));

		Host.Reset();
		// A bare LoadMenu whose config manager is disabled gets no fetch, so only the 0.5 s
		// timeout opens the menu. The loading UI is still shown at 0.4 s and hidden by 0.7 s, with
		// MainMenu as the only scene.
		GameObject loading = new GameObject("Loading");
		loading.AddComponent<RemoteConfigManager>().enabled = false;
		LoadMenu menu = loading.AddComponent<LoadMenu>();
		menu.loadTimeout = 0.5f;
		menu.loadingUI = new GameObject("Loading UI").transform;
		Host.Run(0.4f);
		Assert.True(menu.loadingUI.gameObject.activeSelf);
		Host.Run(0.3f);
		Assert.False(menu.loadingUI.gameObject.activeSelf);
		Assert.Equal(new[] { "MainMenu" }, Host.LoadedScenes);
	}

	[Fact]
	public void LoadSceneLoadsAdditivelyUnlessTaggedAndUnloadsOnDisable() {
		Boot();
		LoadScene overlay = Object.FindObjectOfType<LoadScene>();
		Assert.Equal(new[] { "MainMenu", Scenes.Transition }, Host.LoadedScenes);
		// The first disable/enable pair leaves the transition scene unloaded after a frame, and
		// the second pair loads it again, for two loads in all.
		overlay.enabled = false;
		overlay.enabled = true;
		Host.Frame();
		Assert.DoesNotContain(Scenes.Transition, Host.LoadedScenes);
		overlay.enabled = false;
		overlay.enabled = true;
		Host.Frame();
		Assert.Contains(Scenes.Transition, Host.LoadedScenes);
		Assert.Equal(2, Count("Scene loaded: " + Scenes.Transition));

		GameObject other = Scenes.Root("Other");
		// A LoadScene with the "transition" skip tag is enabled and disabled, and the transition
		// scene that is already loaded stays loaded.
		LoadScene skipped = other.AddComponent<LoadScene>();
		skipped.scene = Scenes.Transition;
		skipped.dontLoadIfTagsArePresent.Add("transition");
		other.SetActive(true);
		other.SetActive(false);
		Host.Frame();
		Assert.Contains(Scenes.Transition, Host.LoadedScenes);
	}

	[Fact]
	public void SoundOptionStartsFromTheSavedChoiceAndSavesToggles() {
		Boot();
		UI_SoundOption sound = Object.FindObjectOfType<UI_SoundOption>();
		// Sound starts on. Switching off mutes AudioListener.volume, shows the off sprite and
		// survives Restart. With the on sprite null, switching back on restores volume 1 and hides
		// the check image.
		Assert.True(sound.toggle.isOn);
		Assert.Equal(sound.on, sound.checkImage.sprite);

		sound.toggle.isOn = false;
		sound.OnToggled();
		Assert.Equal(0f, AudioListener.volume);
		Assert.Equal(sound.off, sound.checkImage.sprite);

		Restart();
		sound = Object.FindObjectOfType<UI_SoundOption>();
		Assert.False(sound.toggle.isOn);
		sound.toggle.isOn = true;
		sound.on = null;
		sound.OnToggled();
		Assert.Equal(1f, AudioListener.volume);
		Assert.False(sound.checkImage.enabled);
	}

	[Fact]
	public void DeleteAllDataStartsFresh() {
		Levels levels = Boot();
		Object.FindObjectOfType<UI_CurrentLevel>().PlayCurrentLevel();
		// Playing three levels earns the third block skin. Delete all data is then triggered from
		// the main menu.
		Scenes.PlayLevel();
		Scenes.PlayLevel();
		Scenes.PlayLevel();
		Assert.True(Object.FindObjectOfType<Skins>().blockSkins[2].isOwned);
		Object.FindObjectOfType<UI_Home>().Trigger();
		Assert.True(Scenes.RunUntil(() => Object.FindObjectOfType<UI_DeleteAllData>() != null));
		levels.AllLevelPacks[0].alwaysUnlocked = false;

		Object.FindObjectOfType<UI_DeleteAllData>().Trigger();

		// Deleting empties the saved levels and resets stars, badge and unlocks, then reloads
		// MainMenu a third time. The skin offer reappears, and replaying Level 1 earns the 50-coin
		// bonus again.
		Assert.Equal("", PlayerPrefs.GetString("levels"));
		Assert.Equal(0, Object.FindObjectOfType<TotalStars>().Collected);
		Assert.Equal("Level 1", levels.CurrentLevel.name);
		Assert.Equal(0, levels.AllLevels[0].GetComponent<Stars>().HighestAwarded);
		Assert.False(levels.AllLevels[0].GetFirstTime().firstTimeBadge);
		Assert.False(levels.AllLevels[1].IsUnlocked);
		Assert.True(Scenes.RunUntil(() => Count("Scene loaded: MainMenu") == 3, 2));
		Host.Run(1);
		Assert.Equal("LEVEL 3", Object.FindObjectOfType<UI_OffersMainMenu>().levelText.text);

		Object.FindObjectOfType<UI_CurrentLevel>().PlayCurrentLevel();
		Scenes.PlayWaves();
		Assert.Equal(50, Object.FindObjectOfType<TotalCurrency>().Total);
		Assert.True(levels.AllLevels[0].GetFirstTime().firstTimeBadge);
	}
}
