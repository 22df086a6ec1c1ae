/*
 * Fires a ball prefab from the main camera toward whatever the pointer ray hits. The shot happens
 * when a touch or the left mouse button is released.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;

namespace ValtaRio.Demolition
{
    public class TouchToShoot : MonoBehaviour
    {
        #region Private Fields

        [SerializeField] GameObject ballGameObject;
        [SerializeField] float force;

        /// <summary>
        /// Added in world space to the camera position, so it does not turn with the camera.
        /// </summary>
        [SerializeField] Vector3 startOffset = new Vector3(0, 0, 5f);

        #endregion

        #region Additional Fields

        Vector2 inputStartPosition;

        #endregion

        #region Methods

        void TouchStart()
        {
            RaycastHit hit = new RaycastHit();
            GameObject g;

            // The ray comes from Input.mousePosition in both the touch and mouse paths and reaches
            // 5000 units. A miss spawns nothing.
            if (Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out hit, 5000))
            {
                g = Instantiate(ballGameObject, Camera.main.transform.position + startOffset, Camera.main.transform.rotation);

                // The direction is not normalized, so farther targets get a stronger push. A hit
                // 20 units away with force 10 gives a force of magnitude 200.
                Vector3 direction = hit.point - g.transform.position;
                g.GetComponent<Rigidbody>().AddForce(direction * force);
            }
        }

        void Update()
        {
            // A touch also raises mouse events, so the mouse is read only without touches
            if (Input.touchCount > 0)
                TouchUpdate();
            else
                MouseUpdate();
        }

        void TouchUpdate()
        {
            if (Input.touchCount > 0)
            {
                Touch touch = Input.touches[0];

                // Only the first touch is read, and the shot fires on Ended, not on Began.
                if (touch.phase == TouchPhase.Began)
                {
                    InputStarted(touch.position);

                }

                else if (touch.phase == TouchPhase.Ended)
                {
                    TouchStart();
                }
            }
        }

        void MouseUpdate()
        {
            if (Input.GetMouseButtonDown(0))
            {
                InputStarted(Input.mousePosition);
            }
            else if (Input.GetMouseButtonUp(0))
            {
                TouchStart();
            }
        }

        void InputStarted(Vector2 _inputPos)
        {
            inputStartPosition = _inputPos;
        }
        #endregion
    }
}
