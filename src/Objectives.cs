/*
 * Collects the Objective components on its own GameObject and notifies registered listeners once
 * all of them report complete, or at once through TriggerEarlyFinish.
 */
using System.Collections.Generic;
using UnityEngine;

public class Objectives : MonoBehaviour {
	private Objective[] list;

	private bool allComplete;
	public bool AllComplete { get { return allComplete; } }

	public delegate void OnAllObjectiveCompleteDelegate();
	private List<OnAllObjectiveCompleteDelegate> listeners = new List<OnAllObjectiveCompleteDelegate>();
	public void AddListener(OnAllObjectiveCompleteDelegate del) {
		listeners.Add(del);
	}
	public void RemoveListener(OnAllObjectiveCompleteDelegate del) {
		listeners.Remove(del);
	}

	private void Start() {
		list = GetComponents<Objective>();
	}

	/// <summary>
	/// Each call rechecks all objectives, so listeners fire on every call made while all are
	/// complete; with no objectives the first call fires them.
	/// </summary>
	public void OnObjectiveComplete(Objective objective) {
		allComplete = false;

		foreach (Objective value in list) {
			if (!value.IsComplete) return;
		}

		allComplete = true;
		// A listener must not add or remove listeners while being called, since the list is
		// enumerated with foreach.
		foreach (OnAllObjectiveCompleteDelegate del in listeners) {
			del();
		}
	}

	public void TriggerEarlyFinish() {
		allComplete = true;
		foreach (OnAllObjectiveCompleteDelegate del in listeners) {
			del();
		}
	}
}
