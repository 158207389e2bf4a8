// Stand-in for the Prime31 billing plugin (IAP combo / Google IAB): IAP, IAPProduct, GooglePurchase.
// The store lists no products and every purchase answers unpaid, unless a test says otherwise.
using System;
using System.Collections.Generic;

public static class IAP
{
    static List<IAPProduct> products = new List<IAPProduct>();
    static bool hasNextPurchase, nextSucceeds;
    static string nextJson;

    public static bool Initialized { get; private set; }

    public static void init(string androidPublicKey)
    {
        Initialized = true;
    }

    public static void requestProductData(string[] iosProductIdentifiers, string[] androidSkus,
        Action<List<IAPProduct>> completionHandler)
    {
        completionHandler(new List<IAPProduct>(products));
    }

    // Calls back (didSucceed, error, originalJson).
    public static void purchaseConsumableProduct(string productId, Action<bool, string, string> completionHandler)
    {
        bool ok = hasNextPurchase && nextSucceeds;
        string json = nextJson;
        hasNextPurchase = false;
        nextJson = null;
        if (ok) completionHandler(true, null, json);
        else completionHandler(false, "Purchase of " + productId + " was not paid", null);
    }

    /// <summary>Tests only: the products the store lists from now on (null: none).</summary>
    public static void SetProductsForTests(List<IAPProduct> list)
    {
        products = list != null ? new List<IAPProduct>(list) : new List<IAPProduct>();
    }

    /// <summary>Tests only: how the next purchase answers (its receipt JSON when it succeeds).</summary>
    public static void SetNextPurchaseForTests(bool success, string originalJson)
    {
        hasNextPurchase = true;
        nextSucceeds = success;
        nextJson = originalJson;
    }

    /// <summary>Tests only: no products, next purchase unpaid.</summary>
    public static void ResetForTests()
    {
        products = new List<IAPProduct>();
        Initialized = false;
        hasNextPurchase = false;
        nextJson = null;
    }
}

public class IAPProduct
{
    public string productId;
    public string price;
    public string currencyCode;
}

public class GooglePurchase
{
    public string orderId;
    public string productId;
    public string purchaseToken;

    public GooglePurchase(Dictionary<string, object> dict)
    {
        orderId = Get(dict, "orderId");
        productId = Get(dict, "productId");
        purchaseToken = Get(dict, "purchaseToken");
    }

    static string Get(Dictionary<string, object> dict, string key)
    {
        object v;
        return dict != null && dict.TryGetValue(key, out v) && v != null ? v.ToString() : null;
    }
}
