/*
 * Runs a rate-the-game window. Display opens it unless a rating was saved earlier, UpdateStars
 * records the chosen star count, and RateGame or CloseWindow end it, each raising WindowClosed.
 * Each step sends an APP_RATING analytics event with the rating, a sequence name and, when they
 * are found, the level, the total stars and the coin total.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.Events;

public class UI_RateGame : MonoBehaviour {



	public GameObject starContainer;

	private int currentRating;
	private Animator animator;
	private bool hasRated;

	public UnityEvent WindowClosed;


	// Use this for initialization
	void Start () {
		if(starContainer == null)
		{
			Debug.LogWarning("Missing Star Container");
		}

		if(animator == null)
		{
			animator = GetComponent<Animator>();
		}

		currentRating = 0;
	}

	public void Display()
	{
		hasRated = false;
		// The saved flag is set only by a rating of 4 or more, so after a low rating the window
		// can still open on later calls.
		if(PlayerPrefs.GetInt("hasRated", 0) == 1)
		{
			// Already rated, don't display
			WindowClosed.Invoke();
			return;
		}

		SendAnalyticEvent("presented");

		if(animator != null)
			animator.SetTrigger("onDisplay");
	}

	public void UpdateStars(int count)
	{
		UI_StarRating[] stars = starContainer.GetComponentsInChildren<UI_StarRating>();
		// A count above the number of star children is clamped. For example, count 7 with 5 stars
		// lights all 5 and records a rating of 5.
		if(count > stars.Length)
		{
			count = stars.Length;
		}

		for(int i=0; i<stars.Length; i++)
		{
			if(i < count)
			{
				stars[i].IsShining(true);
			}
			else
			{
				stars[i].IsShining(false);
			}
		}

		currentRating = count;
		SendAnalyticEvent("set_stars");
	}

	public void RateGame()
	{
		// Display resets hasRated, so only one rating is sent each time the window is shown.
		if(hasRated)
		{
			return;
		}
		hasRated = true;

		SendAnalyticEvent("rated");

		// A rating of 0 to 3 opens a feedback mail instead of the store page and leaves the saved
		// flag unset.
		if(currentRating < 4)
		{
			Application.OpenURL ("mailto:feedback@studio.example?subject=Feedback&body=Tell%20us%20what%20you%20didn%27t%20like");
		}
		else
		{
			// The store page is looked up by the application's product name.
			Application.OpenURL ("market://details?id=" + Application.productName);
			PlayerPrefs.SetInt("hasRated", 1);
		}
		WindowClosed.Invoke();
	}

	public void CloseWindow()
	{
		// Closing without rating is logged as a dismissal.
		if(!hasRated)
		{
			SendAnalyticEvent("dismissed");
		}

		if(animator != null)
			animator.SetTrigger("onClose");
		
		WindowClosed.Invoke();
	}


	private void SendAnalyticEvent(string sequence)
	{
		AnalyticsWrapper analytics = FindObjectOfType<AnalyticsWrapper>();
		if(analytics == null)
		{
			return;
		}
		Dictionary<string, object> eventParameters = new Dictionary<string, object>();
		eventParameters["RATING"] = currentRating;
		eventParameters["SEQUENCE"] = sequence;

		Levels levels = FindObjectOfType<Levels>();
		if(levels !=null && levels.InGameLevel !=null)
		{
			eventParameters["LEVEL"] = levels.InGameLevel.name;
		}

		// Total Stars
		TotalStars totalStars = FindObjectOfType<TotalStars>();
		if(totalStars != null)
		{
			eventParameters["TOTAL_STARS"] = totalStars.Collected;
		}

		// Total currency
		TotalCurrency[] allTotalCurrency =FindObjectsOfType<TotalCurrency>();
		foreach(TotalCurrency totalCurrency in allTotalCurrency)
		{
			// Only the first TotalCurrency whose currency is named "coin" is reported.
			if(totalCurrency.currencyReference.name == "coin")
			{
				eventParameters["COIN"] = totalCurrency.Total;
				break;
			}
			
		}

		analytics.LogGenericEvent("APP_RATING", eventParameters);
	}



}
