/*
 * Runs Google Play in-app billing for consumable items through the SA Android billing plugin. init
 * connects once and marks the store as loaded. buyItem starts a purchase for a DB.IAP entry. A
 * successful purchase then passes through consume, OnProductConsumed and
 * OnProcessingConsumeProduct, which either hands the product to GKSIAP's startup award or raises
 * the success event and logs an analytics transaction. Purchase and consume failures are reported
 * through TELROZOEvents.OnItemPurchaseFailed. The shared state is the static listening flag plus
 * TELROZONative.IsStoreLoaded, and product lookups read AN_Billing.Inventory.
 */
using SA.Android.Vending.Billing;
using System;
using UnityEngine;
using SA.Android.Utilities;

public static class GKSIAPAndroid
{
    /// <summary>
    /// Guards init so the billing connection is requested at most once per process; nothing in this
    /// class ever sets it back to false.
    /// </summary>
    private static bool listening = false;
    static System.Action<AN_BillingConnectionResult> OnConnectedAction;

    static System.Action<AN_BillingPurchaseResult> OnPurchasedAction;

    /// <summary>
    /// Connects to the billing service on the first call only. On success it marks the store loaded
    /// and writes every inventory purchase and product to the log; on failure it logs the error
    /// message.
    /// </summary>
    public static void init()
    {
        TELROZONative.LogCatWarning("CALLING INIT");
        if (listening == false)
        {
            // Set before Connect is called, so a second call made while connecting, or after a
            // failed connection, returns without connecting again.
            listening = true;

            // Connect To Google Play Service Billing service
            // One call for both In-App and Subscriptions initilization
            AN_Billing.Connect((AN_BillingConnectionResult result) =>
            {
                AN_Logger.Log("Connect result.IsSucceeded: " + result.IsSucceeded);
                AN_Logger.Log("Connect result.IsInAppsAPIAvalible: " + result.IsInAppsAPIAvalible);
                AN_Logger.Log("Connect result.IsSubsAPIAvalible: " + result.IsSubsAPIAvalible);

                // Only a successful connection changes state; everything else in this branch is
                // diagnostic logging of the inventory.
                if (result.IsSucceeded)
                {
                    // Read elsewhere as the store-ready flag, for example in buyItem's log line.
                    TELROZONative.IsStoreLoaded = true;

                    AN_Logger.Log("AN_Billing.Inventory.Purchases.Count: " + AN_Billing.Inventory.Purchases.Count);
                    AN_Logger.Log("AN_Billing.Inventory.Products.Count: " + AN_Billing.Inventory.Products.Count);
                    foreach (AN_Purchase purchase_0 in AN_Billing.Inventory.Purchases)
                    {
                        AN_Logger.Log("purchase.OrderId: " + purchase_0.OrderId);
                        AN_Logger.Log("purchase.ProductId: " + purchase_0.ProductId);
                        AN_Logger.Log("purchase.PackageName: " + purchase_0.PackageName);
                        AN_Logger.Log("purchase.PurchaseState: " + purchase_0.PurchaseState);
                        AN_Logger.Log("purchase.PurchaseTime: " + purchase_0.PurchaseTime);
                        AN_Logger.Log("purchase.Signature: " + purchase_0.Signature);
                        AN_Logger.Log("purchase.Token: " + purchase_0.Token);
                        AN_Logger.Log("purchase.Type: " + purchase_0.Type);
                        AN_Logger.Log("purchase.DeveloperPayload: " + purchase_0.DeveloperPayload);
                        AN_Logger.Log("purchase.AutoRenewing: " + purchase_0.AutoRenewing);

                        AN_Logger.Log("purchase.OriginalJson: " + purchase_0.OriginalJson);
                        AN_Logger.Log("----------------------------------------------------");
                    }

                    foreach (AN_Product product_0 in AN_Billing.Inventory.Products)
                    {
                        AN_Logger.Log("product.ProductId: " + product_0.ProductId);
                        AN_Logger.Log("product.Type: " + product_0.Type);
                        AN_Logger.Log("product.Price: " + product_0.Price);
                        AN_Logger.Log("product.Title: " + product_0.Title);
                        AN_Logger.Log("product.Description: " + product_0.Description);
                        AN_Logger.Log("product.PriceAmountMicros: " + product_0.PriceAmountMicros);
                        AN_Logger.Log("product.PriceCurrencyCode: " + product_0.PriceCurrencyCode);
                        AN_Logger.Log("product.SubscriptionPeriod: " + product_0.SubscriptionPeriod);
                        AN_Logger.Log("product.FreeTrialPeriod: " + product_0.FreeTrialPeriod);

                        AN_Logger.Log("product.SubscriptionPeriod: " + product_0.SubscriptionPeriod);
                        AN_Logger.Log("product.FreeTrialPeriod: " + product_0.FreeTrialPeriod);
                        AN_Logger.Log("product.IntroductoryPrice: " + product_0.IntroductoryPrice);
                        AN_Logger.Log("product.IntroductoryPriceAmountMicros: " + product_0.IntroductoryPriceAmountMicros);
                        AN_Logger.Log("product.IntroductoryPricePeriod: " + product_0.IntroductoryPricePeriod);
                        AN_Logger.Log("product.IntroductoryPriceCycles: " + product_0.IntroductoryPriceCycles);

                        AN_Logger.Log("product.IsValid: " + product_0.IsValid);

                        AN_Logger.Log("product.OriginalJson: " + product_0.OriginalJson);
                        AN_Logger.Log("----------------------------------------------------");
                    }
                }

                else
                {
                    AN_Logger.Log("Billing service connection failed: " + result.Error.FullMessage);
                }
            });
        }
    }

