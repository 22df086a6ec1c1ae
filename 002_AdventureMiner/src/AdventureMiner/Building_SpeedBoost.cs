using UnityEngine;

namespace AdventureMiner
{
    /// <summary>
    /// Class of the building Speed for to give boost a player. Created to expand the game.
    /// </summary>
    public class Building_SpeedBoost : Building_Boost
    {
        [SerializeField] private float speedMultiplier;
        [SerializeField] private int buffTime;

        /// <summary>
        /// Method to give the boost to the player.
        /// </summary>
        public override void GiveBoost(){
            miner.AddBuff(new Buff(BuffType.Move, speedMultiplier, buffTime));
        }
    }
}
