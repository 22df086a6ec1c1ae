using Cinemachine;
using UnityEngine;
using UnityEngine.Events;

namespace AdventureMiner
{
	public class TutorialManager : MonoBehaviour
	{
		public static bool TutorialIsFinished
		{
			get
			{
				return false;
			}
		}
		
		public void CompleteOnboarding()
		{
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

		void Awake()
		{
		}
		
		void ExitedZone(int id, int completion)
		{
		}

		void OnDestroy()
		{
		}

		void StartTutorial3()
		{
		}

		void OreCollected(string ore)
		{
		}

		void OreCollectedForType(string ore)
		{
		}

		void OreRemoved(string ore)
		{
		}

		void ToolUpgraded(double newDamage)
		{
		}

		void SetTutorialFinished()
		{
		}

	}
}
