// Stands in for Firebase Dynamic Links. No link ever reaches this machine, so the event never fires;
// the event arguments carry the link's URL as the SDK's do.
using System;

namespace Firebase.DynamicLinks
{
	public sealed class ReceivedDynamicLink
	{
		public Uri Url { get; set; }
	}

	public sealed class ReceivedDynamicLinkEventArgs : EventArgs
	{
		public ReceivedDynamicLink ReceivedDynamicLink { get; set; }
	}

	public static class DynamicLinks
	{
#pragma warning disable CS0067
		public static event EventHandler<ReceivedDynamicLinkEventArgs> DynamicLinkReceived;
#pragma warning restore CS0067
	}
}
