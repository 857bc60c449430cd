// Stands in for the AppsFlyer attribution SDK: AppsFlyer.init and trackRichEvent. No tracking
// service exists here; the events are written to the log.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static class AppsFlyer
{
	static string s_DevKey;

	public static void init(string devKey, string appId)
	{
		s_DevKey = devKey;
	}

	public static void trackRichEvent(string eventName, Dictionary<string, string> eventValues)
	{
		if (s_DevKey == null) return;
		Debug.Log("AppsFlyer event " + eventName + (eventValues == null ? "" : " " + string.Join(", ", eventValues.Select(p => p.Key + "=" + p.Value))));
	}
}
