using UnityEngine;

namespace AdventureMiner
{
    /// <summary>
    /// Abstract, so only subclasses that implement GiveBoost can be attached.
    /// </summary>
    public abstract class Building_Boost : MonoBehaviour
    {
        public abstract void GiveBoost();
    }
}
