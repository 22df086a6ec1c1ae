/*
 * Holds one persistent copy of the game's tuning values and exposes them to other scripts through
 * static getters. The first instance to reach Start becomes the shared instance, survives scene
 * loads and fills its values with ApplyVariables, while later instances destroy themselves. The
 * values mix fixed numbers, flags read from NTestingVariables, inspector fields and, once map 0
 * exists, the chosen character's stats.
 */
using MakeItEasy.VariableSaver;
using Npm.Scripts.Utils.Singleton;
using UnityEngine;
using AdventureMiner;
using UnityEngine.UI;
using AdventureMiner.IAP;
using Cinemachine;
using MoreMountains.NiceVibrations;
using TMPro;
using DG.Tweening;
using I2.Loc;

namespace AdventureMiner
{
    [ DefaultExecutionOrder( -1 ) ]
    public class NTestingController : MonoBehaviour
    {
        [ SerializeField ] private GameObject[] characterModels;
        [ SerializeField ] private Transform[] characterBackpackRoot;
        [ SerializeField ] private PlayerCharacterController playerController;
        [ SerializeField ] private Miner miner;
        [ Header( "Testing" ) ]
        [ SerializeField ] private float interstitialDuration;
        [ SerializeField ] private bool interstitialObelisk;
        [ SerializeField ] private int characterModel;
        /// <summary>
        /// These static getters read through instance, so they only work after the first Start has
        /// run; before then instance is null.
        /// </summary>
        public static float InterstitialDuration => instance.interstitialDuration;
        public static bool InterstitialObelisk => instance.interstitialObelisk;
        public static int CharacterModel => instance.characterModel;
        private static NTestingController instance;
        private float moveSpeed;
        private int stackCapacity;
        private int stackCapacityPrice;
        private int powerUpSpawnExtratime;
        private bool hasStackLimit;
        private bool hasCalloutToSellOres;
        private int interstitialZoneObelisk;
        private int interstitialZoneBarrel;
        public static float TimerIS;
        public static float CharacterMoveSpeed => instance.moveSpeed;
        public static int StackCapacity => instance.stackCapacity;
        public static int StackCapacityPrice => instance.stackCapacityPrice;
        public static int PowerUpSpawnExtratime => instance.powerUpSpawnExtratime;
        public static bool HasStackLimit => instance.hasStackLimit;
        public static bool HasCalloutToSellOres => instance.hasCalloutToSellOres;
        public static int InterstitialZoneObelisk => instance.interstitialZoneObelisk;
        public static int InterstitialZoneBarrel => instance.interstitialZoneBarrel;
		
        /// <summary>
        /// Returns true for a duplicate, which destroys its own object so the caller can stop;
        /// returns false after claiming the shared slot.
        /// </summary>
        private bool SingletonAwake()
        {
            if ( instance == null )
            {
                instance = this;
                DontDestroyOnLoad( gameObject );
                return false;
            }
            Destroy( gameObject );
            return true;
        }

        /// <summary>
        /// Base values are reset before any bonus is added, so calling this again recomputes the
        /// character bonus rather than stacking it.
        /// </summary>
        public void ApplyVariables()
        {
            moveSpeed = .2f;
            stackCapacity = 5;
            stackCapacityPrice = 50;
            powerUpSpawnExtratime = 3;
            hasStackLimit = NTestingVariables.HasStackLimit;
            hasCalloutToSellOres = NTestingVariables.HasCalloutToSellOres;
            interstitialZoneObelisk = NTestingVariables.InterstitialZoneObelisk;
            interstitialZoneBarrel = NTestingVariables.InterstitialZoneBarrel;
            if ( DataManager.HasMap( 0 ) )
            {
                // characterModel comes from the inspector and picks which character's stats apply.
                Character characterData = DataManager.GetCharacter( characterModel );
                moveSpeed += characterData.stat[ 0 ].value;
                // The stat value is truncated, not rounded: a stat of 2.7 adds 2, taking capacity
                // from 5 to 7.
                stackCapacity += ( int )characterData.stat[ 1 ].value;
            }
        }

        private void Awake()
        {
        }

        private void Start()
        {
            if ( SingletonAwake() )
                return;
            ApplyVariables();
        }
    }
}
