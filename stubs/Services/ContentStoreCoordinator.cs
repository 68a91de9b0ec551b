// Stand-in for the app store: it never initializes and holds no product, so nothing is ever
// paid. Only a test's own call sets a product.
using System.Collections.Generic;

public class ContentStoreCoordinator
{
    static ContentStoreCoordinator sharedCoordinator;

    public static ContentStoreCoordinator SharedCoordinator
    {
        get { return sharedCoordinator ?? (sharedCoordinator = new ContentStoreCoordinator()); }
    }

    public bool IsStoreInitialized { get; private set; }

    public Dictionary<string, ContentProductInfo> ProductInfoList { get; } = new Dictionary<string, ContentProductInfo>();

    /// <summary>For tests: the store reports this product.</summary>
    public void SetProductForTest(string productId, ContentProductInfo info)
    {
        ProductInfoList[productId] = info;
        IsStoreInitialized = true;
    }
}
