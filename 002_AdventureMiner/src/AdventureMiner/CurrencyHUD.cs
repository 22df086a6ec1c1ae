/*
 * Keeps the currency label in step with PlayerEvents.OnCurrencyChanged, scaling each value by the
 * earning multiplier and passing it through Currency.Multiplier before display. When animateChange
 * is set, each change restarts a coroutine that counts from the old to the new scaled value.
 * Initialize attaches the handler once and draws the current value, so it can be called from
 * outside before Awake without attaching twice.
 */
using System.Collections;
using UnityEngine;
using TMPro;

namespace AdventureMiner
{
    public class CurrencyHUD : MonoBehaviour
    {
        [SerializeField] private TextMeshProUGUI currencyText = null;
        [SerializeField] private float animationTime = 0;

        [SerializeField] private bool animateChange = false;

        private bool initialized = false;

        public bool IsAnimated => animateChange;

        // Where the currency shows on screen.
        public Vector3 CurrencyPosition => currencyText.transform.position;

        private void Awake()
        {
            Initialize();
        }

        private void OnDestroy()
        {
            PlayerEvents.OnCurrencyChanged -= CurrencyChanged;
        }

        private void CurrencyChanged(double oldValue, double newValue)
        {
            double multiplier = InGameManager.instance.EarningMultiplier;

            // The final value is written first; if animated, the coroutine then restarts from the
            // old value so the label counts up, and StopAllCoroutines keeps only one count
            // running.
            currencyText.text = Currency.Multiplier((int)System.Math.Round(multiplier * newValue));

            if (IsAnimated)
            {
                StopAllCoroutines();

                StartCoroutine(AnimationCoroutine(multiplier * oldValue, multiplier * newValue, animationTime));
            }
        }

        IEnumerator AnimationCoroutine(double from, double to, float time)
        {
            float timePassed = 0;

            while(timePassed < time)
            {
                timePassed += Time.deltaTime;

                // Values pass through float for Lerp, so very large amounts lose precision while
                // counting; the line after the loop writes the rounded double target.
                int currentNumber = (int)Mathf.Lerp((float)from, (float)to, timePassed / time);

                currencyText.text = Currency.Multiplier(currentNumber);

                yield return null;
            }

            currencyText.text = Currency.Multiplier((int)System.Math.Round(to));
        }

        public void Initialize()
        {
            if (!initialized)
            {
                initialized = true;

                PlayerEvents.OnCurrencyChanged += CurrencyChanged;

                // Passing the current value as both old and new draws it at once; with animation
                // on, the count has equal ends and shows a constant number.
                CurrencyChanged(Currency.Value, Currency.Value);
            }
        }

        public void SetAnimationTime(float time)
        {
            animationTime = time;
        }
        public void AnimateChange(double from, double to, float time)
        {
            // Does nothing unless animateChange is set; each call searches the scene for a
            // CoinCollectedOnUI and truncates both doubles to int, so 12.9 becomes 12.
            if(IsAnimated)
            FindObjectOfType<CoinCollectedOnUI>().ShowWithIncreaseValueAnimation((int)from, (int)to, time);

        }
    }
}
