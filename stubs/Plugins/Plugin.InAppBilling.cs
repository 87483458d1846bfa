// Stand-in for Plugin.InAppBilling (not served here): a billing service that connects and answers
// that nothing was bought. Only a test's own call may change that, by adding to
// CrossInAppBilling.OwnedPurchases; nothing else (no host command, setting or file) does.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Plugin.InAppBilling
{
    public enum ItemType
    {
        InAppPurchase,
        Subscription
    }

    public enum PurchaseError
    {
        GeneralError,
        UserCancelled,
        AlreadyOwned
    }

    public class InAppBillingPurchase
    {
        public string Id { get; set; }
        public string ProductId { get; set; }
        public DateTime TransactionDateUtc { get; set; }
    }

    public class InAppBillingPurchaseException : Exception
    {
        public InAppBillingPurchaseException(PurchaseError error, string message) : base(message)
        {
            PurchaseError = error;
        }

        public PurchaseError PurchaseError { get; }
    }

    public interface IInAppBilling
    {
        Task<bool> ConnectAsync(ItemType itemType = ItemType.InAppPurchase);
        Task DisconnectAsync();
        Task<IEnumerable<InAppBillingPurchase>> GetPurchasesAsync(ItemType itemType);
        Task<InAppBillingPurchase> PurchaseAsync(string productId, ItemType itemType, string payload);
    }

    public static class CrossInAppBilling
    {
        public static IInAppBilling Current { get; } = new InAppBillingImplementation();

        /// <summary>What the store reports as bought: empty. Only a test fills it.</summary>
        public static List<InAppBillingPurchase> OwnedPurchases { get; } = new List<InAppBillingPurchase>();
    }

    public class InAppBillingImplementation : IInAppBilling
    {
        /// <summary>Called by the Android activity with the billing screen's result; nothing to do here.</summary>
        public static void HandleActivityResult(int requestCode, object resultCode, object data)
        {
        }

        public bool IsConnected { get; private set; }

        public Task<bool> ConnectAsync(ItemType itemType = ItemType.InAppPurchase)
        {
            IsConnected = true;
            return Task.FromResult(true);
        }

        public Task DisconnectAsync()
        {
            IsConnected = false;
            return Task.CompletedTask;
        }

        public Task<IEnumerable<InAppBillingPurchase>> GetPurchasesAsync(ItemType itemType)
        {
            lock (CrossInAppBilling.OwnedPurchases)
                return Task.FromResult<IEnumerable<InAppBillingPurchase>>(CrossInAppBilling.OwnedPurchases.ToList());
        }

        /// <summary>The store's purchase sheet: a product already owned is refused as such; otherwise
        /// nothing is bought (null, as when the buyer backs out).</summary>
        public Task<InAppBillingPurchase> PurchaseAsync(string productId, ItemType itemType, string payload)
        {
            bool owned;
            lock (CrossInAppBilling.OwnedPurchases)
                owned = CrossInAppBilling.OwnedPurchases.Any(p => p.ProductId == productId);
            if (owned)
                return Task.FromException<InAppBillingPurchase>(new InAppBillingPurchaseException(PurchaseError.AlreadyOwned, "The item is already owned."));
            return Task.FromResult<InAppBillingPurchase>(null);
        }
    }
}
