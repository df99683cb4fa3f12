/*
 * Runs the offer of a rewarded video for full stars. On enter it looks for the ad handler, the
 * in-game level's Stars and the offer UI, and leaves at once if any is missing. Otherwise it shows
 * the offer, reports it to analytics and listens to Game. A back event or a failed video request
 * leaves straight away. A successful request switches to waiting for the watched result, which
 * awards stars through the cached Stars before leaving.
 */
using UnityEngine;

/// <summary>
/// Offers a rewarded video that grants full stars; every exit path funnels through Leave, which
/// stops listening to Game, hides the offer UI and fires "OfferFullStarsVideo_done".
/// </summary>
public class OfferFullStarsVideoState : BaseGameState
{
    private Stars stars;

    protected override void OnEnter()
    {
        // The ad handler is only checked for presence, so the offer is skipped when none exists.
        IronSourceHandler ironSourceHandler = FindObjectOfType<IronSourceHandler>();

        if (ironSourceHandler == null) {
            Leave();

            return;
        }

        Levels levels = FindObjectOfType<Levels>();

        if (levels == null || levels.InGameLevel == null) {
            Leave();

            return;
        }

        stars = levels.InGameLevel.GetComponent<Stars>();

        if (stars == null) {
            Leave();

            return;
        }

        // Analytics gets -1 when the level has no Hearts component.
        int remainingLives = -1;
        Hearts hearts = levels.InGameLevel.GetComponent<Hearts>();

        if (hearts != null) {
            remainingLives = hearts.Remaining;
        }

        UI_FullStarsOffer ui = FindObjectOfType<UI_FullStarsOffer>();

        if (ui == null) {
            Leave();

            return;
        }

        ui.Show();

        AnalyticsWrapper analytics = FindObjectOfType<AnalyticsWrapper>();

        if (analytics != null) {
            // The star count reported is the one earned this game, not the best ever awarded.
            analytics.OnFullStarsOffer(levels.InGameLevel.name, stars.AchievedThisGame, remainingLives);
        }

        Game game = FindObjectOfType<Game>();

        if (game != null) {
            game.OnGameBackEvent += Game_OnGameBackEvent;
            game.OnWatchVideoEvent += Game_OnWatchVideoEvent;
        }
    }

    /// <summary>
    /// Unsubscribes all three handlers because the video-watched one is added later, in
    /// Game_OnWatchVideoEvent; Leave calls it too, so no handler outlives the state.
    /// </summary>
    private void OnDestroy()
    {
        Game game = FindObjectOfType<Game>();

        if (game != null) {
            game.OnGameBackEvent -= Game_OnGameBackEvent;
            game.OnWatchVideoEvent -= Game_OnWatchVideoEvent;
            game.OnVideoWatchedEvent -= Game_OnVideoWatchedEvent;
        }
    }

    private void Game_OnGameBackEvent()
    {
        Leave();
    }

    private void Game_OnWatchVideoEvent(bool success)
    {
        if (!success) {
            Leave();

            return;
        }

        Game game = FindObjectOfType<Game>();

        if (game == null) {
            Leave();

            return;
        }

        // Once a video is under way, back is no longer heard, so the state waits only for the
        // watched result.
        game.OnGameBackEvent -= Game_OnGameBackEvent;
        game.OnWatchVideoEvent -= Game_OnWatchVideoEvent;
        game.OnVideoWatchedEvent += Game_OnVideoWatchedEvent;
    }

    private void Game_OnVideoWatchedEvent(bool success)
    {
        // A failed or cancelled watch still leaves, but without awarding stars.
        if (success && stars != null) {
            stars.OnAwardedByVideo();
        }

        Leave();
    }

    private void Leave()
    {
        OnDestroy();
        UI_FullStarsOffer ui = FindObjectOfType<UI_FullStarsOffer>();

        if (ui != null) {
            ui.Hide();
        }

        Trigger("OfferFullStarsVideo_done");
    }
}
