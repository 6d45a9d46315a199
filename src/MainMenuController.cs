using UnityEngine;

/// <summary>
/// The MainMenu scene's controller: continues the saved game, or else opens the menu panel as the
/// main menu.
/// </summary>
public class MainMenuController : MonoBehaviour
{
    /// <summary>
    /// Set when New Game is confirmed and cleared once the new game has started.
    /// </summary>
    public static bool shouldStartNewGame;

    void Start()
    {
        if (AutoSave.HasSavedGame())
        {
            AutoSave.LoadGame();
        }
        else
        {
            // Opened without saving: a save of MainMenu would load MainMenu again.
            PausePanel pausePanel = Singleton<PausePanel>.Instance;
            pausePanel.StartCoroutine(pausePanel.SetPausePanelState(true, false, false));
        }
    }
}
