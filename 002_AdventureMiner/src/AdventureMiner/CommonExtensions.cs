using System;
using System.Collections;
using System.Collections.Generic;
using AdventureMiner;
using UnityEngine;

namespace Easy.Common
{
    /// <summary>
    /// How far an animator state has run, 0 at its start and 1 at its end.
    /// </summary>
    public struct AnimationProgress
    {
        public float NormalizedTime;
    }

    /// <summary>
    /// Small helpers the Miner leans on: coroutine timers, component lookups, particle fades and the
    /// special-effect flags.
    /// </summary>
    public static class CommonExtensions
    {
        public static void MustStop(this Coroutine coroutine, MonoBehaviour owner)
        {
            if (coroutine != null)
                owner.StopCoroutine(coroutine);
        }

        public static Coroutine WaitForSeconds(this MonoBehaviour owner, float seconds, Action then)
        {
            return owner.StartCoroutine(Wait(seconds, then));
        }

        private static IEnumerator Wait(float seconds, Action then)
        {
            yield return new WaitForSeconds(seconds);
            then();
        }

        public static T MustGetComponentInChildren<T>(this GameObject gameObject)
        {
            T component = gameObject.GetComponentInChildren<T>(true);
            if (component == null)
                throw new MissingComponentException(gameObject.name + " has no " + typeof(T).Name);
            return component;
        }

        public static bool IsEmpty<T>(this List<T> list)
        {
            return list.Count == 0;
        }

        /// <summary>
        /// Whether the component's animator is in the named state and has not finished it.
        /// </summary>
        public static bool GetAnimatorState(this Component component, string stateName, out AnimatorStateInfo state, out AnimationProgress progress)
        {
            Animator animator = component.GetComponentInChildren<Animator>();
            state = animator != null ? animator.GetCurrentAnimatorStateInfo(0) : default;
            progress = new AnimationProgress { NormalizedTime = Mathf.Clamp01(state.normalizedTime) };
            return animator != null && state.IsName(stateName) && state.normalizedTime < 1f;
        }

        /// <summary>
        /// Fades the particles' material alpha over the given time.
        /// </summary>
        public static IEnumerator FadeTo(this ParticleSystem particles, float alpha, float time)
        {
            Material material = particles.GetComponent<ParticleSystemRenderer>()?.material;
            if (material == null)
                yield break;
            Color from = material.color;
            for (float t = 0f; t < time; t += Time.deltaTime)
            {
                material.color = new Color(from.r, from.g, from.b, Mathf.Lerp(from.a, alpha, t / time));
                yield return null;
            }
            material.color = new Color(from.r, from.g, from.b, alpha);
        }

        /// <summary>
        /// Tints the particles from one colour to another over the given time, then calls back.
        /// </summary>
        public static void FadeToColors(this ParticleSystem particles, Color from, Color to, float time, Action onComplete)
        {
            Material material = particles.GetComponent<ParticleSystemRenderer>()?.material;
            LeanTween.value(particles.gameObject, 0f, 1f, time)
                .setOnUpdate(t => { if (material != null) material.color = Color.Lerp(from, to, t); })
                .setOnComplete(onComplete);
        }

        public static void SetFlag(ref this SpecialEffectType effects, SpecialEffectType flag, bool on)
        {
            effects = on ? effects | flag : effects & ~flag;
        }

        /// <summary>
        /// Seconds the longest of the effects still lasts.
        /// </summary>
        public static float DurationEffect(this SpecialEffectType effects)
        {
            int longest = 0;
            foreach (SpecialEffectType flag in Enum.GetValues(typeof(SpecialEffectType)))
                if (flag != SpecialEffectType.None && effects.HasFlag(flag))
                    longest = Math.Max(longest, EquippedBonusesManager.ActualValueFor(flag));
            return longest;
        }

        /// <summary>
        /// Starts the effect on the miner again for the given seconds, at double strength.
        /// </summary>
        public static void MustResume(this SpecialEffectType effect, int seconds, Miner miner)
        {
            if (effect == SpecialEffectType.None || seconds <= 0)
                return;
            if (effect.HasFlag(SpecialEffectType.Velocity))
                miner.ChangeSpeedForTime(2f, seconds);
            if (effect.HasFlag(SpecialEffectType.Damage))
                miner.ChangeStrengthForTime(2f, seconds);
            if (effect.HasFlag(SpecialEffectType.Reach))
                miner.ChangeReachForTime(2f, seconds);
            if (effect.HasFlag(SpecialEffectType.ExtraGold))
                miner.ChangeDoubleOresForTime(seconds);
            if (effect.HasFlag(SpecialEffectType.Magnet))
                miner.ApplyMagnetBuffForTime(seconds);
        }
    }
}
