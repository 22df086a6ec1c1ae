/*
 * Sets a GameObject's layer from a LayerMask, and optionally the layer of all its descendants, by
 * turning the mask into a layer index.
 */
using UnityEngine;

namespace AdventureMiner {
    public class LayerApplier : MonoBehaviour {
        [SerializeField] private LayerMask layer;
        [SerializeField] private bool applyToChildren;

        private void Awake() {
            ApplyLayer(this.gameObject);
            if (!applyToChildren) return;
            
            var children = this.gameObject.GetComponentsInChildren<Transform>();
            
            for (int i = 0; i < children.Length; i++) {
                ApplyLayer(children[i].gameObject);
            }
        }

        private void ApplyLayer(GameObject obj) {
            obj.layer = ToLayer(layer.value);
        }

        public static void ApplyLayerStatic(GameObject obj, LayerMask layer) {
            obj.layer = ToLayer(layer.value);
        }
        
        /// <summary>
        /// Returns the index of the highest set bit by shifting right until one bit remains. Mask 8
        /// shifts 8 to 4 to 2 to 1, giving layer 3. A zero or negative mask gives 31.
        /// </summary>
        public static int ToLayer(int bitmask) {
            int result = bitmask > 0 ? 0 : 31;
            
            while (bitmask > 1) {
                bitmask = bitmask >> 1;
                result++;
            }
            
            return result;
        }
    }
}
