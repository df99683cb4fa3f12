/*
 * Exercises rewards: block-skin offers on levels, daily rewards, the rating window and saved coin
 * totals. StartLevel unlocks up to the named level, starts it and returns the reward offer UI once
 * PreGame is reached. NextDay rewrites lastDaily in the "dailies" JSON to just over a day ago and
 * restarts, so the next daily can be claimed. Rewards are checked through ownership flags, the
 * equipped "BlockSkin" preference, coin totals and logged analytics.
 */
using System;
using System.Linq;
using SimpleJSON;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

public class RewardTests : GameTest {
	private static UI_RewardOffer StartLevel(Levels levels, string name) {
		levels.UnlockUpToLevel(name);
		levels.OnStartLevel(levels.AllLevels.First(l => l.name == name));
		Host.Run(1);
		Assert.True(Scenes.RunUntil(() => Scenes.GameState() == "PreGame"));
		return Object.FindObjectOfType<UI_RewardOffer>();
	}

	[Fact]
	public void AFreeLevelRewardIsClaimedOnClearAndEquippedAtTheSmash() {
		Levels levels = Boot();
		Assert.Equal("freeBlockSkin", levels.AllLevels[2].GetComponent<OfferReward>().offer);
		// An OfferReward added to Level 2 shows no reward. Level 3's own free offer shows the
		// metal skin and the free button and needs no video.
		levels.AllLevels[1].gameObject.AddComponent<OfferReward>().offer = "freeBlockSkin";
		Assert.True(StartLevel(levels, "Level 2").noReward);
		UI_RewardOffer offer = StartLevel(levels, "Level 3");
		Skin skin = Object.FindObjectOfType<Skins>().blockSkins[2];
		Assert.False(offer.noReward);
		Assert.False(offer.videoRequired);
		Assert.True(offer.bsMetal.activeSelf);
		Assert.True(offer.freeOffer.gameObject.activeSelf);

		// Clearing Level 3 grants the skin at once. The prompt opens when Next Level is pressed,
		// sits at that button's position, and the skin is equipped as BlockSkin.
		Scenes.PlayWaves();
		Assert.True(skin.isOwned);
		Assert.True(Object.FindObjectOfType<UI_OnLevelCleared>().GetComponent<Animator>().IsSet("OnLevelCleared_OfferStoreReward"));
		Object.FindObjectOfType<UI_NextLevel>().transform.position = new Vector3(5, 6, 0);
		Object.FindObjectOfType<UI_NextLevel>().GetComponent<Button>().onClick.Invoke();
		UI_RewardPrompt prompt = Object.FindObjectOfType<UI_RewardPrompt>();
		Assert.True(prompt.enabled);
		Assert.Equal("BLOCK SKIN UNLOCKED!", prompt.promptText.text);
		Assert.Equal(new Vector3(5, 6, 0), prompt.transform.position);
		Assert.Equal("Block Skin 2", PlayerPrefs.GetString("BlockSkin"));

		// After Restart, the already owned reward is no longer offered.
		offer = StartLevel(Restart(), "Level 3");
		Assert.True(offer.noReward);
	}

