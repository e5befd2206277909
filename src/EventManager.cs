/*
 * Forwards each named event to Unity Analytics as a custom event.
 */
using UnityEngine;
using UnityEngine.Analytics;

public class EventManager : MonoBehaviour
{
    public void SendEvent(string eventName)
    {
        AnalyticsEvent.Custom(eventName);
    }
}
