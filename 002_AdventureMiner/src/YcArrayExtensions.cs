using System;
using System.Linq;
using UnityEngine;
 
public static class YcArrayExtensions {
    /// <summary>
    /// Shuffle an array in place and return it
    /// ** WARNING  : This is mutation function. Modify value from any arrays that apply this function **
    /// </summary>
    /// <param name="that"></param>
    /// <returns></returns>
    public static T[] RandomSelf<T>(this T[] that) {
        int _index;
        T _temp;
        var _count = that.Length - 1;
		
        // Each pass swaps slot i with a random slot in 0..i, where i + 1 is needed because the int
        // Range excludes its upper bound. Arrays of length 0 or 1 are returned untouched.
        for (var i = _count; i > 0; i--) {
            _index = UnityEngine.Random.Range(0, i + 1);
            _temp = that[i];
            that[i] = that[_index];
            that[_index] = _temp;
        }
		
        return that;
    }

    /// <summary>
    /// Return a shuffled copy of an array
    /// </summary>
    /// <param name="that"></param>
    /// <returns></returns>
    public static T[] Random<T>(this T[] that) {
        int _index;
        T _temp;
        // ToArray copies first, so the caller's array keeps its order.
        var _that = that.ToArray();
        var _count = _that.Length - 1;
		
        for (var i = _count; i > 0; i--) {
            _index = UnityEngine.Random.Range(0, i + 1);
            _temp = _that[i];
            _that[i] = _that[_index];
            _that[_index] = _temp;
        }

        return _that;
    }
    
    public static T[] RemoveDisable<T>(this T[] that) where T : MonoBehaviour{
        // The result keeps the input length. Inactive entries stay as null or default at their
        // original index rather than being dropped.
        var new_list = new T[that.Length];
        for (int i = 0; i < that.Length; i++)
        {
            var t = that[i];
            if (t.isActiveAndEnabled)
            {
                new_list[i] = t;
            }
        }

        return new_list;
    }

    public static T[] RemoveAt<T>(this T[] that, int index) {
        // index must be in 0..Length-1, and the array must not be empty. Otherwise the loop writes
        // past the shorter array and throws.
        var new_list = new T[that.Length - 1];
        var count = 0;
        for (int i = 0; i < that.Length; i++) {
            if (i == index) continue;
            var t = that[i];
            new_list[count] = t;
            count++;
        }

        return new_list;
    }
}
