/*
 * Switches the player's visible character model and pickaxe from two TMP dropdowns, and pushes the
 * chosen renderers, effect lists and material map into the PlayerCharacterController. Awake stores
 * this component as a static instance, then collects one power effect and one reach effect from
 * fixed child paths under menus 0 and 1. Start, ApplyModel and SetupSettings repeat one pattern:
 * hide every menu and model, activate the model at the dropdown index and assign its renderers.
 * Models 0 and 1 subscribe HandleColorChange to the picker's static HexColorChange event and model
 * 2 does not, so each path unsubscribes first to keep a single subscription. The static helpers
 * reach the inspector fields through the instance, so Awake must run before any of them.
 */
using System.Collections.Generic;
using HSVPicker;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace AdventureMiner
{
    /// <summary>
    /// Used for character and tools settings (Shop -> Character)
    /// </summary>
    public class CharacterSettings : MonoBehaviour
    {
        #region Inspector Fields

        [SerializeField] PlayerCharacterController playerController = default;
        [SerializeField] ColorPicker colorPicker = default;
        /// <summary>
        /// Parallel arrays: characterModels and characterBackpackRoot are indexed by the same
        /// counter as characterModelMenus, so each must be at least as long.
        /// </summary>
        [SerializeField] GameObject[] characterModelMenus = default;
        [SerializeField] GameObject[] characterModels = default;
        [SerializeField] Transform[] characterBackpackRoot = default;
        [SerializeField] TMP_Dropdown characterModelDropdown = default;

        [Header("Material")]
        [SerializeField] SkinnedMeshRenderer standardRenderer = default;
        /// <summary>
        /// Only element 0 is read. Its colour is copied onto strongImages when model 1 is chosen.
        /// </summary>
        [SerializeField] Image[] standardImages = default;
        [Header("Strong")]
        [SerializeField] SkinnedMeshRenderer strongRenderer = default;
        [SerializeField] MeshRenderer strongBeardRenderer = default;
        [SerializeField] Image[] strongImages = default;
        [Header("Hyper")]
        [SerializeField] SkinnedMeshRenderer hyperRenderer = default;
        [SerializeField] Image[] hyperImages = default;

        [Header("Pickaxe")]
        [SerializeField] GameObject[] pickaxeModels = default;
        [SerializeField] TMP_Dropdown pickaxeModelDropdown = default;

        #endregion

        #region Private Fields

        /// <summary>
        /// This list and reachEffects are filled by SetupEffects: index 0 holds the menu 0 effect
        /// and index 1 the menu 1 effect.
        /// </summary>
        List<GameObject> powerEffects = new();
        List<GameObject> reachEffects = new();
        /// <summary>
        /// Handed to the controller as MaterialDict only when the model dropdown value is 1.
        /// </summary>
        Dictionary<Image, (Material material, bool isEffectMeshRenderer)> imageMaterialDict = new();
        Miner miner = default;

        /// <summary>
        /// Overwritten by every Awake, so with several instances the static members use the last
        /// one to wake.
        /// </summary>
        static CharacterSettings instance;
        #endregion

        #region Public Properties
        /// <summary>
        /// Reading this before any Awake has run throws NullReferenceException, because instance is
        /// still null.
        /// </summary>
        public static ColorPicker ColorPicker => instance.colorPicker;
        #endregion

        #region Init
        bool SingletonAwake()
        {
            instance = this;
            return true;
        }

        /// <summary>
        /// Apply character or pickaxe models based on dropdown menu value
        /// </summary>
        public void ApplyModel()
        {
            // This reads the dropdown's current value, so effects are cleared only when that value
            // is 0 or 1.
            DisableAllEffects();

            // Value 0 matches no case and leaves the controller's effect lists and material map as
            // they were.
            switch (characterModelDropdown.value)
            {
                case 1:
                    playerController.PowerEffects = powerEffects;
                    playerController.ReachEffects = reachEffects;
                    playerController.MaterialDict = imageMaterialDict;
                    break;
                case 2:
                    playerController.PowerEffects = null;
                    playerController.ReachEffects = null;
                    playerController.MaterialDict = null;
                    break;
            }

            // All models are switched off here, and the loops below turn the selected one back on.
            // A dropdown value outside the arrays leaves every model hidden.
            foreach (GameObject gameObject in characterModels)
                gameObject.SetActive(false);

            foreach (GameObject gameObject in pickaxeModels)
                gameObject.SetActive(false);

            // Removed unconditionally before the loop. Choosing model 0 or 1 again then leaves one
            // subscription instead of stacking another.
            HSVPicker.ColorPicker.HexColorChange -= HandleColorChange;

            // player model
            for (int i = 0; i < characterModelMenus.Length; i++)
            {
                characterModelMenus[i].SetActive(false);

                if (characterModelDropdown.value == i)
                {
                    characterModels[i].SetActive(true);
                    playerController.Model = characterModels[i];

                    // Every backpack root is reset to scale one, and then only the selected
                    // model's root is shrunk to zero. This hides it without deactivating it.
                    foreach (Transform transform in characterBackpackRoot)
                        transform.localScale = Vector3.one;

                    characterBackpackRoot[i].localScale = Vector3.zero;
                    switch (i)
                    {
                        case 0:
                            playerController.ModelRenderer = standardRenderer;
                            // Cleared so that a beard renderer left over from model 1 no longer
                            // receives the metallic value in HandleColorChange.
                            playerController.SecondModelRenderer = null;
                            HSVPicker.ColorPicker.HexColorChange += HandleColorChange;
                            break;
                        case 1:
                            playerController.ModelRenderer = strongRenderer;
                            playerController.SecondModelRenderer = strongBeardRenderer;

                            // standardImages must have at least one entry. Its first colour is
                            // copied to each image of the strong model.
                            foreach (Image image in strongImages)
                                image.color = standardImages[0].color;

                            HSVPicker.ColorPicker.HexColorChange += HandleColorChange;
                            break;
                        case 2:
                            playerController.ModelRenderer = hyperRenderer;
                            // Model 2 gets the metallic value of 0.51 once, here, because it has
                            // no colour subscription to re-apply it.
                            playerController.ModelRenderer.material.SetFloat("_Metallic", 0.51f);
                            break;
                    }
                }
                else
                    characterModels[i].SetActive(false);
            }

            // pickaxe model
            for (int i = 0; i < pickaxeModels.Length; i++)
            {
                if (pickaxeModelDropdown.value == i)
                {
                    pickaxeModels[i].SetActive(true);
                    playerController.PickaxeModel = pickaxeModels[i];
                }
                else
                    pickaxeModels[i].SetActive(false);
            }
        }

        /// <summary>
        /// So all toggleable effects are disabled when enabling a new one
        /// </summary>
        public void DisableAllEffects()
        {
            // Cases 0 and 1 do the same thing. Any other value leaves every effect as it is.
            switch (characterModelDropdown.value)
            {
                case 0:
                    foreach (GameObject gameObject in powerEffects)
                        gameObject.SetActive(false);

                    foreach (GameObject gameObject in reachEffects)
                        gameObject.SetActive(false);

                    break;
                case 1:
                    foreach (GameObject gameObject in powerEffects)
                        gameObject.SetActive(false);

                    foreach (GameObject gameObject in reachEffects)
                        gameObject.SetActive(false);

                    break;
            }
        }

        /// <summary>
        /// To toggle power effect on or off
        /// </summary>
        public void TogglePowerEffect()
        {
            // Sampled before DisableAllEffects runs, so the toggle works from the prior state. If
            // only a reach effect was on, the call turns it off and turns power on. If a power
            // effect was on, every effect ends off.
            bool wasOn = powerEffects.Exists(effect => effect.activeSelf);
            switch (characterModelDropdown.value)
            {
                case 0:
                    DisableAllEffects();

                    foreach (GameObject powerEffect in powerEffects)
                        powerEffect.SetActive(!wasOn);

                    break;
                case 1:
                    DisableAllEffects();

                    foreach (GameObject powerEffect in powerEffects)
                        powerEffect.SetActive(!wasOn);

                    break;
            }
        }

        /// <summary>
        /// To toggle reach effect on or off
        /// </summary>
        public void ToggleReachEffect()
        {
            // Same pattern as TogglePowerEffect with the two lists swapped. Turning reach on also
            // switches power off.
            bool wasOn = reachEffects.Exists(effect => effect.activeSelf);
            switch (characterModelDropdown.value)
            {
                case 0:
                    DisableAllEffects();

                    foreach (GameObject reachEffect in reachEffects)
                        reachEffect.SetActive(!wasOn);

                    break;
                case 1:
                    DisableAllEffects();

                    foreach (GameObject reachEffect in reachEffects)
                        reachEffect.SetActive(!wasOn);

                    break;
            }
        }

        /// <summary>
        /// Open pickaxe settings
        /// </summary>
        public static void OpenPickaxeSettings()
        {
            // The loop also indexes characterModels, so that array must be at least as long as the
            // menus.
            for (int i = 0; i < instance.characterModelMenus.Length; i++)
            {
                instance.characterModelMenus[i].SetActive(false);
                instance.characterModels[i].SetActive(false);
            }

            MainScreen.GetScreen<CharacterSettingsPage>().OpenScreen();
            // Setting TMP_Dropdown.value raises its onValueChanged event when the value actually
            // changes, before ModelSettings is opened.
            instance.characterModelDropdown.value = 0;
            MainScreen.GetScreen<ModelSettings>().OpenScreen();
        }

        /// <summary>
        /// Open character model settings
        /// </summary>
        public static void OpenModelSettings()
        {
            for (int i = 0; i < instance.characterModelMenus.Length; i++)
            {
                instance.characterModelMenus[i].SetActive(false);
                instance.characterModels[i].SetActive(false);
            }

            MainScreen.GetScreen<CharacterSettingsPage>().OpenScreen();
            // Same sequence as OpenPickaxeSettings, but this selects dropdown index 1.
            instance.characterModelDropdown.value = 1;
            MainScreen.GetScreen<ModelSettings>().OpenScreen();
        }

        void SetupEffects()
        {
            // add effects and toggles to their respective lists
            GameObject powerEffect = instance.characterModelMenus[0].transform.GetChild(0).GetChild(3).GetChild(0).GetChild(1).GetChild(2).gameObject;
            // The menu 0 effects are found by fixed child indices. Reordering that hierarchy
            // changes which objects get toggled, or makes GetChild throw.
            powerEffects.Add(powerEffect);
            GameObject reachEffect = instance.characterModelMenus[0].transform.GetChild(0).GetChild(3).GetChild(0).GetChild(1).GetChild(3).GetChild(1).gameObject;
            reachEffects.Add(reachEffect);

            // Menu 1 uses a shallower fixed path. characterModelMenus needs at least two entries
            // for this to run.
            powerEffect = instance.characterModelMenus[1].transform.GetChild(0).GetChild(3).GetChild(0).gameObject;
            powerEffects.Add(powerEffect);
            reachEffect = instance.characterModelMenus[1].transform.GetChild(0).GetChild(3).GetChild(1).gameObject;
            reachEffects.Add(reachEffect);
        }
        #endregion

        #region Methods
        void Awake()
        {
            // SingletonAwake must run first, because SetupEffects reaches the menus through the
            // static instance.
            SingletonAwake();
            SetupEffects();
        }

        /// <summary>
        /// Handle dropdown value change
        /// </summary>
        public void HandleDropdownValueChange()
        {
            // Mirrors the first switch of ApplyModel without touching any model, so value 0 keeps
            // the controller's previous lists.
            switch (characterModelDropdown.value)
            {
                case 1:
                    playerController.PowerEffects = powerEffects;
                    playerController.ReachEffects = reachEffects;
                    playerController.MaterialDict = imageMaterialDict;
                    break;
                case 2:
                    playerController.PowerEffects = null;
                    playerController.ReachEffects = null;
                    playerController.MaterialDict = null;
                    break;
            }
        }

        /// <summary>
        /// Setup settings
        /// </summary>
        void Start()
        {
            // setup starter settings for models
            SetupSettings();
            // SetupSettings has just subscribed for model 0 or 1. Removing once here and adding
            // once below leaves a single subscription.
            HSVPicker.ColorPicker.HexColorChange -= HandleColorChange;

            // set current material
            for (int i = 0; i < characterModelMenus.Length; i++)
            {
                characterModelMenus[i].SetActive(false);

                if (characterModelDropdown.value == i)
                {
                    characterModels[i].SetActive(true);
                    playerController.Model = characterModels[i];

                    foreach (Transform transform in characterBackpackRoot)
                        transform.localScale = Vector3.one;

                    characterBackpackRoot[i].localScale = Vector3.zero;
                    switch (i)
                    {
                        case 0:
                            playerController.ModelRenderer = standardRenderer;
                            HSVPicker.ColorPicker.HexColorChange += HandleColorChange;
                            break;
                        case 1:
                            playerController.ModelRenderer = strongRenderer;
                            playerController.SecondModelRenderer = strongBeardRenderer;

                            foreach (Image image in strongImages)
                                image.color = standardImages[0].color;

                            HSVPicker.ColorPicker.HexColorChange += HandleColorChange;
                            break;
                        case 2:
                            playerController.ModelRenderer = hyperRenderer;
                            playerController.ModelRenderer.material.SetFloat("_Metallic", 0.51f);
                            break;
                    }
                }
                else
                    characterModels[i].SetActive(false);
            }
        }

        void OnDestroy()
        {
            // HandleColorChange is removed once for each of menus 0 and 1, undoing up to two
            // subscriptions. Removing a handler that is not subscribed has no effect.
            for (int i = 0; i < characterModelMenus.Length; i++)
            {
                switch (i)
                {
                    case 0:
                        HSVPicker.ColorPicker.HexColorChange -= HandleColorChange;
                        break;
                    case 1:
                        HSVPicker.ColorPicker.HexColorChange -= HandleColorChange;
                        break;
                }
            }
        }

        /// <summary>
        /// Ignores the Image argument. It re-applies metallic 0.51 to the current model renderer,
        /// and to the second renderer when one is set, then writes an error-level log entry on each
        /// call.
        /// </summary>
        void HandleColorChange(Image image)
        {
            playerController.ModelRenderer.material.SetFloat("_Metallic", 0.51f);
            if (playerController.SecondModelRenderer != null)
                playerController.SecondModelRenderer.material.SetFloat("_Metallic", 0.51f);
            Debug.LogError("HandleColorChange");
        }

        /// <summary>
        /// Runs first in Start. It hides all models and menus, activates the selected model and
        /// subscribes for models 0 and 1. It does not touch the backpack roots.
        /// </summary>
        void SetupSettings()
        {
            for (int i = 0; i < characterModelMenus.Length; i++)
            {
                characterModels[i].SetActive(false);
                characterModelMenus[i].SetActive(false);
                if (characterModelDropdown.value == i)
                {
                    characterModels[i].SetActive(true);
                    playerController.Model = characterModels[i];
                    switch (i)
                    {
                        case 0:
                            playerController.ModelRenderer = standardRenderer;
                            HSVPicker.ColorPicker.HexColorChange += HandleColorChange;
                            break;
                        case 1:
                            playerController.ModelRenderer = strongRenderer;
                            playerController.SecondModelRenderer = strongBeardRenderer;
                            HSVPicker.ColorPicker.HexColorChange += HandleColorChange;
                            break;
                        case 2:
                            playerController.ModelRenderer = hyperRenderer;
                            playerController.ModelRenderer.material.SetFloat("_Metallic", 0.51f);
                            break;
                    }
                }
                else
                {
                    characterModels[i].SetActive(false);
                    characterModelMenus[i].SetActive(false);
                }
            }
        }

        #endregion
    }
}
