/*
 * Counts the slider down from its starting value to zero at 1/speed per second, then hides the
 * object; e.g. a value of 1 with speed 2 takes 2 seconds.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace AdventureMiner
{
    public class ScreenLoader : MonoBehaviour
    {
        [SerializeField] private Slider slider;
        [SerializeField] private float speed;

        private IEnumerator Start()
        {
            while(slider.value > 0)
            {
                slider.value -= Time.deltaTime / speed;
                yield return null;
            }

            gameObject.SetActive(false);
        }
    }
}
