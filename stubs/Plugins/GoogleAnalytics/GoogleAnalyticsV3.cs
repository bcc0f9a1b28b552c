// Stand-in for the Google Analytics v3 Unity plug-in (GoogleAnalyticsV3, EventHitBuilder): each hit is written to the log.
using UnityEngine;

public class EventHitBuilder
{
	internal string category, action, label;

	public EventHitBuilder SetEventCategory(string eventCategory) { category = eventCategory; return this; }
	public EventHitBuilder SetEventAction(string eventAction) { action = eventAction; return this; }
	public EventHitBuilder SetEventLabel(string eventLabel) { label = eventLabel; return this; }
}

public class GoogleAnalyticsV3 : MonoBehaviour
{
	public void LogEvent(EventHitBuilder builder)
	{
		Debug.Log("[GoogleAnalytics] event category=" + builder.category + " action=" + builder.action + " label=" + builder.label);
	}
}
