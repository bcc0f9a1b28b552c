/*
 * Returns the key of the first group, in dictionary enumeration order, whose inclusive upper bound
 * is at least the value.
 */
using System;
using System.Collections.Generic;

public static class AnalyticsUtils {
	public static string FindGroup(Dictionary<string, float> groups, float value) {
		foreach(var group in groups) {
			if(value <= group.Value)
				return group.Key;
		}

		throw new Exception("This value does not belong to any group");
	}
}
