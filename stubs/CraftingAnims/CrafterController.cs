// Stand-in for the CraftingAnims package, which no registry serves: the crafter knows whether it
// carries something and can put it back in its hands.
using UnityEngine;

namespace CraftingAnims
{
    public class CrafterController : MonoBehaviour
    {
        public bool isCarrying;

        public void ResetCarried() => isCarrying = false;
    }
}
