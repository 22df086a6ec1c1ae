/*
 * Gives a timed pickaxe-power buff: the configured strength multiplier times SpecialsManager's
 * PumpkinPower factor, lasting buffTime.
 */
using UnityEngine;

namespace AdventureMiner {
    /* Current signature: Buildings->Building_Boost-> */
    public class Building_StrengthBoost : Building_Boost {
        [SerializeField] float strengthMultiplier;
        [SerializeField] int buffTime;
        public override void GiveBoost () {
            var mineMul = SpecialsManager.Instance.PumpkinPower ();
            Player.Instance.miner.AddBuff (
                new PickaxePowerBuff (strengthMultiplier * mineMul, buffTime)
            );
        }
    }
}
