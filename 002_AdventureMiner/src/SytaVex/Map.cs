/*
 * Declares a behaviour type with no members beyond the ones it inherits.
 */
using UnityEngine;

namespace SytaVex
{ 
    public class Map : YCBehaviour
    {
    }
}
