// Stands in for the billing service (Unity IAP and the app store, not here): the store, which answers at once.
using System;
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
    // Unpaid unless a test set StoreSettings.answerPaid: a purchase fails, a restore finds nothing.
    internal class StoreController : IStoreController
    {
        private IStoreListener listener;
        private Dictionary<string, Product> products = new Dictionary<string, Product>();

        public StoreController(IStoreListener listener, string[] productIds)
        {
            this.listener = listener;
            foreach (string id in productIds)
            {
                // Every product gets the one price string StoreSettings.PRICE, where the real
                // store gives each product its own price.
                this.products[id] = new Product(id, StoreSettings.PRICE);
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
            Debug.Log("store: purchase " + productId + (StoreSettings.answerPaid ? " paid" : " unpaid"));
            if (StoreSettings.answerPaid && product != null)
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
            Debug.Log("store: restore" + (StoreSettings.answerPaid ? " finds " + this.products.Count : " finds nothing"));
            if (StoreSettings.answerPaid)
            {
                foreach (Product product in this.products.Values)
                {
                    this.listener.ProcessPurchase(product);
                }
            }
            // Always true here; Unity IAP passes false when a restore fails.
            callback(true);
        }
    }
}
