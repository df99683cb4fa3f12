/*
 * When the animator enters this state, it clones the Announcer's latest announcement, parents the
 * clone under the animator's object and fires the clone's "OnAnnounce" trigger. On exit it
 * destroys that clone, which the field holds between the two callbacks.
 */
using UnityEngine;

public class AnnouncementBehaviour : StateMachineBehaviour
{
	private UI_Announcement activeAnnouncement;

    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		if (animator == null) {
            return;
        }

        Announcer announcer = FindObjectOfType<Announcer>();

        if (announcer == null) {
			return;
		}

		UI_Announcement announcementTemplate = announcer.LatestAnnouncement;

		activeAnnouncement = Instantiate<UI_Announcement> (announcementTemplate);

        Animator announcementAnimator = activeAnnouncement.GetComponent<Animator>();

		// SetParent with one argument keeps the clone's world position rather than its local
		// offset.
		activeAnnouncement.transform.SetParent (animator.transform);

		announcementAnimator.SetTrigger ("OnAnnounce");
	}

    public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		if (activeAnnouncement == null) {
			return;
		}

		Object.Destroy (activeAnnouncement.gameObject);
	}
}
