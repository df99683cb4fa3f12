/*
 * Objective completed through OnAllCleared, which simply calls OnComplete.
 */
using UnityEngine;

public class Objective_ClearAllBlockWaves : Objective {
	public void OnAllCleared() {
		OnComplete();
	}
}
