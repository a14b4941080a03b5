// Stands in for the billing service (Unity IAP, not here): starts the stand-in store.

namespace UnityEngine.Purchasing
{
    public static class UnityPurchasing
    {
        public static void Initialize(IStoreListener listener, params string[] productIds)
        {
            listener.OnInitialized(new StoreController(listener, productIds));
        }
    }
}
