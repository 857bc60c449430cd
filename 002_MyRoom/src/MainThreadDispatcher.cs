using UnityEngine;

/// <summary>
/// Priority given to loading work handed to the main thread; start-up raises it while it loads
/// and lowers it when done.
/// </summary>
public static class MainThreadDispatcher
{
	public static ThreadPriority priority
	{
		get { return Application.backgroundLoadingPriority; }
		set { Application.backgroundLoadingPriority = value; }
	}
}
