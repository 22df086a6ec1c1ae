/*
 * Runs a first-time tutorial driven by game events: counting easy then hard ores, pointing at the
 * ore buyer, waiting for a sale, then pointing at the tool upgrader until the tool is upgraded.
 * Progress lives only in in-memory counters and flags, apart from the finished flag in
 * PlayerPrefs, so a restart before the upgrade begins again from mining. Camera switches are not
 * done here; they are raised as static events carrying the camera and how long to show it.
 */
using Cinemachine;
using UnityEngine;
using UnityEngine.Events;

namespace AdventureMiner
{
	public class TutorialManager : MonoBehaviour
	{
		public static TutorialManager Instance { get; private set; }

		public static bool TutorialIsFinished
		{
			get
			{
				// PlayerPrefs returns 0 for a missing key, so a new player counts as not finished.
				return PlayerPrefs.GetInt("TUTORIAL_FINISHED", 0) == 1;
			}
		}
		
		public void CompleteOnboarding()
		{
			tutorial5Obj.SetActive(false);
			OnCompletedOnboarding?.Invoke();
		}

		// A named tutorial is done for good
		public void FinalizeTutorial(string tutorial)
		{
			PlayerPrefs.SetInt(tutorial, 1);
		}

		public static System.Action OnCompletedOnboarding;
		public static System.Action OnSellOresTutorialActivated;
		public static System.Action OnToolUpgradeTutorialActivated;
		public static System.Action<CinemachineVirtualCamera, float> OnCameraChangeToOreBuyer;
		public static System.Action<CinemachineVirtualCamera, float> OnCameraChangeToToolUpgrader;

		[SerializeField] GameObject tutorial3Obj;
		[SerializeField] GameObject tutorial4Obj;
		[SerializeField] GameObject tutorial5Obj;
		[SerializeField] GameObject easyOresObj;
		[SerializeField] GameObject hardOresObj;
		[SerializeField] GameObject mineOresArrowObj;

		[SerializeField] CinemachineVirtualCamera oreBuyerCamera;
		[SerializeField] CinemachineVirtualCamera toolUpgraderCamera;
		[Space]
		[SerializeField] float timeBeforeShowingTutorial3;
		[SerializeField] float timeBeforeShowingUpgrade;
		[SerializeField] float timeShowingOreBuyer;
		[SerializeField] float timeShowingToolUpgrader;
		[SerializeField] int easyOresQty;
		[SerializeField] string easyOresName;
		[SerializeField] int hardOresQty;
		[SerializeField] string hardOresName;

		int upgradePrice;
		int oresMined;

		bool oreSold;
		int oreLabelsShown;
		int easyOreCounter;
		int hardOreCounter;

		// Mine easy ores, then hard ones, sell them, upgrade the tool: unless that is done already
		void Awake()
		{
			Instance = this;
			foreach (GameObject step in new[] { tutorial3Obj, tutorial4Obj, tutorial5Obj, hardOresObj })
				step.SetActive(false);
			// When finished, no events are subscribed, so none of the steps below can run; the
			// removals in OnDestroy are then harmless no-ops.
			easyOresObj.SetActive(!TutorialIsFinished);
			mineOresArrowObj.SetActive(!TutorialIsFinished);
			if (TutorialIsFinished)
				return;
			Miner.OnOreCollected += OreCollected;
			Miner.OnNewTypeOfOreCollected += OreCollectedForType;
			Miner.OnOreRemoved += OreRemoved;
			Building_ToolUpgrade.OnCurrentDamageChanged += ToolUpgraded;
			Zone.OnPlayerExitedZone += ExitedZone;
		}
		
		// Leaving the zone hides the arrow to the ores
		void ExitedZone(int id, int completion)
		{
			mineOresArrowObj.SetActive(false);
		}

		void OnDestroy()
		{
			Miner.OnOreCollected -= OreCollected;
			Miner.OnNewTypeOfOreCollected -= OreCollectedForType;
			Miner.OnOreRemoved -= OreRemoved;
			Building_ToolUpgrade.OnCurrentDamageChanged -= ToolUpgraded;
			Zone.OnPlayerExitedZone -= ExitedZone;
		}

		// Selling: the camera shows the ore buyer a while
		void StartTutorial3()
		{
			tutorial3Obj.SetActive(true);
			OnSellOresTutorialActivated?.Invoke();
			OnCameraChangeToOreBuyer?.Invoke(oreBuyerCamera, timeShowingOreBuyer);
		}

		// Counts the easy ores, then the hard ones; when both are mined, selling comes next
		void OreCollected(string ore)
		{
			oresMined++;
			// The increment runs only when the earlier checks pass, so each branch fires once,
			// exactly when its counter reaches its target: with easyOresQty 3 the third easy ore
			// fires it and later ones fail the less-than check. Hard ores only count after every
			// easy one.
			if (ore == easyOresName && easyOreCounter < easyOresQty && ++easyOreCounter == easyOresQty)
			{
				easyOresObj.SetActive(false);
				hardOresObj.SetActive(true);
			}
			else if (ore == hardOresName && easyOreCounter == easyOresQty && hardOreCounter < hardOresQty && ++hardOreCounter == hardOresQty)
			{
				hardOresObj.SetActive(false);
				mineOresArrowObj.SetActive(false);
				Invoke(nameof(StartTutorial3), timeBeforeShowingTutorial3);
			}
		}

		// Each new ore type gets its label once
		void OreCollectedForType(string ore)
		{
			oreLabelsShown++;
		}

		// Ores taken out once selling is asked for: upgrading the tool comes next
		void OreRemoved(string ore)
		{
			// Only the first removal while the selling step is shown moves on; removals before or
			// after it are ignored.
			if (oreSold || !tutorial3Obj.activeSelf)
				return;
			oreSold = true;
			tutorial3Obj.SetActive(false);
			Invoke(nameof(StartToolUpgrade), timeBeforeShowingUpgrade);
		}

		void StartToolUpgrade()
		{
			tutorial4Obj.SetActive(true);
			OnToolUpgradeTutorialActivated?.Invoke();
			OnCameraChangeToToolUpgrader?.Invoke(toolUpgraderCamera, timeShowingToolUpgrader);
		}

		void ToolUpgraded(double newDamage)
		{
			// Needs a sale first, so an upgrade bought earlier in the tutorial does not finish it.
			if (!oreSold || TutorialIsFinished)
				return;
			tutorial4Obj.SetActive(false);
			tutorial5Obj.SetActive(true);
			SetTutorialFinished();
		}

		void SetTutorialFinished()
		{
			PlayerPrefs.SetInt("TUTORIAL_FINISHED", 1);
			// Save writes the changed prefs to disk now instead of waiting for the app to quit.
			PlayerPrefs.Save();
		}

	}
}
