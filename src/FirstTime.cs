using UnityEngine;

/// <summary>
/// First-play bonus of a level: coins and a badge earned when the first play is completed.
/// </summary>
public class FirstTime : MonoBehaviour {

	public bool firstTimeBadge;
	public int currencyAmount = 50;
	public bool firstTimeBonusEarned;

	private bool isPlayerFirstTime = true;
	public bool IsPlayerFirstTime {
		get { return isPlayerFirstTime; }
		set { isPlayerFirstTime = value; }
	}

	public void OnLevelStart() {
		firstTimeBonusEarned = false;
	}

	/// <summary>
	/// Ends the first play; the bonus and badge are won only when wasFirst.
	/// </summary>
	public void FirstTimeComplete(bool wasFirst) {
		isPlayerFirstTime = false;
		firstTimeBonusEarned = wasFirst;
		if (wasFirst) {
			firstTimeBadge = true;
		}
	}

	public void AddCoins() {
		TotalCurrency.Add("coin", currencyAmount);
	}
}
