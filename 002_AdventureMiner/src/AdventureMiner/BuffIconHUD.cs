/*
 * Plays a buff icon's entrance on the HUD. A copy of the icon first appears at a given center
 * transform. Shortly before that copy is hidden, the main icon flies from its local origin to an
 * anchored position. Both steps are scheduled through TimerCallback when Setup is called.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using static _ScriptsLoader;

namespace AdventureMiner
{
    public class BuffIconHUD : MonoBehaviour
    {
        [SerializeField] private Animator animator;
        [SerializeField] private Image mainIcon;
        [SerializeField] private Image animationIcon;
        [SerializeField] private Transform animationParent;
        [SerializeField] private Transform movingIcon;

        public TMP_Text timerText;

        [SerializeField] private float animationTime;
        [SerializeField] private float moveTime;

        public void Setup(Sprite icon, Vector3 anchoredPos, Transform centerTransf)
        {
            animationIcon.sprite = icon;
            // The animation copy takes on the center transform's world position, rotation and
            // scale, so it starts where the caller's center marker sits.
            animationParent.position = centerTransf.position;
            animationParent.rotation = centerTransf.rotation;
            animationParent.localScale = centerTransf.localScale;

            animationParent.gameObject.SetActive(true);

            TimerCallback(animationTime, delegate { animationParent.gameObject.SetActive(false); });

            // The flight starts moveTime before the center copy hides, so the two overlap; e.g.
            // animationTime 2 and moveTime 0.5 start the move at 1.5 s and hide the copy at 2 s.
            TimerCallback(animationTime - moveTime, delegate 
            {
                movingIcon.localPosition = Vector3.zero;
                movingIcon.localScale = Vector3.one;
                mainIcon.sprite = icon;
                // The sprite's name is used as an Animator bool parameter, so every icon sprite
                // needs a parameter with exactly that name.
                animator.SetBool(icon.name, true);

                Vector3 scale = movingIcon.localScale;

                // x runs from 0 to moveTime over moveTime seconds, and x / moveTime turns it into
                // a 0–1 lerp factor.
                LeanTween.value(movingIcon.gameObject, 0f, moveTime, moveTime).setEaseInOutCubic().setOnUpdate(delegate (float x)
                {
                    movingIcon.localPosition = Vector3.Lerp(Vector3.zero, anchoredPos, x / moveTime);
                    // scale was just set to one, so this lerp keeps the icon at unit scale while
                    // it moves.
                    movingIcon.localScale = Vector3.Lerp(scale, Vector3.one, x / moveTime);
                });
            });
        }
    }
}
