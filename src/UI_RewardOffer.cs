using UnityEngine;
using SimpleJSON;
using TMPro;
using UnityEngine.UI;



/// <summary>
/// Reads the saved level data and picks the skin offered after the current level, either free or
/// behind a rewarded video.
/// </summary>
public class UI_RewardOffer : MonoBehaviour {

	#region cfg

	//Optional button to be deactivated (override through hierarchy) if there is no reward
	[Header("Buttons")]
	public Button rewardedButton;
	public Transform freeOffer;
	TextMeshProUGUI coinValue;

	//Ad placement to view when the video reward is claimed
	public string adPlacementKey;

	#endregion

	public Skin OfferedSkin {
		get {
			return offeredSkin;
		}
	}

	private Level currentLevel;
	private static string levelsKey = "levels";
	private static string listKey = "list";

	//Reward offered
	public string rewardOnOffer;

	//Current level determined by levels.json
	public string levelName;

	//Video requirement for store based rewards. True if video reward, false if free store reward
	public bool videoRequired;

	public bool noReward;

	//Serialize JSON on rewards
	SimpleJSON.JSONObject data;


	#region Reward Images

	//Free block skins
	[Header("Free Reward Images")]
	public GameObject bsMetal;
	private BlockSkin metalBS;

	//Free metal block skin
	public GameObject bsShiney;
	private BlockSkin shineyBS;

	//Free glitter block skin
	public GameObject bsGlitter;
	private BlockSkin glitterBS;

	//Free background skin
	public GameObject bgSkin8;
	private BGSkin _bgSkin8;

	//Free animated button skin
	public GameObject animatedButton;
	private TapButtonSkin fireworksV1Button;

	//Free sound FX
	public GameObject soundFX;
	private SoundSkin drumSFX;

	//Video block skin
	[Header("Video Reward Images")]
	public GameObject bsBoosterRaidersV2;
	private BlockSkin brV2BS;

	//Video block skin 2
	public GameObject bsCrystal;
	private BlockSkin crystalBS;

	//Video background skin (Leaves)
	public GameObject bgSkin2;
	private BGSkin _bgSkin2;

	//Video background skin 2 (Water Bubbles)
	public GameObject bgSkin6;
	private BGSkin _bgSkin6;

	//Offered skin
	private Skin offeredSkin;

	//Skins inherits from ScriptableObject
	Skins skins;

	#endregion



	public bool rewardedAdWatched;

	OfferReward offerReward;


	// Use this for initialization
	void Start()
	{

		//Skins ScriptableObject
		skins = FindObjectOfType<Skins>();

		coinValue = rewardedButton.GetComponentInChildren<TextMeshProUGUI>();
		// Null when no level data is saved; Deserialize then marks no reward.
		data = JSON.Parse(PlayerPrefs.GetString(levelsKey)) as JSONObject;
		OnLevelStart();
	}

	//skins for offers from ScriptableObject
	void SkinSetup() {

		// Fixed indexes into the Skins lists; reordering those lists changes which skin each offer
		// grants.
		metalBS = skins.blockSkins[2];
		shineyBS = skins.blockSkins[3];
		glitterBS = skins.blockSkins[5];
		brV2BS = skins.blockSkins[8];
		crystalBS = skins.blockSkins[4];
		_bgSkin8 = skins.bgSkins[8];
		_bgSkin2 = skins.bgSkins[4];
		_bgSkin6 = skins.bgSkins[5];
		drumSFX = skins.soundSkins[5];
		fireworksV1Button = skins.tapButtonSkins[1];
	}

	/// <summary>
	/// Order matters: Deserialize sets levelName and the reward before the checks, and skins must
	/// be set up before EnableButton reads them.
	/// </summary>
	public void OnLevelStart()
	{
		Deserialize(data);
		//First level check
		if(rewardOnOffer == null || rewardOnOffer == "null")
		{
			noReward = true;
		}

		// Without an in-game level, the skin setup and buttons are skipped.
		if(currentLevel == null)
		{
			Levels levels = FindObjectOfType<Levels>();
			if(levels == null || levels.InGameLevel == null)
			{
				return;
			}
			currentLevel = levels.InGameLevel;
		}

		SkinSetup();

		EnableButton();

		UI_NextLevel nextLevelButton = FindObjectOfType<UI_NextLevel>();
		if(nextLevelButton != null)
		{
			nextLevelButton.ButtonSetup();
		}
	}


