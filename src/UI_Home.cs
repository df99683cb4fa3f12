/*
 * A button handler that leaves for a given scene. Trigger logs analytics first: a quit event with
 * level details when a level is in play, otherwise a button-click event with the player's progress
 * status. It then loads sceneName through a UI_Transition fade when one exists, or through
 * SceneLoading.Load.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class UI_Home : MonoBehaviour
{
		public string screenName;
		public string sceneName;
		/// <summary>
		/// Start picks the first TotalCurrency whose currencyReference matches this, and its total
		/// is reported as COIN.
		/// </summary>
		public Currency currencyReference;

		private Levels levels;
		private TotalCurrency totalCurrency;
		private AnalyticsWrapper analytics;

		// Start is called before the first frame update
		void Start()
		{
				levels = FindObjectOfType<Levels>();
				analytics = FindObjectOfType<AnalyticsWrapper>();

				TotalCurrency[] currencies = FindObjectsOfType<TotalCurrency>();
				foreach (TotalCurrency currency in currencies)
				{
						if (currency.currencyReference == currencyReference)
						{
								totalCurrency = currency;
								break;
						}
				}
		}

		public void Trigger()
		{
				if (levels == null || levels.InGameLevel == null)
				{
						TriggerNotInGame();
				}
				else
				{
						// The attempt is recorded before the quit is logged.
						levels.RecordAttempt();
						TriggerInGame();
				}

				UI_Transition transition = FindObjectOfType<UI_Transition>();
				if (transition == null)
				{
						SceneLoading.Load(sceneName);
				}
				else
				{
						transition.FadeToLevel(sceneName);
				}
		}

		private void TriggerInGame()
		{
				if (analytics == null)
				{
						// This early return also skips levels.OnQuit, which only runs when
						// analytics exists.
						return;
				}

				Dictionary<string, System.Object> parameters = new Dictionary<string, System.Object>();
				parameters["LEVEL_NAME"] = levels.InGameLevel.name;
				TotalStars totalStars = FindObjectOfType<TotalStars>();
				if (totalStars != null)
				{
						parameters["TOTAL_STARS"] = totalStars.Collected;
				}
				if (totalCurrency != null)
				{
						parameters["COIN"] = totalCurrency.Total;
				}
				Stars stars = levels.InGameLevel.GetComponent<Stars>();
				if (stars != null)
				{
						parameters["STARS"] = stars.AchievedThisGame;
				}
				Hearts hearts = levels.InGameLevel.GetComponent<Hearts>();
				if (hearts != null)
				{
						parameters["HEARTS"] = hearts.Remaining;
				}

				analytics.LogGenericEvent("ON_GAME_QUIT", parameters);
				levels.OnQuit();
		}

		private void TriggerNotInGame()
		{
				if (analytics == null || levels == null)
				{
						return;
				}

				Dictionary<string, System.Object> parameters = new Dictionary<string, System.Object>();

				// A last level with no current level means OUT_OF_LEVELS, a current level means
				// ON_LEVEL, and neither means LEVEL_ERROR.
				if (levels.CurrentLevel == null && levels.LastLevel != null)
				{
						parameters["STATUS"] = "OUT_OF_LEVELS";
				}
				else if (levels.CurrentLevel != null)
				{
						parameters["STATUS"] = "ON_LEVEL";
						parameters["LEVEL_NAME"] = levels.CurrentLevel.name;
				}
				else
				{
						parameters["STATUS"] = "LEVEL_ERROR";
				}

				TotalStars totalStars = FindObjectOfType<TotalStars>();
				if (totalStars != null)
				{
						parameters["TOTAL_STARS"] = totalStars.Collected;
				}
				if (totalCurrency != null)
				{
						parameters["COIN"] = totalCurrency.Total;
				}
				if (transform.parent != null)
				{
						// For example, a parent named "Menu" and a button named "Home" give
						// "Menu.Home".
						parameters["BUTTON"] = transform.parent.name + "." + name;
				}
				else
				{
						parameters["BUTTON"] = name;
				}
				parameters["SCREEN"] = screenName;

				analytics.LogGenericEvent("ON_BUTTON_CLICK", parameters);
		}
}
