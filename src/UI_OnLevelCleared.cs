/*
 * When enabled, chooses which level-cleared animation the Animator plays, based on the level's
 * stars and any pending store reward offer. The public methods then fire follow-up triggers with
 * the results of the full-stars and offer-claim flows.
 */
using UnityEngine;

public class UI_OnLevelCleared : MonoBehaviour {

	private Stars stars;

	void OnEnable()
	{
		// Without an Animator nothing can be shown, so all setup is skipped.
		Animator animator = GetComponent<Animator>();
		if(animator == null)
		{
			return;
		}
		Levels attachedLevels = FindObjectOfType<Levels>();
		if(attachedLevels == null || attachedLevels.InGameLevel == null)
		{
			// Missing level or Stars data falls back to the plain cleared animation.
			animator.SetTrigger("OnLevelCleared");
			return;
		}
		stars = attachedLevels.InGameLevel.GetComponent<Stars>();
		if(stars == null)
		{
			animator.SetTrigger("OnLevelCleared");
			return;
		}

		// UI_Shot objects are destroyed only when this branch is reached, which needs both the
		// level and its Stars.
		UI_Shot[] shots = FindObjectsOfType<UI_Shot>();
		if(shots !=null)
		{
			foreach(UI_Shot shot in shots)
			{
				Destroy(shot.gameObject);
			}
		}

		UI_RewardOffer currentOffer = FindObjectOfType<UI_RewardOffer>();
		// A store reward offer takes priority over the full-stars offer. A reward that needs no
		// video is claimed at once.
		if(currentOffer != null && !currentOffer.noReward)
		{
			animator.SetTrigger ("OnLevelCleared_OfferStoreReward");

			if(!currentOffer.videoRequired)
			{
				currentOffer.ClaimFreeReward();
			}

			return;
		}

		// Fewer than the maximum stars leads to a full-stars offer. Analytics logs it with the
		// level name, the stars achieved this game and the remaining hearts, or -1 when the level
		// has no Hearts.
		if(stars.HighestAwarded != Stars.maxStars)
		{
			animator.SetTrigger("OnLevelCleared_OfferFullStars");
			int livesRemaining = -1;
			Hearts hearts = attachedLevels.InGameLevel.GetComponent<Hearts>();
			if(hearts !=null)
			{
				livesRemaining = hearts.Remaining;
			}
			AnalyticsWrapper analytics = FindObjectOfType<AnalyticsWrapper>();
			if(analytics !=null)
			{
				analytics.OnFullStarsOffer(attachedLevels.InGameLevel.name, stars.AchievedThisGame, livesRemaining);
			}
		}
		else
		{
			animator.SetTrigger("OnLevelCleared_FullStars");
		}
	}

	/// <summary>
	/// Receives the outcome of the full-stars offer and fires the matching success or failed
	/// trigger.
	/// </summary>
	public void OnAwardFullStars (bool success)
	{
		Animator animator = GetComponent<Animator>();
		if(animator == null)
		{
			return;
		}
		if(success)
		{
			animator.SetTrigger("OnLevelCleared_OfferFullStarsSuccess");
		}
		else
		{
			animator.SetTrigger("OnLevelCleared_OfferFullStarsFailed");
		}
	}

	/// <summary>
	/// Raises the offer claimed event.
	/// </summary>
	/// <param name="success">If set to <c>true</c> success.</param>
	public void OnOfferClaimed(bool success, bool fullStars)
	{
		Animator animator = GetComponent<Animator>();
		if(animator == null)
		{
			return;
		}

		// A failed claim fires no trigger. fullStars picks which of the two success animations
		// plays.
		if(success && fullStars)
		{
			animator.SetTrigger("OnLevelCleared_OfferStoreRewardFullStars");
		}
		if(success && !fullStars)
		{
			animator.SetTrigger("OnLevelCleared_OfferStoreRewardOfferFullStars");
		}
	}
}
