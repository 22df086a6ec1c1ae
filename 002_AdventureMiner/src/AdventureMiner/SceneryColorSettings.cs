/*
 * Lets a color picker recolor floor and cliff materials. The floor and cliff renderer lists start
 * with serialized entries. They grow when cubes spawn or ground is created, and shrink when
 * rewards are collected or ground is destroyed. Each floor and cliff Image adds a picker listener
 * that applies that image's color to floor or cliff materials. The static members go through the
 * instance stored in Awake, so they fail before Awake runs.
 */
using System.Collections.Generic;
using System.Linq;
using HSVPicker;
using UnityEngine;
using UnityEngine.UI;
using static _ScriptsLoader;

namespace AdventureMiner
{
    public class SceneryColorSettings : MonoBehaviour
    {
        [SerializeField] private ColorPicker colorPicker;
        [Header("Floor")]
        [SerializeField] private List<MeshRenderer> floorRenderers;
        [SerializeField] private Image[] floorImages;
        [SerializeField] private string floorMaterialProperty;
        [SerializeField] private int indexFloorMaterial;
        [Header("Cliffs")]
        [SerializeField] private List<MeshRenderer> cliffRenderers;
        [SerializeField] private Image[] cliffImages;
        [SerializeField] private string cliffMaterialColorProperty;
        [SerializeField] private string cliffMaterialShadowProperty;
        [Header("Block")]
        [SerializeField] private GameObject miningBlocks;
        [SerializeField] private GameObject[] tutorialTexts;

        /// <summary>
        /// Maps each picker image to a material and a flag. A true flag limits ChangeFloorColor to
        /// materials whose name contains "terrain"; SetupSettings gives floor images false.
        /// </summary>
        private Dictionary<Image, (Material, bool)> imageMaterialDict;

        private static SceneryColorSettings instance;
        /// <summary>
        /// Reads the instance set in Awake; before that the instance is null and this throws.
        /// </summary>
        public static ColorPicker ColorPicker => instance.colorPicker;

        private bool SingletonAwake()
        {
            return true;
        }

        private void Awake()
        {
            if (!SingletonAwake())
            {
                return;
            }

            imageMaterialDict = new Dictionary<Image, (Material, bool)>();

            instance = this;
        }

        private void Start()
        {
            // Runs before any listener or event is attached. The serialized lists must already
            // hold a renderer with a "terrain" material and one without, or the Find in
            // SetupSettings returns null and dereferencing it throws.
            SetupSettings();

            foreach (var floorImage in floorImages)
            {
                // The listener ignores the picked color and applies image.color. Every image's
                // listener fires on each change, so with several floor images the last one
                // registered decides the floor color.
                colorPicker.onValueChanged.AddListener((color) => HandleColorChange(floorImage));
            }

            foreach(var cliffImage in cliffImages)
            {
                colorPicker.onValueChanged.AddListener((color) => HandleColorChange(cliffImage));
            }

            // Added in Start and removed in OnDestroy; renderers spawned before Start are not
            // tracked.
            EventOnCubeSpawn.OnCubeSpawn += GetCliffs;
            Ground.OnGroundCreated += GetGround;

            EventOnRewardCollect.OnRewardCollect += RemoveCliffs;
            Reward.OnGroundDestroy += RemoveGround;
        }

        private void OnDestroy()
        {
            EventOnCubeSpawn.OnCubeSpawn -= GetCliffs;
            Ground.OnGroundCreated -= GetGround;

            EventOnRewardCollect.OnRewardCollect -= RemoveCliffs;
            Reward.OnGroundDestroy -= RemoveGround;
        }

        public static void OpenSceneryColorSettings()
        {
            // Only opens the picker's parent panel; nothing here closes it.
            if(!instance.colorPicker.transform.parent.gameObject.activeSelf)
            {
                instance.colorPicker.transform.parent.gameObject.SetActive(true);
            }
        }

        public static void ToggleMiningBlocks()
        {
            // The mining blocks and the tutorial texts are switched together, based on the blocks'
            // own activeSelf.
            if (!instance.miningBlocks.activeSelf)
            {
                instance.miningBlocks.SetActive(true);
                foreach(var tutText in instance.tutorialTexts)
                {
                    tutText.SetActive(true);
                }
                return;
            }

            instance.miningBlocks.SetActive(false);
            foreach (var tutText in instance.tutorialTexts)
            {
                tutText.SetActive(false);
            }
        }

        public static void ToggleCliffs()
        {
            if(instance.cliffRenderers.Count == 0)
            {
                return;
            }

            // The first renderer decides the new state and every renderer gets the opposite of it,
            // so mixed states end up uniform; an empty list does nothing.
            bool isCliffActive = instance.cliffRenderers[0].gameObject.activeSelf;

            foreach (var cliffObject in instance.cliffRenderers)
            {
                if(isCliffActive)
                {
                    cliffObject.gameObject.SetActive(false);
                    continue;
                }

                cliffObject.gameObject.SetActive(true);
            }
        }

