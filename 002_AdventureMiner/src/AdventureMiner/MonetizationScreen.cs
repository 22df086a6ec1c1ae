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

        protected void BaseShow()
        {
            Time.timeScale = 0;
            AudioManager.Instance.StopMusicCommittedForAds();
        }

        public override void Show()
        {
            base.Show();

            FindObjectOfType<DeliverZone>().gameObject.SetActive(false);
        }
        
        public void TryToReloadAds()
        {
        }

        public virtual void MissIt()
        {
            HideOpenScreenOrRevertTimeScale(null);
            OnMissItButtonWindow?.Invoke(GetType().Name);
        }

        protected virtual void GetReward(bool succeeded)
        {
        }

        public virtual void WatchAd()
        {
        }

        public virtual void WatchAd(Action action = null)
        {
        }

        private void RestoreTimeScale()
        {
            if (Time.timeScale <= 0)
                Time.timeScale = 1;
        }

        private void RewardEnded()
        {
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
