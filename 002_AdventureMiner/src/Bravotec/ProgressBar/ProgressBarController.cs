/*
 * Drives a segmented progress bar made of icons and a fill image. Setup sizes and labels the icons
 * from the chapter and fake level numbers and stores the current icon index. Each AnimateNextLevel
 * call then advances that index one step, grows the fill by one icon's share, restyles icons as
 * completed, current or normal, and raises OnFinishBarAnimation. When there is no icon left to
 * advance to, it raises OnBarCompleted instead. SetCurrentLevel and the animation both work from
 * the indexes Setup stores.
 */
using Bravotec.ProgressBar.ProgressIcon;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Bravotec.ProgressBar
{
    public class ProgressBarController : MonoBehaviour
    {
        /// <summary>
        /// Raised after each step that advances the current icon, once the fill animation has
        /// finished.
        /// </summary>
        public Action OnFinishBarAnimation;
        /// <summary>
        /// Raised when a step is requested with no icon left to advance to; it is then cleared, so
        /// it fires again only if it is set anew.
        /// </summary>
        public Action OnBarCompleted;

        [SerializeField]
        private bool showIconsLabel;

        [SerializeField]
        private Sprite defaultIcon;

        [SerializeField]
        private List<ProgressionIcon> progressionIcons;

        [SerializeField]
        private HorizontalLayoutGroup horizontalLayout;

        [SerializeField]
        private Image fill;

        [SerializeField]
        private float animationDuration;

        /// <summary>
        /// levelTimesExceeded counts how often the current icon has reached the last slot; Setup
        /// does not reset it, so it adds up over the component's life.
        /// </summary>
        private int levelsAmount, levelTimesExceeded;
        /// <summary>
        /// Label number for the first icon, from GetStarterIcon.
        /// </summary>
        private int firstLabelIcon;
        /// <summary>
        /// Position of the current icon; it can be negative or equal to the icon count, so icon
        /// lookups clamp it or check it against the count first.
        /// </summary>
        private int indexIcon;

        public void Setup(int levelAmount, int currentChapterLevel = 0, int currentFakeLevel = 0)
        {
            gameObject.SetActive(false);
            levelsAmount = levelAmount;
            firstLabelIcon = GetStarterIcon(currentChapterLevel);
            indexIcon = GetIndexIcon(currentFakeLevel, firstLabelIcon);
            HorizontalLayoutFitChilds(progressionIcons.Count);
            // Every icon starts inactive; only the second case of SetCurrentLevel turns an icon
            // back on, and only the current one.
            foreach(var icon in progressionIcons)
                icon.Disable();
            int i = 0;
            while (i < progressionIcons.Count)
            {
                // When fake and chapter level match and the current icon is in slot 0 or 1, each
                // pass writes only firstLabelIcon, onto icon firstLabelIcon - 1.
                if(currentFakeLevel == currentChapterLevel && indexIcon < 2)
                {
                    SetCurrentLevel(currentFakeLevel, currentChapterLevel);
                    SetLabelTexts(firstLabelIcon);
                }
                else
                {
                    SetCurrentLevel(currentFakeLevel, currentChapterLevel);
                    // Labels depend on i relative to the current icon: after it, fake level plus
                    // i; at it, firstLabelIcon if it is slot 0, else its position plus one; before
                    // it, firstLabelIcon - 1 + i. Example with five icons, three levels, fake 3
                    // and chapter 2: firstLabelIcon 1 and indexIcon 1, so slot 1 gets 2, i = 2
                    // writes 5 onto icon 4, and the other numbers have no icon.
                    if(i > indexIcon)
                    {
                        SetLabelTexts(currentFakeLevel + i);
                    }
                    else
                    {
                        if (i == indexIcon)
                        {
                            var nextLabel = indexIcon == 0 ? firstLabelIcon : indexIcon + 1;
                            SetLabelTexts(nextLabel);
                        }
                        else
                        {
                            SetLabelTexts(firstLabelIcon - 1 + i);
                        }
                    }
                }
                i++;
            }
            fill.fillAmount = 0.0f;
            gameObject.SetActive(true);
        }

        /// <summary>
        /// With five icons and three levels, chapter 3 gives 1, chapter 6 gives 6 - 3 = 3, and
        /// chapter 9, past 5 + 3, gives 4.
        /// </summary>
        private int GetStarterIcon(int chapterLevel)
        {
            var icons = progressionIcons.Count;
            if(chapterLevel <= icons - 2)
                return 1;
            if(chapterLevel <= icons + levelsAmount)
                return chapterLevel - levelsAmount;
            return levelsAmount + 1;
        }

        /// <summary>
        /// Returns the icon count or the last icon at the end of the bar. Otherwise the result can
        /// go negative: fakeLevel 0 with firstLabelIcon 1 gives -2, and the icon indexed by it is
        /// then held at 0.
        /// </summary>
        private int GetIndexIcon(int fakeLevel, int firstLabelIcon) => fakeLevel >= progressionIcons.Count ? progressionIcons.Count : ((fakeLevel == progressionIcons.Count - 1) ? progressionIcons.Count - 1 : fakeLevel - firstLabelIcon - 1);

        public void SetCurrentLevel(int currentFakeLevel, int currentChapterLevel)
        {
            var icons = progressionIcons.Count;
            // First case: slot 1 if indexIcon is positive, else slot 0, becomes current, and every
            // icon from slot 2 on becomes normal; the other of slots 0 and 1 keeps its state.
            if(currentFakeLevel == currentChapterLevel && indexIcon < 2)
            {
                progressionIcons[indexIcon > 0 ? 1 : 0].SetAsCurrent();
                for(int i = 2; i < icons; i++)
                {
                    progressionIcons[i].SetAsNormal();
                }
            }
            else
            {
                // Second case: every icon up to one past the current one, capped at the count, is
                // reset to normal before the current one is marked.
                for(int i = 0; i < ((indexIcon + 2) < icons ? indexIcon + 2 : icons); i++)
                {
                    progressionIcons[i].SetAsNormal();
                }
                // When indexIcon equals the count, which GetIndexIcon returns once the fake level
                // reaches it, no icon is marked current.
                if(indexIcon < icons)
                {
                    progressionIcons[indexIcon >= 0 ? indexIcon : 0].gameObject.SetActive(false);
                    var iconToEnable = progressionIcons[indexIcon >= 0 ? indexIcon : 0];
                    iconToEnable.gameObject.SetActive(true);
                    iconToEnable.SetAsCurrent();
                    iconToEnable.ActivateLabel();
                }
                // Icons two or more past the current one, held at 0, lose their label. The icon
                // right after the current one keeps its label state.
                for(int i = Mathf.Max(indexIcon, 0) + 2; i < icons; i++)
                {
                    progressionIcons[i].DeactivateLabel();
                    progressionIcons[i].SetAsNormal();
                }
            }
        }

        /// <summary>
        /// The step runs as a coroutine on this component, so it stops if this GameObject is
        /// deactivated mid-animation.
        /// </summary>
        public void AnimateNextLevel(int currentFakeLevel, int currentChapterLevel) => StartCoroutine(AnimateNextLevelProgression(currentFakeLevel, currentChapterLevel));

        private IEnumerator AnimateNextLevelProgression(int currentFakeLevel, int chapterLevel)
        {
            if(indexIcon + 1 >= progressionIcons.Count)
            {
                OnBarCompleted?.Invoke();
                OnBarCompleted = null;
                yield break;
            }
            indexIcon++;
            // Reaching the last slot counts as exceeding the bar once, which shifts the
            // completed-icon lookup below.
            if(indexIcon == progressionIcons.Count - 1)
                levelTimesExceeded++;
            // With five icons and indexIcon going from 1 to 2, the fill animates from 0.2 to 0.4.
            yield return AnimateFill((float)(indexIcon - 1) / progressionIcons.Count, (float)indexIcon / progressionIcons.Count);
            // Five icons, three levels, indexIcon reaching 4: levelTimesExceeded becomes 1 and
            // currentIndex is 3 + 4 = 7, past the count, so icon 3 + 1 - 4 = 0 is marked completed
            // and indexFakeLevel is 1.
            var currentIndex = (indexIcon - 1) + (levelTimesExceeded > 0 ? (levelsAmount + 1) * levelTimesExceeded : 0);
            var indexFakeLevel = currentIndex < progressionIcons.Count ? 0 : 1;
            progressionIcons[currentIndex < progressionIcons.Count ? Mathf.Max(currentIndex, 0) : levelsAmount + 1 - (indexIcon % progressionIcons.Count)].SetAsCompleted();
            // The current icon, held at 0, and the next one, where the bar has them
            var currentIcon = Mathf.Max(indexIcon + indexFakeLevel, 0);
            // In that example currentIcon is 5, so this check fails and no icon becomes current.
            if(currentIcon + 1 < progressionIcons.Count)
            {
                progressionIcons[currentIcon].SetAsCurrent();
                progressionIcons[currentIcon + 1].SetAsNormal();
                progressionIcons[currentIcon + 1].ActivateLabel();
            }
            OnFinishBarAnimation?.Invoke();
        }

        /// <summary>
        /// Waits 0.1 s, then lerps from initialFill toward finalFill over animationDuration
        /// seconds; Mathf.Lerp clamps its factor to 1, so the fill lands exactly on finalFill and
        /// the loop ends. If the fill is already at or above finalFill, nothing changes after the
        /// wait.
        /// </summary>
        private IEnumerator AnimateFill(float initialFill, float finalFill)
        {
            var counterTime = 0.0f;
            yield return new WaitForSeconds(0.1f);
            while(finalFill > fill.fillAmount)
            {
                counterTime += Time.deltaTime;
                fill.fillAmount = Mathf.Lerp(initialFill, finalFill, counterTime / animationDuration);
                yield return null;
            }
        }

        /// <summary>
        /// A 500-wide layout with five icons makes each icon 100 wide at the layout's full height;
        /// the icons and the layout need RectTransforms for the casts.
        /// </summary>
        private void HorizontalLayoutFitChilds(int childs)
        {
            for(int i = 0; i < childs; i++)
            {
                (progressionIcons[i].transform as RectTransform).sizeDelta = new Vector2((horizontalLayout.transform as RectTransform).sizeDelta.x / childs, (horizontalLayout.transform as RectTransform).sizeDelta.y);
            }
        }

        private void SetLabelTexts(int i)
        {
            // Writes number i onto icon i - 1; a number outside 1..icon count has no icon and is not written.
            if (i < 1 || i > progressionIcons.Count)
                return;
            if (i == 1)
                progressionIcons[0].SetLabelNumber(i);
            else
                progressionIcons[i - 1].SetLabelNumber(i);
        }
    }
}
