/*
 * Start button handler: it plays the "OnStarted" animation and tells the Game that play has begun.
 */
using UnityEngine;
using UnityEngine.UI;

public class UI_PreGame : MonoBehaviour 
{
	private Animator animator;
	void Start()
	{
		animator = GetComponent<Animator>();
	}

	/// <summary>
	/// button call method
	/// </summary>
	public void TriggerStart()
	{
		// Each step is skipped on its own if its object is missing.
		if(animator != null)
			animator.SetTrigger("OnStarted");

		Game game = FindObjectOfType<Game>();
		if(game !=null)
		{
			game.OnGameStarted();
		}
	}
}
