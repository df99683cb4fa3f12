/*
 * Shows the revive countdown seconds on this object's Text and fires the Animator's tick trigger
 * whenever the displayed number changes.
 */
using UnityEngine;
using UnityEngine.UI;

public class UI_ReviveCountdown : MonoBehaviour {
	Text text;
	Animator animator;
	int prevSeconds = -1;

	void OnEnable()
	{
		animator = GetComponent<Animator>();
		text = GetComponent<Text>();
		// Reset on each enable, so the first value after showing is always drawn, even if it
		// equals the last one.
		prevSeconds = -1;
	}
	


	public void UpdateTimer(int seconds)
	{
		if(text == null || prevSeconds == seconds)
		{
			return;
		}
		text.text = seconds.ToString();
		prevSeconds = seconds;
		OnTick();
	}

	void OnTick()
	{
		if(animator != null)
		{
			animator.SetTrigger("OnTick");
		}
	}
}
