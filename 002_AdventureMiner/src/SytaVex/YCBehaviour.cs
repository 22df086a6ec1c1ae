using UnityEngine;

namespace SytaVex
{
    /// <summary>
    /// Base of the SytaVex scripts; subclasses extend its Awake.
    /// </summary>
    public class YCBehaviour : MonoBehaviour
    {
        protected virtual void Awake()
        {
        }
    }

    /// <summary>
    /// Base of the managers that hand out the game's resources.
    /// </summary>
    public abstract class AResourcesManager : YCBehaviour
    {
    }
}

namespace SytaVex.Move
{
    /// <summary>
    /// Marker: ResourcesManager imports this namespace without using a name from it.
    /// </summary>
    public static class ImportedNamespace
    {
    }
}
