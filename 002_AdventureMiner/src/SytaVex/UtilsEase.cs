/*
 * A sealed class with no members: it cannot be subclassed and adds no methods.
 */
using UnityEngine;

namespace SytaVex
{
	public sealed class UtilsEase
	{
	}
}
