using System;

namespace AdventureMiner
{
    public class ShipCallScreen : MonetizationScreen
    {
        public static Action OnMustCallShip;

        private void Awake()
        {
        }

        private void OnDestroy()
        {
        }

        private void HideOpenScreen()
        {
            Hide();
        }

        protected override void GetReward(bool succeeded)
        {
        }
        
        public override void WatchAd()
        {
        }

        public override void MissIt()
        {
            GameManager.Instance.arriveTimeChecker.ResetChecker();

            base.MissIt();
            
            OnMustCallShip?.Invoke();
        }
        
        public override void Show()
        {
            BaseShow();
            
            base.Show();
        }
    }
}
