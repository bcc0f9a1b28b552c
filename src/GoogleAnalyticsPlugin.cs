/*
 * Sends each event to Google Analytics under the category All, with the event name as the action
 * and only the first parameter, if there is one, as the label.
 */
using UnityEngine;

public class GoogleAnalyticsPlugin : AnalyticsPlugin {

	[SerializeField]
	private GoogleAnalyticsV3 googleAnalytics;

	public override void NewEvent (string eventName, params string[] parameters) {
		var builder = new EventHitBuilder();
		builder.SetEventCategory("All");
		builder.SetEventAction(eventName);

		if(parameters.Length > 0)
			builder.SetEventLabel(parameters[0]);

		googleAnalytics.LogEvent(builder);
	}
}
