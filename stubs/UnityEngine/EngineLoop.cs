// Stands in for the Unity engine's player loop: steps one frame at a time (Start, FixedUpdate,
// Update, Invoke timers, coroutines, LateUpdate, then the frame's Destroy calls) and advances Time.
// The Player program and tests drive the game through this class.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace UnityEngine
{
	public static class EngineLoop
	{
		static readonly List<Behaviour> s_Behaviours = new List<Behaviour>();
		static readonly List<Coroutine> s_Coroutines = new List<Coroutine>();
		static readonly List<Object> s_DestroyQueue = new List<Object>();
		static readonly List<(Object obj, float at)> s_DelayedDestroy = new List<(Object, float)>();
		static readonly List<Invocation> s_Invokes = new List<Invocation>();
		static readonly Queue<Action> s_Posted = new Queue<Action>();
		static GameObject s_Host;
		// Scripts run on one thread at a time: a step, and the list changes made from other threads, take this lock.
		internal static readonly object Sync = new object();

		class Invocation { public MonoBehaviour target; public string method; public float at, repeat; }

		/// <summary>When above zero, each Step advances game time by exactly this many seconds
		/// (tests); otherwise by the real time passed since the last step.</summary>
		public static float FixedFrameTime { get; set; }

		/// <summary>When true, an exception thrown by a script is rethrown from Step instead of only logged.</summary>
		public static bool ThrowExceptions { get; set; }

		/// <summary>Settings that the engine's build would fix: where Application.persistentDataPath and
		/// dataPath point (else the UNITY_PERSISTENT_DATA_PATH / UNITY_DATA_PATH variables), and the platform.</summary>
		public static string PersistentDataPath { get => Application.s_PersistentDataPath; set => Application.s_PersistentDataPath = value; }
		public static string DataPath { get => Application.s_DataPath; set => Application.s_DataPath = value; }
		public static RuntimePlatform? Platform { get => Application.s_Platform; set => Application.s_Platform = value; }

		/// <summary>The code given to Application.Quit.</summary>
		public static int ExitCode => Application.ExitCode;

		/// <summary>Steps one frame.</summary>
		public static void Step()
		{
			lock (Sync) StepLocked();
		}
		static void StepLocked()
		{
			Time.BeginFrame(FixedFrameTime);
			// what a tap between frames destroyed is gone before the next frame (no Update of it), as the
			// engine destroys at the end of the frame of the call
			DestroyQueued();
			RunPosted();
			var list = s_Behaviours.ToArray();
			// a script destroyed before its first frame (a tap between frames destroying what the last
			// frame made) is gone before that frame, as the engine destroys at the end of the frame of the call
			foreach (var b in list)
				if (!b.m_Started && !b.m_DestroyPending && !b.gameObject.m_DestroyPending && b.isActiveAndEnabled && b.gameObject.InScene) b.DoStart();
			Call(list, "FixedUpdate");
			Call(list, "Update");
			RunInvokes();
			foreach (var c in s_Coroutines.ToArray())
			{
				if (c.m_Done) { s_Coroutines.Remove(c); continue; }
				if (c.m_Owner != null && (c.m_Owner.m_Destroyed || !c.m_Owner.gameObject.activeInHierarchy)) { c.Stop(); continue; }
				if (c.IsReady) c.Advance();
			}
			s_Coroutines.RemoveAll(c => c.m_Done);
			Call(s_Behaviours.ToArray(), "LateUpdate");
			RunPosted();
			ProcessDestroys();
			InputState.EndFrame();
		}

		/// <summary>Steps the given number of frames.</summary>
		public static void Step(int frames) { for (int i = 0; i < frames; i++) Step(); }

		/// <summary>Steps frames until the condition holds; false if it still didn't after maxFrames.</summary>
		public static bool StepUntil(Func<bool> condition, int maxFrames = 100000, int sleepMs = 0)
		{
			for (int i = 0; i < maxFrames; i++)
			{
				if (condition()) return true;
				Step();
				if (sleepMs > 0) Thread.Sleep(sleepMs);
			}
			return condition();
		}

		/// <summary>Starts the routine as a coroutine on a hidden object and steps frames until it ends.</summary>
		public static bool RunCoroutine(IEnumerator routine, int maxFrames = 100000, int sleepMs = 0)
		{
			var c = Host.StartCoroutine(routine);
			return StepUntil(() => c == null || c.m_Done, maxFrames, sleepMs);
		}

		/// <summary>Starts the routine as a coroutine on a hidden object without waiting for it.</summary>
		public static Coroutine StartCoroutine(IEnumerator routine) => Host.StartCoroutine(routine);

		/// <summary>True once the coroutine has ended or was stopped.</summary>
		public static bool IsDone(Coroutine c) => c == null || c.m_Done;

		/// <summary>Sends OnApplicationQuit to every running script, then destroys every object, as the player does on exit.</summary>
		public static void Quit()
		{
			foreach (var b in s_Behaviours.ToArray()) if (b.isActiveAndEnabled) b.CallMessage("OnApplicationQuit");
			Reset();
		}

		/// <summary>Destroys every object, as when the player quits (tests start clean with it).</summary>
		public static void Reset()
		{
			lock (Sync) ResetLocked();
		}
		static void ResetLocked()
		{
			// A loaded asset outlives the scenes (a script may keep it); the next load makes a fresh one,
			// so the old ones leave the list of objects that finds scan.
			foreach (var go in GameObject.All()) if (go.m_Transform.m_Parent == null && !go.m_IsAsset) go.DestroyNow();
			lock (GameObject.s_All) GameObject.s_All.RemoveAll(go => go.m_Transform.root.m_GameObject.m_IsAsset);
			Resources.Forget();
			s_Behaviours.Clear(); s_Coroutines.Clear(); s_DestroyQueue.Clear(); s_DelayedDestroy.Clear(); s_Invokes.Clear();
			lock (s_Posted) s_Posted.Clear();
			s_Host = null;
		}

		static MonoBehaviour Host
		{
			get
			{
				lock (Sync)
				{
					if (s_Host == null) { s_Host = new GameObject("EngineLoop"); s_Host.m_DontDestroyOnLoad = true; s_Host.AddComponent<HostBehaviour>(); }
					return s_Host.GetComponent<HostBehaviour>();
				}
			}
		}
		sealed class HostBehaviour : MonoBehaviour { }

		static void Call(Behaviour[] list, string message)
		{
			foreach (var b in list)
				if (b.m_Started && b.isActiveAndEnabled && b.gameObject.InScene) b.CallMessage(message);
		}

		internal static void Register(Behaviour b) { lock (Sync) if (!s_Behaviours.Contains(b)) s_Behaviours.Add(b); }
		internal static void Unregister(Behaviour b) { lock (Sync) s_Behaviours.Remove(b); }
		internal static void AddCoroutine(Coroutine c) { lock (Sync) s_Coroutines.Add(c); }
		internal static void QueueDestroy(Object o) { lock (Sync) s_DestroyQueue.Add(o); }
		internal static void DestroyAfter(Object o, float t) { lock (Sync) s_DelayedDestroy.Add((o, Time.time + t)); }

		/// <summary>Runs an action on the main loop at the next step (for work finished on another thread).</summary>
		public static void Post(Action a) { lock (s_Posted) s_Posted.Enqueue(a); }
		static void RunPosted()
		{
			while (true)
			{
				Action a;
				lock (s_Posted) { if (s_Posted.Count == 0) return; a = s_Posted.Dequeue(); }
				Guard(() => { a(); return null; });
			}
		}

		static void ProcessDestroys()
		{
			foreach (var d in s_DelayedDestroy.Where(d => Time.time >= d.at).ToList())
			{
				s_DelayedDestroy.Remove(d);
				Object.Destroy(d.obj);
			}
			DestroyQueued();
		}

		static void DestroyQueued()
		{
			while (s_DestroyQueue.Count > 0)
			{
				var o = s_DestroyQueue[0];
				s_DestroyQueue.RemoveAt(0);
				o.DestroyNow();
			}
		}

		internal static void AddInvoke(MonoBehaviour target, string method, float time, float repeat)
			{ lock (Sync) s_Invokes.Add(new Invocation { target = target, method = method, at = Time.time + time, repeat = repeat }); }
		internal static void CancelInvoke(MonoBehaviour target, string method)
			{ lock (Sync) s_Invokes.RemoveAll(i => i.target == (object)target && (method == null || i.method == method)); }
		internal static bool IsInvoking(MonoBehaviour target, string method)
			{ lock (Sync) return s_Invokes.Any(i => i.target == (object)target && (method == null || i.method == method)); }
		static void RunInvokes()
		{
			foreach (var inv in s_Invokes.ToArray())
			{
				if (inv.target.m_Destroyed) { s_Invokes.Remove(inv); continue; }
				if (Time.time < inv.at || !inv.target.gameObject.activeInHierarchy) continue;
				if (inv.repeat > 0) inv.at += inv.repeat; else s_Invokes.Remove(inv);
				var m = MonoBehaviour.FindMethod(inv.target.GetType(), inv.method, 0);
				if (m == null) { Debug.LogError($"Trying to Invoke method: {inv.target.GetType().Name}.{inv.method} couldn't be called."); continue; }
				var ret = Guard(() => m.Invoke(inv.target, System.Reflection.BindingFlags.DoNotWrapExceptions, null, null, null));
				if (ret is IEnumerator e) inv.target.StartCoroutine(e);
			}
		}

		// Calls script code as the engine does: an exception is logged and the frame goes on.
		internal static object Guard(Func<object> f, Action onError = null)
		{
			try { return f(); }
			catch (Exception e)
			{
				onError?.Invoke();
				Debug.LogException(e);
				if (ThrowExceptions) throw;
				return null;
			}
		}

		static Dictionary<string, Type> s_Types;
		static int s_TypesAsmCount;
		internal static Type FindType(string name)
		{
			if (s_Types == null || s_TypesAsmCount != AppDomain.CurrentDomain.GetAssemblies().Length)
			{
				s_TypesAsmCount = AppDomain.CurrentDomain.GetAssemblies().Length;
				var d = new Dictionary<string, Type>();
				foreach (var asm in AppDomain.CurrentDomain.GetAssemblies())
				{
					Type[] ts;
					try { ts = asm.GetTypes(); } catch (System.Reflection.ReflectionTypeLoadException e) { ts = e.Types.Where(t => t != null).ToArray(); }
					foreach (var t in ts) { d.TryAdd(t.FullName, t); d.TryAdd(t.Name, t); }
				}
				s_Types = d;
			}
			return s_Types.TryGetValue(name, out var r) ? r : null;
		}
	}
}
