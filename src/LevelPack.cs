/*
 * Groups the Level components under one GameObject and decides whether the pack and its levels are
 * unlocked. Refresh compares the game-wide star count from TotalStars with this pack's
 * PackStars.starsNeeded, then RefreshLevels unlocks levels in order. Levels calls Refresh after
 * star totals change and uses GetNextLevel to advance within the pack.
 */
using UnityEngine;

public class LevelPack : MonoBehaviour {
	public bool alwaysUnlocked;

	private Level[] levels;
	public Level[] Levels { get { return levels; } }

	private bool isUnlocked;
	/// <summary>
	/// alwaysUnlocked overrides the computed flag for readers, though RefreshLevels checks only the
	/// field.
	/// </summary>
	public bool IsUnlocked { get { return isUnlocked || alwaysUnlocked; } }
	
	private void Start() {
		// Filled lazily here and in Refresh because Levels may call Refresh before this Start
		// runs.
		if (levels == null) {
			levels = GetComponentsInChildren<Level>();
		}

		if (alwaysUnlocked) {
			isUnlocked = true;
		}
	}

	public void Refresh() {
		if (levels == null) {
			levels = GetComponentsInChildren<Level>();
		}

		// A pack without PackStars, or a scene without TotalStars, counts as unlocked.
		PackStars star = GetComponent<PackStars>();
		if (star == null) {
			isUnlocked = true;
			RefreshLevels();
			return;
		}

		star.Refresh();

		TotalStars totalStars = GameObject.FindObjectOfType<TotalStars>();
		if (totalStars == null) {
			isUnlocked = true;
			RefreshLevels();
			return;
		}

		// Compares stars collected across all levels, not only this pack's; e.g. 24 stars overall
		// meets the default threshold of 24.
		isUnlocked = totalStars.Collected >= star.starsNeeded;
		RefreshLevels();
	}

	/// <summary>
	/// Unlocks the first level, then each level whose predecessor has at least one star or no Stars
	/// component; e.g. if A has 2 stars and B has 0, A and B are unlocked but C is not. Unlock only
	/// sets the flag, so nothing is locked again here.
	/// </summary>
	private void RefreshLevels() {
		if (!isUnlocked) {
			return;
		}
		
		bool firstRun = false;
		bool previousRun = false;
		foreach(Level level in levels) {
			if (!firstRun) {
				level.Unlock();
				firstRun = true;
			} else {
				if (previousRun) {
					level.Unlock();
				}
			}

			Stars stars = level.GetComponent<Stars>();
			if (stars == null) {
                previousRun = true;
            } else {
                previousRun = stars.HighestAwarded > 0;
            }
		}
	}

	/// <summary>
	/// Returns the level after currentLevel in this pack's order, or null when it is last or not in
	/// the pack; the loop stops one short so i + 1 stays in range.
	/// </summary>
	public Level GetNextLevel(Level currentLevel) {
        // Only one level; return null
        if (levels.Length <= 1) return null;

        // Search the level list for the currentLevel
        for (int i = 0, count = levels.Length - 1; i < count; i++) {
			Level iter_level = levels[i];
            // When the currentLevel is found...
            if (iter_level == currentLevel) {
                // ...return the following level
                return levels[i + 1];
            }
        }

        // Unable to find the next level; return null
        return null;
	}

	public void Clear() {
		isUnlocked = false;
	}
}
