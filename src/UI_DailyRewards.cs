/*
 * Builds the daily rewards panel once split testing has resolved. Setup reads the rewards config
 * and an on/off flag from SplitTestHandler, falling back to DefaultConfig for the config. It then
 * reads saved progress and the last claim time from PlayerPrefs. When at least a day has passed
 * and days remain, it opens the panel and creates one UI_DailyRewardItem per configured day.
 * ClaimReward, called by an item, advances and saves progress and then closes the panel.
 */
using System;
using UnityEngine;
using SimpleJSON;

public class UI_DailyRewards : MonoBehaviour
{
		public GameObject rewardsContainer;
		public GameObject rewardsPrefab;

		private SplitTestHandler split;
		/// <summary>
		/// Holds a "rewards" array whose entries give an "item" resource path and a "day" number.
		/// </summary>
		private JSONObject resolvedRewards;

		private bool eligibleForReward = false;
		private Animator animator;

		/// <summary>
		/// Index of the next day to claim, read from saved progress.
		/// </summary>
		private int currentDaily = 0;
		private static string rewardsKey = "rewards";
		private static string itemKey = "item";
		private static string dayKey = "day";

		private static string dayProgressKey = "progress";
		private static string lastDailyKey = "lastDaily";

		private bool attemptedSetup = false;

		// Start is called before the first frame update
		void Start()
		{
				animator = GetComponent<Animator>();
				split = FindObjectOfType<SplitTestHandler>();
		}

		void Update()
		{
				if (split == null)
				{
						split = FindObjectOfType<SplitTestHandler>();
				}
				// attemptedSetup makes Setup run at most once, on the first frame the split test
				// is resolved.
				if (!attemptedSetup && split != null && split.IsResolved)
				{
						attemptedSetup = true;
						Setup();
				}
		}

		void Setup()
		{
				bool enabled = false;
				if (split != null && split.IsResolved)
				{
						string rewardsConfig = split.GetStringValue("dailyRewardsConfig");
						if (rewardsConfig.Length > 0)
						{
								resolvedRewards = JSONNode.Parse(rewardsConfig) as JSONObject;
						}

						enabled = Boolean.Parse(split.GetStringValue("dailyRewards"));
				}

				if (resolvedRewards == null || resolvedRewards.IsNull)
				{
						System.Object configDefault = string.Empty;
						if (DefaultConfig.Parameters.TryGetValue("dailyRewardsConfig", out configDefault))
						{
								resolvedRewards = JSONNode.Parse(configDefault.ToString()) as JSONObject;
						}
						else
						{
								return;
						}
				}

				JSONObject previousData = JSONNode.Parse(PlayerPrefs.GetString("dailies")) as JSONObject;
				DateTime lastDaily = DateTime.Now.AddDays(-1);

				// With no saved data or no readable date, the last claim counts as one day ago, so
				// a new player is eligible.
				if (previousData == null || !DateTime.TryParse(previousData[lastDailyKey], out lastDaily))
				{
						lastDaily = DateTime.Now.AddDays(-1);
				}
				// Days counts whole days, so 23 hours since the last claim gives 0 and no reward.
				if (DateTime.Now.Subtract(lastDaily).Days >= 1)
				{
						eligibleForReward = true;
				}

				if (previousData != null)
				{
						int.TryParse(previousData[dayProgressKey], out currentDaily);
				}

				// Once progress reaches the array length, say 7 of 7 days, the panel stays closed.
				if (currentDaily >= (resolvedRewards[rewardsKey] as JSONArray).Count)
				{
						eligibleForReward = false;
				}

				if (eligibleForReward && enabled)
				{
						OnDisplay();

						if (rewardsContainer != null)
						{
								int index = 0;
								JSONArray array = resolvedRewards[rewardsKey] as JSONArray;
								foreach (JSONObject days in array)
								{
										UI_DailyRewardItem rewardItem = Instantiate(rewardsPrefab, rewardsContainer.transform).GetComponent<UI_DailyRewardItem>();
										if (rewardItem != null)
										{
												rewardItem.dailyReward = this;
												GameObject item = Resources.Load(days[itemKey], typeof(GameObject)) as GameObject;
												rewardItem.Attach(item);
												rewardItem.Day = days[dayKey].AsInt;

												// Days before the saved progress show as claimed,
												// the current one as available, and later ones get
												// no trigger.
												if (index < currentDaily)
												{
														rewardItem.Claimed();
												}
												else if (index == currentDaily)
												{
														rewardItem.Available();
												}
										}
										index++;
								}
						}
				}
		}

		public void ClaimReward()
		{
				JSONObject saveData = new JSONObject();
				// The pre-increment saves the new count, so progress 2 is stored as 3 along with
				// the current time.
				saveData[dayProgressKey] = ++currentDaily;
				saveData[lastDailyKey] = DateTime.Now.ToString();

				PlayerPrefs.SetString("dailies", saveData.ToString());
				PlayerPrefs.Save();

				CloseDisplay();
		}

		void OnDisplay()
		{
				if (animator != null)
				{
						animator.SetTrigger("OpenDisplay");
				}
		}

		void CloseDisplay()
		{
				if (animator != null)
				{
						animator.SetTrigger("CloseDisplay");
				}
		}
}
