/*
 * Keeps a list of blocks that can be mined inside the object's trigger and picks the one the miner
 * faces. A block joins on trigger entry if its layer is in the mask given to Initialize and it is
 * not yet broken. It leaves on trigger exit or when OnBlockMined fires, and Clear prunes any that
 * were destroyed or broke in between. GetClosestBlock then ranks the list by the angle from the
 * forward direction.
 */
using System.Collections.Generic;
using UnityEngine;

namespace AdventureMiner
{
    public class MiningSensor : MonoBehaviour
    {
        public List<MiningBlock> closeBlocks;

        private List<MiningBlock> depletedBlocks;

        public int numberOfCloseBlocks => closeBlocks.Count;

        /// <summary>
        /// Zero until Initialize runs, so no block is added before then.
        /// </summary>
        private LayerMask miningLayer;

        private void Awake()
        {
            closeBlocks = new List<MiningBlock>(32);
            depletedBlocks = new List<MiningBlock>(32);

            MiningBlock.OnBlockMined += BlockMined;
        }

        private void OnDestroy()
        {
            MiningBlock.OnBlockMined -= BlockMined;
        }

        public void Initialize(LayerMask miningLayer)
        {
            this.miningLayer = miningLayer;
            closeBlocks.Clear();
            depletedBlocks.Clear();
        }

        /// <summary>
        /// Drops the blocks that were mined or destroyed since they came close.
        /// </summary>
        public void Clear()
        {
            // Unity's null check also catches blocks destroyed since they entered. They are
            // collected first and then removed from closeBlocks in one pass.
            depletedBlocks.AddRange(closeBlocks.FindAll(b => b == null || b.IsBroken));
            closeBlocks.RemoveAll(depletedBlocks.Contains);
            depletedBlocks.Clear();
        }

        private void OnTriggerEnter(Collider other)
        {
            // Layer test: a block on layer 8 passes only if bit 256 (1 << 8) is set in the mask.
            if ((miningLayer & (1 << other.gameObject.layer)) != 0 && other.TryGetComponent(out MiningBlock block) && block.CurrentState < 1f)
            {
                closeBlocks.Add(block);
            }
        }

        private void OnTriggerExit(Collider other)
        {
            // Exit does not check the layer; removing a block that is not in the list does
            // nothing.
            if (other.TryGetComponent(out MiningBlock block))
            {
                closeBlocks.Remove(block);
            }
        }

        private void BlockMined(MiningBlock block)
        {
            if(closeBlocks.Contains(block))
            {
                closeBlocks.Remove(block);
            }
        }

        /// <summary>
        /// Returns null on an empty list. The score is the angle in degrees between forward and the
        /// direction to each block, so a block dead ahead at 0 beats one 30 degrees off even if it
        /// is farther away. Run Clear first, because a destroyed entry has no transform to read.
        /// </summary>
        public MiningBlock GetClosestBlock(Vector3 position, Vector3 forward)
        {
            if (closeBlocks.Count <= 0)
            {
                return null;
            }

            MiningBlock closest = closeBlocks[0];
            float bestScore = Vector3.Angle(forward, closest.transform.position - position);
            float sqrCloseDistance = (closest.transform.position - position).sqrMagnitude;

            for (int i = 1; i < closeBlocks.Count; i++)
            {
                MiningBlock currentBlock = closeBlocks[i];
                float currentScore = Vector3.Angle(forward, currentBlock.transform.position - position);

                if (currentScore < bestScore)
                {
                    closest = currentBlock;
                    bestScore = currentScore;
                    sqrCloseDistance = (currentBlock.transform.position - position).sqrMagnitude;
                }

                float sqrDist = (currentBlock.transform.position - position).sqrMagnitude;

                // Of blocks at the same angle, the nearer one
                if (currentScore == bestScore && sqrDist < sqrCloseDistance)
                {
                    sqrCloseDistance = sqrDist;
                    closest = currentBlock;
                }
            }

            return closest;
        }
    }
}