        private void GetCliffs(Mountain mountain)
        {
            foreach (var renderer in mountain.Cliffs)
            {
                foreach (var material in renderer.sharedMaterials)
                {
                    Debug.Log(material.name);
                }

                // Cliffs of a block or Dx mountain are hidden and never tracked, so the picker
                // never colors them.
                if (mountain.IsBlockOrDx)
                {
                    renderer.enabled = false;
                    continue;
                }

                cliffRenderers.Add(renderer);
            }

            if (mountain.MountainAppearance != null)
            {
                // The appearance mesh is spawned 0.05 above the mountain and turned 270° on X. It
                // is parented and tracked for coloring only when the mountain is not a block or
                // Dx.
                GameObject meshParent = ObjectPoolManager.Instance.Get(mountain.MountainAppearance,
                    mountain.transform.position + Vector3.up * 0.05f, Quaternion.Euler(270, 0, 0));

                if (!mountain.IsBlockOrDx)
                {
                    meshParent.transform.SetParent(mountain.transform);

                    foreach (var renderer in meshParent.GetComponentsInChildren<MeshRenderer>())
                    {
                        cliffRenderers.Add(renderer);
                    }
                }

                // One random value in 0–1000 is added to the Y of RandomPosMesh on the mountain
                // and on each child that has one of the listed components, so they all share the
                // same offset. Only the first component that matches on each child is updated.
                float randomFloat = Random.Range(0f, 1000f);

                mountain.RandomPosMesh += new Vector2(0f, randomFloat);

                foreach (var shrub in meshParent.GetComponentsInChildren<MeshRenderer>())
                {
                    Shrub shrubScript = shrub.GetComponent<Shrub>();

                    if (shrubScript != null)
                    {
                        shrubScript.RandomPosMesh += new Vector2(0f, randomFloat);

                        continue;
                    }

                    if (shrub.TryGetComponent(out RockFormation rockFormation))
                    {
                        rockFormation.RandomPosMesh += new Vector2(0f, randomFloat);

                        continue;
                    }

                    if(shrub.TryGetComponent(out Tree tree))
                    {
                        tree.RandomPosMesh += new Vector2(0f, randomFloat);
                        continue;
                    }

                    if(shrub.TryGetComponent(out UprootablePanda panda))
                    {
                        panda.RandomPosMesh += new Vector2(0f, randomFloat);
                        continue;
                    }

                    if(shrub.TryGetComponent(out MountainProduct product))
                    {
                        product.RandomPosMesh += new Vector2(0f, randomFloat);
                        continue;
                    }
                }
            }
        }

        private void GetGround(Ground ground)
        {
            floorRenderers.Add(ground.Renderer);
        }

        private void RemoveCliffs(Mountain mountain)
        {
            foreach (var renderer in mountain.Cliffs)
            {
                if (cliffRenderers.Contains(renderer))
                {
                    cliffRenderers.Remove(renderer);
                }
            }
        }

        private void RemoveGround(Ground ground)
        {
            if (floorRenderers.Contains(ground.Renderer))
            {
                floorRenderers.Remove(ground.Renderer);
            }
        }

        /// <summary>
        /// Any image that is not a floor image is treated as a cliff image.
        /// </summary>
        private void HandleColorChange(Image image)
        {
            if (floorImages.Contains(image))
            {
                ChangeFloorColor(image);
                return;
            }

            ChangeCliffColor(image);
        }

        private void ChangeFloorColor(Image image)
        {
            // Loops over a copy so that destroyed renderers, which compare equal to null, can be
            // removed from the list during the loop.
            foreach(var floorRenderer in floorRenderers.ToArray())
            {
                if(floorRenderer != null)
                {
                    // Renderer.materials gives per-renderer material instances, so floor colors
                    // change only these renderers. ChangeCliffColor instead edits sharedMaterials,
                    // so the change reaches every renderer that uses those assets.
                    foreach (var material in floorRenderer.materials)
                    {
                        if (!imageMaterialDict[image].Item2)
                        {
                            material.SetColor(floorMaterialProperty, image.color);

                            continue;
                        }

                        if (material.name.Contains("terrain"))
                        {
                            material.SetColor(floorMaterialProperty, image.color);
                        }
                    }
                    continue;
                }

                floorRenderers.Remove(floorRenderer);
            }
        }

        private void ChangeCliffColor(Image image)
        {
            foreach(var material in cliffRenderers.SelectMany(renderer => renderer.sharedMaterials))
            {
                if (material != null)
                {
                    // The color property is set on any material that has it; the shadow property
                    // only on materials whose names contain one of the listed substrings.
                    if (material.HasProperty(cliffMaterialColorProperty))
                    {
                        material.SetColor(cliffMaterialColorProperty, image.color);
                    }

                    if ((material.name.Contains("bark") || material.name.Contains("wood") ||
                        material.name.Contains("sprutel") || material.name.Contains("Rock") ||
                        material.name.Contains("StartHouse") || material.name.Contains("Tiki") ||
                        material.name.Contains("MushRooms") || material.name.Contains("Panda") ||
                        material.name.Contains("Attachment") || material.name.Contains("Court") ||
                        material.name.Contains("Product") || material.name.Contains("mask")) && material.HasProperty(cliffMaterialShadowProperty))
                    {
                        material.SetColor(cliffMaterialShadowProperty, image.color);
                    }
                    continue;
                }

                cliffRenderers.Find(foliage => foliage.material == material).gameObject.SetActive(false);
            }
        }

        private void SetupSettings()
        {
            // Runs up to the longer array's length; e.g. 2 floor and 3 cliff images give i = 0..2,
            // with floor entries added at 0 and 1. A repeated image makes Dictionary.Add throw.
            for(int i = 0; i < Mathf.Max(floorImages.Length, cliffImages.Length); i++)
            {
                if (i < floorImages.Length)
                {
                    // Every floor image is mapped to the material of the first terrain renderer.
                    Material floorMaterial = floorRenderers.Find(renderer => renderer.material.name.Contains("terrain")).material;
                    imageMaterialDict.Add(floorImages[i], (floorMaterial, false));
                }

                if (i < cliffImages.Length)
                {
                    // Every cliff image is mapped to the shared material of the first non-terrain
                    // renderer.
                    Material cliffMaterial = cliffRenderers.Find(renderer => !renderer.material.name.Contains("terrain")).sharedMaterial;
                    imageMaterialDict.Add(cliffImages[i], (cliffMaterial, true));
                }
            }
        }
    }
}
