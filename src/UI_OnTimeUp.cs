/*
 * Fires the display trigger on this object's Animator when enabled and the close trigger when
 * disabled.
 */
using UnityEngine;

public class UI_OnTimeUp : MonoBehaviour
{
	Animator animator;
	void OnEnable()
	{
		animator = GetComponent<Animator>();
		if(animator != null)
		{
			animator.SetTrigger("OnDisplay");
		}
	}

	void OnDisable()
	{
		animator = GetComponent<Animator>();
		if(animator != null)
		{
			animator.SetTrigger("CloseDisplay");
		}
	}
}
