using UnityEngine;

#if UNITY_EDITOR
using UnityEditor;
#endif

namespace RotaryHeart.Lib.SerializableDictionary
{
    #region Required References
    /// <summary>
    /// This are a set of references required for the Drawers to work. You can make your own Drawer and use this to get the references.
    /// </summary>
    public class RequiredReferences : ScriptableObject
    {
        [SerializeField] private GameObject _gameObject;
        [SerializeField] private Material _material;
        [SerializeField] private AudioClip _audioClip;
    }
    #endregion
}
