/*
 * Draws a marker on visualizerCanvas at each active touch, and at the mouse while its left button
 * is held or for a short time after a press. Markers are made on demand. When the static isHand is
 * set, one shared hand object is used. Otherwise a pool of finger images grows to the largest
 * number of points seen and is only deactivated, never destroyed. Update rebuilds the point list
 * each frame and then moves or hides the markers.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Bravotec
{
	public class TouchVisualizer : MonoBehaviour
	{
		private void Awake()
		{
			_fingers = new List<GameObject>();
			_fingerImages = new List<Image>();
			_mouseDownFrames = new List<int>();
		}

		private void Start()
		{
			if (isHand)
				getHand().SetActive(false);
		}

		private GameObject getFinger(int index)
		{
			while (_fingers.Count <= index)
				createFinger();
			return _fingers[index];
		}

		private GameObject getHand()
		{
			return _hand != null ? _hand : createHand();
		}

		private GameObject createHand()
		{
			_hand = new GameObject("Hand", typeof(RectTransform), typeof(Image), typeof(Animator));
			_hand.transform.SetParent(visualizerCanvas.transform, false);
			_handImage = _hand.GetComponent<Image>();
			_handAnimator = _hand.GetComponent<Animator>();
			return _hand;
		}

		private Image getFingerImage(int index)
		{
			getFinger(index);
			return _fingerImages[index];
		}

		private GameObject createFinger()
		{
			// The name uses the count before the add, so fingers are numbered from 0. Adding to
			// both lists keeps _fingers and _fingerImages aligned by index.
			GameObject finger = new GameObject("Finger" + _fingers.Count, typeof(RectTransform), typeof(Image));
			finger.transform.SetParent(visualizerCanvas.transform, false);
			finger.SetActive(false);
			_fingers.Add(finger);
			_fingerImages.Add(finger.GetComponent<Image>());
			return finger;
		}

		// Each touch, or the mouse while pressed (and a few frames after a click), shows a finger or the hand where it is
		private void Update()
		{
			var points = new List<Vector3>();
			foreach (Touch touch in Input.touches)
				if (touch.phase != TouchPhase.Ended && touch.phase != TouchPhase.Canceled)
					points.Add(touch.position);
			if (Input.GetMouseButtonDown(0))
				_mouseDownFrames.Add(Time.frameCount);
			// Each press is kept for ClickSimFrameCount frames. With 3, a press in frame 100 keeps
			// the mouse point shown through frame 103 and drops it in 104, so a quick click still
			// shows.
			_mouseDownFrames.RemoveAll(frame => Time.frameCount - frame > ClickSimFrameCount);
			if (Input.GetMouseButton(0) || _mouseDownFrames.Count > 0)
				points.Add(Input.mousePosition);

			if (isHand)
			{
				GameObject hand = getHand();
				hand.SetActive(points.Count > 0);
				if (points.Count > 0)
					hand.transform.position = points[0];
				_handImage.sprite = Input.GetMouseButton(0) ? _handPressed : _handReleased;
				_handAnimator.SetBool("Pressed", Input.GetMouseButton(0));
				return;
			}
			// Looping to the larger count hides fingers left over from earlier frames as well as
			// placing the current ones.
			for (int i = 0; i < Mathf.Max(points.Count, _fingers.Count); i++)
			{
				GameObject finger = getFinger(i);
				finger.SetActive(i < points.Count);
				if (i < points.Count)
					finger.transform.position = points[i];
			}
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
