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
	}
}
