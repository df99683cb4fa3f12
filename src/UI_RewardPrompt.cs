/*
 * When enabled, copies the level name from a UI_RewardOffer if one exists and sets the prompt to
 * the unlock message for that level's reward type. It then sets the Animator's offer-earned flag.
 */
using UnityEngine;

using TMPro;

public class UI_RewardPrompt : MonoBehaviour {

	public TextMeshProUGUI promptText;

	Animator animator;

	public string levelName;


	void OnEnable()
	{
		UI_RewardOffer rewardOffer = FindObjectOfType<UI_RewardOffer>();
		if(rewardOffer !=null)
		{
			// Without a UI_RewardOffer, the levelName set on this component is used.
			levelName = rewardOffer.levelName;
		}
		UpdateText();
		animator = GetComponent<Animator>();
		if(animator != null)
		{
			animator.SetBool("RewardPrompt_OfferEarned", true);
		}
	}

	void UpdateText() {
		
		// The level names match those UI_RewardOffer.EnableButton offers skins for. Any other name
		// leaves promptText unchanged.
		if(levelName == "Level 3")
			{
				promptText.text = blockSkin;
			}

		if(levelName == "Level 5")
		{
			promptText.text = bgSkin;
		}

		if(levelName == "Level 7")
			{
				promptText.text = blockSkin;
			}

		if(levelName == "Level 8")
		{
			promptText.text = bgSkin;
		}
		
		if(levelName == "Level 10")
		{
			promptText.text = animatedButton;
		}

		if(levelName == "Level 12")
		{
			promptText.text = blockSkin;
		}
		
		if(levelName == "Level 13")
		{
			promptText.text = bgSkin;
		}

		if(levelName == "Level 15")
			{
				promptText.text = sfx;
			}

		if(levelName == "Level 17")
			{
				promptText.text = blockSkin;
			}

		if(levelName == "Level 20")
			{
				promptText.text = blockSkin;
			}
		
	}

	private static string blockSkin = "BLOCK SKIN UNLOCKED!";
	private static string bgSkin = "BACKGROUND SKIN UNLOCKED!";
	private static string animatedButton = "BUTTON EFFECTS UNLOCKED!";
	private static string sfx = "SOUND EFFECTS UNLOCKED!";
}
