using System.Collections.Generic;
using UnityEngine;

namespace ValtaRio.Demolition
{
    // Token: 0x020000A1 RID: 161
    public class Demolitionable : MonoBehaviour
    {
        /// <summary>
        /// Unity stores serialized values by field name, so renaming any of these fields drops the
        /// values already set on scenes and prefabs unless FormerlySerializedAs is added.
        /// </summary>
        [SerializeField]
        private int quantityLayers;

        [SerializeField]
        private float layerStability;

        [SerializeField]
        private float partStability;

        [SerializeField]
        private float rotationWhenStable;

        [SerializeField]
        private float stabilityPerLayerBonus;

        [SerializeField]
        private bool debugStability;

        [SerializeField]
        private bool useStability;

        [SerializeField]
        private List<int> layerParts;

        [SerializeField]
        private List<int> originalParts;

        /// <summary>
        /// Without SerializeField these private lists are not saved with the object and exist only
        /// at runtime.
        /// </summary>
        private List<DemolitionablePart> demolitionableParts;

        private List<DemolitionablePart> destroyedParts;

        // Token: 0x17000062 RID: 98
        public float DestroyedPercentage
        {
            get
            {
                return 0f;
            }
        }

        // Token: 0x06000369 RID: 873
        private void OnCrash(DemolitionablePart part)
        {
        }

        // Token: 0x0600036A RID: 874
        private void Start()
        {
        }

        // Token: 0x0600036B RID: 875
        private void GenerateDemolitionableParts()
        {
        }

        // Token: 0x0600036C RID: 876
        private void FindDestPartsLayers(List<DemolitionablePart> demolitionableParts)
        {
        }
    }
}
