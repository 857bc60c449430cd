// Stands in for the IteratorTasks library's cancellation source (the library's CancellationToken is
// in the project's own tree): Cancel marks it cancelled once, keeps the reason and raises Canceled.
using System;

namespace IteratorTasks
{
	public class CancellationTokenSource
	{
		public bool IsCancellationRequested { get; private set; }

		public Exception CancelReason { get; private set; }

		public event Action Canceled;

		public void Cancel(Exception reason = null)
		{
			if (IsCancellationRequested)
			{
				return;
			}
			IsCancellationRequested = true;
			CancelReason = reason;
			Canceled?.Invoke();
		}
	}
}
