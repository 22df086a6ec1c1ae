namespace AdventureMiner
{
    /// <summary>
    /// The game's analytics milestones, sent as design events.
    /// </summary>
    public class AnalyticsManager
    {
        public static AnalyticsManager Instance { get; } = new AnalyticsManager();

        public void OnTutorialComplete(string tutorial)
        {
            GameAnalyticsLogs.LogCustomEvent("Tutorial:" + tutorial + ":Complete");
        }
    }
}
