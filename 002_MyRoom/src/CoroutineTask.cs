using System.Collections;

/// <summary>
/// A coroutine step handed to yield return: runs the routine it wraps to its end.
/// </summary>
public class CoroutineTask : IEnumerator
{
	private readonly IEnumerator routine;

	public CoroutineTask(IEnumerator routine)
	{
		this.routine = routine;
	}

	public object Current { get { return routine.Current; } }

	public bool MoveNext()
	{
		return routine.MoveNext();
	}

	public void Reset()
	{
		routine.Reset();
	}
}
