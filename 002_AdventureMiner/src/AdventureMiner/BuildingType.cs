namespace AdventureMiner
{
    public enum BuildingType
    {
        /// <summary>
        /// Undefined is 0, so an unset field reads as Undefined.
        /// </summary>
        Undefined,
        IdleMiner,
        PickaxeUpgrader,
        StackUpgrader,
        ATTRACTION_TOWER,

        /// <summary>
        /// Other names of the same buildings.
        /// </summary>
        Generator = IdleMiner,
        PickAxe = PickaxeUpgrader,
        Stack = StackUpgrader
    }
}
