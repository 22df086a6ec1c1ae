/*
 * Shows a letter screen that takes over the view. It mutes music, switches to the town camera,
 * hides game screens, releases other pages and stops player input until the joystick is first
 * used. Deactivate reverses these steps, returns to the game screen and destroys the popup, and
 * OnDestroy then removes its canvases and hides the cursor.
 */
using System;
using AKSaigyouji.Modules;
using DG.Tweening;
using UI.PageFramework;
using UnityEngine;

namespace AdventureMiner {
    public class LetterPopup : ScreenUI {
        public static Action OnLetterAppeared;
        public static Action OnLetterHide;
        [SerializeField] private Joystick joystick;

        private void Start() {
            AudioLayerHandler.Instance.MuteMusic(true);
            CameraController.Instance.ActivateCamera("TownCamera");
            
            // Game screens are hidden rather than released. Every other active screen except this
            // popup is released to the page controller.
            foreach (var ui in UIController.Instance.ActiveScreenUIs.ToArray()) {
                if (ui == this) continue;

                if (ui is GameScreen) {
                    GameScreen screen = ui as GameScreen;
                    screen.Hide();
                    continue;
                }
                
                PageController.Instance.ReleasePage(ui.gameObject);
            }

            PlayerInput.Instance.Deactivate();
            UIController.Instance.ActiveCursor = true;
            
            // The first joystick start ends the letter; OnDestroy removes the handler again.
            joystick.OnJoystickStart += Deactivate;
        }

        private void OnDestroy() {
            foreach (var canvas in transform.GetComponentsInChildren<Canvas>()) {
                UIController.Instance.RemoveCanvas(canvas);
            }

            UIController.Instance.ActiveCursor = false;
            joystick.OnJoystickStart -= Deactivate;
        }

        public void Deactivate() {
            // The letter goes at the end of this frame, so the stick, which stays, runs the intro's end
            joystick.StartCoroutine(QuestManager.Instance.FinishIntro());
            AudioLayerHandler.Instance.MuteMusic(false);
            
            CameraController.Instance.DeactivateCamera("TownCamera");
            CameraController.Instance.ActivateCamera("PlayerCamera");
            
            PlayerInput.Instance.Activate();
            
            // Listeners hear about the hide before the page change and the destroy.
            OnLetterHide?.Invoke();
            PageController.Instance.ChangePage<GameScreen>();
            
            Destroy(this.gameObject);
        }

        public void Activate() {
            var randomBarks = new Bark[] { 
                BarkDatabase.GetBark(BarkBox.LetterPopup, 0),
                BarkDatabase.GetBark(BarkBox.LetterPopup, 1),
                BarkDatabase.GetBark(BarkBox.LetterPopup, 2),
            };
            
            // Random.Range with ints excludes the upper bound, so one of the three barks, ids 0 to
            // 2, is picked with equal odds.
            var barkId = UnityEngine.Random.Range(0, randomBarks.Length);
            BarkSystem.Instance.Bark(randomBarks[barkId]);
            OnLetterAppeared?.Invoke();
        }
    }
}
