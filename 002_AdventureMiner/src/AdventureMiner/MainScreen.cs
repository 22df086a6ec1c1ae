/*
 * Main UI screens are MonoBehaviours opened and closed by their game object's active state.
 * GetScreen finds one by its type, and OpenScreen and CloseScreen switch it on and off. The
 * settings screen counts as open while its own object is active, and the headquarters screen keeps
 * the id and headquarters it was given.
 */
using System;
using UnityEngine;

namespace AdventureMiner
{
    /// <summary>
    /// A full screen of the main UI, found by its type and opened over the game.
    /// </summary>
    public class MainScreen : MonoBehaviour
    {
        public static T GetScreen<T>() where T : MainScreen
        {
            // Passing true also finds inactive objects, so a closed screen can still be found;
            // this returns null when none of that type is loaded.
            return FindObjectOfType<T>(true);
        }

        public void OpenScreen()
        {
            gameObject.SetActive(true);
        }

        /// <summary>
        /// Setup runs after the active state is set, even when show is false; the cast throws if
        /// this screen is not a T.
        /// </summary>
        public void OpenScreen<T>(bool show, Action<T> setup) where T : MainScreen
        {
            gameObject.SetActive(show);
            setup((T)this);
        }

        public void CloseScreen()
        {
            gameObject.SetActive(false);
        }
    }

    public class BoatScreen : MainScreen
    {
    }

    public class SettingsScreen : MainScreen
    {
        public bool SettingsOpen => gameObject.activeSelf;
    }

    /// <summary>
    /// Shows one headquarters.
    /// </summary>
    public class BuyableHeadquartersScreen : MainScreen
    {
        public int HeadquartersId { get; private set; }
        public BuyableHeadquarters Headquarters { get; private set; }

        public void SetupHeadquarters(int id, BuyableHeadquarters headquarters)
        {
            HeadquartersId = id;
            Headquarters = headquarters;
        }
    }
}
