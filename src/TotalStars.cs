/*
 * Sums the highest awarded and maximum possible stars across every Level that Levels found,
 * skipping levels without Stars; Refresh recounts from zero each time.
 */
using UnityEngine;

public class TotalStars : MonoBehaviour {
	
	private int collected;
	public int Collected { get { return collected; } }
	private int total;
	public int Total { get { return total; } }
	
	public void Refresh() {
		collected = 0;
		total = 0;
		
		Levels levels = GameObject.FindObjectOfType<Levels>();
		// Before Levels has run Start, AllLevels is null and both totals stay zero.
		if (levels == null || levels.AllLevels == null) {
			return;
		}
		
		foreach (Level iter_level in levels.AllLevels) {
			Stars stars = iter_level.GetComponent<Stars>();
			if (stars == null) {
				// A level without Stars adds nothing.
				continue;
			}
			
			collected += stars.HighestAwarded;
			total += Stars.maxStars;
		}
	}

	/// <summary>
	/// Zeroes the totals without recounting; a later Refresh restores them.
	/// </summary>
	public void Clear() {
		total = 0;
		collected = 0;
	}
}
