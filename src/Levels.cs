/*
 * Owns the level list and player progress: at startup it gathers all Level and LevelPack children,
 * numbers the levels, restores saved progress from a JSON string in PlayerPrefs, and recomputes
 * star totals and pack unlocks. While playing it tracks the opened pack, the selected level
 * (currentLevel) and the level being played (inGameLevel), and writes each level's entry back to
 * the saved list on start, attempt and completion. The saved object holds the per-level list plus
 * the current level name, last completed level name and last play time. Start must run before the
 * public methods, since they rely on the arrays and data it sets.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System;
using SimpleJSON;

public class Levels : MonoBehaviour {

	/// <summary>
	/// levelsKey is the PlayerPrefs key; the other keys name fields inside the saved JSON object.
	/// </summary>
	private static string levelsKey = "levels";
	private static string currentLevelKey = "currentLevel";
	private static string lastPlayed = "lastPlayed";
	private static string lastLevelKey = "lastLevel";
	private static string listKey = "list";

	private Level[] levels;
	public Level[] AllLevels { get { return levels; } }
	
	private LevelPack[] levelPacks;
	public LevelPack[] AllLevelPacks { get { return levelPacks; } }

	private bool loaded;
	public bool Loaded { get { return loaded; } }

	private Level lastLevel;
	public Level LastLevel { get { return lastLevel; } }
	private Level currentLevel;
	public Level CurrentLevel { get { return currentLevel; } }

    private Level inGameLevel;
    public Level InGameLevel { get { return inGameLevel; } }

    private LevelPack openedLevelPack;
    public LevelPack OpenedLevelPack {
        get { return openedLevelPack; }
    }

	private DateTime lastTimePlayed;
	public bool OneDaySincePlay {
		get { 
			// Year 1 means lastTimePlayed was never set, so this is false; otherwise a play 25
			// hours ago gives true and one 23 hours ago gives false.
			if (lastTimePlayed.Year == 1) return false;
			return (DateTime.Now - lastTimePlayed).TotalHours >= 24;
		}
	}

	private bool failTimeout;
	public bool FailedTimeout { get { return failTimeout; } }
	private bool failRetry;
	public bool FailedRetry { get { return failRetry; } }

	private JSONObject data;
	private TotalStars totalStars;
	
	/// <summary>
	/// Set when completion has already moved currentLevel to the following level, so StartNextLevel
	/// starts currentLevel instead of advancing again.
	/// </summary>
	private bool nextIsActuallyCurrentHack;

	private void Start() {
		levels = GetComponentsInChildren<Level>();
		// Loaded still becomes true when setup stops early.
		if (levels.Length == 0) {
			Debug.LogError("No levels!");
			OnLoaded();
			return;
		}

		// Numbers follow GetComponentsInChildren order starting at 1 and replace any value set in
		// the inspector.
		int num = 1;
		foreach (Level level in levels) {
			level.number = num++;
		}
		
		levelPacks = GetComponentsInChildren<LevelPack>();
		if (levelPacks.Length == 0) {
			Debug.LogError("No level packs!");
			OnLoaded();
			return;
		}
		
		// levels must be assigned before this refresh, since TotalStars reads them back through
		// AllLevels.
		totalStars = GameObject.FindObjectOfType<TotalStars>();
		if (totalStars != null) {
			totalStars.Refresh();
		}

		foreach (LevelPack levelPack in levelPacks) {
			levelPack.Refresh();
		}
		
		// Runs before the saved string is read and is given the same key.
		ResolveLegacy();

		data = JSON.Parse(PlayerPrefs.GetString(levelsKey)) as JSONObject;
		if (data == null || data.IsNull) {
			FreshStart();
			OnLoaded();
			return;
		}
		
		JSONArray list = data[listKey] as JSONArray;
		if (list != null && !list.IsNull) {
			// Entries without a name or without a matching level are skipped; the first level with
			// that name receives the entry.
			foreach (JSONObject levelData in list) {
				string levelName = levelData["name"];
				if (levelName.Length == 0) {
					continue;
				}
				
				foreach (Level iterLevel in levels) {
					if (iterLevel.name == levelName) {
						iterLevel.Deserialize(levelData);
						break;
					}
				}
			}
		}

		// Totals and pack unlocks are recomputed because the restored star counts change them.
		if (totalStars != null) {
			totalStars.Refresh();
		}
		foreach (LevelPack levelPack in levelPacks) {
			levelPack.Refresh();
		}
		
		ResolveCurrentLevel();
		
		bool previousIsAwardedThree = false;
		foreach(Level level in levels) {
			Stars stars = level.GetComponent<Stars>();
            if (stars == null) continue;

            previousIsAwardedThree = stars.HighestAwarded == Stars.maxStars;
            if (!previousIsAwardedThree) break;
		}

		// A missing or unparseable time falls back to today's midnight, so the one-day check
		// measures from then.
		bool hasTime = DateTime.TryParse(data[lastPlayed], out lastTimePlayed);
		if (!hasTime) {
			lastTimePlayed = DateTime.Today;
		}

		if (previousIsAwardedThree) {
			OnLoaded();
			return;
		}
		
		OnLoaded();
	}

	/// <summary>
	/// Re-reads the saved data instead of the cached copy and upserts each serialized level by
	/// name. If levelName matches no level, every level is unlocked. Pack unlocks and star totals
	/// are not refreshed here.
	/// </summary>
	public void UnlockUpToLevel(string levelName) {
		data = JSON.Parse(PlayerPrefs.GetString(levelsKey)) as JSONObject;
		if (data == null || data.IsNull) {
			data = new JSONObject();
		}
		
		JSONArray list = data[listKey] as JSONArray;
		if(list == null) {
			list = new JSONArray();
		}

		// Every level up to and including levelName is unlocked and saved.
		foreach (Level level in levels) {
			level.Unlock();

			bool add = true;
			for(int i = 0, count = list.Count; i < count; i++) {
				if(list[i]["name"] == level.name) {
					add = false;
					list[i] = level.Serialize();
					break;
				}
			}

			if(add) {
				list.Add( level.Serialize() );
			}
			if (level.name == levelName) break;
		}
		data[listKey] = list;

		PlayerPrefs.SetString(levelsKey, data.ToString());
		PlayerPrefs.Save();
		OnLoaded();
	}

	/// <summary>
	/// Records a try that did not finish the first-time run, then saves; inGameLevel must be set.
	/// </summary>
	public void RecordAttempt() {
		FirstTime ft = inGameLevel.GetFirstTime();
		if (ft != null) {
			ft.FirstTimeComplete(false);
		}
		SerializeCurrentLevel();
	}

	/// <summary>
	/// Replaces the saved entry whose name matches inGameLevel, or appends one, then writes the
	/// whole data object to PlayerPrefs.
	/// </summary>
	public void SerializeCurrentLevel() {
		bool add = true;
		for (int i = 0, count = data[listKey].Count; i < count; i++) {
			if (data[listKey][i]["name"] == inGameLevel.name) {
				add = false;
				data[listKey][i] = inGameLevel.Serialize();
				break;
			}
		}
		if (add) {
			data[listKey].Add(inGameLevel.Serialize());
		}

		PlayerPrefs.SetString(levelsKey, data.ToString());
		PlayerPrefs.Save();
	}

	/// <summary>
	/// A null level falls back to the level FreshStart picks. A retry keeps the fail flags of the
	/// previous run; any other start clears them.
	/// </summary>
	public void OnStartLevel(Level level, bool retry = false) {
		if (level == null) {
			Debug.LogWarning("Starting level is null! Fresh start invoked.");
			FreshStart();
			inGameLevel = currentLevel;

			if (inGameLevel == null) {
				Debug.LogError("No current level found!");
				return;
			}
		} else {
			currentLevel = inGameLevel = level;
		}
		nextIsActuallyCurrentHack = false;

		if (!retry) {
			failRetry = false;
			failTimeout = false;
		}
		
		inGameLevel.StartLevel();
		
		// Checked before lastTimePlayed is updated below, so it measures the gap since the
		// previous play.
		if (OneDaySincePlay) {
			inGameLevel.ResetFirstTimeBonus();
		}
		
		if (data == null || data.IsNull) {
			data = new JSONObject();
		}
		data[currentLevelKey] = inGameLevel.name;
		lastTimePlayed = DateTime.Now;
		data[lastPlayed] = lastTimePlayed.ToString();

		AnalyticsWrapper analytics = GameObject.FindObjectOfType<AnalyticsWrapper>();
		if (analytics != null) {
			analytics.OnLevelStart(currentLevel.name);
		}

		SerializeCurrentLevel();
	}

	/// <summary>
	/// Tries in order: replaying currentLevel when the flag is set, the following level in the
	/// opened pack, then the first level of the next pack if it is unlocked and not empty;
	/// otherwise it returns to the level select scene. Only the pack directly after the opened one
	/// is considered.
	/// </summary>
	public void StartNextLevel() {
		// Reloads currentLevel from the saved name, which completion may have moved to the
		// following level.
		ResolveCurrentLevel();
		if (currentLevel == null || openedLevelPack == null) return;

		if (nextIsActuallyCurrentHack) {
			nextIsActuallyCurrentHack = false;
			OnStartLevel(currentLevel);
			return;
		}

		Level next = openedLevelPack.GetNextLevel(currentLevel);
		if (next != null) {
			currentLevel = next;
			OnStartLevel(currentLevel);
			return;
		}

		if (levelPacks.Length > 1) {
			for (int i = 0, count = levelPacks.Length - 1; i < count; i++) {
				LevelPack iter_pack = levelPacks[i];
				if (iter_pack == openedLevelPack) {
					LevelPack nextPack = levelPacks[i + 1];
					if (nextPack.IsUnlocked && nextPack.Levels.Length > 0) {
						OpenLevelPack(nextPack);
						currentLevel = nextPack.Levels[0];
						OnStartLevel(currentLevel);
						return;
					}

					break;
				}
			}
		}

		UI_Transition trans = GameObject.FindObjectOfType<UI_Transition>();
		if (trans == null) {
			SceneLoading.Load("Assets/Scenes/LevelSelect.unity");
		} else {
			trans.FadeToLevel("Assets/Scenes/LevelSelect.unity");
		}
	}

	/// <summary>
	/// Order matters: OnComplete settles the stars, the entry is put into the list, then totals and
	/// packs are refreshed so new stars can unlock levels and packs before the current level is
	/// resolved.
	/// </summary>
	public void OnInGameLevelComplete() {
		if (inGameLevel == null) {
			return;
		}

		inGameLevel.OnComplete();

		if (data == null || data.IsNull) {
			data = new JSONObject();
		}
		JSONArray list = data[listKey] as JSONArray;
		if (list == null) {
			list = new JSONArray();
		}
		
		JSONObject dataLevel = inGameLevel.Serialize();
		bool add = true;
		for (int i = 0, count = list.Count; i < count; i++) {
			JSONObject value = list[i] as JSONObject;
			if (value["name"] == inGameLevel.name) {
				list[i] = dataLevel;
				add = false;
				break;
			}
		}
		if (add) {
			list.Add(dataLevel);
		}
		
		if (totalStars != null) {
			totalStars.Refresh();
		}
		foreach (LevelPack value in levelPacks) {
			value.Refresh();
		}
		
		lastLevel = currentLevel;
		if (lastLevel != null) {
			// Storing the name under currentLevelKey lets ResolveCurrentLevel below find the
			// just-finished level and open its pack.
			data[lastLevelKey] = data[currentLevelKey] = lastLevel.name;
		}
		
		ResolveCurrentLevel();
		if (currentLevel != null) {
			data[currentLevelKey] = currentLevel.name;
		} else {
			data[currentLevelKey] = string.Empty;
		}
		
		// If the finished level is not last in its pack, the following level becomes current, is
		// unlocked, saved and the flag is set; e.g. finishing level 3 of 5 makes level 4 current.
		// Finishing the last level leaves currentLevel on it, so StartNextLevel moves to the next
		// pack.
		if (openedLevelPack.Levels.Length > 1) {
			for (int i = 0, count = openedLevelPack.Levels.Length - 1; i < count; i++) {
				Level iter_level = openedLevelPack.Levels[i];
				if (iter_level == inGameLevel) {
					nextIsActuallyCurrentHack = true;
					currentLevel = openedLevelPack.Levels[i + 1];
					currentLevel.Unlock();
					data[currentLevelKey] = currentLevel.name;

					add = true;
					JSONObject cLevel = currentLevel.Serialize();
					for (int j = 0, c = list.Count; j < c; j++) {
						JSONObject value = list[j] as JSONObject;
						if (value["name"] == currentLevel.name) {
							list[j] = cLevel;
							add = false;
							break;
						}
					}
					if (add) {
						list.Add(cLevel);
					}
					break;
				}
			}
		}

		data[listKey] = list;

		PlayerPrefs.SetString(levelsKey, data.ToString());
		PlayerPrefs.Save();
	}

	/// <summary>
	/// RecordAttempt and SerializeCurrentLevel need inGameLevel set again by OnStartLevel after
	/// this.
	/// </summary>
	public void OnQuit() {
		inGameLevel = null;
	}

	/// <summary>
	/// Opens the first pack and makes its first level current and unlocked; if that pack is locked
	/// or empty, currentLevel is left as it was.
	/// </summary>
	private void FreshStart() {
		if (levels.Length == 0 || levelPacks.Length == 0) {
			return;
		}
		
		lastLevel = null;
		LevelPack first = levelPacks[0];
		if (!first.IsUnlocked) {
			Debug.LogError("First level pack is not unlocked!");
			return;
		}
		
		if (first.Levels.Length == 0) {
			Debug.LogError("First level pack has no levels!");
			return;
		}
		
		OpenLevelPack(first);
		currentLevel = first.Levels[0];
		currentLevel.Unlock();
	}

	private void OnLoaded() {
		loaded = true;
	}

	/// <summary>
	/// Prefers the level named in the saved data; otherwise picks the first zero-star level in the
	/// first unlocked pack that has one, and opens that level's pack.
	/// </summary>
	private void ResolveCurrentLevel() {
		currentLevel = null;
		if (data != null && data.IsNull == false) {
			string current = data[currentLevelKey];
			foreach (Level iter_level in levels) {
				if (iter_level.name == current) {
					currentLevel = iter_level;
					break;
				}
			}
		}

		if (currentLevel != null) {
			OpenLevelPack(currentLevel);
			return;
		}
		
		LevelPack pack = null;
		Level level = null;
		foreach (LevelPack iter_pack in levelPacks) {
			if (iter_pack.IsUnlocked) {
				foreach (Level value in iter_pack.Levels) {
					Stars stars = value.GetComponent<Stars>();
					// A level without a Stars component is skipped, as in Start.
					if (stars != null && stars.HighestAwarded == 0) {
						level = value;
						pack = iter_pack;
						break;
					}
				}

				if (pack != null) {
					break;
				}
			}
		}

		if (pack != null && level != null) {
			currentLevel = level;
			OpenLevelPack(pack);
		} else {
			Debug.LogError("Could not resolve current level!");
		}
		
		if (currentLevel == null) {
			Debug.LogError("There should always be a current level!");
		}
	}
	
	private void OnNoMoreLevels() {
		UI_OnNoMoreLevels[] noLevels = FindObjectsOfType<UI_OnNoMoreLevels>();
		foreach(UI_OnNoMoreLevels level in noLevels) {
			level.hasLevels = false;
		}
	}
	
	private void ResolveLegacy() {
		LegacyPlayerDataResolver resolver = GameObject.FindObjectOfType<LegacyPlayerDataResolver>();
		if (resolver == null) {
			return;
		}
		
		resolver.Resolve(levelsKey);
	}

	public void OpenLevelPack(LevelPack levelPack) {
		if (levelPack == null) {
			return;
		}

		openedLevelPack = levelPack;
	}

	/// <summary>
	/// Opens the first pack containing level; a level found in no pack leaves the opened pack
	/// unchanged.
	/// </summary>
	public void OpenLevelPack(Level level) {
		LevelPack pack = null;
		foreach (LevelPack iter_pack in levelPacks) {
			if (pack != null) break;

			foreach (Level iter_level in iter_pack.Levels) {
				if (level == iter_level) {
					pack = iter_pack;
					break;
				}
			}
		}

		if (pack != null) {
			OpenLevelPack(pack);
		}
	}

	/// <summary>
	/// Packs and levels are cleared before the refresh so unlocks are recomputed from empty
	/// progress; nothing is written to PlayerPrefs here.
	/// </summary>
	public void Clear() {
		data = null;
		foreach (LevelPack value in levelPacks) {
			value.Clear();
		}
		foreach (Level value in levels) {
			value.Clear();
		}
		if (totalStars != null) {
			totalStars.Refresh();
		}
		foreach (LevelPack value in levelPacks) {
			value.Refresh();
		}

		FreshStart();
	}

	/// <summary>
	/// These only set flags; OnStartLevel clears both unless the start is a retry.
	/// </summary>
	public void FailTimeout(bool fail) {
		failTimeout = fail;
	}

	public void FailRetry(bool fail) {
		failRetry = fail;
	}
}
