/*
 * Supplies a store product's display text and price, preferring live data from the Google SKU
 * record once SkuInfo is assigned and otherwise falling back to values serialized on the
 * component. The text and price getters check SkuInfo on every call, so assigning it later
 * switches all of them at once. A lazily built static table maps three-letter currency codes to
 * display symbols and is shared by the symbol lookup and the price formatting.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Prime31;

/// <summary>
/// Represents the information of a store product.
/// </summary>
public class ContentProductInfo : MonoBehaviour
{

    public GoogleSkuInfo SkuInfo { get; set; }
    public bool ProductExists
    {
        get
        {
            return SkuInfo != null;
        }
    }

    #region backup info

    /// <summary>
    /// The description.
    /// </summary>
    [SerializeField]
    string description;
    public string Description
    {
        get
        {
            return SkuInfo == null ? description : SkuInfo.title;
        }
    }

    // 3 letter code
    [SerializeField]
    string priceCurrencyCode;
    public string PriceCurrencyCode
    {
        get
        {
            return SkuInfo == null ? priceCurrencyCode : SkuInfo.priceCurrencyCode;
        }
    }

    // currency simbol ($, €, etc)
    [SerializeField]
    string priceCurrencySymbol;
    /// <summary>
    /// Built on first access and shared by all instances; codes missing from the table pass through
    /// unchanged wherever it is used. Some symbols carry a trailing space so that a number can
    /// follow them directly.
    /// </summary>
    static Dictionary<string, string> currencySymbols;
    static Dictionary<string, string> CurrencySymbols
    {
        get
        {
            if (currencySymbols == null)
            {
                currencySymbols = new Dictionary<string, string>();
                currencySymbols["USD"] = "$";
                currencySymbols["MXN"] = "$";
                currencySymbols["CAD"] = "$";
                currencySymbols["GBP"] = "£";
                currencySymbols["EUR"] = "€ ";
                currencySymbols["SEK"] = "kr ";
                currencySymbols["DKK"] = "kr ";
                currencySymbols["NOK"] = "kr ";
                currencySymbols["CHF"] = "CHF ";
                currencySymbols["AUD"] = "$";
                currencySymbols["NZD"] = "$";
                currencySymbols["JPY"] = "¥";
                currencySymbols["CNY"] = "¥";
                currencySymbols["HKD"] = "HK$ ";
                currencySymbols["SGD"] = "S$ ";
                currencySymbols["TWD"] = "$";
                currencySymbols["INR"] = "Rs.";
                currencySymbols["IDR"] = "Rp ";
                currencySymbols["ILS"] = "₪ ";
                currencySymbols["RUB"] = "руб ";
                currencySymbols["SAR"] = "SAR ";
                currencySymbols["ZAR"] = "R";
                currencySymbols["TRY"] = "TL ";
                currencySymbols["AED"] = "AED ";
            }
            return currencySymbols;
        }
    }
    public string PriceCurrencySymbol
    {
        get
        {
            // With no SKU, the serialized symbol field is used as the lookup key, so it may hold
            // either a code such as EUR, which becomes "€ ", or a ready symbol, which is returned
            // as-is because it matches no key.
            string symbolKey = (SkuInfo == null ? priceCurrencySymbol : SkuInfo.priceCurrencyCode);
            string symbol;
            if (CurrencySymbols.TryGetValue(symbolKey, out symbol))
            {
                return symbol;
            }
            else
            {
                return symbolKey;
            }
        }
    }

    [SerializeField]
    string formattedPrice;
    /// <summary>
    /// Swaps the currency code inside the store's price string for its symbol, e.g. code USD with
    /// "USD 4.99" gives "$ 4.99"; the string is returned untouched when the code is empty, is not
    /// in the table, or does not appear in it.
    /// </summary>
    string ReplaceCurrencyCode(string formattedPrice)
    {
        string currencyKey = this.PriceCurrencyCode;
        string currencySymbol;
        if (!string.IsNullOrEmpty(currencyKey) && CurrencySymbols.TryGetValue(currencyKey, out currencySymbol) && formattedPrice.Contains(currencyKey))
        {
            return formattedPrice.Replace(currencyKey, currencySymbol);
        }
        return formattedPrice;
    }
    public string FormattedPrice
    {
        get
        {
            return SkuInfo == null ? formattedPrice : ReplaceCurrencyCode(SkuInfo.price); ;
        }
    }

    [SerializeField]
    string price;
    public string Price
    {
        get
        {
            return SkuInfo == null ? price : SkuInfo.price;
        }
    }

    /// <summary>
    /// Whether the item can be purchased more than once.
    /// </summary>
    [SerializeField]
    bool consumable;
    /// <summary>
    /// Unlike the other getters, this never consults SkuInfo.
    /// </summary>
    public bool Consumable
    {
        get
        {
            return consumable;
        }
    }

    /// <summary>
    /// Returns the numeric value of the price
    /// for receipt sending purposes.
    /// </summary>
    /// <value>The price value.</value>
    public float PriceValue
    {
        get
        {
            // Zero when there is no SKU or no price text; otherwise the micros amount is scaled
            // down, e.g. 4990000 gives 4.99.
            if (!ProductExists || string.IsNullOrEmpty(Price))
                return 0;
            return SkuInfo.priceAmountMicros / 1000000f;
        }

    }

    #endregion
}
