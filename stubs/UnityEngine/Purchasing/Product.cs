// Stands in for the billing service (Unity IAP, not here): a product the store sells.
namespace UnityEngine.Purchasing
{
    public class Product
    {
        public string id;
        public string localizedPriceString;

        public Product(string id, string localizedPriceString)
        {
            this.id = id;
            this.localizedPriceString = localizedPriceString;
        }
    }
}
