/*
 * Pushes a wrecking ball Rigidbody with a mouse swipe, allowing one push at a time. Pushing is
 * enabled again only after the ball enters a trigger tagged Respawn, where drag is ramped back up.
 */
using UnityEngine;

namespace ValtaRio.Demolition
{
    public class WreckingBallExample : MonoBehaviour
    {
        #region Inspector Fields

        [SerializeField] Rigidbody rb;
        #endregion

        #region Private Fields

        Vector3 rbSpeed;
        [Header("MOVEMENT")]
        [SerializeField] float forcePower = 50000f;
        [SerializeField] float minimumDistToSwipe = 0.1f;
        [Header("DRAG")]
        [SerializeField] float maxDrag = 10f;
        [SerializeField] float timeToRecoverDrag = 0.2f;
        [SerializeField] float timeToWait = 0.6f;
        float zValue;
        Vector2 initialTouchPos;
        Vector2 endTouchPos;
        bool canAddForce = true;

        #endregion

        #region Methods

        void Update()
        {
            MouseInput();
        }

        void MouseInput()
        {
            if (Input.GetMouseButtonDown(0))
            {
                initialTouchPos = Input.mousePosition;
            }
            else if (Input.GetMouseButtonUp(0))
            {
                endTouchPos = Input.mousePosition;
                // Swipe length is measured in screen pixels between press and release.
                float swipeMagnitude = (endTouchPos - initialTouchPos).magnitude;
                if (canAddForce && swipeMagnitude > minimumDistToSwipe)
                {
                    // Force scales with swipe length along the object's down axis. A 100 pixel
                    // swipe with forcePower 50000 applies a force of 5,000,000.
                    rb.AddForce(-transform.up * forcePower * swipeMagnitude);
                    // Stays false until RestoreDrag finishes its ramp.
                    canAddForce = false;
                }
            }
        }

        System.Collections.IEnumerator RestoreDrag()
        {
            // After timeToWait seconds, drag rises linearly from 0 toward maxDrag over
            // timeToRecoverDrag seconds. With 0.2 s and maxDrag 10, drag is about 5 at 0.1 s.
            yield return new WaitForSeconds(timeToWait);

            float timer = 0f;
            while (timer < timeToRecoverDrag)
            {
                rb.drag = Mathf.Lerp(0f, maxDrag, (timer / timeToRecoverDrag));
                timer += Time.deltaTime;
                yield return null;
            }
            canAddForce = true;
            yield break;
        }

        void OnTriggerEnter(Collider other)
        {
            if (other.CompareTag("Respawn"))
            {
                // Stopping by name first restarts the ramp instead of running two ramps at once.
                // StopCoroutine with a name only stops coroutines started by that name, which is
                // how this one is started.
                StopCoroutine(nameof(RestoreDrag));
                StartCoroutine(nameof(RestoreDrag));
            }
        }
        #endregion
    }
}
