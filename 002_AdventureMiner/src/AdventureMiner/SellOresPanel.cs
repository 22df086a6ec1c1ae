using System;
using UnityEngine;

namespace AdventureMiner
{
    /// <summary>
    /// The panel that confirms selling the collected ores.
    /// </summary>
    public class SellOresPanel : MonoBehaviour
    {
        public static Action OnConfirmPanelSelected;

        public void Confirm()
        {
            OnConfirmPanelSelected?.Invoke();
        }
    }
}
