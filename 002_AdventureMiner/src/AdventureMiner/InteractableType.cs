/*
 * Enumerates five interactable kinds, numbered 0 to 4 in declaration order.
 */
namespace AdventureMiner
{
    public enum InteractableType
    {
        MiningTerrain,
        PickaxeUpgrader,
        IdleMiner,
        Vendor,
        Other
    }
}
