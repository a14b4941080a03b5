// Stands in for the billing service (Unity IAP and the app store, not here): the store, which answers at once.
using System;
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
    // Unpaid unless a test set StoreStandIn.answerPaid: a purchase fails, a restore finds nothing.
    internal class StandInStore : IStoreController
    {
        private IStoreListener listener;
        private Dictionary<string, Product> products = new Dictionary<string, Product>();

        public StandInStore(IStoreListener listener, string[] productIds)
        {
            this.listener = listener;
            foreach (string id in productIds)
            {
                this.products[id] = new Product(id, StoreStandIn.PRICE);
            }
        }

        public Product WithID(string id)
        {
            Product product;
            this.products.TryGetValue(id, out product);
            return product;
        }

        public void InitiatePurchase(string productId)
        {
            Product product = this.WithID(productId);
            Debug.Log("store: purchase " + productId + (StoreStandIn.answerPaid ? " paid" : " unpaid"));
            if (StoreStandIn.answerPaid && product != null)
            {
                this.listener.ProcessPurchase(product);
            }
            else
            {
                this.listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
            }
        }

        public void RestoreTransactions(Action<bool> callback)
        {
            Debug.Log("store: restore" + (StoreStandIn.answerPaid ? " finds " + this.products.Count : " finds nothing"));
            if (StoreStandIn.answerPaid)
            {
                foreach (Product product in this.products.Values)
                {
                    this.listener.ProcessPurchase(product);
                }
            }
            callback(true);
        }
    }
}
