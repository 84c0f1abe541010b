/*
 * Component method that hands an event name to AnalyticsManager.ReportAppEvent.
 */
using UnityEngine;

public class AnalyticsEventReporter : MonoBehaviour
{
    public void Report(string event_name)
    {
        AnalyticsManager.Instance.ReportAppEvent(event_name);
    }
}
