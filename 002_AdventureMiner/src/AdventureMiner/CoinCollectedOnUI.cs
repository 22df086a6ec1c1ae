/*
 * Shows the coin-gain popup beside the currency HUD: while a popup plays, the CurrencyHUD on the
 * same GameObject is hidden, and Hide brings it back. Amounts can be written at once, counted up
 * frame by frame, or sent as a flying-coin particle effect toward the currency text, and shown
 * amounts are scaled by InGameManager's EarningMultiplier. The first instance to wake is kept in a
 * static field so the static ShowWithPunchAnimation can reach it.
 */
using System.Collections;
using UnityEngine;
using TMPro;


namespace AdventureMiner
{
    public class CoinCollectedOnUI : MonoBehaviour
    {
        private static CoinCollectedOnUI _instance;

        [SerializeField] private GameObject holder = null;
        [SerializeField] private TextMeshProUGUI valueText = null;
        [SerializeField] private ParticleSystem flyingCoins = null;
        private bool initialized;
        private Animator anim;
        private CurrencyHUD currencyHud;
        private static CoinCollectedOnUI instance
        {
            get
            {
                return _instance;
            }
        }

        public void Awake()
        {
            // A second instance removes only this component, not its GameObject, and skips the
            // setup below.
            if (instance != null)
            {
                Destroy(this);
                return;
            }

            _instance = this;

            // The Animator is read from the holder child, while CurrencyHUD must sit on this same
            // GameObject or every Show method throws on the null reference.
            anim = holder.GetComponent<Animator>();

            currencyHud = GetComponent<CurrencyHUD>();
        }

        IEnumerator AnimationCoroutine(int from, int to, float time, string additionalChar = "+")
        {
            float timePassed = 0;

            while (timePassed < time)
            {
                timePassed += Time.deltaTime;

                // Mathf.Lerp clamps its factor to 0 to 1, so counting 100 to 200 over 0.5 s shows
                // 150 after 0.25 s and never passes 200; the line after the loop also covers a
                // time of zero or less, when the loop body never runs.
                int currentNumber = (int)Mathf.Lerp(from, to, timePassed / time);

                valueText.text = additionalChar + currentNumber;

                yield return null;
            }

            valueText.text = additionalChar + to;
        }

        IEnumerator ShowFlyingCoins(int value, float time)
        {
            yield return new WaitForSeconds(.35f);

            double multiplier = InGameManager.instance.EarningMultiplier;

            int finalValue = (int)System.Math.Round(multiplier * value, System.MidpointRounding.AwayFromZero);

            // Each call makes a fresh copy of the flying-coin prefab under this object's parent,
            // draws it at sortingOrder 1, and has its CoinController fly from this popup toward
            // the world point under the currency text for the given time.
            var flyingCoinInst = Instantiate(flyingCoins.gameObject, transform.parent, false);

            var coinControl = flyingCoinInst.GetComponentInChildren<CoinController>();

            flyingCoinInst.GetComponentInChildren<ParticleSystemRenderer>().sortingOrder = 1;

            coinControl.gameObject.SetActive(true);

            coinControl.Initialize(transform.position, Camera.main.ScreenToWorldPoint(currencyHud.CurrencyPosition), time);
        }


        public void ShowEndLevelFlyingCoins(int value, float time)
        {
            StartCoroutine(ShowFlyingCoins(value, time));
        }

        public void ShowWithIncreaseValueAnimation(int from, int to, float time)
        {
            // Equal values mean no change, so nothing plays and the HUD stays visible.
            if (from == to)
                return;

            anim.Play("CoinCollected");

            StartCoroutine(AnimationCoroutine(from, to, time));

            currencyHud.gameObject.SetActive(false);
        }

        public void Show(int value, string additionalChar = "+")
        {
            if (value == 0)
                return;
            double multiplier = InGameManager.instance.EarningMultiplier;

            anim.Play("CoinCollected");

            // Rounding is away from zero, so value 5 at multiplier 1.5 gives 7.5 and shows +8; a
            // value of 0 returns earlier with the HUD left visible.
            valueText.text = additionalChar + System.Math.Round(multiplier * value, System.MidpointRounding.AwayFromZero);

            currencyHud.gameObject.SetActive(false);
        }

        public void Hide()
        {
            currencyHud.gameObject.SetActive(true);
        }

        public static void ShowWithPunchAnimation(double value, string additionalChar = "+")
        {
            double multiplier = InGameManager.instance.EarningMultiplier;

            instance.anim.Play("CoinCollected");
            // Math.Round without a mode rounds halves to even, so 2.5 shows as 2 here where Show
            // would print 3; this static call depends on Awake having set the instance.
            instance.valueText.text = additionalChar + System.Math.Round(multiplier * value);

            instance.currencyHud.gameObject.SetActive(false);
        }
    }
}
