// Stand-in for RotaryHeart's SerializableDictionary, which no registry serves: a dictionary that
// Unity can keep in an asset, and the editor list type its drawer declares.
using System;
using System.Collections.Generic;

namespace RotaryHeart.Lib.SerializableDictionary
{
    [Serializable]
    public class SerializableDictionaryBase<TKey, TValue> : Dictionary<TKey, TValue> { }

    /// <summary>The inspector's reorderable list; nothing runs it outside the editor.</summary>
    public class ReorderableList { }
}
