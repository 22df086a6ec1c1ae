using UnityEngine;

namespace SytaVex
{
	public class Shortcut : YCBehaviour
	{
		public Shortcut()
		{
		}
	}
}
