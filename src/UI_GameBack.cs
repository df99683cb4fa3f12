/*
 * Passes a back action to the scene's Game, and does nothing when there is none.
 */
using UnityEngine;

public class UI_GameBack : MonoBehaviour
{
    public void OnBack()
    {
        Game game = FindObjectOfType<Game>();
        if (game == null)
        {
            return;
        }

        game.OnGameBack();
    }
}