	[Fact]
	public void AVideoLevelRewardIsGrantedAndEquippedOnceWatched() {
		Levels levels = Boot();
		// The OfferReward added to Level 6 shows no reward. Level 7's offer needs a video and
		// shows 4000 on its button.
		OfferReward unlisted = levels.AllLevels[5].gameObject.AddComponent<OfferReward>();
		unlisted.levelReward = OfferReward.LevelRewardOffer.RewardedVideoBlockSkin;
		unlisted.offer = "rvBlockSkin";
		Assert.True(StartLevel(levels, "Level 6").noReward);
		UI_RewardOffer offer = StartLevel(levels, "Level 7");
		Assert.True(offer.videoRequired);
		Assert.Equal("4000", offer.rewardedButton.GetComponentInChildren<TMPro.TextMeshProUGUI>().text);
		Assert.Equal(Object.FindObjectOfType<Skins>().blockSkins[8], offer.OfferedSkin);
		// With Streaks removed, play alone leaves the skin unowned. ClaimVideoReward then grants
		// and equips it without adding stars to the level or to its saved entry.
		Object.Destroy(Object.FindObjectOfType<Streaks>());
		Scenes.PlayWaves();
		Assert.False(offer.OfferedSkin.isOwned);

		offer.ClaimVideoReward();

		Assert.True(offer.OfferedSkin.isOwned);
		Assert.Equal("Block Skin 8", PlayerPrefs.GetString("BlockSkin"));
		Assert.Equal("BLOCK SKIN UNLOCKED!", Object.FindObjectOfType<UI_RewardPrompt>().promptText.text);
		Assert.True(Object.FindObjectOfType<UI_OnLevelCleared>().GetComponent<Animator>().IsSet("OnLevelCleared_OfferStoreReward"));
		Assert.Equal(0, levels.InGameLevel.GetComponent<Stars>().HighestAwarded);
		Assert.Equal(0, JSON.Parse(PlayerPrefs.GetString("levels"))["list"][6]["stars"]["highest"].AsInt);
	}

	private static UI_DailyRewardItem[] Days() {
		// Empty when the daily window has no items to show.
		return Object.FindObjectOfType<UI_DailyRewards>().rewardsContainer.GetComponentsInChildren<UI_DailyRewardItem>();
	}

	/// <summary>
	/// Moves the last claim a day back and restarts.
	/// </summary>
	private static void NextDay() {
		JSONObject dailies = JSON.Parse(PlayerPrefs.GetString("dailies")) as JSONObject;
		dailies["lastDaily"] = DateTime.Now.AddDays(-1).AddMinutes(-1).ToString();
		PlayerPrefs.SetString("dailies", dailies.ToString());
		Restart();
	}

	[Fact]
	public void DailyRewardsOpenOnceADayAndGrantTheDaysItem() {
		Boot();
		UI_DailyRewardItem[] days = Days();
		Assert.True(Object.FindObjectOfType<UI_DailyRewards>().GetComponent<Animator>().IsSet("OpenDisplay"));
		// Day 1 can be claimed at once. Claiming logs the reward and adds 100 coins, and about 2 s
		// later the window closes with progress 1 saved.
		Assert.Equal(new[] { "100 coins", "200 coins", "Block Skin 5" }, days.Select(d => d.text.text));
		Assert.True(days[0].animator.IsSet("Available"));
		days[0].GetComponent<Button>().onClick.Invoke();
		Assert.Contains("Analytics ON_REWARD_CLAIMED DAY=1 REWARD=Rewards/Coins100", log.ToString());
		Assert.Equal(100, Object.FindObjectOfType<TotalCurrency>().Total);
		Assert.True(days[0].animator.IsSet("Claimed"));
		Host.Run(2.1f);
		Assert.True(Object.FindObjectOfType<UI_DailyRewards>().GetComponent<Animator>().IsSet("CloseDisplay"));
		Assert.Equal(1, JSON.Parse(PlayerPrefs.GetString("dailies"))["progress"].AsInt);

		Restart();
		// A same-day restart shows no days. After NextDay, day 2 can be claimed, and clicking it
		// twice and then day 3 pays 200 only once, for 300, while the day-3 skin stays unowned.
		Assert.Empty(Days());
		NextDay();
		days = Days();
		Assert.True(days[0].animator.IsSet("Claimed"));
		Assert.True(days[1].animator.IsSet("Available"));
		days[1].GetComponent<Button>().onClick.Invoke();
		days[1].GetComponent<Button>().onClick.Invoke();
		days[2].GetComponent<Button>().onClick.Invoke();
		Assert.Equal(300, Object.FindObjectOfType<TotalCurrency>().Total);
		Assert.False(Object.FindObjectOfType<Skins>().blockSkins[5].isOwned);
		Host.Run(2.1f);
		Assert.Equal(2, JSON.Parse(PlayerPrefs.GetString("dailies"))["progress"].AsInt);
		NextDay();
		// On the following day, day 3 grants the skin.
		Days()[2].GetComponent<Button>().onClick.Invoke();
		Assert.True(Object.FindObjectOfType<Skins>().blockSkins[5].isOwned);
	}

