using System;
using UnityEngine;

namespace AdventureMiner
{
	[Serializable]
	public class TopObjectSettings
	{
		/// <summary>
		/// Two separate material fields rather than an array give exactly two slots.
		/// </summary>
		public Mesh mesh;
		
		public Material material0;
		
		public Material material1;
	}
}
