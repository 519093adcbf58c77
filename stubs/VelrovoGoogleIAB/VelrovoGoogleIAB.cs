// Stand-in for the VelrovoGoogleIAB billing plugin (Google Play in-app billing): purchases are cancelled unless a test sets TestPay; nothing is restored.
using System;
using System.Collections.Generic;
using System.Linq;

public class VelrovoGoogleIAB
{
    public const int BILLING_RESPONSE_RESULT_OK = 0;
    public const int IABHELPER_USER_CANCELLED = -1005;

    // Test switch: when on, a purchase is paid.
    public static bool TestPay;
    // Store prices a test may set (sku -> price text); copied to itemPrices on RequestItemPrice.
    public static Dictionary<string, string> TestPrices = new Dictionary<string, string>();

    private static VelrovoGoogleIAB instance;

    public static VelrovoGoogleIAB Instance
    {
        get { return instance ?? (instance = new VelrovoGoogleIAB()); }
    }

    public Action<int> OnSetupFinished;
    public Action<string> OnPurchaseStart;
    public Action<int> OnError;
    public Action<string> OnPurchaseFinished;
    public Action<string> OnMessage;
    public Action<string> OnRecivedSKUPrice;
    public Action<string> OnRecoveryPurchaseStart;

    public Dictionary<string, string> itemPrices = new Dictionary<string, string>();

    private readonly List<string> skus = new List<string>();

    public void Initialize(int appId, bool debugMode, bool useSandbox, string itemIds, bool autoConsume)
    {
        skus.Clear();
        skus.AddRange(itemIds.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries));
        if (OnSetupFinished != null)
            OnSetupFinished(BILLING_RESPONSE_RESULT_OK);
    }

    public void RequestItemPrice()
    {
        itemPrices.Clear();
        foreach (string sku in skus)
        {
            if (TestPrices.ContainsKey(sku))
                itemPrices[sku] = TestPrices[sku];
        }
        if (OnRecivedSKUPrice != null)
            OnRecivedSKUPrice(string.Join(",", itemPrices.Select(price => price.Key + ":" + price.Value)));
    }

    public void PurchaseItem(string sku)
    {
        if (OnPurchaseStart != null)
            OnPurchaseStart(sku);

        if (TestPay)
        {
            if (OnPurchaseFinished != null)
                OnPurchaseFinished(sku);
        }
        else if (OnError != null)
        {
            OnError(IABHELPER_USER_CANCELLED);
        }
    }

    // Nothing was bought before, so there is nothing to restore: no item code.
    public void CheckRecoveryPurchase()
    {
        if (OnRecoveryPurchaseStart != null)
            OnRecoveryPurchaseStart(string.Empty);
    }
}
