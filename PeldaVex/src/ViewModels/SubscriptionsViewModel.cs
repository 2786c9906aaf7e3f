/*
 * Supplies a hard-coded list of four add-ons with purchase flags for binding; nothing here queries
 * a store or changes the flags after construction.
 */
using Caliburn.Micro;

namespace PeldaVex.ViewModels
{
    public class SubscriptionsViewModel
    {
        public SubscriptionsViewModel()
        {
            AddOns = new BindableCollection<InAppPurchase>();
            AddOns.Add(new InAppPurchase { PurchaseName = "Data management", IsPurchased = false });
            AddOns.Add(new InAppPurchase { PurchaseName = "Troubleshooting", IsPurchased = false });
            AddOns.Add(new InAppPurchase { PurchaseName = "Meter assistance", IsPurchased = false });
            AddOns.Add(new InAppPurchase { PurchaseName = "Commisioning", IsPurchased = true });
        }

        public BindableCollection<InAppPurchase> AddOns { get; set; }
    }

    /// <summary>
    /// Plain data without change notification, so bound views do not see later edits to its
    /// properties.
    /// </summary>
    public class InAppPurchase
    {
        public string PurchaseName { get; set; }
        public bool IsPurchased { get; set; }
    }
}
