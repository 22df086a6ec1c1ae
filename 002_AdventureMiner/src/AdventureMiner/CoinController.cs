using System.Collections;
using UnityEngine;

namespace AdventureMiner
{
    /// <summary>
    /// Flies collected coins from one point to another over a time, then hides them.
    /// </summary>
    public class CoinController : MonoBehaviour
    {
        public void Initialize(Vector3 from, Vector3 to, float time)
        {
            StartCoroutine(Fly(from, to, time));
        }

        private IEnumerator Fly(Vector3 from, Vector3 to, float time)
        {
            for (float t = 0f; t < time; t += Time.deltaTime)
            {
                transform.position = Vector3.Lerp(from, to, t / time);
                yield return null;
            }
            transform.position = to;
            gameObject.SetActive(false);
        }
    }
}
