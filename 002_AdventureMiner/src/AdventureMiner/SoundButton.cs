/*
 * Flips the global Sound.Mute flag on each click and shows the object that matches the new state:
 * buttonOff when muted, buttonOn otherwise.
 */
using UnityEngine;

namespace AdventureMiner
{
    public class SoundButton : MonoBehaviour
    {
        [SerializeField] private GameObject buttonOn;
        [SerializeField] private GameObject buttonOff;

        public void Click()
        {
            Sound.Mute = !Sound.Mute;
            if(Sound.Mute)
            {
                buttonOn.SetActive(false);
                buttonOff.SetActive(true);
                return;
            }

            buttonOn.SetActive(true);
            buttonOff.SetActive(false);
        }
    }
}
