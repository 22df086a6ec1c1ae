/*
 * Tracks one current screen. Closing any screen hides it, and Current is cleared only when it was
 * that screen.
 */
namespace AdventureMiner
{
    /// <summary>
    /// Knows the screen that shows and closes it.
    /// </summary>
    public class ScreenUIManager
    {
        public static ScreenUIManager Instance { get; } = new ScreenUIManager();

        /// <summary>
        /// Set by callers; this class only clears it.
        /// </summary>
        public ScreenUI Current { get; set; }

        public void CloseScreen(ScreenUI screen)
        {
            screen.HideScreen();
            if (Current == screen)
                Current = null;
        }

        public void CloseCurrentScreen(bool closeWithOpenScreen)
        {
            if (Current != null)
                CloseScreen(Current);
        }
    }
}
