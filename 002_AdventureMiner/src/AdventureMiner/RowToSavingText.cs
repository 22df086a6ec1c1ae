/*
 * Pairs a row and column number with a TextAsset; declared partial.
 */
using System;
using UnityEngine;

namespace AdventureMiner
{
	public partial class RowToSavingText
	{
		public int row;
		
		public int column;
		
		public TextAsset savingText;
	}
}
