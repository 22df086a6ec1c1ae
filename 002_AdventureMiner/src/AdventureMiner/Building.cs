/*
 * Base for buildings that show extra objects only while active and fly coin pieces toward fixed
 * positions. SetActive stores the flag, toggles activeOnlyObjects and calls the OnActivated or
 * OnDeactivated hook that subclasses override; Awake hides those objects first, since the flag
 * starts false. Coins come from CoinSpawner, one per move position, and are lerped there by a
 * coroutine on this component, then deactivated.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using MoreMountains.NiceVibrations;
using UnityEngine;

namespace AdventureMiner
{
	public class Building : MonoBehaviour
	{
		bool isActive;
		protected bool IsActive
		{
			get { return isActive; }
			set { isActive = value; }
		}
		[SerializeField] protected Transform[] movePositions;
		[SerializeField] protected float timeToCollectAll = 1;
		[SerializeField] protected float timeToMoveObjs = .5f;
		[SerializeField] protected float piecesPerTickMultiplier = 2;
		[Space][SerializeField] protected GameObject[] activeOnlyObjects;
    
		protected virtual void Awake()
		{
			foreach (GameObject obj in activeOnlyObjects)
				obj.SetActive(IsActive);
		}
    
		/// <summary>
		/// Sends a coin from the given place to each move position.
		/// </summary>
		protected void CreateAndMoveCoins(Transform from)
		{
			Transform[] coins = movePositions.Select(_ => CoinSpawner.Instance.GetCoin()).ToArray();
			foreach (Transform coin in coins)
			{
				coin.position = from.position;
				coin.gameObject.SetActive(true);
			}
			StartCoroutine(MovePiecesCoroutine(coins));
		}

		protected void HandleGoldStreamed(Transform newCoin)
		{
			newCoin.gameObject.SetActive(false);
		}

		/// <summary>
		/// Moves each piece to its move position, then puts it away and plays the named haptic.
		/// </summary>
		protected IEnumerator MovePiecesCoroutine(Transform[] pieces, string haptics = "")
		{
			Vector3[] starts = pieces.Select(piece => piece.position).ToArray();
			for (float t = 0f; t < timeToMoveObjs; t += Time.deltaTime)
			{
				for (int i = 0; i < pieces.Length; i++)
					pieces[i].position = Vector3.Lerp(starts[i], movePositions[i % movePositions.Length].position, t / timeToMoveObjs);
				yield return null;
			}
			foreach (Transform piece in pieces)
				HandleGoldStreamed(piece);
			if (haptics != "")
				MMVibrationManager.Haptic((HapticTypes)Enum.Parse(typeof(HapticTypes), haptics));
		}

		protected virtual void OnActivated()
		{
		}

		protected virtual void OnDeactivated()
		{
		}
		
		public void SetActive(bool b)
		{
			IsActive = b;
			foreach (GameObject obj in activeOnlyObjects)
				obj.SetActive(b);
			if (b)
				OnActivated();
			else
				OnDeactivated();
		}
	}
}
