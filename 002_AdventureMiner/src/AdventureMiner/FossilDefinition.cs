using UnityEngine;

namespace AdventureMiner
{
	/// <summary>
	/// Nothing here keeps id unique or collectionNumber within collectionTotal.
	/// </summary>
	[CreateAssetMenu]
	public class FossilDefinition : ScriptableObject
	{
		public string id;
		
		public string collection;
		
		public int collectionNumber;
		
		public int collectionTotal;
		
		public Sprite fossilIcon;

		/// <summary>
		/// A fossil is unlocked once, for good, and opens the museum.
		/// </summary>
		public bool IsUnlocked => PlayerPrefs.GetInt("FOSSIL_" + id, 0) == 1;

		public void UnLock()
		{
			PlayerPrefs.SetInt("FOSSIL_" + id, 1);
			SetMuseumAsOpened.Open();
		}

		public float GetScale()
		{
			return 1f;
		}

		/// <summary>
		/// The block with this fossil's id destroys the fossil it takes in; other blocks take none.
		/// </summary>
		public FossilDestroyer GetFossilDestroyer(string blockFossilId)
		{
			return blockFossilId == id ? new FossilDestroyer { DestroysFossil = true } : null;
		}
	}

	public class FossilDestroyer
	{
		public bool DestroysFossil;
	}
}
