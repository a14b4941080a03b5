// Stands in for the billing service (Unity IAP and the app store behind it, not here): the one switch of the stand-in store.
namespace UnityEngine.Purchasing
{
    public static class StoreSettings
    {
        // Tests only: false (the default) means the store answers unpaid: a purchase fails, a restore finds nothing.
        // Only a test's own code may set it true, to see the unlocked look; nothing in the game or its settings sets it.
        public static bool answerPaid;

        // The price the stand-in store reports for every product.
        internal const string PRICE = "$2.99";
    }
}
