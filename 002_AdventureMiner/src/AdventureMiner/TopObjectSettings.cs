/*
 * Serializable settings for an object placed on top: its mesh, two materials, a prefab, a scale
 * range, a rotation axis and extra height.
 */
using System;
using UnityEngine;

namespace AdventureMiner
{
	[Serializable]
	public class TopObjectSettings
	{
		public Mesh mesh;
		
		public Material material0;
		
		public Material material1;

		public GameObject objToBeTop;

		/// <summary>
		/// Smallest and largest scale factor.
		/// </summary>
		public Vector2 randomScale = Vector2.one;

		public Vector3 randomRotationAxis = Vector3.up;

		public float additionalHeight;
	}
}
