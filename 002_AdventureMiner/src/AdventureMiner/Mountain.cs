/*
 * Mountain components announce their own creation and destruction through static events and keep
 * PathManager.ObstacleList in step, adding their runtime type in Start and removing it in
 * OnDestroy.
 */
using System;
using UnityEngine;

namespace AdventureMiner
{
    public class Mountain : MonoBehaviour
    {
        public static Action<Mountain> OnMountainCreated;
        public static Action<Mountain> OnMountainDestroyed;

        /// <summary>
        /// Cached in Awake as the first MeshRenderer on this object or an active child; it stays
        /// null if none is found.
        /// </summary>
        private MeshRenderer renderer;
        public MeshRenderer Renderer => renderer;

        // The cliffs' renderers, whether it is a block or decoration, its look, and its mesh offset
        public MeshRenderer[] Cliffs => GetComponentsInChildren<MeshRenderer>(true);
        public bool IsBlockOrDx;
        public GameObject MountainAppearance;
        public Vector2 RandomPosMesh;

        private void Awake()
        {
            renderer = GetComponentInChildren<MeshRenderer>();
        }

        private void Start()
        {
            OnMountainCreated?.Invoke(this);
            PathManager.ObstacleList.Add(this.GetType());
        }

        private void OnDestroy()
        {
            OnMountainDestroyed?.Invoke(this);
            PathManager.ObstacleList.Remove(this.GetType());
        }
    }
}