	[Fact]
	public void RatingRoutesByStarsIsLoggedAndReleasesTheSmash() {
		Levels levels = Boot();
		StartLevel(levels, "Level 2");
		Scenes.PlayWaves();
		UI_RateGame rate = Object.FindObjectOfType<UI_RateGame>();
		// Next Level opens the rating window and logs it as presented.
		Object.FindObjectOfType<UI_NextLevel>().GetComponent<Button>().onClick.Invoke();
		Assert.True(rate.GetComponent<Animator>().IsSet("onDisplay"));
		Assert.Contains("Analytics APP_RATING RATING=0 SEQUENCE=presented LEVEL=Level 2 TOTAL_STARS=3 COIN=50", log.ToString());

		// Asking for 7 lights all five stars. Asking for 3 lights the first three, and the first
		// star button is no longer interactable.
		rate.UpdateStars(7);
		UI_StarRating[] stars = rate.starContainer.GetComponentsInChildren<UI_StarRating>();
		Assert.All(stars, s => Assert.True(s.GetComponent<Animator>().GetBool("isShining")));
		rate.UpdateStars(3);
		Assert.Equal(new[] { true, true, true, false, false }, stars.Select(s => s.GetComponent<Animator>().GetBool("isShining")));
		Assert.False(stars[0].GetComponent<Button>().interactable);
		// Three stars open a mailto link and four open the store page. Rating twice logs "rated"
		// only once and sets NextLevelRequested.
		rate.RateGame();
		rate.RateGame();
		Assert.Contains("Open URL: mailto:", log.ToString());
		Assert.Single(log.ToString().Split('\n'), l => l.Contains("SEQUENCE=rated"));
		Assert.True(Object.FindObjectOfType<UI_NextLevel>().NextLevelRequested);

		// The first close logs no dismissal. After Display reopens the window, closing logs
		// "dismissed". A later Display invokes WindowClosed at once, so closed becomes 1.
		rate.CloseWindow();
		Assert.DoesNotContain("SEQUENCE=dismissed", log.ToString());
		rate.Display();
		rate.CloseWindow();
		Assert.Contains("SEQUENCE=dismissed", log.ToString());
		rate.UpdateStars(4);
		rate.RateGame();
		Assert.Contains("Open URL: market://details?id=", log.ToString());
		int closed = 0;
		rate.WindowClosed.AddListener(() => closed++);
		rate.Display();
		Assert.Equal(1, closed);
	}

	[Fact]
	public void CoinTotalsAreSavedPerCurrencyAndTheCounterShowsThem() {
		Boot();
		UI_TotalCurrency coins = Object.FindObjectOfType<UI_TotalCurrency>();
		TMPro.TextMeshProUGUI text = coins.GetComponent<TMPro.TextMeshProUGUI>();
		Assert.Equal("0", text.text);
		// Coins and gems are stored under separate currency names. The counter still shows 0 after
		// one frame and 120 after 0.3 s, a new gem total reads 5, and coins survive Restart.
		TotalCurrency.Add("coin", 120);
		TotalCurrency.Add("gem", 5);
		Host.Frame();
		Assert.Equal("0", text.text);
		Host.Run(0.3f);
		Assert.Equal("120", text.text);
		TotalCurrency gems = new GameObject("Gems").AddComponent<TotalCurrency>();
		gems.currencyReference = new Currency { name = "gem" };
		Assert.Equal(5, gems.Total);
		Restart();
		Assert.Equal(120, Object.FindObjectOfType<TotalCurrency>().Total);
	}
}
