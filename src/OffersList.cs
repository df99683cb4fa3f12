/*
 * Rebuilds the offer entries on each GetOffers call, matching each level's OfferReward offerItem
 * against the names in all four skin lists of the Skins object.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// One offer per level that carries an OfferReward, its skin found in Skins by name.
/// </summary>
public class OffersList : MonoBehaviour {

	public List<Offers> offers = new List<Offers>();

	public void GetOffers() {
		// Cleared first, so a repeat call replaces the entries instead of appending duplicates;
		// with no levels the list stays empty.
		offers.Clear();
		Level[] levels = FindObjectOfType<Levels>().AllLevels;
		if (levels == null) {
			return;
		}

		Skins skins = FindObjectOfType<Skins>();
		foreach (Level level in levels) {
			OfferReward reward = level.GetComponent<OfferReward>();
			if (reward == null) {
				continue;
			}

			Offers offer = new Offers();
			offer.level = level.name;
			offer.number = level.number;
			offer.freeOffer = reward.freeOffer;
			offer.blockSkin = skins.blockSkins.Find(s => s.name == reward.offerItem);
			offer.bgSkin = skins.bgSkins.Find(s => s.name == reward.offerItem);
			offer.soundSkin = skins.soundSkins.Find(s => s.name == reward.offerItem);
			offer.buttonSkin = skins.tapButtonSkins.Find(s => s.name == reward.offerItem);

			// The first match wins, in block, background, sound, button order. When offerItem
			// names no skin, owned is false.
			Skin skin = offer.blockSkin;
			if (skin == null) skin = offer.bgSkin;
			if (skin == null) skin = offer.soundSkin;
			if (skin == null) skin = offer.buttonSkin;
			offer.owned = skin != null && skin.isOwned;

			offers.Add(offer);
		}
	}
}
