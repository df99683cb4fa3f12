/*
 * One rating star whose Animator "isShining" flag follows IsShining calls.
 */
using UnityEngine;
using UnityEngine.UI;

public class UI_StarRating : MonoBehaviour {
	Animator animator;

	// Use this for initialization
	void Start () {
		animator = GetComponent<Animator>();
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public void IsShining(bool shining)
	{
		// If Start found no Animator, calls do nothing, and that includes the button change.
		if(animator == null)
		{
			return;
		}

		if(shining)
		{
			animator.SetBool("isShining", true);
			
			// A star that shines has its button made non-interactable. Turning the shine off does
			// not enable the button again.
			Button button = GetComponent<Button>();
			if(button != null)
			{
				button.interactable = false;
			}
		}
		else
		{
			animator.SetBool("isShining", false);
		}
	}
}
