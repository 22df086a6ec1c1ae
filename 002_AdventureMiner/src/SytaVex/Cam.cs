/*
 * Holds a camera reference; its empty Awake override means the base Awake does not run.
 */
using UnityEngine;

namespace SytaVex
{
    public class Cam : YCBehaviour
    {
        public Camera ycCamera;

        protected override void Awake()
        {
        }
    }
}
