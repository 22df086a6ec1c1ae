/*
 * Tracks how much of a structure built from child DemolitionablePart components is destroyed and,
 * when stability is enabled, recomputes every surviving part's Stability after each crash. On
 * Start the parts are collected, initialised, subscribed to Crash and sorted into height layers,
 * then one pass runs before anything has crashed. Each pass walks the layers bottom up, so losses
 * in lower layers weaken all layers above them.
 */
using System.Collections.Generic;
using UnityEngine;

namespace ValtaRio.Demolition
{
    public class Demolitionable : MonoBehaviour
    {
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

        private List<DemolitionablePart> demolitionableParts;

        private List<DemolitionablePart> destroyedParts;

        public float DestroyedPercentage
        {
            get
            {
                // Counts destroyed entries against all parts, so 3 destroyed of 12 gives 25.
                return demolitionableParts.Count == 0 ? 0f : 100f * destroyedParts.Count / demolitionableParts.Count;
            }
        }

        private void OnCrash(DemolitionablePart part)
        {
            // Entries that compare equal to null, as destroyed Unity objects do, count as
            // destroyed along with crashed parts.
            destroyedParts = demolitionableParts.FindAll(p => p == null || p.IsCrashed);
            if (!useStability) return;
            // Each layer stands on the ones below: its parts lose stability for the largest share of
            // parts gone from any layer beneath them, and lower layers get the per-layer bonus.
            float lostBelow = 0f;
            for (int layer = 0; layer < quantityLayers; layer++)
            {
                int left = 0;
                for (int i = 0; i < demolitionableParts.Count; i++)
                {
                    DemolitionablePart p = demolitionableParts[i];
                    if (layerParts[i] != layer || p == null || p.IsCrashed) continue;
                    // With partStability 10, bonus 2 and 3 layers, an intact bottom layer gets 10
                    // + 2·2 = 14, while a top layer with lostBelow 0.5 and layerStability 4 gets
                    // 10 + 0 − 2 = 8.
                    p.Stability = partStability + stabilityPerLayerBonus * (quantityLayers - 1 - layer) - layerStability * lostBelow;
                    left++;
                }
                if (debugStability) Debug.Log($"Layer {layer}: {left}/{originalParts[layer]} parts, {lostBelow:P0} lost below");
                // Updated only after the layer is processed, so a layer never weakens itself; a
                // layer that started with 4 parts and has 1 left contributes 0.75, and layers that
                // started empty are skipped, which avoids dividing by zero.
                if (originalParts[layer] > 0) lostBelow = Mathf.Max(lostBelow, 1f - (float)left / originalParts[layer]);
            }
        }

        private void Start()
        {
            GenerateDemolitionableParts();
        }

        private void GenerateDemolitionableParts()
        {
            demolitionableParts = new List<DemolitionablePart>(GetComponentsInChildren<DemolitionablePart>());
            foreach (DemolitionablePart part in demolitionableParts)
            {
                part.PartAwake(partStability, rotationWhenStable, debugStability, useStability);
                part.Crash += OnCrash;
            }
            // Must run before the first OnCrash, which reads layerParts by the same index as
            // demolitionableParts.
            FindDestPartsLayers(demolitionableParts);
            // The argument is unused; this call sets the initial stabilities.
            OnCrash(null);
        }

        /// <summary>
        /// Splits the parts into quantityLayers layers by height, bottom first: layerParts holds the
        /// layer of each part and originalParts the number of parts each layer starts with.
        /// </summary>
        private void FindDestPartsLayers(List<DemolitionablePart> demolitionableParts)
        {
            float minY = float.MaxValue, maxY = float.MinValue;
            foreach (DemolitionablePart part in demolitionableParts)
            {
                minY = Mathf.Min(minY, part.transform.position.y);
                maxY = Mathf.Max(maxY, part.transform.position.y);
            }
            // At least one layer, so the later indexing stays valid.
            quantityLayers = Mathf.Max(1, quantityLayers);
            layerParts = new List<int>();
            originalParts = new List<int>(new int[quantityLayers]);
            foreach (DemolitionablePart part in demolitionableParts)
            {
                // If all parts share one height, every part falls into layer 0.
                float height = maxY > minY ? (part.transform.position.y - minY) / (maxY - minY) : 0f;
                // With 4 layers a height of 0.6 gives layer 2; the topmost part, at height 1,
                // would give 4 and is clamped to layer 3.
                int layer = Mathf.Min(quantityLayers - 1, Mathf.FloorToInt(height * quantityLayers));
                layerParts.Add(layer);
                originalParts[layer]++;
            }
        }
    }
}
