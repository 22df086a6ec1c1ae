using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Bravotec
{
	public class TouchVisualizer : MonoBehaviour
	{
		private void Awake()
		{
		}

		private void Start()
		{
		}

		private GameObject getFinger(int index)
		{
			return null;
		}

		private GameObject getHand()
		{
			return null;
		}

		private GameObject createHand()
		{
			return null;
		}

		private Image getFingerImage(int index)
		{
			return null;
		}

		private GameObject createFinger()
		{
			return null;
		}

		private void Update()
		{
		}

		private List<GameObject> _fingers;

		private List<Image> _fingerImages;

		private List<int> _mouseDownFrames;

		public Canvas visualizerCanvas;

		public int ClickSimFrameCount;

		public static bool isHand;

		public float handmotionDuration;

		private GameObject _hand;

		private Animator _handAnimator;

		private Image _handImage;

		private Sprite _handPressed;

		private Sprite _handReleased;
	}
}
