/*
 * One day's entry in the daily rewards panel. UI_DailyRewards sets dailyReward, calls Attach with
 * the reward prefab, sets Day, and then marks the entry Claimed or Available. Clicking an
 * available entry logs analytics, grants the item, plays effects and sound, and two seconds later
 * asks the panel to record the claim.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class UI_DailyRewardItem : MonoBehaviour
{
		public TextMeshProUGUI text;
		public Image icon;
		public UI_DailyRewards dailyReward;

		public Animator animator;

		public bool IsCoinReward;
		public AudioClip coinClip;
		public int Day;

		private Button button;
		private RewardItem item;
		private AnalyticsWrapper analytics;
		/// <summary>
		/// True only after Available and until the first click is handled.
		/// </summary>
		private bool available;

		void Start()
		{
				if (text == null)
				{
						text = gameObject.GetComponentInChildren<TextMeshProUGUI>();
				}
				if (icon == null)
				{
						icon = gameObject.GetComponentInChildren<Image>();
				}

				button = GetComponent<Button>();
				animator = GetComponent<Animator>();
		}

		/// <summary>
		/// Called right after instantiation, before Start, so RefreshUI here uses only the text and
		/// icon assigned in the inspector.
		/// </summary>
		public void Attach(GameObject objectItem)
		{
				if (objectItem == null)
				{
						return;
				}

				item = objectItem.GetComponent<RewardItem>();
				if (item != null)
				{
						IsCoinReward = item.isCoin;
				}
				// The click listener is only added when dailyReward is already set.
				if (dailyReward != null)
				{
						button = GetComponent<Button>();
						if (button != null)
						{
								button.onClick.AddListener(OnGet);
						}
				}

				RefreshUI();
		}

		public void Available()
		{
				available = true;
				if (animator != null)
				{
						animator.SetTrigger("Available");
				}
		}

		public void Claimed()
		{
				if (animator != null)
				{
						animator.SetTrigger("Claimed");
				}
		}

		void OnGet()
		{
				// Only the available day is claimed, and only once.
				if (!available)
				{
						return;
				}
				// Cleared before granting, so a second click during the two-second wait does
				// nothing.
				available = false;

				if (analytics == null)
				{
						analytics = FindObjectOfType<AnalyticsWrapper>();
				}
				if (analytics != null)
				{
						Dictionary<string, System.Object> parameters = new Dictionary<string, System.Object>();
						parameters.Add("DAY", Day);
						parameters.Add("REWARD", item.detailedName);
						analytics.LogGenericEvent("ON_REWARD_CLAIMED", parameters);
				}

				item.OnGet();
				Claimed();

				AudioSource source = GetComponent<AudioSource>();
				// Coin rewards play child particles and switch the clip to coinClip; other rewards
				// play whatever clip the source already holds.
				if (IsCoinReward)
				{
						ParticleSystem particles = GetComponentInChildren<ParticleSystem>();
						if (particles != null)
						{
								particles.Play();
						}

						if (source != null)
						{
								source.clip = coinClip;
						}
				}

				if (source != null)
				{
						source.Play();
				}

				// ClaimedItem runs after two seconds, giving the effects time before the panel
				// saves and closes.
				Invoke("ClaimedItem", 2.0f);
		}

		public void ClaimedItem()
		{
				dailyReward.ClaimReward();
		}

		public void RefreshUI()
		{
				if (item == null)
				{
						return;
				}

				if (text != null)
				{
						text.text = item.displayName;
				}
				if (icon != null)
				{
						icon.sprite = item.icon;
				}
		}
}
