// Stand-in for LeanTween, which no registry serves: LeanTween.value runs from one number to another
// over time through the engine stand-in's loop, with the eases, delay and callbacks the scripts use.
// A tween whose game object is destroyed stops.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class LTDescr
{
    internal GameObject owner;
    internal float from, to, time, delay, passed;
    internal Func<float, float> ease = t => t;
    internal Action<float> onUpdate;
    internal Action onComplete;

    public LTDescr setEaseLinear() { ease = t => t; return this; }
    public LTDescr setEaseInOutCubic() { ease = t => t < 0.5f ? 4f * t * t * t : 1f - Mathf.Pow(-2f * t + 2f, 3f) / 2f; return this; }
    public LTDescr setDelay(float delay) { this.delay = delay; return this; }
    public LTDescr setOnUpdate(Action<float> onUpdate) { this.onUpdate = onUpdate; return this; }
    public LTDescr setOnComplete(Action onComplete) { this.onComplete = onComplete; return this; }

    /// <summary>Moves time on; true once finished.</summary>
    internal bool Advance(float dt)
    {
        if (!owner) return true;
        passed += dt;
        if (passed < delay) return false;
        float t = time <= 0f ? 1f : Mathf.Clamp01((passed - delay) / time);
        onUpdate?.Invoke(from + (to - from) * ease(t));
        if (t < 1f) return false;
        onComplete?.Invoke();
        return true;
    }
}

public static class LeanTween
{
    static readonly List<LTDescr> active = new List<LTDescr>();
    static Runner runner;

    class Runner : MonoBehaviour
    {
        void Update()
        {
            foreach (var d in active.ToList())
                if (d.Advance(Time.deltaTime)) active.Remove(d);
        }
    }

    public static LTDescr value(GameObject gameObject, float from, float to, float time)
    {
        if (!runner)
        {
            active.Clear();
            var go = new GameObject("~LeanTween");
            UnityEngine.Object.DontDestroyOnLoad(go);
            runner = go.AddComponent<Runner>();
        }
        var d = new LTDescr { owner = gameObject, from = from, to = to, time = time };
        active.Add(d);
        return d;
    }
}
