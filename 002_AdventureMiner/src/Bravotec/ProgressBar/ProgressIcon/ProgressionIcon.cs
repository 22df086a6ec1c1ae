/*
 * Shows one slot of the progress bar in one of three looks, normal, current or completed, by
 * tinting its image and toggling two marker objects. It also holds a number label that can be set,
 * shown or hidden.
 */
using Bravotec.Common;
using Bravotec.CustomSceneManagement;
using Bravotec.LiveOpsControl;
using Bravotec.LiveOpsControl.LiveOpsControllers;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Bravotec.ProgressBar.ProgressIcon
{
    public class ProgressionIcon : MonoBehaviour
    {
        public enum IconStatus { Normal, Current, Completed };

        [SerializeField]
        IconStatus status;

        [SerializeField]
        Image icon;

        [SerializeField]
        TextMeshProUGUI labelNumber;

        [SerializeField]
        private Color completedColor, normalIconColor, currentIconColor;

        [SerializeField]
        private GameObject completedIcon, currentIcon;

        public void Disable() => gameObject.SetActive(false);

        /// <summary>
        /// Derives the completed and normal tints as 50% and 70% of the image's current color, with
        /// alpha 1: a color of (1, 0.8, 0.4) gives (0.5, 0.4, 0.2) and (0.7, 0.56, 0.28).
        /// currentIconColor keeps its serialized value.
        /// </summary>
        public void Setup(Sprite icon)
        {
            this.icon.sprite = icon;
            var color = this.icon.color;
            completedColor = new Color(color.r * .5f, color.g * .5f, color.b * .5f);
            normalIconColor = new Color(color.r * .7f, color.g * .7f, color.b * .7f);
        }

        /// <summary>
        /// The completed look also hides the number label.
        /// </summary>
        public void SetAsCompleted()
        {
            this.icon.color = completedColor;
            currentIcon.SetActive(false);
            completedIcon.SetActive(true);
            DeactivateLabel();
        }

        public void SetAsCurrent()
        {
            this.icon.color = currentIconColor;
            currentIcon.SetActive(true);
            completedIcon.SetActive(false);
        }

        public void SetAsNormal()
        {
            this.icon.color = normalIconColor;
            currentIcon.SetActive(false);
            completedIcon.SetActive(false);
        }

        /// <summary>
        /// The label is the first TextMeshProUGUI under the image, searched including inactive
        /// objects, so these calls still find it after DeactivateLabel has hidden it.
        /// </summary>
        public void SetLabelNumber(int newNumber) => icon.gameObject.GetComponentInChildren<TextMeshProUGUI>(true).text = newNumber.ToString();

        public void DeactivateLabel() => icon.gameObject.GetComponentInChildren<TextMeshProUGUI>(true).gameObject.SetActive(false);

        public void ActivateLabel() => icon.gameObject.GetComponentInChildren<TextMeshProUGUI>(true).gameObject.SetActive(true);
    }
}
