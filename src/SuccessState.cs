/*
 * Handles a cleared level. On enter it resets the retry count, clears the block buttons, stops the
 * timer, triggers the game-over and level-cleared UI, marks the level complete, reports stars and
 * lives, hides the star bar, plays the win sound and subscribes to Game events. Two flags drive
 * leaving: "SuccessState_done" rises when the next level is requested or back is pressed, and
 * "SuccessState_retry" rises on a retry event. Video and free-offer events either claim the reward
 * offer or, when no rewarding offer applies, buy full stars for the level.
 */
using UnityEngine;

public class SuccessState : BaseGameState
{
	/// <summary>
	/// True when the level's highest award already equals Stars.maxStars, or after a video grants
	/// full stars. It decides how reward UI is shown and whether a full-stars video is heard.
	/// </summary>
	private bool hasFullStars;

    /// <summary>
    /// Copied from the offer's videoRequired. While it is true, a watched video claims the offer
    /// instead of awarding stars, and it is cleared after one claim.
    /// </summary>
    private bool offerVideo;

	public AudioClip winSound;

	private Stars stars;

	/// <summary>
	/// Cached next-level UI, fetched again in OnUpdate while it is missing.
	/// </summary>
	private UI_NextLevel uiNextLevel;

    private static string retries = "retries";

    protected override void OnEnter()
    {
        PlayerPrefs.SetFloat(retries, 0);

		uiNextLevel = FindObjectOfType<UI_NextLevel> ();

		// Both flags are cleared first so that values left from an earlier visit do not end the
		// state.
		SetStateFlag ("SuccessState_done", false);
		SetStateFlag ("SuccessState_retry", false);

		UI_BlockButtons uiBlockButtons = FindObjectOfType<UI_BlockButtons> ();

		if (uiBlockButtons != null) {
			uiBlockButtons.Clear ();
		}

		UI_Timer uiTimer = FindObjectOfType<UI_Timer> ();

		if (uiTimer != null) {
			uiTimer.OnGameComplete ();
		}

		UI_OnGameOver[] gameOverActors = FindObjectsOfType<UI_OnGameOver> ();

		foreach (UI_OnGameOver actor in gameOverActors) {
			actor.Trigger ();
		}

        UI_RewardOffer rewardOffer = FindObjectOfType<UI_RewardOffer> ();

        if (rewardOffer != null) {
            offerVideo = rewardOffer.videoRequired;
        }

		Levels levels = FindObjectOfType<Levels> ();

		if (levels != null && levels.InGameLevel != null) {
			Level level = levels.InGameLevel;

			levels.OnInGameLevelComplete ();

			stars = level.GetComponent<Stars> ();

			// Analytics gets -1 for stars or lives when the level lacks Stars or Hearts.
			int achievedStars = -1;

			if (stars != null) {
				hasFullStars = stars.HighestAwarded == Stars.maxStars;
                achievedStars = stars.AchievedThisGame;
			}

            int lives = -1;
            Hearts hearts = level.GetComponent<Hearts>();

            if (hearts != null) {
                lives = hearts.Remaining;
            }

			AnalyticsWrapper analytics = FindObjectOfType<AnalyticsWrapper>();

			if (analytics != null) {
                analytics.OnLevelComplete(level.name, achievedStars, lives);
			}
		}

		UI_OnLevelCleared[] levelClearedActors = FindObjectsOfType<UI_OnLevelCleared> ();

		foreach (UI_OnLevelCleared actor in levelClearedActors) {
			actor.enabled = true;
		}

		UI_StarBar_TimeRemaining starbar = FindObjectOfType<UI_StarBar_TimeRemaining> ();

		if (starbar != null) {
            starbar.gameObject.SetActive(false);
		}

		if (winSound != null) {
			AudioSource audioSource = FindObjectOfType<AudioSource> ();

			if (audioSource != null) {
				audioSource.PlayOneShot (winSound);
			}
		}

		Game game = FindObjectOfType<Game> ();

		if (game != null) {
			game.OnGameBackEvent += Game_OnGameBackEvent;
			game.OnLevelRetryEvent += Game_OnLevelRetryEvent;

            // When the reward offer grants something, both a free claim and a video request are
            // heard.
            if (rewardOffer != null && !rewardOffer.noReward) {
                game.OnFreeOfferClaimedEvent += Game_FreeOfferClaimed;
                game.OnWatchVideoEvent += Game_OnWatchVideoEvent;
            }

            // With no rewarding offer, a video request is heard only while full stars are missing,
            // so it buys them. This condition excludes the one above, so the video handler is
            // added at most once.
            if (!hasFullStars && (rewardOffer == null || rewardOffer.noReward)) {
                game.OnWatchVideoEvent += Game_OnWatchVideoEvent;
            }
		}
    }

