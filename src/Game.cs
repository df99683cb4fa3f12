using UnityEngine;

/// <summary>
/// The game scene's hub: raises the events of its buttons and of the ads, and tells the game-state
/// Animator on the same object when the player starts or asks for a retry.
/// </summary>
public class Game : MonoBehaviour
{
    public delegate void GameEventDelegate();
    public delegate void GameResultDelegate(bool success);

    public event GameEventDelegate OnGameBackEvent;
    public event GameEventDelegate OnLevelRetryEvent;
    public event GameResultDelegate OnWatchVideoEvent;
    public event GameResultDelegate OnVideoWatchedEvent;
    public event GameResultDelegate OnFreeOfferClaimedEvent;
    public event GameResultDelegate OnInterstitialWatchedEvent;

    public void OnGameStarted()
    {
        SetTrigger("Game_started");
    }

    public void OnGameBack()
    {
        if (OnGameBackEvent != null) {
            OnGameBackEvent();
        }
    }

    public void OnLevelRetry()
    {
        if (OnLevelRetryEvent != null) {
            OnLevelRetryEvent();
        }

        SetTrigger("Game_retry");
    }

    public void OnQuit()
    {
        Application.Quit();
    }

    /// <summary>
    /// Reports whether a video could start, then plays it; the ads handler calls OnVideoClosed.
    /// </summary>
    public void OnWatchVideo(string placement)
    {
        IronSourceHandler ads = FindObjectOfType<IronSourceHandler>();

        if (OnWatchVideoEvent != null) {
            OnWatchVideoEvent(ads != null);
        }

        if (ads != null) {
            ads.ShowRewardedVideo(placement);
        }
    }

    public void OnVideoClosed(bool watched)
    {
        if (OnVideoWatchedEvent != null) {
            OnVideoWatchedEvent(watched);
        }

        if (watched) {
            SetTrigger("Game_videoWatched");
        }
    }

    public void OnInterstitialClosed(bool success)
    {
        if (OnInterstitialWatchedEvent != null) {
            OnInterstitialWatchedEvent(success);
        }
    }

    /// <summary>
    /// Called by the free offer's claim button.
    /// </summary>
    public void OnFreeOfferClaimed()
    {
        if (OnFreeOfferClaimedEvent != null) {
            OnFreeOfferClaimedEvent(true);
        }
    }

    private void SetTrigger(string name)
    {
        Animator animator = GetComponent<Animator>();

        if (animator != null) {
            animator.SetTrigger(name);
        }
    }
}
