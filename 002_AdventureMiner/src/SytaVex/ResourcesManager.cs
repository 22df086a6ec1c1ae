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

		private int _given;

		public Map mapLast { get; set; }

		// The maps are the manager's children
		protected override void Awake()
		{
			_maps = GetComponentsInChildren<Map>(true);
		}

		/// <summary>
		/// The forced map if set; else the first ignoreFirstMapRandom maps in order, then random ones.
		/// </summary>
		public Map GetMap()
		{
			Map map = forceMap != null ? forceMap
				: _given < ignoreFirstMapRandom ? _maps[_given % _maps.Length]
				: _maps[Random.Range(0, _maps.Length)];
			_given++;
			mapLast = map;
			return map;
		}
	}
}
