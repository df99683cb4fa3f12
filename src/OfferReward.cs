/*
 * Turns the inspector-selected LevelRewardOffer into the string key stored in offer at Start;
 * Level.Serialize writes that string as the level's rewardOffer.
 */
using UnityEngine;

public class OfferReward : MonoBehaviour {

	public string offerItem;
	public string offer;
	public bool freeOffer;

	public enum LevelRewardOffer {
		FreeBlockSkin,
		FreeBackgroundSkin,
		FreeAnimatedButtons,
		FreeSoundEffects,
		RewardedVideoBlockSkin,
		RewardedVideoBackgroundSkin
	}

	[Header ("Level Reward Offer")]
	public LevelRewardOffer levelReward;

	/// <summary>
	/// Until Start runs, offer keeps its serialized value.
	/// </summary>
	void Start () {
		switch (levelReward) {
		case LevelRewardOffer.FreeBlockSkin:
			offer = "freeBlockSkin";
			break;
		case LevelRewardOffer.FreeBackgroundSkin:
			offer = "freeBackgroundSkin";
			break;
		case LevelRewardOffer.FreeAnimatedButtons:
			offer = "freeAnimatedButtons";
			break;
		case LevelRewardOffer.FreeSoundEffects:
			offer = "freeSoundEffects";
			break;
		case LevelRewardOffer.RewardedVideoBackgroundSkin:
			offer = "rvBackgroundSkin";
			break;
		case LevelRewardOffer.RewardedVideoBlockSkin:
			offer = "rvBlockSkin";
			break;
		}
	}
}
