/*
 * Keeps one static list of analytics plugins shared by every subclass; NewEvent logs the event
 * name, then forwards the name and parameters to each registered plugin in registration order.
 */
using UnityEngine;
using System.Collections.Generic;

public abstract class Analytics : MonoBehaviour {	
	private static List<AnalyticsPlugin> plugins = new List<AnalyticsPlugin>();
	public static void RegisterPlugin(AnalyticsPlugin plugin) {
		plugins.Add(plugin);
	}

	protected void NewEvent(string eventName, params string[] parameters) {
		Debug.Log("<<< New Analytics Event: " + eventName);

		foreach(var plugin in plugins)
			plugin.NewEvent(eventName, parameters);

	}
}
