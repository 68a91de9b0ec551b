// Stand-in for the Prime31 Google billing plug-in: the product details it reports for a store
// item. Nothing here reaches a store; only a test's own code makes one.
namespace Prime31
{
    public class GoogleSkuInfo
    {
        public string title;
        public string price;
        public string priceCurrencyCode;
        public long priceAmountMicros;
    }
}
