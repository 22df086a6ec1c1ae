/*
 * Declares per-frame touch and mouse update hooks, plus start, ongoing and end callbacks that each
 * receive the input position as a Vector2.
 */
using UnityEngine;

namespace ValtaRio.FenlaDor
{
    public interface ITouchInputHandler
    {
        void TouchUpdate();
        void MouseUpdate();
        void InputStarted(Vector2 inputPos);
        void InputRuntime(Vector2 inputPos);
        void InputEnded(Vector2 inputPos);
    }
}
