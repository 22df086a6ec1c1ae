using UnityEngine.Events;

namespace AdventureMiner
{
    /// <summary>
    /// Tells when the ore storage is full.
    /// </summary>
    public static class OreHunter
    {
        public static readonly UnityEvent onStorageLimitReachedEvent = new UnityEvent();
    }
}
