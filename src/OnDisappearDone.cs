/*
 * On leaving this animator state, it reports the end of the disappear animation to the
 * UI_BlockNumber on the same object, and does nothing if either is missing.
 */
using UnityEngine;

public class OnDisappearDone : StateMachineBehaviour
{
    public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		if (animator == null) {
			return;
		}

        UI_BlockNumber uiBlockNumber = animator.GetComponent<UI_BlockNumber>();

		if (uiBlockNumber == null) {
			return;
		}

        uiBlockNumber.OnDisappearDone();
	}
}
