using System;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
    /// <summary>Each test gets an empty scene and its own data folder; the engine stand-in's scene is global.</summary>
    public abstract class SceneTest : IDisposable
    {
        /// <summary>The miner announces its stack size without a null check; the HUD's overlay listens in the game.</summary>
        static SceneTest() => AdventureMiner.Miner.OnStackSizeChanged += size => { };

        protected SceneTest()
        {
            Host.Echo = false;
            Host.Reset(Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N")));
            AdventureMiner.BackpackMaster.SetCapacity(1);
            AdventureMiner.Sound.Mute = false;
            MoreMountains.NiceVibrations.MMVibrationManager.SetHapticsActive(true);
        }

        public virtual void Dispose()
        {
            var thrown = Host.Exceptions.ToArray();
            Host.Reset();
            Assert.True(thrown.Length == 0, string.Join("\n", System.Linq.Enumerable.Select(thrown, e => e.ToString())));
        }

        /// <summary>Adds the script on a new object and gives each of its unset object fields a new object of its type.</summary>
        protected static T Wired<T>(string name) where T : Component
        {
            var script = Make(name).AddComponent<T>();
            for (var type = typeof(T); type != typeof(MonoBehaviour); type = type.BaseType)
                foreach (var field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (!(field.GetValue(script) is null) || !typeof(UnityEngine.Object).IsAssignableFrom(field.FieldType)
                        || !(field.IsPublic || field.IsDefined(typeof(SerializeField)))) continue;
                    var holder = Make(field.Name, script.transform);
                    if (field.FieldType == typeof(GameObject)) field.SetValue(script, holder);
                    else if (field.FieldType == typeof(Transform)) field.SetValue(script, holder.transform);
                    else if (typeof(Component).IsAssignableFrom(field.FieldType) && !field.FieldType.IsAbstract) field.SetValue(script, holder.AddComponent(field.FieldType));
                }
            return script;
        }

        /// <summary>The miner walks over each ore on the ground, a tenth of a second at each.</summary>
        protected static void WalkOverOres(AdventureMiner.Miner miner)
        {
            foreach (var ore in UnityEngine.Object.FindObjectsOfType<AdventureMiner.CollectableOre>())
            {
                miner.transform.position = ore.transform.position;
                Host.Run(0.1f);
            }
        }

        protected static GameObject Make(string name, Transform parent = null)
        {
            var go = new GameObject(name);
            go.transform.SetParent(parent, false);
            return go;
        }
    }
}
