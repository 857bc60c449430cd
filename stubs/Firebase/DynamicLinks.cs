// Stands in for Firebase Dynamic Links: the event that hands the app a deep link it was opened
// with. No link service exists here, so no link ever arrives.
using System;

namespace Firebase.DynamicLinks
{
	public static class DynamicLinks
	{
		public static event EventHandler<ReceivedDynamicLinkEventArgs> DynamicLinkReceived;
	}

	public class ReceivedDynamicLinkEventArgs : EventArgs
	{
		public ReceivedDynamicLink ReceivedDynamicLink { get; set; }
	}

	public class ReceivedDynamicLink
	{
		public Uri Url { get; set; }
	}
}
