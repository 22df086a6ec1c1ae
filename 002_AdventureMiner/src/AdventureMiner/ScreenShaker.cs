using System.Collections.Generic;
using Cinemachine;
using UnityEngine;

namespace AdventureMiner
{
	public class ScreenShaker : MonoBehaviour
	{
		[Header("Blocks Shake Settings"), SerializeField] 
		private bool hittingBlocks;
		[Header("Cameras"), SerializeField] 
		private CinemachineVirtualCamera[] shakingCameras;
		[SerializeField] 
		private float intensity;
		[SerializeField]
		private float time;
		
		// Store all perlins so we can update them
		private List<CinemachineBasicMultiChannelPerlin> perlins;

		/// <summary>
		/// Cache references
		/// </summary>
		private void Awake()
		{
			// Cache cameras perlins
			if (shakingCameras != null)
			{
				perlins = new List<CinemachineBasicMultiChannelPerlin>();
				foreach (CinemachineVirtualCamera cam in shakingCameras)
				{
					CinemachineBasicMultiChannelPerlin newPerlin = cam.GetCinemachineComponent<CinemachineBasicMultiChannelPerlin>();
					perlins.Add(newPerlin);
				}
			}

			// Subscribe to events
			MiningBlock.OnBlockHit += ShakeCameras;
		}

		/// <summary>
		/// Clean reference
		/// </summary>
		private void OnDestroy()
		{
			// Unsubscribe to events
			MiningBlock.OnBlockHit -= ShakeCameras;
		}
		
		private void ShakeCameras(MiningBlock block)
		{
			if (!block.IsBroken && !hittingBlocks) return;

			Shake();
		}

		/// <summary>
		/// Shakes every camera for the set time
		/// </summary>
		public void Shake()
		{
			foreach (CinemachineBasicMultiChannelPerlin perlin in perlins)
			{
				perlin.m_AmplitudeGain = intensity;
				perlin.m_FrequencyGain = 0;
				Destroyer.DestroyCoroutineAfter(this, delegate
				{
					perlin.m_AmplitudeGain = 0;
					perlin.m_FrequencyGain = 0;
				}, time);
			}
		}
	}
}
