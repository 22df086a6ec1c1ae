using System.Collections;
using UnityEngine;

namespace Bravotec
{
	public class SplashLogo : MonoBehaviour
	{
		/// <summary>
		/// Fading in, holding and fading out.
		/// </summary>
		public float timeToShowInSeconds => fadeDuration * 2f + duration;

		// Hidden until shown; a logo already being shown keeps what its fade set
		private void Start()
		{
			if (!showing)
				canvas.alpha = 0f;
		}

		public void ShowSplash()
		{
			showing = true;
			gameObject.SetActive(true);
			StartCoroutine(Run());
		}

		public void HideSplash()
		{
			gameObject.SetActive(false);
		}

		public IEnumerator Run()
		{
			yield return Fade(0f, 1f);
			yield return new WaitForSeconds(duration);
			yield return Fade(1f, 0f);
		}

		private IEnumerator Fade(float from, float to)
		{
			for (float t = 0f; t < fadeDuration; t += Time.deltaTime)
			{
				canvas.alpha = Mathf.Lerp(from, to, t / fadeDuration);
				yield return null;
			}
			canvas.alpha = to;
		}

		[SerializeField]
		private CanvasGroup canvas;

		[SerializeField]
		private float fadeDuration;

		[SerializeField]
		private float duration;

		private bool showing;
	}
}
