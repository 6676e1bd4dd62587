// Stand-in for the GameAnalytics SDK: events are recorded, not sent.
using System.Collections.Generic;

namespace GameAnalyticsSDK
{
    public enum GAResourceFlowType
    {
        Source = 1,
        Sink = 2
    }

    public static class GameAnalytics
    {
        /// <summary>Every event sent, in order, as one line of text.</summary>
        public static readonly List<string> Sent = new List<string>();

        public static void NewResourceEvent(GAResourceFlowType flowType, string currency, float amount, string itemType, string itemId) =>
            Sent.Add("Resource:" + flowType + ":" + currency + ":" + amount.ToString(System.Globalization.CultureInfo.InvariantCulture) + ":" + itemType + ":" + itemId);

        public static void NewDesignEvent(string eventName, float eventValue) =>
            Sent.Add("Design:" + eventName + ":" + eventValue.ToString(System.Globalization.CultureInfo.InvariantCulture));
    }
}
