/*
 * Sums the highest awarded stars and the maximum possible stars over the levels of the LevelPack
 * on the same GameObject.
 */
using UnityEngine;

public class PackStars : MonoBehaviour {
	private int collected;
	public int Collected { get { return collected; } }
	private int total;
	public int Total { get { return total; } }
	
	/// <summary>
	/// LevelPack.Refresh compares this with the game-wide TotalStars count, not with this pack's
	/// Collected.
	/// </summary>
	[SerializeField]
	public int starsNeeded = 24;
	
	public void Refresh() {
		collected = 0;
		total = 0;
		
		LevelPack pack = GetComponent<LevelPack>();
		// Both totals stay zero while the pack has no levels list yet.
		if (pack == null || pack.Levels == null) {
			return;
		}
		
		foreach (Level level in pack.Levels) {
			Stars stars = level.GetComponent<Stars>();
			if (stars == null) continue;

			collected += stars.HighestAwarded;
			total += Stars.maxStars;
		}
	}
}