    /// <summary>
    /// Also drops the video-watched handler, which is only added later in Game_OnWatchVideoEvent.
    /// </summary>
    private void OnDestroy()
    {
        Game game = FindObjectOfType<Game>();

        if (game != null) {
            game.OnGameBackEvent -= Game_OnGameBackEvent;
            game.OnWatchVideoEvent -= Game_OnWatchVideoEvent;
            game.OnVideoWatchedEvent -= Game_OnVideoWatchedEvent;
            game.OnLevelRetryEvent -= Game_OnLevelRetryEvent;
        }
    }

    private void Game_FreeOfferClaimed(bool success)
    {
        UI_OnLevelCleared ui = FindObjectOfType<UI_OnLevelCleared>();

        if (ui != null) {
            ui.OnOfferClaimed(true, hasFullStars);
        }

        UI_RewardPrompt rewardPrompt = FindObjectOfType<UI_RewardPrompt>();
        rewardPrompt.enabled = true;
    }

    private void Game_OnLevelRetryEvent()
    {
        // The handler unsubscribes itself, so a second retry event is ignored, and then it raises
        // the retry flag for the state machine.
        Game game = FindObjectOfType<Game>();

        if (game != null) {
            game.OnLevelRetryEvent -= Game_OnLevelRetryEvent;
        }

        SetStateFlag("SuccessState_retry", true);
	}

    private void Game_OnWatchVideoEvent(bool success)
    {
        // A failed request keeps this handler subscribed so that the player can ask again.
        if (!success) {
            return;
        }

        Game game = FindObjectOfType<Game>();

        if (game == null) {
            return;
        }

        // Swapping to the watched event means a second request during the same video is not heard.
        game.OnWatchVideoEvent -= Game_OnWatchVideoEvent;
        game.OnVideoWatchedEvent += Game_OnVideoWatchedEvent;
    }

    private void Game_OnVideoWatchedEvent(bool success)
    {
        if (success) {
            // Offer branch: the video claims the reward offer, and the level-cleared UI is told
            // whether full stars were already held.
            if (offerVideo) {
                UI_RewardPrompt rewardPrompt = FindObjectOfType<UI_RewardPrompt>();
                rewardPrompt.enabled = true;
                UI_RewardOffer rewardOffer = FindObjectOfType<UI_RewardOffer>();
                rewardOffer.RewardOffer_VideoWatched();

                UI_OnLevelCleared levelCleared = FindObjectOfType<UI_OnLevelCleared>();

                if (levelCleared != null) {
                    if (hasFullStars) {
                        levelCleared.OnOfferClaimed(true, true);
                    }
                    else {
                        levelCleared.OnOfferClaimed(true, false);
                    }
                }

                // Cleared so that a later watched video takes the full-stars branch instead.
                offerVideo = false;
            }
            else {
                // Otherwise the video buys full stars: Stars records the award, the level is
                // marked complete again after it, and the cleared UI shows the award.
                Levels levels = FindObjectOfType<Levels>();
                
                if (levels != null && levels.InGameLevel != null) {
                    Stars stars = levels.InGameLevel.GetComponent<Stars>();

                    if (stars != null) {
                        stars.OnAwardedByVideo();
                    }

                    levels.OnInGameLevelComplete();
                    hasFullStars = true;

                    UI_OnLevelCleared levelClearedActor = FindObjectOfType<UI_OnLevelCleared>();

                    if (levelClearedActor != null) {
                        levelClearedActor.OnAwardFullStars(true);
                    }
                }
            }
        }
        else {
            // A failed watch clears the done flag, which keeps the state on screen.
            SetStateFlag("SuccessState_done", false);
        }
    }

    protected override void OnUpdate()
    {
        if (uiNextLevel == null) {
			uiNextLevel = FindObjectOfType<UI_NextLevel> ();
		}

        // The state waits until the next-level UI reports a request; once raised, the flag is not
        // cleared here.
        if (uiNextLevel == null || !uiNextLevel.NextLevelRequested) {
            return;
        }

        SetStateFlag("SuccessState_done", true);
    }

    protected override void OnExit()
    {
        Game game = FindObjectOfType<Game>();

        if (game != null) {
            game.OnGameBackEvent -= Game_OnGameBackEvent;
            game.OnWatchVideoEvent -= Game_OnWatchVideoEvent;
            game.OnVideoWatchedEvent -= Game_OnVideoWatchedEvent;
            game.OnFreeOfferClaimedEvent -= Game_FreeOfferClaimed;
            game.OnLevelRetryEvent -= Game_OnLevelRetryEvent;
        }
    }

    private void Game_OnGameBackEvent()
    {
        Game game = FindObjectOfType<Game>();

        if (game != null) {
            // Back stops further video requests and ends the state through the done flag.
            game.OnWatchVideoEvent -= Game_OnWatchVideoEvent;
        }

        SetStateFlag("SuccessState_done", true);
    }
}
