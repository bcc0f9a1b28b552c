/*
 * Base for analytics backends; each instance adds itself to Analytics when it awakes.
 */
using UnityEngine;

public abstract class AnalyticsPlugin : MonoBehaviour {
	public abstract void NewEvent(string eventName, params string[] parameters);

	protected virtual void Awake () {
		Analytics.RegisterPlugin(this);
	}
}
