using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace AdventureMiner
{
	public class Barrel : MiningBlock
	{
		[Space][Header("Barrel")]
		[SerializeField] LayerMask explodingLayer;
		[SerializeField] float radius;
		[SerializeField] float explodingTime;
		[SerializeField] Animator animator;
		[SerializeField] ParticleSystem explodingFX;
		[SerializeField] int interstitialNumber;
		public static int BarrelISQuantity;

		RaycastHit[] hitInfo;
		List<MiningBlock> hitBlocks;
		int hitBlockOresQty;

		private void OnDrawGizmos()
		{
		}

		void Explode()
		{
		}

		void FindHitBlocks()
		{
		}

		IEnumerator LoadOresAndExplode()
		{
			return null;
		}

		public override void GetHit(double damage, Vector3 point, Vector3 normal)
		{
		}

		public override void SetState(float state)
		{
		}
	}
}
