using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using TMPro;

/// <summary>
/// Shows the first unowned free offer after sorting, or hides itself when there is none.
/// </summary>
public class UI_OffersMainMenu : MonoBehaviour
{
	//The level at which the current skin on offer is reached
	public TextMeshProUGUI levelText;

	//Images used for the current offersed skin
	public Image icon;
	public Sprite sfxIcon;

	//Special tap button requirements due to it's shader, still requires an image for the icon
	public GameObject tapButtonEffect;
	public GameObject[] godRays;

	private string reachLevel;

	//Check if skin offered has been locked for all children objects
	private bool set;

	//Offer info from the skins
	private OffersList offersList;
	private BGSkin bgSkin;
	private BlockSkin blockSkin;
	private TapButtonSkin buttonSkin;
	private SoundSkin sfxSkin;

	private List<GameObject> children = new List<GameObject>();

	// Use this for initialization
	void Start ()
	{
		// Collects the direct children only, not deeper descendants.
		foreach(Transform child in transform)
		{
			children.Add(child.gameObject);
		}
	}
	
	// Update is called once per frame
	void Update ()
	{
		// Keeps polling each frame until an offer is shown, because OffersList may appear later.
		if(!set)
		{
			OfferCheck();
		}
	}

	void OfferCheck()
	{
		offersList = FindObjectOfType<OffersList>();

		if(offersList != null)
		{
			offersList.GetOffers();
			// Sorting before the loop decides which free offer wins when several are unowned.
			offersList.offers.Sort();
			foreach(Offers offer in offersList.offers)
			{
				if(!offer.owned && offer.freeOffer)
				{
					bgSkin = offer.bgSkin;
					blockSkin = offer.blockSkin;
					sfxSkin = offer.soundSkin;
					buttonSkin = offer.buttonSkin;

					reachLevel = offer.level.ToUpper();
					NotificiationSetup();

					set = true;
					break;
				}
			}

			//If there are no skins offered to the player, deactivate object
			if(!set)
			{
				// Only reached once an OffersList exists; without one the check repeats next
				// frame.
				gameObject.SetActive(false);
			}
		}
	}

	/// <summary>
	/// Checks run in order, so when an offer holds several skin kinds the later one overwrites the
	/// icon and scale.
	/// </summary>
	void NotificiationSetup()
	{
		if(blockSkin != null)
		{
			icon.sprite = blockSkin.GetComponent<Info>().icon;
			icon.SetNativeSize();
			// Scales differ per skin kind because SetNativeSize uses each sprite's own pixel size.
			icon.GetComponent<RectTransform>().localScale = new Vector2(0.18f, 0.18f);
			levelText.text = reachLevel;
		}
		
		if(bgSkin != null)
		{
			icon.sprite = bgSkin.GetComponent<Info>().icon;
			icon.SetNativeSize();
			icon.GetComponent<RectTransform>().localScale = new Vector2(0.9f, 0.9f);
			levelText.text = reachLevel;
		}

		if(sfxSkin != null)
		{
			icon.sprite = sfxIcon;
			icon.SetNativeSize();
			icon.GetComponent<RectTransform>().localScale = new Vector2(1.6f, 1.6f);
			levelText.text = reachLevel;
		}

		if(buttonSkin != null)
		{
			// The tap button skin is shown through its effect object rather than the icon image.
			icon.gameObject.SetActive(false);

			tapButtonEffect.SetActive(true);

			foreach(GameObject rays in godRays)
			{
				rays.SetActive(false);
			}

			levelText.text = reachLevel;
		}
	}
}
