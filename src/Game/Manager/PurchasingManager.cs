/*
 * Starts Unity IAP for the single product unlock_all when constructed, then keeps the store
 * controller and the product's localized price once the store is ready. BuyUnlockAll and
 * RestorePurchases store one callback and start the store operation, or answer false at once if
 * the store is not ready. A purchase the store confirms sets SaveManager.IsUnlock, and Answer
 * calls the stored callback at most once.
 */
using System;
using Game.Core;
using UnityEngine.Purchasing;

namespace Game.Manager
{
    /// <summary>
    /// 内购：解锁全部内容的价格、购买和恢复购买，只有商店确认付款后才解锁
    /// In-app purchase: the price of "unlock all", buying and restoring; only a payment the store confirms unlocks
    /// </summary>
    public class PurchasingManager : Singleton<PurchasingManager>, IStoreListener
    {
        private const string UNLOCK_ALL_ID = "unlock_all";

        public string unlockAllPrice;//商店给出的价格，未连上商店时为空/The store's price, empty until the store answers

        private IStoreController controller;
        private Action<bool> callback;//购买或恢复结束，参数为是否已解锁/The purchase or restore is over: unlocked or not

        public PurchasingManager()
        {
            UnityPurchasing.Initialize(this, UNLOCK_ALL_ID);
        }

        public void OnInitialized(IStoreController controller)
        {
            this.controller = controller;
            Product product = controller.WithID(UNLOCK_ALL_ID);
            if (product != null)
            {
                this.unlockAllPrice = product.localizedPriceString;
            }
        }

        public void BuyUnlockAll(Action<bool> callback)
        {
            // Only one callback is held, so a second request made before the first ends replaces
            // it, and the first caller is never answered.
            this.callback = callback;
            if (this.controller == null)
            {
                this.Answer(false);
                return;
            }
            this.controller.InitiatePurchase(UNLOCK_ALL_ID);
        }

        public void RestorePurchases(Action<bool> callback)
        {
            this.callback = callback;
            if (this.controller == null)
            {
                this.Answer(false);
                return;
            }
            this.controller.RestoreTransactions(OnRestoreComplete);
        }

        public void ProcessPurchase(Product product)
        {
            if (product.id == UNLOCK_ALL_ID)
            {
                Singleton<SaveManager>.Instance.IsUnlock = true;
                Trace.Log("unlock all: paid");
                this.Answer(true);
            }
        }

        public void OnPurchaseFailed(Product product, PurchaseFailureReason reason)
        {
            Trace.Log("unlock all: purchase failed, " + reason);
            this.Answer(false);
        }

        private void OnRestoreComplete(bool success)
        {
            if (!Singleton<SaveManager>.Instance.IsUnlock)
            {
                Trace.Log("unlock all: nothing to restore");
            }
            // The answer is the saved unlock flag, not success; a restored purchase arrives
            // through ProcessPurchase, which sets that flag.
            this.Answer(Singleton<SaveManager>.Instance.IsUnlock);
        }

        private void Answer(bool unlocked)
        {
            // The callback is cleared before it runs, so a later Answer, such as the restore's end
            // after ProcessPurchase, does nothing, and a callback that starts a new request keeps
            // its new callback.
            Action<bool> cb = this.callback;
            this.callback = null;
            if (cb != null)
            {
                cb(unlocked);
            }
        }
    }
}
