/*
 * Runs one headquarters building. Awake finds the definition whose access level matches the
 * manager's current level and shows the matching building model. Player trigger entry and exit
 * bind and unbind the interact input that opens the headquarters screen for that definition. The
 * static ShowStackBoat flag is shared by every instance, so the boat screen opens on the first
 * qualifying trigger event and not again unless other code sets the flag back. Subscribing
 * HandleShipCalled to the static OnMustShowShipCall lets an outside raise of that action hide this
 * building and record it in the headquarters data.
 */
using System;
using UnityEngine;

namespace AdventureMiner
{
    /// <summary>
    /// Used for the Headquarters buildings
    /// </summary>
    [DefaultExecutionOrder(99)]
    public class BuyableHeadquarters : ScreenUI
    {
        #region Static Fields
        /// <summary>
        /// These are static, so one raise reaches the handlers added by every instance.
        /// </summary>
        public static Action OnMustShowShipCall;
        public static Action OnMustHideShipCall;
        /// <summary>
        /// Starts true. It is cleared after the boat screen first opens from a trigger, and again
        /// in HandleShipCalled.
        /// </summary>
        public static bool ShowStackBoat = true;
        #endregion

        #region Private Fields
        /// <summary>
        /// Awake uses these by index: entry 1 for access level 1 and entry 2 for level 2 and above.
        /// At least three entries are needed once the level exceeds 1.
        /// </summary>
        [SerializeField] GameObject[] headquartersBuildings = default;
        [SerializeField] GameObject interactionCircle = default;
        bool playerIsInside = false;
        bool shipWasCalled = false;
        /// <summary>
        /// Index into the definitions list, chosen in Awake. It stays 0 when no definition matches
        /// the current access level.
        /// </summary>
        int buyableHeadquartersId;
        #endregion

        #region Methods
        void OnTriggerEnter(Collider other)
        {
            if (other.gameObject.CompareTag(Keywords.Player))
            {
                OnMustHideShipCall?.Invoke();
                playerIsInside = true;
                interactionCircle.SetActive(true);
                if (!shipWasCalled)
                    shipWasCalled = true;
                // Written as 1 on every player entry, not only the first.
                PlayerPrefs.SetInt(PlayerPrefKeywords.BuyableHQShipWasCalled, 1);
                // Removing before adding leaves exactly one ShowHeadquarters subscription from
                // this instance. Repeated entries therefore never open the screen more than once
                // per interact press.
                InputManager.OnInteract -= ShowHeadquarters;
                InputManager.OnInteract += ShowHeadquarters;
                if (ShowStackBoat)
                {
                    // The handler is added only in the branch that opens the boat screen. Because
                    // the flag is then cleared, this runs at most once across all instances unless
                    // ShowStackBoat is set true elsewhere.
                    OnMustShowShipCall += HandleShipCalled;
                    MainScreen.GetScreen<BoatScreen>().OpenScreen();
                    ShowStackBoat = false;
                }
            }
        }

        void OnTriggerExit(Collider other)
        {
            // Exits are ignored while the settings screen is open. In that case the player stays
            // marked inside and the interact binding stays in place.
            if (MainScreen.GetScreen<SettingsScreen>().SettingsOpen == false)
            {
                // The playerIsInside check drops an exit that had no matching entry.
                if (other.gameObject.CompareTag(Keywords.Player) && playerIsInside)
                {
                    OnMustHideShipCall?.Invoke();
                    playerIsInside = false;
                    interactionCircle.SetActive(false);
                    InputManager.OnInteract -= ShowHeadquarters;
                    if (ShowStackBoat)
                    {
                        OnMustShowShipCall += HandleShipCalled;
                        MainScreen.GetScreen<BoatScreen>().OpenScreen();
                        ShowStackBoat = false;
                    }
                }
            }
        }

        /// <remarks>
        /// Initialize references
        /// </remarks>
        void Awake()
        {
            for (int i = 0; i < MinerManager.Instance.BuyableHeadquartersDefinitions.BuyableHeadquartersDefinitionsList.Count; i++)
            {
                var accessLevel = MinerManager.Instance.BuyableHeadquartersDefinitions.BuyableHeadquartersDefinitionsList[i].AccessLevel;

                // When several definitions share the level, the last matching index is kept.
                if (accessLevel == BuyableHeadquartersManager.Instance.AccessLevel)
                {
                    buyableHeadquartersId = i;

                    // Level 1 shows building 1 only. Level 2 or more runs both blocks and ends
                    // with only building 2 active. Level 0 leaves the scene's setup untouched.
                    if (accessLevel > 0)
                    {
                        headquartersBuildings[0].SetActive(false);
                        headquartersBuildings[1].SetActive(true);
                    }
                    if (accessLevel > 1)
                    {
                        headquartersBuildings[0].SetActive(false);
                        headquartersBuildings[1].SetActive(false);
                        headquartersBuildings[2].SetActive(true);
                    }
                }
            }
        }

        void OnDestroy()
        {
            // Clearing the static actions also drops handlers that other instances added.
            OnMustHideShipCall = null;
            OnMustShowShipCall = null;
            InputManager.OnInteract -= ShowHeadquarters;
        }

        /// <summary>
        /// Runs when OnMustShowShipCall is raised. It unbinds interaction, deactivates this
        /// building's object and then saves the result.
        /// </summary>
        void HandleShipCalled()
        {
            ShowStackBoat = false;
            InputManager.OnInteract -= ShowHeadquarters;
            gameObject.SetActive(false);
            SaveHQAsActive();
        }

        void SaveHQAsActive()
        {
            for (int i = 0; i < MinerManager.Instance.BuyableHeadquartersDefinitions.BuyableHeadquartersDefinitionsList.Count; i++)
            {
                if (MinerManager.Instance.BuyableHeadquartersDefinitions.BuyableHeadquartersDefinitionsList[i].AccessLevel == BuyableHeadquartersManager.Instance.AccessLevel)
                {
                    // Passes the index one before each definition whose access level matches the
                    // current one.
                    BuyableHeadquartersManager.Instance.HeadquartersSO.SetHQInactive(i - 1);
                }
            }
        }

        /// <summary>
        /// Opens the headquarters screen for this building
        /// </summary>
        void ShowHeadquarters()
        {
            // The callback receives the opened screen and hands it this building's definition
            // index and a reference to this component.
            MainScreen.GetScreen<BuyableHeadquartersScreen>().OpenScreen <BuyableHeadquartersScreen>(true, screen =>
            {
                screen.SetupHeadquarters(buyableHeadquartersId, this);
            });
        }
        #endregion
    }
}
