using System;

namespace AdventureMiner
{
    /// <summary>
    /// Game-wide events sent by name or by kind.
    /// </summary>
    public static class EventManager
    {
        public static Action<string> OnEventFromListener;
        public static Action OnPickaxeApppear;
        public static Action OnPickaxeApppearComplete;

        public static void SendEventFromListener(string eventName)
        {
            OnEventFromListener?.Invoke(eventName);
        }
    }
}