    /// <summary>
    /// Linear search of AN_Billing.Inventory.Products for an exact, case-sensitive match on
    /// ProductId. It returns the first match after dumping its fields to the log, or null when
    /// nothing matches, including when the inventory is empty. OnProcessingConsumeProduct relies on
    /// that null to skip analytics.
    /// </summary>
    public static AN_Product GetProductByProductID(string productId)
    {
        foreach (AN_Product product_0 in AN_Billing.Inventory.Products)
        {
            AN_Logger.Log("GetProductByProductID Called (" + product_0.ProductId + ")");

            if (true == product_0.ProductId.Equals(productId))
            {
                //////WE FOUND IT
                AN_Logger.Log("FOUND PRODUCT HERE 101 DUMPING:" + product_0.Type);

                AN_Logger.Log("product.Type: " + product_0.Type);
                AN_Logger.Log("product.Type: " + product_0.Type);
                AN_Logger.Log("product.Price: " + product_0.Price);
                AN_Logger.Log("product.Title: " + product_0.Title);
                AN_Logger.Log("product.Description: " + product_0.Description);
                AN_Logger.Log("product.PriceAmountMicros: " + product_0.PriceAmountMicros);
                AN_Logger.Log("product.PriceCurrencyCode: " + product_0.PriceCurrencyCode);
                AN_Logger.Log("product.SubscriptionPeriod: " + product_0.SubscriptionPeriod);
                AN_Logger.Log("product.FreeTrialPeriod: " + product_0.FreeTrialPeriod);

                AN_Logger.Log("product.SubscriptionPeriod: " + product_0.SubscriptionPeriod);
                AN_Logger.Log("product.FreeTrialPeriod: " + product_0.FreeTrialPeriod);
                AN_Logger.Log("product.IntroductoryPrice: " + product_0.IntroductoryPrice);
                AN_Logger.Log("product.IntroductoryPriceAmountMicros: " + product_0.IntroductoryPriceAmountMicros);
                AN_Logger.Log("product.IntroductoryPricePeriod: " + product_0.IntroductoryPricePeriod);
                AN_Logger.Log("product.IntroductoryPriceCycles: " + product_0.IntroductoryPriceCycles);

                AN_Logger.Log("product.IsValid: " + product_0.IsValid);

                AN_Logger.Log("product.OriginalJson: " + product_0.OriginalJson);
                AN_Logger.Log("----------------------------------------------------");
                return product_0;
            }
        }

        return null;
    }

