/*
 * Builds small scenes, plays them and reads back layers and positions to check two scene scripts.
 * LayerApplier turns a one-bit mask into a layer number. FixedRelativePosition puts its object
 * back at a fixed offset from its parent on each step.
 */
using AdventureMiner;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class SceneBasicsTests : SceneTest
    {
        [Fact]
        public void LayerApplierSetsTheMaskLayerOnItselfAndChildrenOnlyWhenAsked()
        {
            var root = Make("root");
            var child = Make("child", root.transform);
            // The mask 1 << 9 has only bit 9 set, so the expected layer is 9, and root also asks
            // for its children.
            Host.Set(root.AddComponent<LayerApplier>(), "layer", (LayerMask)(1 << 9));
            Host.Set(root.GetComponent<LayerApplier>(), "applyToChildren", true);
            var lone = Make("lone");
            var loneChild = Make("loneChild", lone.transform);
            Host.Set(lone.AddComponent<LayerApplier>(), "layer", (LayerMask)(1 << 12));

            Host.Play();

            Assert.Equal(9, root.layer);
            Assert.Equal(9, child.layer);
            Assert.Equal(12, lone.layer);
            // The lone applier never sets applyToChildren, so its child keeps the default layer 0.
            Assert.Equal(0, loneChild.layer);
        }

        [Fact]
        public void FixedRelativePositionKeepsTheChildAtItsOffsetFromTheParent()
        {
            var parent = Make("parent");
            var child = Make("child", parent.transform);
            child.AddComponent<FixedRelativePosition>().fixedDistance = new Vector3(0, 2, -1);
            Host.Play();

            parent.transform.position = new Vector3(5, 0, 3);
            child.transform.position = new Vector3(100, 100, 100);
            Host.Step();

            // The parent at (5, 0, 3) plus the offset (0, 2, -1) gives (5, 2, 2), and the step
            // overwrites the far-off position set just before it.
            Assert.Equal(new Vector3(5, 2, 2), child.transform.position);
        }
    }
}
