// Stand-in for the billing plugin's Android billing: no payment service, so purchases answer unpaid unless a test says otherwise.
using System;
using System.Collections.Generic;
using System.Text.Json;
using SA.Foundation.Templates;

namespace SA.Android.Vending.Billing
{
	public enum AN_ProductType
	{
		CONSUMABLE
	}

	public class AN_Product
	{
		public AN_Product(string productId, AN_ProductType type)
		{
			ProductId = productId;
			Type = type;
		}

		public string ProductId { get; private set; }
		public AN_ProductType Type { get; private set; }
		public string Price { get; set; }
		/// <summary>
		/// Title through OriginalJson are never set in this stub, so they keep their default
		/// values; the plugin fills the descriptive and price fields from the store's product
		/// details.
		/// </summary>
		public string Title { get; }
		public string Description { get; }
		public long PriceAmountMicros { get; }
		public string PriceCurrencyCode { get; }
		public string SubscriptionPeriod { get; }
		public string FreeTrialPeriod { get; }
		public string IntroductoryPrice { get; }
		public long IntroductoryPriceAmountMicros { get; }
		public string IntroductoryPricePeriod { get; }
		public int IntroductoryPriceCycles { get; }
		public bool IsValid { get; }
		public string OriginalJson { get; }
	}

	public class AN_Purchase
	{
		public string OrderId { get; set; }
		public string ProductId { get; set; }
		public string PackageName { get; }
		public int PurchaseState { get; }
		public long PurchaseTime { get; set; }
		public string Signature { get; }
		public string Token { get; set; }
		public AN_ProductType Type { get; set; }
		public string DeveloperPayload { get; }
		public bool AutoRenewing { get; }
		public string OriginalJson { get; set; }
	}

	public class AN_Inventory
	{
		public List<AN_Product> Products { get; } = new List<AN_Product>();
		public List<AN_Purchase> Purchases { get; } = new List<AN_Purchase>();
	}

	public class AN_BillingConnectionResult : SA_Result
	{
		public bool IsInAppsAPIAvalible { get { return true; } }
		public bool IsSubsAPIAvalible { get { return true; } }
	}

	public class AN_BillingPurchaseResult : SA_Result
	{
		internal AN_BillingPurchaseResult(AN_Purchase purchase, SA_Error error) : base(error)
		{
			Purchase = purchase;
		}

		public AN_Purchase Purchase { get; private set; }
	}

	public static class AN_Billing
	{
		const int BILLING_UNAVAILABLE = 3;
		const int ITEM_NOT_OWNED = 8;

		private static bool succeed_next_purchase;
		private static int order_count;

		public static AN_Inventory Inventory { get; } = new AN_Inventory();

		public static void Connect(Action<AN_BillingConnectionResult> callback)
		{
			callback(new AN_BillingConnectionResult());
		}

		public static void Purchase(AN_Product product, Action<AN_BillingPurchaseResult> callback)
		{
			var purchase = new AN_Purchase { ProductId = product.ProductId, Type = product.Type };
			// Unlike the plugin, which opens the store's purchase flow, a purchase here fails with
			// the billing-unavailable error unless SucceedNextPurchaseForTest was called, and that
			// flag covers one purchase only.
			if (!succeed_next_purchase)
			{
				callback(new AN_BillingPurchaseResult(purchase, new SA_Error(BILLING_UNAVAILABLE, "Billing is not available")));
				return;
			}
			succeed_next_purchase = false;
			order_count++;
			purchase.OrderId = "TEST." + order_count;
			purchase.Token = "token." + order_count;
			purchase.PurchaseTime = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
			purchase.OriginalJson = JsonSerializer.Serialize(new Dictionary<string, string>
			{
				{ "orderId", purchase.OrderId },
				{ "productId", purchase.ProductId },
				{ "purchaseToken", purchase.Token }
			});
			Inventory.Purchases.Add(purchase);
			callback(new AN_BillingPurchaseResult(purchase, null));
		}

		public static void Consume(AN_Purchase purchase, Action<SA_Result> callback)
		{
			if (Inventory.Purchases.Remove(purchase))
				callback(new SA_Result());
			else
				callback(new SA_Result(new SA_Error(ITEM_NOT_OWNED, "Item not owned")));
		}

		public static void AddProductForTest(AN_Product product)
		{
			Inventory.Products.Add(product);
		}

		public static void SucceedNextPurchaseForTest()
		{
			succeed_next_purchase = true;
		}

		public static void ResetForTest()
		{
			Inventory.Products.Clear();
			Inventory.Purchases.Clear();
			succeed_next_purchase = false;
			order_count = 0;
		}
	}
}
