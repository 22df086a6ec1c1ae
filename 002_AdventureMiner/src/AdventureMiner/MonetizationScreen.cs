using System;
using Selrenor.MobileMonetization.Scripts.Data;
using UnityEngine;

namespace AdventureMiner
{
    public abstract class MonetizationScreen : ScreenUI
    {
        public static Action<string> OnDisplayWindow;
        public static Action<string> OnWatchAdButtonWindow;
        public static Action<string> OnMissItButtonWindow;
        public static Action<string> OnRewardedTaken;

        [SerializeField] protected GameObject activeButton = null;
        [SerializeField] protected GameObject inactiveButton = null;

        protected bool waitingForReward = false;

        /// <summary>
        /// The screen whose rewarded video plays.
        /// </summary>
        public static MonetizationScreen RewardRequested;

        public Action<bool> OnWatchedAd;
        public Action OnWatchAdError;
        /// <summary>
        /// Whether this screen is the one that asks for the rewarded video.
        /// </summary>
        public bool ShowRewardedVideoAdRequest
        {
            get => RewardRequested == this;
            set { if (value) RewardRequested = this; }
        }
        public bool ForceClosePanelAfterwards;

        protected void BaseShow()
        {
            Time.timeScale = 0;
            AudioManager.Instance.StopMusicCommittedForAds();
        }

        public override void Show()
        {
            base.Show();

            FindObjectOfType<DeliverZone>(true).gameObject.SetActive(false);
        }
        
        /// <summary>
        /// Shows the ad button as active while a rewarded video is ready.
        /// </summary>
        public void TryToReloadAds()
        {
            bool ready = RewardedVideoAdManager.IsReady();
            if (activeButton != null)
                activeButton.SetActive(ready);
            if (inactiveButton != null)
                inactiveButton.SetActive(!ready);
        }

        public void RefreshPanelDataStatus()
        {
            ShowRewardedVideoAdRequest = true;
            TryToReloadAds();
        }

        protected override void Hide()
        {
            base.Hide();
            RestoreTimeScale();
        }

        /// <summary>
        /// Hides the open screen if one shows, else gives the game its time back; then goes on.
        /// </summary>
        protected void HideOpenScreenOrRevertTimeScale(Action then)
        {
            if (IsShowing)
                Hide();
            else
                RestoreTimeScale();
            then?.Invoke();
        }

        /// <summary>
        /// The rewarded video ended: listeners hear how, else the screen rewards itself.
        /// </summary>
        public void AdFinished(bool watched)
        {
            waitingForReward = false;
            if (!watched)
            {
                OnWatchAdError?.Invoke();
                return;
            }
            if (OnWatchedAd != null)
                OnWatchedAd(true);
            else
                GetReward(true);
            if (ForceClosePanelAfterwards && IsShowing)
                Hide();
        }

        public virtual void MissIt()
        {
            HideOpenScreenOrRevertTimeScale(null);
            OnMissItButtonWindow?.Invoke(GetType().Name);
        }

        protected virtual void GetReward(bool succeeded)
        {
            if (succeeded)
                OnRewardedTaken?.Invoke(GetType().Name);
            RewardEnded();
        }

        /// <summary>
        /// Plays a rewarded video for this screen; an ad that is not ready is an error.
        /// </summary>
        public virtual void WatchAd()
        {
            OnWatchAdButtonWindow?.Invoke(GetType().Name);
            RewardRequested = this;
            if (!RewardedVideoAdManager.IsReady())
            {
                OnWatchAdError?.Invoke();
                return;
            }
            waitingForReward = true;
            RewardedVideoAdManager.Display();
        }

        public virtual void WatchAd(Action action = null)
        {
            WatchAd();
            action?.Invoke();
        }

        private void RestoreTimeScale()
        {
            if (Time.timeScale <= 0)
                Time.timeScale = 1;
        }

        private void RewardEnded()
        {
            RewardEnded(GetType().Name);
        }

        private void RewardEnded(string placement)
        {
            Debug.Log("Rewarded currentSpecialType " + MonetizationManager.CurrentSpecialType);

            ScreenUIManager.Instance.CloseCurrentScreen(closeWithOpenScreen:false);

            RestoreTimeScale();
            
            OnDisplayWindow?.Invoke(placement);
            
            waitingForReward = false;
        }
    }
}
