/*
 * Switches the miner's visible models in response to static Miner and Building_ToolUpgrade events.
 * These models are a level-based pickaxe chosen from the level, an effect pickaxe that replaces it
 * while that effect applies, buff objects toggled per effect type, and an overlay scaled to the
 * stack size that shows only while capacity is full. A level change hides every effect pickaxe and
 * shows that level's model. Awake subscribes to all events and shows the level 0 model without
 * playing the level-up animation.
 */
using System.Collections.Generic;
using UnityEngine;

namespace AdventureMiner
{
	public class VisualUpdater : MonoBehaviour
	{
		private void Awake()
		{
			Miner.OnPickaxeMustChange += HandleMustChangePickaxe;
			Miner.OnBuffMustChangeState += HandleMustChangeNonPickaxe;
			Miner.OnBuffEnded += HandleBuffEnded;
			Building_ToolUpgrade.OnLevelSet += SetPickaxeByLevel;
			Miner.OnStackSizeChanged += ChangeStackSizeOverlay;
			Miner.OnMaxCapacityReached += ActivateStackSizeObject;
			Miner.OnMaxCapacityLiberated += DeactivateStackSizeObject;
			SetPickaxeByLevel(0, false);
		}

		private void OnDestroy()
		{
			Miner.OnPickaxeMustChange -= HandleMustChangePickaxe;
			Miner.OnBuffMustChangeState -= HandleMustChangeNonPickaxe;
			Miner.OnBuffEnded -= HandleBuffEnded;
			Building_ToolUpgrade.OnLevelSet -= SetPickaxeByLevel;
			Miner.OnStackSizeChanged -= ChangeStackSizeOverlay;
			Miner.OnMaxCapacityReached -= ActivateStackSizeObject;
			Miner.OnMaxCapacityLiberated -= DeactivateStackSizeObject;
		}

		// An effect's own pickaxe takes the place of the level's one
		private void HandleMustChangePickaxe(SpecialEffectType type)
		{
			DeactivateNormalPickaxe();
			// Every effect pickaxe is set, so only the one matching type shows, and none shows if
			// no entry matches.
			foreach (SpecialEffectAndObject pickaxe in pickaxeObjects)
				pickaxe.ReferencedObject.SetActive(pickaxe.SpecialEffectType == type);
		}

		// An effect's other visuals turn on when it starts and off when it ends
		private void HandleMustChangeNonPickaxe(SpecialEffectType type)
		{
			SetBuffObjects(type, true);
		}

		private void HandleBuffEnded(SpecialEffectType type)
		{
			SetBuffObjects(type, false);
		}

		private void SetBuffObjects(SpecialEffectType type, bool active)
		{
			foreach (SpecialEffectAndObject buff in buffObjects)
				if (buff.SpecialEffectType == type)
					buff.ReferencedObject.SetActive(active);
		}

		private void SetPickaxeByLevel(UpgradeData data)
		{
			SetPickaxeByLevel(data.level);
		}

		private void SetPickaxeByLevel(int level)
		{
			SetPickaxeByLevel(level, true);
		}

		// Every levelsPerPickaxe levels the next pickaxe model shows
		private void SetPickaxeByLevel(int level, bool canPlayLevelAnimation)
		{
			// levelsPerPickaxe must be above zero. Example: with 5 levels per model and 3 models,
			// level 12 gives index 2, and level 17 gives 3, which is clamped to the last model, 2.
			int index = Mathf.Min(level / levelsPerPickaxe, levelPickaxes.Length - 1);
			for (int i = 0; i < levelPickaxes.Length; i++)
				levelPickaxes[i].SetActive(i == index);
			foreach (SpecialEffectAndObject pickaxe in pickaxeObjects)
				pickaxe.ReferencedObject.SetActive(false);
			// The trigger fires only when the model index changes. With 5 levels per model, going
			// from level 4 to 5 moves the index from 0 to 1 and animates; going from 5 to 6 does
			// not.
			if (canPlayLevelAnimation && index != currentLevel / levelsPerPickaxe)
				animator.SetTrigger("LevelUp");
			currentLevel = level;
		}

		private void DeactivateNormalPickaxe()
		{
			foreach (GameObject pickaxe in levelPickaxes)
				pickaxe.SetActive(false);
		}

		// The overlay takes the stack's size, in stack cells
		private void ChangeStackSizeOverlay(Vector3 size)
		{
			// Example: size (2, 3, 1) with stackSizes (0.5, 0.5, 0.5) scales the overlay to (1,
			// 1.5, 0.5).
			stackFullOverlay.localScale = Vector3.Scale(size, stackSizes);
		}

		private void DeactivateStackSizeObject()
		{
			stackFullOverlay.gameObject.SetActive(false);
		}

		private void ActivateStackSizeObject()
		{
			stackFullOverlay.gameObject.SetActive(true);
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
