/*
 * Runs one in-app purchase from a button click. It connects to billing, reads existing purchases
 * and the details for one fixed product id, then requests that product's purchase, and disconnects
 * in finally however the steps end.
 */
using SolneDex.Models;
using Plugin.InAppBilling;
using Plugin.InAppBilling.Abstractions;
using System;

namespace SolneDex.ViewModels
{
    public class PurchaseViewModel : ViewModel
    {
        /// <summary>
        /// This is async void, so the caller returns at the first await; both catch blocks end the
        /// method without reporting anything.
        /// </summary>
        public async void GetPurchasesButton_Clicked(object sender, EventArgs e)
        {
            var productId = "android.test.purchased";
            var billing = CrossInAppBilling.Current;
            try
            {
                await billing.ConnectAsync(ItemType.InAppPurchase);
                await billing.GetPurchasesAsync(ItemType.InAppPurchase, null);
                var productIdList = new string[] { productId  };
                await billing.GetProductInfoAsync(ItemType.InAppPurchase, productIdList);
                await billing.PurchaseAsync(productId, ItemType.InAppPurchase, "a payload", null);
            }
            catch (InAppBillingPurchaseException)
            {
            }
            catch (Exception)
            {
            }
            finally
            {
                await billing.DisconnectAsync();
            }
        }

    }
}
