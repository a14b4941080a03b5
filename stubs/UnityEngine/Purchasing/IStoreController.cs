// Stands in for the billing service (Unity IAP, not here): the store, as the game asks it, in Unity IAP's shape.
using System;

namespace UnityEngine.Purchasing
{
    public interface IStoreController
    {
        Product WithID(string id);

        void InitiatePurchase(string productId);

        // Unity IAP's IAppleExtensions.RestoreTransactions: each product found goes to ProcessPurchase, then callback(done).
        void RestoreTransactions(Action<bool> callback);
    }
}
