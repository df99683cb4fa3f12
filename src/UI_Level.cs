/*
 * One entry in a level selection list. Attach binds a Level, and Refresh fills in the name,
 * number, stars, first-time badge and offer icon, then sets the animator's isUnlocked flag. OnPlay
 * and OnUnlock only set animator triggers, while Play starts the level through Levels and Unlock
 * unlocks it.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class UI_Level : MonoBehaviour
{
    public Level level;
    public UI_Stars uiStars;
    public bool isCurrent;
    public Text levelNameText;
    public TextMeshProUGUI levelNumberText;
    public Button playButton;
    public Image firstTimeBadge;
    public Image offerIcon;
    public Sprite sfx;
    public GameObject buttonEffectIcon;

    OffersList offersList;
    Animator animator;

    public void Attach(Level _level)
    {
        if (_level == null)
        {
            return;
        }

        // The animator is fetched only here, so Refresh, OnPlay and OnUnlock depend on Attach
        // having run with a level.
        animator = GetComponent<Animator>();
        level = _level;
        Refresh();
    }

    private void Refresh()
    {
        if (level == null)
        {
            return;
        }

        if (levelNameText != null)
        {
            levelNameText.text = level.name;
        }
        if (levelNumberText != null)
        {
            levelNumberText.text = level.number.ToString();
        }
        if (uiStars != null)
        {
            // Turning the component off and back on reruns its OnDisable and OnEnable with the new
            // level and the out-of-game flag.
            uiStars.enabled = false;
            uiStars.level = level;
            uiStars.inGame = false;
            uiStars.enabled = true;
        }
        if (firstTimeBadge != null)
        {
            FirstTime firstTime = level.GetFirstTime();
            // The badge is hidden only when the level has a FirstTime with firstTimeBadge off;
            // without one, the badge stays as it is.
            if (firstTime != null && !firstTime.firstTimeBadge)
            {
                firstTimeBadge.gameObject.SetActive(false);
            }
        }
        if (offerIcon != null)
        {
            SetOfferIcon();
        }

        animator.SetBool("isUnlocked", level.IsUnlocked);
    }

    private void SetOfferIcon()
    {
        RectTransform iconTransform = offerIcon.GetComponent<RectTransform>();
        offersList = FindObjectOfType<OffersList>();
        if (offersList != null)
        {
            offersList.GetOffers();
            offersList.offers.Sort();
            // Every offer naming this level is applied in turn, so later matches overwrite the
            // sprite set by earlier ones.
            foreach (Offers offer in offersList.offers)
            {
                if (level.name == offer.level)
                {
                    if (!offer.owned && offer.freeOffer)
                    {
                        // The icon's parent is only ever activated here, for a free offer the
                        // player does not own.
                        offerIcon.transform.parent.gameObject.SetActive(true);
                    }
                    if (offer.blockSkin != null)
                    {
                        offerIcon.sprite = offer.blockSkin.GetComponent<Info>().icon;
                        offerIcon.SetNativeSize();
                        iconTransform.localScale = new Vector2(0.1f, 0.1f);
                    }
                    // Within one offer the checks run in order, so a sound skin overrides a
                    // background skin, which overrides a block skin: scales are 0.1, 0.5 and 1,
                    // with an offset for sound.
                    if (offer.bgSkin != null)
                    {
                        offerIcon.sprite = offer.bgSkin.GetComponent<Info>().icon;
                        offerIcon.SetNativeSize();
                        iconTransform.localScale = new Vector2(0.5f, 0.5f);
                    }
                    if (offer.soundSkin != null)
                    {
                        offerIcon.sprite = sfx;
                        offerIcon.SetNativeSize();
                        iconTransform.localScale = new Vector2(1f, 1f);
                        iconTransform.localPosition = new Vector2(-10f, -20f);
                    }
                    if (offer.buttonSkin != null)
                    {
                        // A button skin shows a separate effect icon instead of changing the
                        // sprite.
                        buttonEffectIcon.SetActive(true);
                    }
                }
            }
        }
    }

    public void OnPlay()
    {
        animator.SetTrigger("OnPlay");
    }

    public void Play()
    {
        Levels levels = FindObjectOfType<Levels>();
        if (levels != null)
        {
            levels.OnStartLevel(level, false);
        }
    }

    public void OnUnlock()
    {
        animator.SetTrigger("OnUnlock");
    }

    public void Unlock()
    {
        level.Unlock();
    }
}
