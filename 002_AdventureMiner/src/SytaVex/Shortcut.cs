/*
 * Subclasses YCBehaviour without adding anything, so it carries only inherited behaviour.
 */
using UnityEngine;

namespace SytaVex
{
	public class Shortcut : YCBehaviour
	{
	}
}
