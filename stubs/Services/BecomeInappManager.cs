// Stand-in for the Google Play billing plug-in BecomeInappManager: answers unpaid; only a test's own call fires PurchaseSucceedEvent.
using System;
using SA.Common.Pattern;
using UnityEngine;

public class BecomeInappManager : Singleton<BecomeInappManager>
{
    public class Product
    {
        public string product_id;
    }

    public static Action<Product> PurchaseSucceedEvent;

    public string PackageName { get; set; }

    public void Init()
    {
        Debug.Log("BecomeInappManager: init " + PackageName);
    }

    // Nobody pays here, so PurchaseSucceedEvent is never raised.
    public void InappPurchase(string productId)
    {
        Debug.Log("BecomeInappManager: purchase " + productId + " not paid");
    }
}
