// Stands in for the Unity engine: UnityEngine.Events (UnityAction and UnityEvent with 0 to 4 arguments).
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine.Events
{
	public delegate void UnityAction();
	public delegate void UnityAction<T0>(T0 arg0);
	public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);
	public delegate void UnityAction<T0, T1, T2>(T0 arg0, T1 arg1, T2 arg2);
	public delegate void UnityAction<T0, T1, T2, T3>(T0 arg0, T1 arg1, T2 arg2, T3 arg3);

	public enum PersistentListenerMode { EventDefined, Void, Object, Int, Float, String, Bool }
	public enum UnityEventCallState { Off = 0, EditorAndRuntime = 1, RuntimeOnly = 2 }

	[Serializable]
	public abstract class UnityEventBase
	{
		internal readonly List<Delegate> m_Calls = new List<Delegate>();
		internal void Add(Delegate d) { if (d != null) m_Calls.Add(d); }
		internal void Remove(Delegate d) { int i = m_Calls.LastIndexOf(d); if (i >= 0) m_Calls.RemoveAt(i); }
		// the calls that the prefab's On Click list names (its target and method, no argument), which
		// an Instantiate's copy keeps, pointed at the copies; they run before those added at run time
		internal readonly List<KeyValuePair<Object, string>> m_PersistentCalls = new List<KeyValuePair<Object, string>>();
		protected void InvokePersistent()
		{
			foreach (var call in m_PersistentCalls.ToArray())
				if (call.Key) GetValidMethodInfo(call.Key, call.Value, Type.EmptyTypes)?.Invoke(call.Key, null);
		}
		public void RemoveAllListeners() => m_Calls.Clear();
		/// <summary>
		/// Gives 0 for every event in this stub, though it keeps the calls named on the prefab in
		/// m_PersistentCalls; Unity counts those persistent listeners. Likewise the next two
		/// members give an empty name and a null target for any index, where Unity gives those of
		/// the listener at that index.
		/// </summary>
		public int GetPersistentEventCount() => 0;
		public string GetPersistentMethodName(int index) => "";
		public Object GetPersistentTarget(int index) => null;
		/// <summary>
		/// Does nothing in this stub; Unity switches that persistent listener off or on.
		/// </summary>
		public void SetPersistentListenerState(int index, UnityEventCallState state) { }
		protected Delegate[] Calls => m_Calls.ToArray();
		public override string ToString() => base.ToString() + " " + GetType().FullName;
		public static MethodInfo GetValidMethodInfo(object obj, string functionName, Type[] argumentTypes) =>
			obj.GetType().GetMethod(functionName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, argumentTypes, null);
	}

	[Serializable]
	public class UnityEvent : UnityEventBase
	{
		public void AddListener(UnityAction call) => Add(call);
		public void RemoveListener(UnityAction call) => Remove(call);
		public void Invoke() { InvokePersistent(); foreach (UnityAction c in Calls) c(); }
	}

	[Serializable]
	public class UnityEvent<T0> : UnityEventBase
	{
		public void AddListener(UnityAction<T0> call) => Add(call);
		public void RemoveListener(UnityAction<T0> call) => Remove(call);
		/// <summary>
		/// Runs only the listeners added at run time; unlike the argument-free Invoke above and
		/// unlike Unity, it skips the persistent calls.
		/// </summary>
		public void Invoke(T0 arg0) { foreach (UnityAction<T0> c in Calls) c(arg0); }
	}

	[Serializable]
	public class UnityEvent<T0, T1> : UnityEventBase
	{
		public void AddListener(UnityAction<T0, T1> call) => Add(call);
		public void RemoveListener(UnityAction<T0, T1> call) => Remove(call);
		public void Invoke(T0 arg0, T1 arg1) { foreach (UnityAction<T0, T1> c in Calls) c(arg0, arg1); }
	}

	[Serializable]
	public class UnityEvent<T0, T1, T2> : UnityEventBase
	{
		public void AddListener(UnityAction<T0, T1, T2> call) => Add(call);
		public void RemoveListener(UnityAction<T0, T1, T2> call) => Remove(call);
		public void Invoke(T0 arg0, T1 arg1, T2 arg2) { foreach (UnityAction<T0, T1, T2> c in Calls) c(arg0, arg1, arg2); }
	}

	[Serializable]
	public class UnityEvent<T0, T1, T2, T3> : UnityEventBase
	{
		public void AddListener(UnityAction<T0, T1, T2, T3> call) => Add(call);
		public void RemoveListener(UnityAction<T0, T1, T2, T3> call) => Remove(call);
		public void Invoke(T0 arg0, T1 arg1, T2 arg2, T3 arg3) { foreach (UnityAction<T0, T1, T2, T3> c in Calls) c(arg0, arg1, arg2, arg3); }
	}
}