    /// <summary>
    /// Starts a purchase of DB.IAP[index].googleid, so index must be a valid position in DB.IAP.
    /// The product is always created as CONSUMABLE, and every successful purchase is consumed right
    /// away through OnProcessingPurchasedProduct.
    /// </summary>
    public static void buyItem(int index)
    {
        TELROZONative.LogCatWarning("BH --- Buy item " + DB.IAP[index].googleid + " index " + index + " and store is ready: " + TELROZONative.IsStoreLoaded);
        // Built locally from the id and type rather than taken from the inventory, so only those
        // two values are supplied to the purchase call.
        AN_Product product_0 = new AN_Product(DB.IAP[index].googleid, AN_ProductType.CONSUMABLE);

        AN_Billing.Purchase(product_0, (AN_BillingPurchaseResult result_0) =>
        {
            AN_Logger.Log("Unity Purchase result.IsSucceeded: " + result_0.IsSucceeded);

            if (result_0.IsSucceeded)
            {
                AN_Purchase purchase_0 = result_0.Purchase;
                AN_Logger.Log("purchase.OrderId: " + purchase_0.OrderId);
                AN_Logger.Log("purchase.ProductId: " + purchase_0.ProductId);
                AN_Logger.Log("purchase.PackageName: " + purchase_0.PackageName);
                AN_Logger.Log("purchase.PurchaseState: " + purchase_0.PurchaseState);
                AN_Logger.Log("purchase.PurchaseTime: " + purchase_0.PurchaseTime);
                AN_Logger.Log("purchase.Signature: " + purchase_0.Signature);
                AN_Logger.Log("purchase.Token: " + purchase_0.Token);
                AN_Logger.Log("purchase.Type: " + purchase_0.Type);
                AN_Logger.Log("purchase.DeveloperPayload: " + purchase_0.DeveloperPayload);
                AN_Logger.Log("purchase.AutoRenewing: " + purchase_0.AutoRenewing);

                AN_Logger.Log("purchase.OriginalJson: " + purchase_0.OriginalJson);
                AN_Logger.Log("----------------------------------------------------");


                // Passes the purchase on to be consumed; the item is granted only after the
                // consume callback succeeds, not here.
                OnProcessingPurchasedProduct(result_0.Purchase);
                TELROZONative.LogCatWarning("Purchased Response: " + result_0.ToString() + " " + result_0.ToString());
                TELROZONative.LogCatWarning(result_0.Purchase.OriginalJson);
            }

            else
            {
                // A failed purchase is reported both as a failure event and as an analytics IAP
                // event carrying the error code.
                TELROZOEvents.OnItemPurchaseFailed(result_0.Purchase.ProductId, result_0.Error.Code);
                TELROZOGoogleAnalithics.CreateIAPEvent(eGALabels.IAP_ID, result_0.Error.Code, "Error", result_0.Purchase.ProductId);
                AN_Logger.Log("Unity  Purchase failed: " + result_0.Error.FullMessage);
            }
        });
    }

    /// <summary>
    /// Consumes the purchase. On success the purchase continues to OnProductConsumed. On error only
    /// a log line is written, and a result with neither success nor error does nothing.
    /// </summary>
    public static void consume(AN_Purchase purchase)
    {
        AN_Billing.Consume(purchase, (SA.Foundation.Templates.SA_Result result) =>
        {
            if (result.IsSucceeded)
            {
                AN_Logger.Log("Consume result.IsSucceeded is true");
                OnProductConsumed(result, purchase);
            }

            else if (result.HasError)
            {
                AN_Logger.Log("Consume result FAILED!" + result.Error.Code + " - " + result.Error.Message);
            }
        });
    }

    /// <summary>
    /// The single step between a successful purchase and consumption, shared by buyItem's callback
    /// and OnProductPurchased.
    /// </summary>
    private static void OnProcessingPurchasedProduct(AN_Purchase purchase)
    {
        TELROZONative.LogCatWarning("Now doing a consume operation <<<<<<<<<<<<<<<<<<<");
        consume(purchase);
    }

