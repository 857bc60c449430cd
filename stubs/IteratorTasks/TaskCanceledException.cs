// Stands in for the IteratorTasks library's exception for a cancelled task (thrown by the project's
// CancellationToken when the source gives no reason of its own).
using System;

namespace IteratorTasks
{
	public class TaskCanceledException : OperationCanceledException
	{
	}
}
