/*
 * Adds no members to YCBehaviour, so any behaviour it has is inherited.
 */
using UnityEngine;

namespace SytaVex
{
	public class Player : YCBehaviour
	{
	}
}
