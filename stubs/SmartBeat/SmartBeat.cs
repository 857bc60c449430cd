// Stands in for the SmartBeat crash-report SDK: SmartBeat.SmartBeat, whose calls set up reporting
// and attach user and start-up data to later reports. No report service exists here: the settings
// and data are kept on this side only.
using System.Collections.Generic;

namespace SmartBeat
{
	public static class SmartBeat
	{
		static readonly Dictionary<string, string> s_Data = new Dictionary<string, string>();

		public static void init(string apiKey, bool enabled, bool sigsegvDetection)
		{
			s_Data["apiKey"] = apiKey;
			s_Data["enabled"] = enabled.ToString();
			s_Data["SIGSEGVDetection"] = sigsegvDetection.ToString();
		}

		public static void enableScreenshot() { s_Data["screenshot"] = "true"; }

		public static void enableLog() { s_Data["log"] = "true"; }

		public static void enableDebugLog(string tag) { s_Data["debugLog"] = tag; }

		public static void enableLogRedirect(string tag) { s_Data["logRedirect"] = tag; }

		public static void onPause(bool paused) { s_Data["paused"] = paused.ToString(); }

		public static void setUserId(string userId) { s_Data["userId"] = userId; }

		public static void setPlayTimeAtAppStart(string value) { s_Data["playTimeAtAppStart"] = value; }

		public static void setStopStepAtAppStart(string value) { s_Data["stopStepAtAppStart"] = value; }

		public static void setClientKpiPostResult(bool result) { s_Data["clientKpiPostResult"] = result.ToString(); }
	}
}
