using UnityEngine;
using SytaVex.Move;

namespace SytaVex
{
	/// <summary>
	/// Runs before default-order scripts, so their Awake can already call GetMap.
	/// </summary>
	[DefaultExecutionOrder(-5000)]
	public class ResourcesManager : AResourcesManager
	{
		public Map forceMap;

		public int ignoreFirstMapRandom;

		private Map[] _maps;

		public Map mapLast { get; set; }

		protected override void Awake()
		{
		}

		public Map GetMap()
		{
			return null;
		}

		public ResourcesManager()
		{
		}
	}
}
