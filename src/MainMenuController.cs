public class MainMenuController
{
    /// <summary>
    /// Set when New Game is confirmed and cleared once the new game has started.
    /// </summary>
    public static bool shouldStartNewGame;
}
