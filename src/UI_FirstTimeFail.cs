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
						Levels levels = FindObjectOfType<Levels>();
						if (levels == null || levels.InGameLevel == null)
						{
								return;
						}

						level = levels.InGameLevel;
				}

				firstTime = level.GetComponent<FirstTime>();
				// Both fields are read only when firstTime is null. Otherwise coinAmount stays 0,
				// so the text is written for any non-zero amount.
				if (firstTime == null)
				{
						isFirstTime = firstTime.IsPlayerFirstTime;
						coinAmount = firstTime.currencyAmount;
				}

				Refresh();
		}

		void Refresh()
		{
				if (firstTime == null)
				{
						return;
				}

				if (coinAmount != firstTime.currencyAmount)
				{
						if (coinText != null)
						{
								coinText.text = firstTime.currencyAmount.ToString();
						}
				}

				isFirstTime = firstTime.IsPlayerFirstTime;
				// Hides itself once the first-time bonus no longer applies.
				if (!isFirstTime)
				{
						gameObject.SetActive(false);
				}
		}
}
