/*
 * When the boost is given, adds coinReward to Cash, plays the burst effect and raises OnBurst.
 */
using System;
using UnityEngine;

namespace AdventureMiner
{
	public class Building_CoinBurst : Building_Boost
	{
		public static Action OnBurst;
		[SerializeField] double coinReward;
		[SerializeField] ParticleSystem coinBurstFX;
		public override void GiveBoost()
		{
			Cash.AddCoins(coinReward);
			coinBurstFX.Play();
			OnBurst?.Invoke();
		}
	}
}
