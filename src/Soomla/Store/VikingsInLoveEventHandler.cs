/*
 * Passes Soomla's currency and good balance changes on to StoreScript. The constructor subscribes
 * both handlers, so nothing is passed on until an instance has been built.
 */
using UnityEngine;

namespace Soomla.Store
{
    namespace ViLStore
    {
        // Listens to Soomla's store events and passes them to the menu's store
        public class VikingsInLoveEventHandler
        {
            public VikingsInLoveEventHandler ()
            {
                StoreEvents.OnCurrencyBalanceChanged += onCurrencyBalanceChanged;
                StoreEvents.OnGoodBalanceChanged += onGoodBalanceChanged;
            }

            public void onCurrencyBalanceChanged (VirtualCurrency virtualCurrency, int balance, int amountAdded)
            {
                // If StoreScript.instance is not set, the change is dropped and is not kept for
                // later.
                if (StoreScript.instance != null) {
                    StoreScript.instance.onCurrencyBalanceChanged (virtualCurrency, balance, amountAdded);
                }
            }

            public void onGoodBalanceChanged (VirtualGood good, int balance, int amountAdded)
            {
                if (StoreScript.instance != null) {
                    StoreScript.instance.onGoodBalanceChanged (good, balance, amountAdded);
                }
            }
        }
    }
}
