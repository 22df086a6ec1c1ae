using System;
using UnityEngine;

namespace AdventureMiner
{
	/// <summary>
	/// This class is responsible to enabling/disabling objects if player is near
	/// </summary>
	public class MiningTerrainTrigger : MonoBehaviour
	{
		// Player enter trigger
		public static Action OnPlayerEnter;
		public static Action OnPlayerExit;
		/// <summary>
		/// Checks if the player is inside of the trigger
		/// </summary>
		/// <param name="other"> Collider </param>
		private void OnTriggerEnter(Collider other)
		{
			if (other.CompareTag("Player"))
				OnPlayerEnter?.Invoke();
		}

		/// <summary>
		/// Checks if the player leaves this trigger
		/// </summary>
		/// <param name="other"> Collider </param>
		private void OnTriggerExit(Collider other)
		{
			if (other.CompareTag("Player"))
				OnPlayerExit?.Invoke();
		}
	}
}
