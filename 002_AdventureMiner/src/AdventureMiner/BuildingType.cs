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
        StackUpgrader
    }
}
