/*
 * Ties a fossil definition to renderers and their active and inactive materials.
 */
using System;
using UnityEngine;

namespace AdventureMiner
{
	[Serializable]
	public class MuseumPiece
	{
		public FossilDefinition fossilReference;
		
		public Renderer[] objRenderers;
		
		public Material activeMaterial;

		public Material inactiveMaterial;
	}
}
