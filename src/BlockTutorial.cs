using UnityEngine;

/// <summary>
/// Tutorial settings read by WaveState: the wave timer waits while breaks are still needed, or for
/// each new wave.
/// </summary>
public class BlockTutorial : MonoBehaviour {
	public int breaksNeeded;
	public bool alwaysPauseForNewWave;
}
