/*
 * Plays a smash sequence on the next-level button and then fires OnSmashComplete. OnSmash checks
 * the scene's UI_RewardOffer: an offer that is free, needs no video and has not been prompted yet
 * shows a UI_RewardPrompt and equips the reward before smashing. SmashButton hides the button's
 * image and label, triggers the "Smash" animation, and then either waits for the rate-game window
 * to close or schedules CompleteSmash after one second. Refresh, run from Start, stores each
 * particle system's starting simulation speed so that Update can scale the animator and particles
 * by Time.timeScale every frame.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using TMPro;

public class UI_BlockSmash : MonoBehaviour
{
		private Animator animator;
		public UnityEvent OnSmashComplete;
		private Button nextLevelButton;
		/// <summary>
		/// Set once the prompt has been shown; after that, OnSmash on the free-reward path does
		/// nothing at all, not even the smash.
		/// </summary>
		private bool rewardPromptShown = false;

		public List<Material> debrisMaterials = new List<Material>();
		public List<ParticleSystem> debrisParticleSystems = new List<ParticleSystem>();
		/// <summary>
		/// Base speeds built by Refresh, one per entry of debrisParticleSystems and in the same
		/// order; Update multiplies each by Time.timeScale.
		/// </summary>
		private List<float> debrisParticleSimulationSpeeds = new List<float>();
		public List<ParticleSystem> otherParticleSystems = new List<ParticleSystem>();
		private List<float> otherParticleSimulationSpeeds = new List<float>();

		// Start is called before the first frame update
		void Start()
		{
				animator = GetComponent<Animator>();
				Refresh();
		}

		public void OnSmash()
		{
				// nextLevelButton is only assigned when a UI_NextLevel is found; otherwise it
				// keeps whatever it held before.
				UI_NextLevel nextLevel = FindObjectOfType<UI_NextLevel>();
				if (nextLevel != null)
				{
						nextLevelButton = nextLevel.GetComponent<Button>();
				}
				UI_RewardOffer reward = FindObjectOfType<UI_RewardOffer>();
				if (reward != null)
				{
						if (!reward.noReward)
						{
								if (!reward.videoRequired)
								{
										if (!rewardPromptShown)
										{
												UI_RewardPrompt prompt = FindObjectOfType<UI_RewardPrompt>();
												// The prompt is placed over the next-level button.
												prompt.transform.position = nextLevelButton.transform.position;
												prompt.enabled = true;
												rewardPromptShown = true;

												reward.EquipFreeReward();
												SmashButton();
										}
								}
								else
								{
										SmashButton();
								}
						}
						else
						{
								SmashButton();
						}
				}
				else
				{
						SmashButton();
				}
		}

		public void SmashButton()
		{
				if (nextLevelButton != null)
				{
						nextLevelButton.GetComponent<Image>().enabled = false;
						nextLevelButton.GetComponentInChildren<TextMeshProUGUI>().enabled = false;
				}
				if (animator != null)
				{
						animator.SetTrigger("Smash");
				}

				Levels levels = FindObjectOfType<Levels>();
				// A rate-game request on the level in play delays completion until the rating
				// window closes.
				if (levels != null && levels.InGameLevel != null && levels.InGameLevel.rateGame)
				{
						UI_RateGame rateGame = FindObjectOfType<UI_RateGame>();
						if (rateGame != null)
						{
								// Added once, and removed in CompleteSmash when the window closes.
								rateGame.WindowClosed.RemoveListener(CompleteSmash);
								rateGame.WindowClosed.AddListener(CompleteSmash);
								rateGame.Display();
						}
						else
						{
								Invoke("CompleteSmash", 1f);
						}
				}
				else
				{
						// Without a rating request, completion follows after a one-second delay.
						Invoke("CompleteSmash", 1f);
				}
		}

		public void CompleteSmash()
		{
				// Removing the listener here keeps a later rating window from completing this
				// smash a second time.
				UI_RateGame rateGame = FindObjectOfType<UI_RateGame>();
				if (rateGame != null)
				{
						rateGame.WindowClosed.RemoveListener(CompleteSmash);
				}
				OnSmashComplete.Invoke();
		}

		public void TriggerDebrisParticles()
		{
				foreach (ParticleSystem particles in debrisParticleSystems)
				{
						particles.Play();
				}
		}

		public void TriggerOtherParticles()
		{
				foreach (ParticleSystem particles in otherParticleSystems)
				{
						particles.Play();
				}
		}

		void Update()
		{
				// For example, a timeScale of 0.5 with a stored base speed of 2 gives a simulation
				// speed of 1.
				float speed = Time.timeScale;
				if (animator != null)
				{
						animator.speed = speed;
				}

				// The base-speed lists are indexed by position, so they need one entry per system;
				// Refresh builds them in Start.
				for (int n = 0, l = debrisParticleSystems.Count; n < l; n += 1)
				{
						ParticleSystem.MainModule debri = debrisParticleSystems[n].main;
						debri.simulationSpeed = (speed * debrisParticleSimulationSpeeds[n]);
				}

				for (int n = 0, l = otherParticleSystems.Count; n < l; n += 1)
				{
						ParticleSystem.MainModule other = otherParticleSystems[n].main;
						other.simulationSpeed = (speed * otherParticleSimulationSpeeds[n]);
				}
		}

		void Refresh()
		{
				debrisParticleSimulationSpeeds.Clear();
				// Materials are matched by index; systems beyond the count of debrisMaterials keep
				// their own material.
				for (int n = 0, l = debrisParticleSystems.Count; n < l && n < debrisParticleSystems.Count; n += 1)
				{
						ParticleSystem particleSystem = debrisParticleSystems[n];
						debrisParticleSimulationSpeeds.Add(particleSystem.main.simulationSpeed);

						if (n < debrisMaterials.Count)
						{
								ParticleSystemRenderer renderer = particleSystem.GetComponent<ParticleSystemRenderer>();
								renderer.material = debrisMaterials[n];
						}
				}

				otherParticleSimulationSpeeds.Clear();
				foreach (ParticleSystem particleSystem in otherParticleSystems)
				{
						otherParticleSimulationSpeeds.Add(particleSystem.main.simulationSpeed);
				}
		}
}
