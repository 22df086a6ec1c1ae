using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;

namespace AdventureMiner
{
	public class MiningStructure : MiningBlock
	{
		[Space]
		[Header("Structure")]
		[SerializeField] private int hitsToBreak;
		[SerializeField] private float forceToFall;
		[SerializeField] private float timeAfterBreak;
		[SerializeField] private UnityEvent onDestroyedEvent;
		[SerializeField] private UnityEvent onRemovedEvent;
		[SerializeField] private Transform partsParent;
		[SerializeField] private bool isObelisk;
		public bool IsObelisk { get { return isObelisk;}}
		[SerializeField] private int interstitialNumber;
		[SerializeField] private float durationHitVFX;
		[SerializeField] private GameObject hitVFX;
		
		private float hitTimer;

		// Hits taken so far, and whether hits count
		private int hits;
		private bool isActive = true;

		// Offset of the popup that points at this structure
		[HideInInspector] public int AppearPopupOffset;
		
		// Store a reference to the collider of this mining structure
		private Collider mineCollider;

		// Store all the structure parts
		private List<Rigidbody> parts;

		// Store how many parts this structure should spawn per hit
		private int partsPerHit;
		
		// Store how many obelisk in current structure
		public static int ObeliskISQuantity = 0;
		
		/// <summary>
		/// Cache components and set important starter variables
		/// </summary>
		private void Awake()
		{
			// Cache the mine collider
			mineCollider = GetComponent<Collider>();

			SetupParts();
			// Set the parts per hit, from the parts that have a body
			partsPerHit = parts.Count / hitsToBreak;
		}

		/// <summary>
		/// Setup for the structure parts to avoid them to break the physics
		/// </summary>
		private void SetupParts()
		{
			// Create a list of all rigibodies on the structure parts
			parts = new List<Rigidbody>();
			for (int i = 0; i < partsParent.childCount; i++)
			{
				Rigidbody rb = partsParent.GetChild(i).GetComponent<Rigidbody>();
				if(rb)
					parts.Add(rb);
			}

			// Keep the child list always in order
			parts = parts.OrderBy(x => x.transform.localPosition.y).ToList();
			
			// Set forces for the rigibodies
			foreach (Rigidbody rb in parts)
			{
				if (rb.useGravity)
					rb.AddForce((-Vector3.up) * forceToFall, ForceMode.Impulse);
			}
		}

		/// <summary>
		/// Despawn the objects after the time
		/// </summary>
		/// <param name="objs"> Objects to despawn </param>
		/// <param name="time"> Time to despawn </param>
		/// <returns></returns>
		private IEnumerator Despawn(GameObject[] objs, float time)
		{
			yield return new WaitForSeconds(time);
			foreach (GameObject obj in objs)
				obj.SetActive(false);
		}

		/// <summary>
		/// Overloads the despawn method, despawn the entire structure
		/// </summary>
		/// <param name="time"></param>
		/// <returns></returns>
		private IEnumerator Despawn(float time)
		{
			yield return new WaitForSeconds(time);
			gameObject.SetActive(false);
		}

		/// <summary>
		/// Check if the structure should receive damage 
		/// </summary>
		/// <param name="damage"></param>
		/// <param name="point"></param>
		/// <param name="normal"></param>
		public override void GetHit(double damage, Vector3 point, Vector3 normal)
		{
			if (!isActive) return;

			if (hitVFX)
			{
				hitVFX.SetActive(false);
				hitVFX.SetActive(true);
				hitTimer = 0f;
			}
			Stats.DamageDealt += damage;
			// Calculate if the player hits a mining structure
			hits++;
			if (isObelisk && hits == 1)
				EventManager.SendEventFromListener("First_hit_in_obelisk");
			if (hits >= hitsToBreak)
			{
				isActive = false;
				if(isObelisk)
					MiningTerrain.OnMiningTerrainDestroyed?.Invoke(null);
				
				SetAsBroken();
				// Activate the event if there is one assigned
				if (onDestroyedEvent != null)
					onDestroyedEvent.Invoke();
			}
		}

		/// <summary>
		/// Break the structure parts loose and despawn them
		/// </summary>
		public void SetAsBroken()
		{
			List<GameObject> objectsToDespawn = new List<GameObject>();
			for (int i = 0; i < partsPerHit; i++)
			{
				Rigidbody rb = parts[i];
				if(!rb) continue;
				rb.isKinematic = false;
				rb.gameObject.SetActive(true);
				rb.AddTorque(new Vector3(1f, 1f, 1f) * forceToFall, ForceMode.Impulse);
				objectsToDespawn.Add(rb.gameObject);
				StartCoroutine(Despawn(objectsToDespawn.ToArray(), 3f));
			}
			// One interstitial for the whole break
			if (interstitialNumber == 1)
			{
				AdsManager.Instance.ShowInterstitial("interstitial_ob_1");
			}
			else if (interstitialNumber == 2)
			{
				AdsManager.Instance.ShowInterstitial("interstitial_ob_2");
			}
			else
			{
				AdsManager.Instance.ShowInterstitial("interstitial_ob_3");
			}

			partsPerHit = Mathf.Min(parts.Count - (hits + 1) * 2, 2 * hitsToBreak);
			if (hits >= hitsToBreak)
				StartCoroutine(Despawn(timeAfterBreak));
			
			parts.RemoveRange(0, Mathf.Min(2 * hitsToBreak, parts.Count));
		}
		
		public override void SetState(float state) {}

		/// <summary>
		/// Sort the list of structure parts
		/// </summary>
		/// <param name="a"></param>
		/// <param name="b"></param>
		/// <returns></returns>
		public static int SortObjectsByY(Rigidbody a, Rigidbody b)
		{
			return a.transform.localPosition.y.CompareTo(b.transform.localPosition.y);
		}

		private void Update()
		{
			hitTimer += Time.deltaTime;
			if (hitTimer > durationHitVFX && hitVFX && hitVFX.activeInHierarchy)
			{
				hitVFX.SetActive(false);
				hitVFX.SetActive(true);
				hitVFX.SetActive(false);
			}
		}
	}
}
