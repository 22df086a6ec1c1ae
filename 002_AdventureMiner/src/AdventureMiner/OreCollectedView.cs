/*
 * Holds references to an ore image and a TextMeshPro quantity label.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace AdventureMiner
{
    public class OreCollectedView : MonoBehaviour
    {
        public Image oreImage;

        public TMP_Text quantityText;
    }
}
