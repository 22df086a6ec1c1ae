using System.Collections.Generic;
using UnityEngine;

namespace AdventureMiner
{
	public class VisualUpdater : MonoBehaviour
	{
		private void Awake()
		{
		}

		private void OnDestroy()
		{
		}

		private void HandleMustChangePickaxe(SpecialEffectType type)
		{
		}

		private void HandleMustChangeNonPickaxe(SpecialEffectType type)
		{
		}

		private void SetPickaxeByLevel(UpgradeData data)
		{
		}

		private void SetPickaxeByLevel(int level)
		{
		}

		private void SetPickaxeByLevel(int level, bool canPlayLevelAnimation)
		{
		}

		private void DeactivateNormalPickaxe()
		{
		}

		private void ChangeStackSizeOverlay(Vector3 size)
		{
		}

		private void DeactivateStackSizeObject()
		{
		}

		private void ActivateStackSizeObject()
		{
		}

		[SerializeField]
		[Header("Pickaxe Visuals")]
		private List<SpecialEffectAndObject> pickaxeObjects;

		[SerializeField]
		private List<SpecialEffectAndObject> buffObjects;

		[SerializeField]
		[Header("Level-Based Pickaxes")]
		private int levelsPerPickaxe;

		[SerializeField]
		private GameObject[] levelPickaxes;

		[SerializeField]
		private Animator animator;

		[SerializeField]
		[Header("Stack Size Overlay")]
		private Transform stackFullOverlay;

		[SerializeField]
		private Vector3 stackSizes;

		private int currentLevel;
	}
}
