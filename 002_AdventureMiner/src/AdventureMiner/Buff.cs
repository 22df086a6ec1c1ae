namespace AdventureMiner
{
    public enum BuffType
    {
        Move,
        Reach,
        Power
    }

    /// <summary>
    /// A boost of one kind: its multiplier and how many seconds it lasts.
    /// </summary>
    public class Buff
    {
        public readonly BuffType type;
        public readonly float value;
        public readonly int time;

        public Buff(BuffType type, float value, int time)
        {
            this.type = type;
            this.value = value;
            this.time = time;
        }

        /// <summary>
        /// Gives the buff to the miner and keeps it among the equipped bonuses for its time.
        /// </summary>
        public void Apply(Miner miner)
        {
            switch (type)
            {
                case BuffType.Move:
                    EquippedBonusesManager.Equip(SpecialEffectType.Velocity, time);
                    miner.ChangeSpeedForTime(value, time);
                    break;
                case BuffType.Reach:
                    EquippedBonusesManager.Equip(SpecialEffectType.Reach, time);
                    miner.ChangeReachForTime(value, time);
                    break;
                case BuffType.Power:
                    EquippedBonusesManager.Equip(SpecialEffectType.Damage, time);
                    miner.ChangeStrengthForTime(value, time);
                    break;
            }
        }
    }

    public class PickaxePowerBuff : Buff
    {
        public PickaxePowerBuff(float value, int time) : base(BuffType.Power, value, time)
        {
        }
    }
}
