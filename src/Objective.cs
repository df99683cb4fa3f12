/*
 * Marks itself complete on OnComplete and reports to the Objectives found at Start on this or a
 * parent GameObject.
 */
using UnityEngine;

public class Objective : MonoBehaviour {
	private bool isComplete;
	private Objectives objectives;

	public bool IsComplete { get { return isComplete; } }

	private void Start() {
		objectives = GetComponentInParent<Objectives>();
	}

	public void OnComplete() {
		isComplete = true;

		if (objectives == null) {
			return;
		}

		objectives.OnObjectiveComplete(this);
	}
}
