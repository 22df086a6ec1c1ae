using UnityEngine;

namespace AdventureMiner
{
    /// <summary>
    /// The burst of money shown when coins are given.
    /// </summary>
    public class MoneyVisual : MonoBehaviour
    {
        public static MoneyVisual Instance { get; private set; }

        [SerializeField] private ParticleSystem moneyEffect;

        private void Awake()
        {
            Instance = this;
        }

        public void PlayMoneyEffect()
        {
            moneyEffect.Play();
        }
    }
}
