/*
 * On leaving this animator state, it shows the not-enough-stars response on the object's
 * UI_LevelPack while its pack is still locked. An unlocked pack, a missing pack or a missing UI
 * does nothing.
 */
using UnityEngine;

public class UnlockPackState : StateMachineBehaviour
{
    public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
        UI_LevelPack uiLevelPack = animator.GetComponent<UI_LevelPack>();

		if (uiLevelPack == null || uiLevelPack.levelPack == null) {
			return;
		}

		if (!uiLevelPack.levelPack.IsUnlocked) {
			uiLevelPack.NotEnoughStars ();
		}
	}
}
