using System;
using UnityEngine;

namespace AdventureMiner
{
    /// <summary>
    /// Where a terrain keeps its blocks.
    /// </summary>
    [Serializable]
    public class MiningBlockData
    {
        public Transform container;
    }

    /// <summary>
    /// A block's body mesh: its material and the settings that last changed it.
    /// </summary>
    public class BlockMeshData
    {
        private readonly Renderer renderer;

        public BlockMeshData(Renderer renderer)
        {
            this.renderer = renderer;
        }

        public MiningBlockSettings MaterialBlockSettings { get; set; }
        public Material Material => renderer.material;
    }
}
