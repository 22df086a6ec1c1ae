/*
 * Pairs one Hack value with a KeyCode; Serializable lets the inspector edit it.
 */
using System;
using UnityEngine;

namespace AdventureMiner
{
    [Serializable]
    
    public class HackKeyMapping
    {  
        public Hack Hack;
        
        public KeyCode InputKeyCode;
    }
}
