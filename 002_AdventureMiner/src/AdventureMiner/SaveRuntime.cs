namespace AdventureMiner
{
    /// <summary>
    /// What the running game is at.
    /// </summary>
    public class SaveRuntime
    {
        public static SaveRuntime Current { get; } = new SaveRuntime();

        public int CurrentZoneLevelInCustomIndex => Zone.Current.id;
    }
}