    /// <summary>
    /// Grants the item once consumption has succeeded.
    /// </summary>
    private static void OnProcessingConsumeProduct(AN_Purchase purchase)
    {
        // While GKSIAP still reports its startup function as loaded, GKSIAP.AwardCoinsOnStartup
        // awards the coins and the method returns. No success event or analytics transaction is
        // sent for that purchase.
        if (GKSIAP.startup_function_still_loaded)
        {
            GKSIAP.AwardCoinsOnStartup(purchase.ProductId);
            return;
        }

        TELROZOEvents.OnItemPurchaseSuccess(purchase.ProductId);
        TELROZONative.LogCatWarning(">>>>>>>>>>>>>>>>>> Now doing the actual consumption operation <<<<<<<<<<<<<<<<<<< " + purchase.ProductId);

        // Each DB.IAP entry whose googleid equals the purchased product id logs one transaction; a
        // product id not listed in DB.IAP logs none.
        foreach (DBTypes.IAP iap in DB.IAP)
        {
            if (iap.googleid == purchase.ProductId)
            {
                /////GAME ANALYTICS TIME
                SA.Android.Vending.Billing.AN_Product x = GKSIAPAndroid.GetProductByProductID(purchase.ProductId);

                // Analytics are skipped when the product cannot be found in the billing inventory.
                if (x != null)
                {
                    string CURRENCY = x.PriceCurrencyCode;
                    // PriceAmountMicros is divided down to hundredths of the currency unit:
                    // 1990000 / 10000 = 199. Integer division drops the remainder, so 1995000 also
                    // gives 199.
                    int PRICE = (int)(x.PriceAmountMicros / 10000L);
                    string PRODUCTID = x.ProductId;
                    string RECEIPT = purchase.DeveloperPayload;
                    string SIGNATURE = purchase.Signature;


                    Debug.Log("LOGGING GameAnalytics TRANSACTION: currency:" + CURRENCY + " amount:" + PRICE + " product: Coin productID:" + PRODUCTID + " store: " + "CoinShop");
                    TELROZOGoogleAnalithics.LogTransaction(CURRENCY, PRICE, "Coin", PRODUCTID, "CoinShop", null, null);

                }
            }
        }
    }

    /// <summary>
    /// A purchase callback with the same success path as buyItem's lambda. On error it raises the
    /// failure event and analytics event, then logs the result and the purchase JSON.
    /// </summary>
    private static void OnProductPurchased(AN_BillingPurchaseResult result)
    {
        if (result.IsSucceeded)
        {
            OnProcessingPurchasedProduct(result.Purchase);
        }

        else if (result.HasError)
        {
            TELROZOEvents.OnItemPurchaseFailed(result.Purchase.ProductId, result.Error.Code);
            TELROZOGoogleAnalithics.CreateIAPEvent(eGALabels.IAP_ID, result.Error.Code, "Error", result.Purchase.ProductId);
        }

        TELROZONative.LogCatWarning("Purchased Response: " + result.ToString() + " " + result.Error.Message);
        TELROZONative.LogCatWarning(result.Purchase.OriginalJson);
    }

    /// <summary>
    /// Receives the consume outcome. Success moves on to granting through
    /// OnProcessingConsumeProduct; an error reports the failure and shows a message with the error
    /// code and text.
    /// </summary>
    private static void OnProductConsumed(SA.Foundation.Templates.SA_Result result, AN_Purchase purchase)
    {
        if (result.IsSucceeded)
        {
            OnProcessingConsumeProduct(purchase);
            TELROZONative.LogCatWarning("Sucessfully consumed product: " + purchase.ProductId);
        }

        else if (result.HasError)
        {
            TELROZOEvents.OnItemPurchaseFailed(purchase.ProductId, result.Error.Code);
            TELROZONative.ShowMessage("Product Consume Failed", result.Error.Code.ToString() + " " + result.Error.Message, string.Empty);
        }
    }


}
