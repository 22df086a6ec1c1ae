using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
    /// <summary>Each test gets an empty scene and its own data folder; the engine stand-in's scene is global.</summary>
    public abstract class SceneTest : IDisposable
    {
        protected SceneTest()
        {
            Host.Echo = false;
            Host.Reset(Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N")));
        }

        public virtual void Dispose()
        {
            var thrown = Host.Exceptions.ToArray();
            Host.Reset();
            Assert.True(thrown.Length == 0, string.Join("\n", System.Linq.Enumerable.Select(thrown, e => e.ToString())));
        }

        protected static GameObject Make(string name, Transform parent = null)
        {
            var go = new GameObject(name);
            go.transform.SetParent(parent, false);
            return go;
        }
    }
}
