/*
 * Plays the "ShowText" animation when Levels reports a day since the last play, or when the
 * current level's first-time bonus is still open to the player.
 */
using UnityEngine;

public class UI_FirstPlayBonus : MonoBehaviour
{
		private Animator animator;
		private Levels levels;

		// Start is called before the first frame update
		void Start()
		{
				animator = GetComponent<Animator>();
				CheckFirstTime();
		}

		private void CheckFirstTime()
		{
				levels = FindObjectOfType<Levels>();
				if (levels != null)
				{
						if (!levels.Loaded)
						{
								Debug.Log("Level is not yet loaded");
								// Checks again every second until Levels has loaded.
								Invoke("CheckFirstTime", 1f);
								return;
						}

						// Both conditions can hold, in which case the trigger is set twice.
						if (levels.OneDaySincePlay)
						{
								Show();
						}

						if (levels.CurrentLevel == null)
						{
								return;
						}
						FirstTime firstTime = levels.CurrentLevel.GetFirstTime();
						if (firstTime != null && firstTime.IsPlayerFirstTime)
						{
								Show();
						}
				}

		}

		private void Show()
		{
				if (animator != null)
				{
						animator.SetTrigger("ShowText");
				}
		}
}
