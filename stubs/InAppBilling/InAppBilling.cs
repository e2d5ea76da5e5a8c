// Stand-in for the Plugin.InAppBilling billing service (an app store is not rebuilt here): the
// calls LizenzPage makes. It answers unpaid: no purchases, and a purchase flow ends with nothing
// bought. Only a test's own call (Purchases.Add) gives it a purchase.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Plugin.InAppBilling
{
    public enum ItemType { InAppPurchase }

    public enum PurchaseState { Purchased = 1, PaymentPending = 2 }

    public class InAppBillingProduct
    {
        public string ProductId { get; set; }
        public string LocalizedPrice { get; set; }
    }

    public class InAppBillingPurchase
    {
        public string ProductId { get; set; }
        public PurchaseState State { get; set; }
        public string TransactionIdentifier { get; set; }
        public string OriginalJson { get; set; }
        public string Signature { get; set; }
    }

    public class InAppBillingPurchaseException : Exception
    {
        public InAppBillingPurchaseException(string message) : base(message) { }
    }

    public class InAppBillingImplementation
    {
        /// <summary>The purchases the store holds: none, unless a test adds one.</summary>
        public List<InAppBillingPurchase> Purchases { get; } = new List<InAppBillingPurchase>();

        public bool CanMakePayments => true;

        public Task<bool> ConnectAsync() => Task.FromResult(true);

        public Task DisconnectAsync() => Task.CompletedTask;

        /// <summary>The store knows the product ids asked for, but no price.</summary>
        public Task<IEnumerable<InAppBillingProduct>> GetProductInfoAsync(ItemType itemType, params string[] productIds) =>
            Task.FromResult(productIds.Select(id => new InAppBillingProduct { ProductId = id, LocalizedPrice = "" }).ToList().AsEnumerable());

        public Task<IEnumerable<InAppBillingPurchase>> GetPurchasesAsync(ItemType itemType)
        {
            lock (Purchases) return Task.FromResult(Purchases.ToList().AsEnumerable());
        }

        public Task<InAppBillingPurchase> PurchaseAsync(string productId) =>
            throw new InAppBillingPurchaseException("App-Store: nicht bezahlt (" + productId + ")");

        public Task<bool> ConsumePurchaseAsync(string productId, string transactionIdentifier)
        {
            lock (Purchases)
                return Task.FromResult(Purchases.RemoveAll(p => p.ProductId == productId && p.TransactionIdentifier == transactionIdentifier) > 0);
        }
    }

    public static class CrossInAppBilling
    {
        public static InAppBillingImplementation Current { get; } = new InAppBillingImplementation();
    }
}
