// Stand-in for the Plugin.InAppBilling package (not served here) in place of the app store's
// billing service. It answers as for a user who has paid nothing: no purchases, no products, and
// every purchase fails. Each call is printed.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Plugin.InAppBilling.Abstractions;

namespace Plugin.InAppBilling
{
    /// <summary>
    /// Unlike the plugin, whose asynchronous PurchaseAsync faults the task it returns, this stub
    /// throws before returning any task; a caller that starts and awaits the call inside the same
    /// try sees no difference.
    /// </summary>
    public static class CrossInAppBilling
    {
        public static IInAppBilling Current { get; } = new UnpaidBilling();
    }

    public interface IInAppBilling
    {
        Task<bool> ConnectAsync(ItemType itemType);
        Task DisconnectAsync();
        Task<IEnumerable<InAppBillingPurchase>> GetPurchasesAsync(ItemType itemType, IInAppBillingVerifyPurchase verifyPurchase);
        Task<IEnumerable<InAppBillingProduct>> GetProductInfoAsync(ItemType itemType, params string[] productIds);
        Task<InAppBillingPurchase> PurchaseAsync(string productId, ItemType itemType, string payload, IInAppBillingVerifyPurchase verifyPurchase);
    }

    class UnpaidBilling : IInAppBilling
    {
        static void Print(string call) => Console.WriteLine("[billing] " + call);

        public Task<bool> ConnectAsync(ItemType itemType)
        {
            Print($"connect {itemType}");
            return Task.FromResult(true);
        }

        public Task DisconnectAsync()
        {
            Print("disconnect");
            return Task.CompletedTask;
        }

        public Task<IEnumerable<InAppBillingPurchase>> GetPurchasesAsync(ItemType itemType, IInAppBillingVerifyPurchase verifyPurchase)
        {
            Print($"purchases {itemType}: none");
            return Task.FromResult<IEnumerable<InAppBillingPurchase>>(new InAppBillingPurchase[0]);
        }

        public Task<IEnumerable<InAppBillingProduct>> GetProductInfoAsync(ItemType itemType, params string[] productIds)
        {
            Print($"product info {string.Join(",", productIds)}: none");
            return Task.FromResult<IEnumerable<InAppBillingProduct>>(new InAppBillingProduct[0]);
        }

        public Task<InAppBillingPurchase> PurchaseAsync(string productId, ItemType itemType, string payload, IInAppBillingVerifyPurchase verifyPurchase)
        {
            Print($"purchase {productId}: not paid");
            throw new InAppBillingPurchaseException(PurchaseError.PaymentNotAllowed);
        }
    }
}

namespace Plugin.InAppBilling.Abstractions
{
    public enum ItemType
    {
        InAppPurchase,
        Subscription
    }

    public enum PurchaseError
    {
        /// <summary>
        /// The plugin's PurchaseError has many more values, such as UserCancelled; only this one
        /// exists here.
        /// </summary>
        PaymentNotAllowed
    }

    public class InAppBillingPurchase
    {
    }

    public class InAppBillingProduct
    {
    }

    public interface IInAppBillingVerifyPurchase
    {
    }

    public class InAppBillingPurchaseException : Exception
    {
        public InAppBillingPurchaseException(PurchaseError error) : base(error.ToString())
        {
            PurchaseError = error;
        }

        public PurchaseError PurchaseError { get; }
    }
}
