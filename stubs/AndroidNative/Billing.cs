// Stand-in for Stan's Assets Android Native in-app billing (AndroidInAppPurchaseManager): setup succeeds, no product
// is registered, a purchase answers as cancelled by the user unless a test has called TestSetPaid(true).
using System;
using System.Collections.Generic;
using SA.Common.Pattern;

public enum GooglePurchaseState
{
    PURCHASED = 0
}

public class GooglePurchaseTemplate
{
    public string SKU;
    public string Token;
    public string OriginalJson;
    public string Signature;
    public GooglePurchaseState State;

    public GooglePurchaseTemplate(string sku)
    {
        SKU = sku;
        Token = Guid.NewGuid().ToString("N");
        OriginalJson = string.Format("{{\"orderId\":\"GPA.{0}\",\"productId\":\"{1}\",\"purchaseTime\":{2},\"purchaseState\":0,\"purchaseToken\":\"{3}\"}}",
            StandInDeferred.Digits(16), sku, DateTimeOffset.UtcNow.ToUnixTimeMilliseconds(), Token);
        // A random GUID in base64, not a signature over OriginalJson as Google Play billing
        // returns.
        Signature = Convert.ToBase64String(Guid.NewGuid().ToByteArray());
        State = GooglePurchaseState.PURCHASED;
    }
}

public class GoogleProductTemplate
{
    public string SKU;
    public string LocalizedPrice;
}

public class BillingResult
{
    public const int OK = 0;
    public const int USER_CANCELED = 1;
    public const int ITEM_NOT_OWNED = 8;

    public BillingResult(int response, GooglePurchaseTemplate purchase)
    {
        Response = response;
        Purchase = purchase;
    }

    public int Response { get; private set; }
    public GooglePurchaseTemplate Purchase { get; private set; }

    public bool IsSuccess
    {
        get { return Response == OK; }
    }
}

public class AndroidInventory
{
    public List<GooglePurchaseTemplate> Purchases { get; } = new List<GooglePurchaseTemplate>();
    public List<GoogleProductTemplate> Products { get; } = new List<GoogleProductTemplate>();

    public bool IsProductPurchased(string SKU)
    {
        return GetPurchaseDetails(SKU) != null;
    }

    public GooglePurchaseTemplate GetPurchaseDetails(string SKU)
    {
        return Purchases.Find(p => p.SKU == SKU);
    }
}

public class AndroidInAppPurchaseManager : Singleton<AndroidInAppPurchaseManager>
{
    bool _paid;

    public event Action<BillingResult> ActionBillingSetupFinished;
    public event Action<BillingResult> ActionRetrieveProducsFinished;
    public event Action<BillingResult> ActionProductPurchased;
    public event Action<BillingResult> ActionProductConsumed;

    public static AndroidInAppPurchaseManager Client
    {
        get { return Instance; }
    }

    // Test hook: while set, purchases are paid (they succeed and the item stays owned until consumed).
    public static void TestSetPaid(bool paid)
    {
        Client._paid = paid;
    }

    public bool IsConnected { get; private set; }
    public AndroidInventory Inventory { get; } = new AndroidInventory();

    /// <summary>
    /// IsConnected stays false until the deferred callback runs.
    /// </summary>
    public void Connect()
    {
        StandInDeferred.Next(() =>
        {
            IsConnected = true;
            Raise(ActionBillingSetupFinished, new BillingResult(BillingResult.OK, null));
        });
    }

    public void RetrieveProducDetails()
    {
        // Reports OK but never fills Inventory.Products, so no product details or prices ever
        // exist here, unlike the plug-in.
        StandInDeferred.Next(() => Raise(ActionRetrieveProducsFinished, new BillingResult(BillingResult.OK, null)));
    }

    public void Purchase(string SKU)
    {
        // The flag is read when Purchase is called, so calling TestSetPaid afterwards does not
        // change this purchase's result.
        bool paid = _paid;
        StandInDeferred.Next(() =>
        {
            if (!paid)
            {
                Raise(ActionProductPurchased, new BillingResult(BillingResult.USER_CANCELED, null));
                return;
            }
            GooglePurchaseTemplate purchase = new GooglePurchaseTemplate(SKU);
            Inventory.Purchases.Add(purchase);
            Raise(ActionProductPurchased, new BillingResult(BillingResult.OK, purchase));
        });
    }

    public void Consume(string SKU)
    {
        StandInDeferred.Next(() =>
        {
            GooglePurchaseTemplate purchase = Inventory.GetPurchaseDetails(SKU);
            if (purchase == null)
            {
                // A second Consume of the same SKU lands here, because the first Consume removed
                // the purchase.
                Raise(ActionProductConsumed, new BillingResult(BillingResult.ITEM_NOT_OWNED, null));
                return;
            }
            Inventory.Purchases.Remove(purchase);
            Raise(ActionProductConsumed, new BillingResult(BillingResult.OK, purchase));
        });
    }

    static void Raise(Action<BillingResult> handler, BillingResult result)
    {
        if (handler != null)
        {
            handler(result);
        }
    }
}
