/*
 * Marks a physics part that can crash. PartAwake must be called to copy the object's layer, a
 * stability value and the settings. After that, Update crashes the part once Stability drops to
 * zero, and BeCrashed moves it to layer 10, flags it and raises Crash. A crashed layer-8 part that
 * hits another layer-8 part fades out and is destroyed, while a hit from any other Rigidbody
 * crashes the part at once.
 */
using System;
using System.Collections;
using UnityEngine;

namespace ValtaRio.Demolition
{
    /// <summary>
    /// Attach this script onto any part that you want to be Demolitionable
    /// </summary>
    [RequireComponent(typeof(BoxCollider))]
    [RequireComponent(typeof(Rigidbody))]

    public class DemolitionablePart : MonoBehaviour
    {
        #region Public Fields

        /// <summary>
        /// Holds the layer copied in PartAwake. BeCrashed changes gameObject.layer to 10 but not
        /// this field.
        /// </summary>
        [HideInInspector] public int Layer = 8;
        [HideInInspector] public float Stability;
        [HideInInspector] public Rigidbody Rigidbody;
        [HideInInspector] public bool IsCrashed = false;
        /// <summary>
        /// Receives this part for a cascade crash and null for a direct one.
        /// </summary>
        [HideInInspector] public Action<DemolitionablePart> Crash;
        [HideInInspector] public bool FadeAfterTime = false;

        #endregion

        #region Private Fields

        float timeToFade;
        float torqueStrength;
        float rotationWhenStable;
        bool debugStability;
        bool useStability;

        #endregion

        #region Methods

        public void Collision(GameObject obj)
        {
            if (obj.GetComponent<DemolitionablePart>() != null)
            {
                DemolitionablePart demolPart = obj.GetComponent<DemolitionablePart>();

                // Uses the Layer field, not gameObject.layer, so a part crashed after PartAwake
                // still counts as layer 8 here.
                if (Layer == 8 && IsCrashed && demolPart.Layer == 8)
                {
                    StartCoroutine(FadeOut());
                }
            }
            // A body that is not a part, such as a thrown ball, crashes the part it strikes
            else if (obj.GetComponent<Rigidbody>() != null)
            {
                BeCrashed();
            }
        }

        public void PartAwake(float partStability, float rotationWhenStable, bool debugStability, bool useStability)
        {
            Layer = gameObject.layer;
            Stability = partStability;
            Rigidbody = GetComponent<Rigidbody>();
            this.rotationWhenStable = rotationWhenStable;
            this.debugStability = debugStability;
            this.useStability = useStability;
        }

        public void BeCrashed(bool cascade = false)
        {
            // Later calls do nothing. This covers Update calling every frame while Stability stays
            // at or below zero.
            if (IsCrashed) return;
            gameObject.layer = 10;
            IsCrashed = true;
            Crash?.Invoke(cascade ? this : null);
        }

        /// <summary>
        /// Coroutine to fade out and destroy the crashed part
        /// </summary>
        IEnumerator FadeOut()
        {
            // Waits timeToFade seconds, then about one more second counted frame by frame, before
            // destroying the object.
            yield return new WaitForSeconds(timeToFade);
            float counter = 1f;
            while (counter > 0f)
            {
                yield return null;
                counter -= Time.deltaTime;
            }
            Destroy(gameObject);
        }

        void OnCollisionEnter(Collision collision)
        {
            Collision(collision.gameObject);
        }

        void Update()
        {
            // Destroy takes effect at the end of the frame, so the stability checks below still
            // run this frame.
            if (transform.position.y < -50)
            {
                Destroy(gameObject);
            }
            if (useStability)
            {
                if (Stability <= 0)
                {
                    // A part whose copied layer was 10 crashes without cascade. Any other layer
                    // passes cascade, so Crash receives this part.
                    if (Layer == 10)
                        BeCrashed();
                    else
                        BeCrashed(true);
                }
                else if (gameObject.layer == 8 && Stability >= 25)
                {
                    // Only a standing part (current layer 8) with Stability of 25 or more is eased
                    // back toward upright. The rate per frame is Time.deltaTime times
                    // rotationWhenStable.
                    transform.rotation = Quaternion.Slerp(transform.rotation, Quaternion.identity, Time.deltaTime * rotationWhenStable);
                }
            }
        }
        #endregion
    }
}
