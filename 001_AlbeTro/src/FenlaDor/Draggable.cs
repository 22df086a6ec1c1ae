/*
 * Moves this object with the mouse from a call to Drag until the left mouse button is released,
 * keeping the offset between cursor and object from when the drag began.
 */
using UnityEngine;

namespace FenlaDor
{
    public class Draggable : MonoBehaviour
    {
        private bool dragIsActive = false;
        private Vector3 dragOffset = new Vector3();

        public void Drag()
        {
            dragOffset = transform.position - Input.mousePosition;
            dragIsActive = true;
        }

        private void Update()
        {
            if (dragIsActive)
            {
                transform.position = Input.mousePosition + dragOffset;
            }

            if (Input.GetMouseButtonUp(0))
                dragIsActive = false;
        }
    }
}
