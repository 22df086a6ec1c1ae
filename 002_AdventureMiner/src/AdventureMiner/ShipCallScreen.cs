/*
 * Ship-call screen: it pauses the game and music on Show and hides when BuyableHeadquarters raises
 * its hide event. It calls the ship both after a watched ad and when the player declines.
 */
using System;

namespace AdventureMiner
{
    public class ShipCallScreen : MonetizationScreen
    {
        public static Action OnMustCallShip;

        private void Awake()
        {
            // Paired with the removal in OnDestroy, so the static event never keeps a destroyed
            // screen subscribed.
            BuyableHeadquarters.OnMustHideShipCall += HideOpenScreen;
        }

        private void OnDestroy()
        {
            BuyableHeadquarters.OnMustHideShipCall -= HideOpenScreen;
        }

        private void HideOpenScreen()
        {
            Hide();
        }

        // A watched ad calls the ship to the headquarters.
        protected override void GetReward(bool succeeded)
        {
            if (succeeded)
            {
                OnMustCallShip?.Invoke();
                BuyableHeadquarters.OnMustShowShipCall?.Invoke();
            }
            base.GetReward(succeeded);
        }
        
        public override void WatchAd()
        {
            base.WatchAd();
        }

        public override void MissIt()
        {
            // The arrival checker resets before the base hides the screen, and the ship is called
            // after OnMissItButtonWindow fires.
            GameManager.Instance.arriveTimeChecker.ResetChecker();

            base.MissIt();
            
            OnMustCallShip?.Invoke();
        }
        
        public override void Show()
        {
            // BaseShow stops time and music before base.Show hides the DeliverZone.
            BaseShow();
            
            base.Show();
        }
    }
}
