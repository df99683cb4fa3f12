/*
 * On enable, shows the first-time coin amount of the level in play, and when that bonus was
 * earned, plays "Start" and adds the coins.
 */
using UnityEngine;
using TMPro;

public class UI_FirstTimePassed : MonoBehaviour
{
	public TextMeshProUGUI coinAmount;

	private Animator animator;
	private FirstTime firstTime;
	private Level level;

	void OnEnable()
	{
			if (animator == null)
			{
					animator = GetComponent<Animator>();
			}
			if (coinAmount == null)
			{
					coinAmount = GetComponentInChildren<TextMeshProUGUI>();
			}
			// The level is found once and reused on later enables.
			if (level == null)
			{
					Levels levels = FindObjectOfType<Levels>();
					if (levels == null || levels.InGameLevel == null)
					{
							return;
					}

					level = levels.InGameLevel;
			}

			firstTime = level.GetComponent<FirstTime>();
			if (firstTime != null)
			{
					if (coinAmount != null)
					{
							coinAmount.text = firstTime.currencyAmount.ToString();
					}
					// Each enable with the bonus earned calls AddCoins again.
					if (firstTime.firstTimeBonusEarned)
					{
						animator.SetTrigger("Start");
						firstTime.AddCoins();
					}
			}
	}
}
