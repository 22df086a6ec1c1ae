using System.Collections;
using UnityEngine;

namespace Bravotec
{
	public class SplashLogo : MonoBehaviour
	{
		private void Start()
		{
		}

		public IEnumerator Run()
		{
			return null;
		}

		[SerializeField]
		private CanvasGroup canvas;

		[SerializeField]
		private float fadeDuration;

		[SerializeField]
		private float duration;
	}
}
