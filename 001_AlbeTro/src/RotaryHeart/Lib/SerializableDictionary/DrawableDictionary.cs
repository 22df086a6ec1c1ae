using System;
using UnityEngine;
using RotaryHeart.Lib.SerializableDictionary;
using Object = UnityEngine.Object;

#if UNITY_EDITOR
using UnityEditor;
#endif

namespace RotaryHeart.Lib.SerializableDictionary
{
    public abstract class DrawableDictionary
    {
        [HideInInspector] public ReorderableList reorderableList;
        [HideInInspector] public RequiredReferences reqReferences;
        public bool isExpanded;
    }
}
