/*
 * Shows the coin bonus for a first attempt at the level in play on a fail panel, and deactivates
 * the panel once the player is no longer on a first attempt.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using UnityEngine.Events;

public class UI_FirstTimeFail : MonoBehaviour
{
		public TextMeshProUGUI coinText;
		public Level level;

		private FirstTime firstTime;
		private int coinAmount;
		private bool isFirstTime;
		private float originalTintHeight;

		private void OnEnable()
		{
				if (coinText == null)
				{
						coinText = GetComponentInChildren<TextMeshProUGUI>();
				}
				if (level == null)
				{
						// The level in play is used only when none was assigned, and it is kept
						// for later enables.
						Levels levels = FindObjectOfType<Levels>();
						if (levels == null || levels.InGameLevel == null)
						{
								return;
						}

						level = levels.InGameLevel;
				}

				firstTime = level.GetComponent<FirstTime>();
				// A level without FirstTime leaves the panel as it is.
				if (firstTime != null)
				{
						isFirstTime = firstTime.IsPlayerFirstTime;
				}

				Refresh();
		}

		void Refresh()
		{
				if (firstTime == null)
				{
						return;
				}

				// coinAmount starts at zero, so a bonus of zero never writes the text.
				if (coinAmount != firstTime.currencyAmount)
				{
						if (coinText != null)
						{
								coinText.text = firstTime.currencyAmount.ToString();
						}
						coinAmount = firstTime.currencyAmount;
				}

				isFirstTime = firstTime.IsPlayerFirstTime;
				// Deactivating here means OnEnable runs again the next time the panel is
				// activated.
				if (!isFirstTime)
				{
						gameObject.SetActive(false);
				}
		}
}
