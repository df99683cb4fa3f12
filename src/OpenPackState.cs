/*
 * On leaving this animator state, it opens the UI_LevelPack on the animator's object, if there is
 * one.
 */
using UnityEngine;

public class OpenPackState : StateMachineBehaviour
{
    public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
        UI_LevelPack uiLevelPack = animator.GetComponent<UI_LevelPack>();

		if (uiLevelPack == null) {
			return;
		}

		uiLevelPack.Open ();
	}
}
