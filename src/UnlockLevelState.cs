/*
 * On leaving this animator state, it calls Unlock on the UI_Level of the animator's object, if
 * present.
 */
using UnityEngine;

public class UnlockLevelState : StateMachineBehaviour
{
    public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
        UI_Level uiLevel = animator.GetComponent<UI_Level>();

		if (uiLevel == null) {
			return;
		}

		uiLevel.Unlock ();
	}
}
