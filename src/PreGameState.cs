/*
 * Holds the game on the pre-game screens: on enter it disables the wave spawner and enables every
 * UI_PreGame, and on exit it disables them again.
 */
using UnityEngine;

public class PreGameState : BaseGameState
{
    protected override void OnEnter()
    {
        // The flag is cleared first so that a true value left from an earlier visit does not
        // count; OnUpdate raises it again.
        SetStateFlag("PreGameState_done", false);

        BlockWaveSpawner spawner = FindObjectOfType<BlockWaveSpawner> ();

        if (spawner != null) {
            spawner.enabled = false;
        }

        UI_PreGame[] preGameScreens = FindObjectsOfType<UI_PreGame> ();

        foreach (UI_PreGame ui in preGameScreens) {
            ui.enabled = true;
        }
    }

    protected override void OnUpdate()
    {
        SetStateFlag("PreGameState_done", true);
    }

    protected override void OnExit()
    {
        UI_PreGame[] preGameScreens = FindObjectsOfType<UI_PreGame> ();

        foreach (UI_PreGame ui in preGameScreens) {
            ui.enabled = false;
        }
    }
}
