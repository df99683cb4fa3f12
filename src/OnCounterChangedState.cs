/*
 * On leaving this animator state, it tells the UI_TotalCurrency on the animator's object that its
 * counter has finished.
 */
using UnityEngine;

public class OnCounterChangedState : StateMachineBehaviour
{
	public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		UI_TotalCurrency totalCurrency = animator.GetComponent<UI_TotalCurrency>();

		if (totalCurrency == null) {
			return;
		}

		totalCurrency.OnCounterComplete();
	}
}
