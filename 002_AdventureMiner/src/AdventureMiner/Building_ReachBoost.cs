using UnityEngine;

namespace AdventureMiner
{
    public class Building_ReachBoost : Building_Boost
    {
        [SerializeField] private float reachMultiplier;
        [SerializeField] private int buffTime;

        /// <summary>
        /// Method to give the boost to the player.
        /// </summary>
        public override void GiveBoost(){
            miner.AddBuff(new Buff(BuffType.Reach, reachMultiplier, buffTime));
        }
   }
}
