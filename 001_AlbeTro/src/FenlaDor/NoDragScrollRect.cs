/*
 * A ScrollRect whose content no longer moves on pointer drags.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace FenlaDor
{
    public class NoDragScrollRect : ScrollRect
    {
        public override void OnDrag(PointerEventData eventData)
        {
            // NoDrag
        }
    }
}
