/*
 * Enlarges the joystick background to 1.36 scale, either at start when the saved big-joystick
 * setting is 1 or after the button is pressed five times. ChangeSize stamps a deadline ten units
 * past Timer.Time, and Update calls joystick.Restart once that deadline passes, clearing the
 * changed flag and the press counter.
 */
using UnityEngine;
using UnityEngine.UI;

namespace AdventureMiner
{
    public class JoystickSizeChanger : MonoBehaviour
    {
        [SerializeField] private FloatingJoystick joystick = null;
        [SerializeField] private RectTransform background = null;
        [SerializeField] private Button button = null;

        private bool isChanged = false;
        private int counter = 0;

        private float lastTouch;

        private void Awake()
        {
            button.onClick.AddListener(ButtonPressed);
            // Any other saved value skips enlarging and restarts the joystick straight away.
            if (PlayerPrefsManager.GetBigJoystickEnabled() == 1)
            {
                ChangeSize();
            }
            else
            {
                joystick.Restart();
            }
        }

        private void Update()
        {
            if (isChanged)
            {
                if (Timer.Time >= lastTouch)
                {
                    joystick.Restart();

                    isChanged = false;
                    counter = 0;
                }
            }
        }

        private void ButtonPressed()
        {
            counter++;

            if (counter >= 5)
            {
                // The button is disabled on the fifth press, so further taps do nothing.
                button.enabled = false;

                ChangeSize();
            }
        }

        public void ChangeSize()
        {
            if(isChanged == false)
            {
                lastTouch = Timer.Time + 10;
            }

            background.localScale = new Vector3(1.36f, 1.36f, 1.36f);
            isChanged = true;
        }
    }
}
