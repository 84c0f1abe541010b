/*
 * Logs app events and passes them to any subscribers. Purchase reports first look up the item's
 * ISO currency code from InAppPurchaser, then forward the name, id, price and currency. Without
 * subscribers, an app event is only logged.
 */
using UnityEngine;

public class AnalyticsManager : Singleton<AnalyticsManager>
{
    public System.Action<string> OnAppEventReported;
    public System.Action<string, string, float, string> OnPurchaseEventReported;

    public void ReportAppEvent(string EventName)
    {
        Debug.Log("Event 발생 : " + EventName);
        
        if(OnAppEventReported != null)
        {
            OnAppEventReported(EventName);
        }
    }

    public void ReportPurchase(string item_name, string item_id, float priceAmount)
    {
        // The currency lookup reads product metadata, so it depends on InAppPurchaser's store
        // being initialized.
        string itemCurrency = InAppPurchaser.Instance.GetCurrency(item_id);

        if(OnPurchaseEventReported != null)
        {
            OnPurchaseEventReported(item_name, item_id, priceAmount, itemCurrency);
        }
    }
}
