/*
 * Static event hubs: the Send methods invoke whatever handlers are subscribed, and do nothing when
 * none are.
 */
using System;

namespace AdventureMiner
{
    /// <summary>
    /// Game-wide events sent by name or by kind.
    /// </summary>
    public static class EventManager
    {
        /// <summary>
        /// Carries only an event name, so each listener decides by the string whether to act.
        /// </summary>
        public static Action<string> OnEventFromListener;
        public static Action OnPickaxeAppear;
        public static Action OnPickaxeAppearComplete;
        public static Action<bool> OnOptionsScreenActiveChanged;

        public static void Send_OnOptionsScreenActiveChanged(bool active)
        {
            OnOptionsScreenActiveChanged?.Invoke(active);
        }

        public static void SendEventFromListener(string eventName)
        {
            OnEventFromListener?.Invoke(eventName);
        }
    }
}
