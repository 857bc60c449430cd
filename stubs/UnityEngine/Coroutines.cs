// Stands in for the Unity engine: Coroutine and the yield instructions a coroutine can wait on.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class YieldInstruction { }

	public sealed class Coroutine : YieldInstruction
	{
		internal readonly MonoBehaviour m_Owner;
		internal readonly IEnumerator m_Root;
		internal string m_MethodName;
		readonly Stack<IEnumerator> m_Stack = new Stack<IEnumerator>();
		Func<bool> m_Ready;
		internal bool m_Done;

		internal Coroutine(MonoBehaviour owner, IEnumerator routine)
		{
			m_Owner = owner;
			m_Root = routine;
			m_Stack.Push(routine);
		}

		internal bool IsReady => m_Ready == null || m_Ready();

		internal void Stop()
		{
			m_Done = true;
			m_Owner?.m_Coroutines.Remove(this);
		}

		// Runs the routine until it yields something to wait for, or ends.
		internal void Advance()
		{
			while (!m_Done)
			{
				if (m_Ready != null) { if (!m_Ready()) return; m_Ready = null; }
				var top = m_Stack.Peek();
				bool more = false;
				// an exception ends the whole coroutine, as in the engine
				EngineLoop.Guard(() => { more = top.MoveNext(); return null; }, Stop);
				if (m_Done) return;
				if (!more)
				{
					m_Stack.Pop();
					if (m_Stack.Count == 0) { Stop(); return; }
					continue;
				}
				var y = top.Current;
				switch (y)
				{
					case null:
					// WaitForEndOfFrame and WaitForFixedUpdate resume on the next frame here, the
					// same as a null yield; Unity resumes the first at the end of the current
					// frame after rendering and the second after the next physics step.
					case WaitForEndOfFrame _:
					case WaitForFixedUpdate _:
						int frame = Time.frameCount;
						m_Ready = () => Time.frameCount > frame;
						return;
					case WaitForSeconds w:
						float until = Time.time + w.m_Seconds;
						m_Ready = () => Time.time >= until;
						return;
					case Coroutine c:
						if (c.m_Done) continue;
						m_Ready = () => c.m_Done;
						return;
					case AsyncOperation op:
						if (op.isDone) continue;
						m_Ready = () => op.isDone;
						return;
					case IEnumerator e:
						m_Stack.Push(e);
						continue;
					default:
						int f = Time.frameCount;
						m_Ready = () => Time.frameCount > f;
						return;
				}
			}
		}
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float m_Seconds;
		public WaitForSeconds(float seconds) { m_Seconds = seconds; }
	}
	public sealed class WaitForEndOfFrame : YieldInstruction { }
	public sealed class WaitForFixedUpdate : YieldInstruction { }

	public abstract class CustomYieldInstruction : IEnumerator
	{
		public abstract bool keepWaiting { get; }
		public object Current => null;
		public bool MoveNext() => keepWaiting;
		public virtual void Reset() { }
	}

	public class WaitForSecondsRealtime : CustomYieldInstruction
	{
		float m_Until = -1;
		public float waitTime { get; set; }
		public WaitForSecondsRealtime(float time) { waitTime = time; }
		public override bool keepWaiting
		{
			get
			{
				if (m_Until < 0) m_Until = Time.realtimeSinceStartup + waitTime;
				if (Time.realtimeSinceStartup < m_Until) return true;
				m_Until = -1;
				return false;
			}
		}
	}

	public sealed class WaitWhile : CustomYieldInstruction
	{
		readonly Func<bool> m_Predicate;
		public WaitWhile(Func<bool> predicate) { m_Predicate = predicate; }
		public override bool keepWaiting => m_Predicate();
	}

	public sealed class WaitUntil : CustomYieldInstruction
	{
		readonly Func<bool> m_Predicate;
		public WaitUntil(Func<bool> predicate) { m_Predicate = predicate; }
		public override bool keepWaiting => !m_Predicate();
	}

	// A piece of work that finishes later (a web request, a scene or bundle load); coroutines wait on it.
	public class AsyncOperation : YieldInstruction
	{
		volatile bool m_IsDone;
		float m_Progress;
		bool m_CompletedRaised;
		Action<AsyncOperation> m_Completed;
		public bool isDone => m_IsDone;
		public float progress { get => m_IsDone ? 1f : m_Progress; internal set => m_Progress = value; }
		public int priority { get; set; }
		public bool allowSceneActivation { get; set; } = true;
		public event Action<AsyncOperation> completed
		{
			add { m_Completed += value; if (m_IsDone && m_CompletedRaised) value(this); }
			remove { m_Completed -= value; }
		}
		internal void SetDone()
		{
			m_IsDone = true;
			EngineLoop.Post(RaiseCompleted);
		}
		void RaiseCompleted()
		{
			if (m_CompletedRaised) return;
			m_CompletedRaised = true;
			m_Completed?.Invoke(this);
		}
	}
}
