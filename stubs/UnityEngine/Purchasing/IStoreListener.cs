// Stands in for the billing service (Unity IAP, not here): what the store tells the game, in Unity IAP's shape.
namespace UnityEngine.Purchasing
{
    public interface IStoreListener
    {
        void OnInitialized(IStoreController controller);

        // A product is paid for (bought, or found by a restore).
        void ProcessPurchase(Product product);

        void OnPurchaseFailed(Product product, PurchaseFailureReason reason);
    }
}
