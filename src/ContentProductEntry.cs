using UnityEngine;

/// <summary>
/// Represents a store product entry resolved by its product id.
/// </summary>
[System.Serializable]
public class ContentProductEntry
{
    #region Data

    /// <summary>
    /// The mobile product id.
    /// </summary>
    [SerializeField]
    string productId;
    public string ProductId { get { return productId; } }

    ContentProductInfo info;
    /// <summary>
    /// Fetched lazily and cached once found. It stays null until the store is initialized, and is
    /// looked up again on each read until then.
    /// </summary>
    public ContentProductInfo Info
    {
        get
        {
            if (info == null && ContentStoreCoordinator.SharedCoordinator.IsStoreInitialized)
            {
                // The indexer is used directly, so it may throw for an id that is not in the list.
                info = ContentStoreCoordinator.SharedCoordinator.ProductInfoList[ProductId];
            }
            return info;
        }
    }

    #endregion
}
