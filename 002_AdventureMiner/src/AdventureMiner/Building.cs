using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace AdventureMiner
{
	public class Building : MonoBehaviour
	{
		bool isActive;
		protected bool IsActive
		{
			get { return isActive; }
			private set { isActive = value; }
		}
		[SerializeField] protected Transform[] movePositions;
		[SerializeField] protected float timeToCollectAll = 1;
		[SerializeField] protected float timeToMoveObjs = .5f;
		[SerializeField] protected float piecesPerTickMultiplier = 2;
		[Space][SerializeField] protected GameObject[] activeOnlyObjects;
    
		protected virtual void Awake()
		{
		}
    
		protected void CreateAndMoveCoins(Transform from)
		{
		}

		protected void HandleGoldStreamed(Transform newCoin)
		{
		}

		protected IEnumerator MovePiecesCoroutine(Transform[] pieces, string haptics = "")
		{
			return null;
		}

		protected virtual void OnActivated()
		{
		}

		protected virtual void OnDectivated()
		{
		}
		
		public void SetActive(bool b)
		{
		}
	}
}
