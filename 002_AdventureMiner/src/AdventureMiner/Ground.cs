/*
 * Announces each ground to listeners through static events when it starts and when it is
 * destroyed, and exposes the MeshRenderer cached in Awake.
 */
using System;
using UnityEngine;

namespace AdventureMiner
{
	public class Ground : MonoBehaviour
	{
		public static Action<Ground> OnGroundCreated;
		public static Action<Ground> OnGroundDestroyed;

		private MeshRenderer renderer;
		public MeshRenderer Renderer => renderer;

		private void Awake()
		{
			renderer = GetComponent<MeshRenderer>();
		}

		private void Start()
		{
			OnGroundCreated?.Invoke(this);
		}

		private void OnDestroy()
		{
			OnGroundDestroyed?.Invoke(this);
		}
	}
}