	/// <summary>
	/// Match level with JSON offers. Activate associated reward image and video ad
	/// </summary>
	public void EnableButton()
	{
		//Rewarded video if can be granted
		if(rewardOnOffer == rvBGSkin || rewardOnOffer == rvBlockSkin) 
		{
			// Each level name maps to one image, a coin text and one skin; a name not listed
			// leaves offeredSkin unset, and SkinOwnedCheck then turns the offer off.
			if(levelName == "Level 7")
			{
				bsBoosterRaidersV2.SetActive(true);
				coinValue.text = "4000";
				offeredSkin = brV2BS;
			}

			if(levelName == "Level 8")
			{
				bgSkin2.SetActive(true);
				coinValue.text = "1000";
				offeredSkin = _bgSkin2;
			}
			
			if(levelName == "Level 13")
			{
				bgSkin6.SetActive(true);
				coinValue.text = "2000";
				offeredSkin = _bgSkin6;
			}

			if(levelName == "Level 17")
			{
				bsCrystal.SetActive(true);
				coinValue.text = "1000";
				offeredSkin = crystalBS;
			}

			// An owned skin turns the offer off so it is not offered again.
			SkinOwnedCheck();

			if(!noReward)
			{
				videoRequired = true;
				rewardedButton.gameObject.SetActive(true);
			}
		}

		//Free Skin on offer
		if(rewardOnOffer == freeBlockSkin || rewardOnOffer == freeBGSkin || rewardOnOffer == freeButtonAnim || rewardOnOffer == freeSoundFX)
		{
			// Free offers need no coin text and show the free offer object instead of the video
			// button.
			if(levelName == "Level 3")
			{
				bsMetal.SetActive(true);
				offeredSkin = metalBS;
			}

			if(levelName == "Level 5")
			{
				bgSkin8.SetActive(true);
				offeredSkin = _bgSkin8;
			}

			if(levelName == "Level 10")
			{
				animatedButton.SetActive(true);
				offeredSkin = fireworksV1Button;
			}
			
			if(levelName == "Level 12")
			{
				bsShiney.SetActive(true);
				offeredSkin = shineyBS;
			}
			
			if(levelName == "Level 15")
			{
				soundFX.SetActive(true);
				offeredSkin = drumSFX;
			}

			if(levelName == "Level 20")
			{
				bsGlitter.SetActive(true);
				offeredSkin = glitterBS;
			}

			SkinOwnedCheck();

			if(!noReward)
			{
				videoRequired = false;
				freeOffer.gameObject.SetActive(true);
			}
		}
	}

	public void SkinOwnedCheck()
	{
		if(offeredSkin == null || offeredSkin.isOwned)
		{
			noReward = true;
		}
	}

	/// <summary>
	/// Reads currentLevel, then takes the rewardOffer of the list entry with that name; the last
	/// match wins if names repeat.
	/// </summary>
	public void Deserialize(JSONObject levelData)
	{
		if(levelData == null || levelData.IsNull)
		{
			// Missing data means no offer, not an error.
			noReward = true;
			return;
		}
		
		levelName = levelData["currentLevel"];
		JSONArray rewardOfferArray = levelData[listKey] as JSONArray;

		if(rewardOfferArray != null && !rewardOfferArray.IsNull)
		{
			foreach(JSONNode node in rewardOfferArray)
			{
				JSONObject o = node as JSONObject;
				if(o["name"] == levelName)
				{
					rewardOnOffer = o["rewardOffer"];
				}
			}
		}
	}



	/// <summary>
	/// Grants the skin without equipping it; EquipFreeReward equips it separately.
	/// </summary>
	public void ClaimFreeReward()
	{
		if(rewardOnOffer == freeBlockSkin)
		{
			Debug.Log("Skin Equipped");

			offeredSkin.OnGet();
		}


		if(rewardOnOffer == freeBGSkin)
		{
			Debug.Log("BG Skin Equipped");

			offeredSkin.OnGet();
		}

		if(rewardOnOffer == freeButtonAnim)
		{
			Debug.Log("Animated Buttons Equipped");

			offeredSkin.OnGet();
		}

		if(rewardOnOffer == freeSoundFX)
		{
			Debug.Log("SFX Equipped");

			offeredSkin.OnGet();
		}
	}

	public void EquipFreeReward()
	{
		// Only owned skins are equipped, so a failed claim does nothing here.
		if(offeredSkin != null && offeredSkin.isOwned)
		{		
			offeredSkin.Use();
		}
	}


	public void ClaimVideoReward()
	{
		Game game = GameObject.FindObjectOfType<Game>();
		if(game == null)
		{
			return;
		}
		// Set before the ad starts; it does not confirm the ad finished.
		rewardedAdWatched = true;

		game.OnWatchVideo(adPlacementKey);

	}

	/// <summary>
	/// Called once the video is done; grants and equips at once, unlike free rewards.
	/// </summary>
	public void RewardOffer_VideoWatched()
	{
		if(rewardOnOffer == rvBGSkin)
		{
			//Equip BGSkin(star night December 2017)
			offeredSkin.OnGet();
			offeredSkin.Use();
		}

		if(rewardOnOffer == rvBlockSkin)
		{
			//Equip BG (block skin)
			offeredSkin.OnGet();
			offeredSkin.Use();
		}
	}


	//rewards on skins from offers JSON. Name adapted to match BundleInventory in levels.csv
	private static string freeBlockSkin = "freeBlockSkin";
	private static string freeBGSkin = "freeBackgroundSkin";
	private static string freeButtonAnim = "freeAnimatedButtons";
	private static string freeSoundFX = "freeSoundEffects";

	private static string rvBGSkin = "rvBackgroundSkin";
	private static string rvBlockSkin = "rvBlockSkin";


}
