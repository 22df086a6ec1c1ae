namespace AdventureMiner
{
    /// <summary>
    /// Writes the game state to disk.
    /// </summary>
    public class GameStateMaster
    {
        public static GameStateMaster Instance { get; } = new GameStateMaster();

        public void Save()
        {
            SaveAndLoad.Save();
        }
    }
}
