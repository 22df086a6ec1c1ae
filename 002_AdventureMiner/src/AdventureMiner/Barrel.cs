/*
 * Lets a mining block act as a delayed explosive: the first hit marks it lit and starts a
 * coroutine that plays the animator trigger, waits explodingTime seconds, then hits nearby blocks.
 * Blocks are gathered by a sphere overlap on explodingLayer and each is hit once for 1 damage, so
 * a barrel among them is lit in turn and chains its own explosion. Finally the barrel sets itself
 * fully mined, which raises OnBlockMined and destroys it.
 */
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

		/// <summary>
		/// Hits every block in the radius on the exploding layer, then breaks the barrel.
		/// </summary>
		void Explode()
		{
			FindHitBlocks();
			if (explodingFX != null)
				explodingFX.Play();
			foreach (MiningBlock block in hitBlocks)
				block.GetHit(1, Vector3.zero, Vector3.up);
			SetState(1f);
		}

		void FindHitBlocks()
		{
			hitBlocks = new List<MiningBlock>();
			foreach (Collider hit in Physics.OverlapSphere(transform.position, radius, explodingLayer))
			{
				// A block may own several colliders, so the parent lookup plus the Contains check
				// keeps each block to one entry.
				MiningBlock block = hit.GetComponentInParent<MiningBlock>();
				if (block != null && block != this && !block.IsBroken && !hitBlocks.Contains(block))
					hitBlocks.Add(block);
			}
			hitBlockOresQty = hitBlocks.Count;
		}

		IEnumerator LoadOresAndExplode()
		{
			if (animator != null)
				animator.SetTrigger("Explode");
			yield return new WaitForSeconds(explodingTime);
			Explode();
		}

		/// <summary>
		/// The first hit lights the barrel; it explodes after its time.
		/// </summary>
		public override void GetHit(double damage, Vector3 point, Vector3 normal)
		{
			if (CurrentState > 0f)
				return;
			CurrentState = 0.5f;
			OnBlockHit?.Invoke(this);
			StartCoroutine(LoadOresAndExplode());
		}

		public override void SetState(float state)
		{
			CurrentState = state;
			if (state >= 1f)
			{
				OnBlockMined?.Invoke(this);
				Destroy(gameObject);
			}
		}
	}
}
