// Stand-ins for Unity's analytics and ads services: analytics events are logged and nothing is sent;
// the default Unity Ads placement always has an ad ready, and showing it logs it (nothing is drawn).
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Analytics
{
    public enum AnalyticsResult { Ok }
    public enum AcquisitionType { Soft, Premium }
    public enum StoreType { Soft }

    public static class Analytics
    {
        public static AnalyticsResult CustomEvent(string customEventName, IDictionary<string, object> eventData) =>
            AnalyticsEvent.Custom(customEventName, eventData);
    }

    public static class AnalyticsEvent
    {
        public static AnalyticsResult Custom(string eventName, IDictionary<string, object> eventData = null)
        {
            Debug.Log("Analytics: " + eventName + " " + string.Join(", ", (eventData ?? new Dictionary<string, object>()).Select(p => p.Key + "=" + p.Value)));
            return AnalyticsResult.Ok;
        }

        public static AnalyticsResult LevelComplete(string levelName, IDictionary<string, object> eventData = null) =>
            Custom("level_complete", With(eventData, "level_name", levelName));

        /// <summary>
        /// Only the currency type, context and item id are logged. The amount and the other
        /// optional arguments are ignored, while Unity's standard event sends them.
        /// </summary>
        public static AnalyticsResult ItemAcquired(AcquisitionType currencyType, string transactionContext, float amount, string itemId,
            string itemType = null, string level = null, string transactionId = null, IDictionary<string, object> eventData = null) =>
            Custom("item_acquired", With(With(With(eventData, "currency_type", currencyType), "transaction_context", transactionContext), "item_id", itemId));

        /// <summary>
        /// Network and placement id are ignored here and in the other ad events; Unity's ad events
        /// send them when given.
        /// </summary>
        public static AnalyticsResult AdOffer(bool rewarded, string network = null, string placementId = null, IDictionary<string, object> eventData = null) =>
            Custom("ad_offer", With(eventData, "rewarded", rewarded));

        public static AnalyticsResult AdComplete(bool rewarded, string network = null, string placementId = null, IDictionary<string, object> eventData = null) =>
            Custom("ad_complete", With(eventData, "rewarded", rewarded));

        public static AnalyticsResult AdSkip(bool rewarded, string network = null, string placementId = null, IDictionary<string, object> eventData = null) =>
            Custom("ad_skip", With(eventData, "rewarded", rewarded));

        public static AnalyticsResult StoreOpened(StoreType storeType, IDictionary<string, object> eventData = null) =>
            Custom("store_opened", With(eventData, "type", storeType));

        static IDictionary<string, object> With(IDictionary<string, object> data, string key, object value) =>
            new Dictionary<string, object>(data ?? new Dictionary<string, object>()) { [key] = value };
    }
}

namespace UnityEngine.Advertisements
{
    public enum ShowResult { Failed, Skipped, Finished }

    public static class Advertisement
    {
        public static bool IsReady() => true;
        public static void Show() => Debug.Log("Unity Ads: default ad shown");
    }
}
