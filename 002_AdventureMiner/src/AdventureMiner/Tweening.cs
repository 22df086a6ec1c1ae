/*
 * Fades each renderer under an object from opacity 1 to 0 over FadeTime, and destroys the object
 * once that same time has passed.
 */
using UnityEngine;

namespace AdventureMiner
{
    /// <summary>
    /// Short fades shared by several objects.
    /// </summary>
    public static class Tweening
    {
        public const float FadeTime = 0.5f;

        public static void FadeAndDestroy(GameObject target)
        {
            foreach (Renderer renderer in target.GetComponentsInChildren<Renderer>())
                LeanTween.value(target, 1f, 0f, FadeTime).setOnUpdate(alpha => renderer.SetOpacity(alpha));
            Object.Destroy(target, FadeTime);
        }
    }
}
