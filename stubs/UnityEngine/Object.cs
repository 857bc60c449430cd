// Stands in for the Unity engine: UnityEngine.Object (the base of every engine object), with
// Unity's "destroyed objects compare equal to null", Destroy, Instantiate and Find functions.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public enum HideFlags { None = 0, HideInHierarchy = 1, HideInInspector = 2, DontSaveInEditor = 4, NotEditable = 8, DontSaveInBuild = 16, DontUnloadUnusedAsset = 32, DontSave = 52, HideAndDontSave = 61 }

	public class Object
	{
		static int s_NextId;
		int m_InstanceId = System.Threading.Interlocked.Increment(ref s_NextId);
		string m_Name;
		internal bool m_Destroyed;
		internal bool m_DestroyPending;

		public virtual string name { get => m_Name ?? ""; set => m_Name = value; }
		public HideFlags hideFlags { get; set; }
		public int GetInstanceID() => m_InstanceId;
		public override string ToString() => $"{name} ({GetType().FullName})";

		static bool Alive(Object o) => !ReferenceEquals(o, null) && !o.m_Destroyed;
		public static implicit operator bool(Object o) => Alive(o);
		public static bool operator ==(Object x, Object y)
		{
			bool xa = Alive(x), ya = Alive(y);
			if (!xa || !ya) return xa == ya;
			return ReferenceEquals(x, y);
		}
		public static bool operator !=(Object x, Object y) => !(x == y);
		public override bool Equals(object other) => other is Object o ? this == o : (other == null && !Alive(this));
		public override int GetHashCode() => m_InstanceId;

		internal Object ShallowClone()
		{
			var c = (Object)MemberwiseClone();
			c.m_InstanceId = System.Threading.Interlocked.Increment(ref s_NextId);
			c.m_Destroyed = false;
			c.m_DestroyPending = false;
			return c;
		}

		internal virtual void DestroyNow() { m_Destroyed = true; }

		public static void Destroy(Object obj) => Destroy(obj, 0f);
		public static void Destroy(Object obj, float t)
		{
			if (!Alive(obj) || obj.m_DestroyPending) return;
			if (t > 0) { EngineLoop.DestroyAfter(obj, t); return; }
			obj.m_DestroyPending = true;
			EngineLoop.QueueDestroy(obj);
		}
		public static void DestroyImmediate(Object obj) => DestroyImmediate(obj, false);
		public static void DestroyImmediate(Object obj, bool allowDestroyingAssets)
		{
			if (Alive(obj)) obj.DestroyNow();
		}
		public static void DestroyObject(Object obj) => Destroy(obj);
		public static void DestroyObject(Object obj, float t) => Destroy(obj, t);

		public static void DontDestroyOnLoad(Object target)
		{
			var go = target as GameObject ?? (target as Component)?.gameObject;
			if (go != null) go.transform.root.gameObject.m_DontDestroyOnLoad = true;
		}

		public static T Instantiate<T>(T original) where T : Object => (T)Instantiate((Object)original);
		public static T Instantiate<T>(T original, Transform parent) where T : Object => Instantiate(original, parent, false);
		public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object => (T)Instantiate((Object)original, parent, worldPositionStays);
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object => (T)Instantiate((Object)original, position, rotation);
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object => (T)Instantiate((Object)original, position, rotation, parent);
		public static Object Instantiate(Object original) => Clone(original, null, false, null, null);
		public static Object Instantiate(Object original, Transform parent) => Clone(original, parent, false, null, null);
		public static Object Instantiate(Object original, Transform parent, bool instantiateInWorldSpace) => Clone(original, parent, instantiateInWorldSpace, null, null);
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) => Clone(original, null, true, position, rotation);
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation, Transform parent) => Clone(original, parent, true, position, rotation);

		static Object Clone(Object original, Transform parent, bool worldStays, Vector3? pos, Quaternion? rot)
		{
			if (!Alive(original)) throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject srcGo = original as GameObject ?? (original as Component)?.gameObject;
			if (srcGo == null)
			{
				var copy = original is Material m ? new Material(m) : original.ShallowClone();
				copy.name = original.name + "(Clone)";
				return copy;
			}
			var map = new Dictionary<Object, Object>();
			var clone = srcGo.CloneHierarchy(map);
			clone.name = srcGo.name + "(Clone)";
			var t = clone.transform;
			if (parent != null) t.SetParent(parent, worldStays);
			if (pos.HasValue) { t.position = pos.Value; t.rotation = rot.Value; }
			foreach (var o in map.Values.ToList()) RemapReferences(o, map);
			clone.ActivateClone();
			if (original is GameObject) return clone;
			return map.TryGetValue(original, out var mapped) ? mapped : clone;
		}

		static readonly Dictionary<Type, FieldInfo[]> s_Fields = new Dictionary<Type, FieldInfo[]>();
		static FieldInfo[] ObjectFields(Type t)
		{
			lock (s_Fields)
			{
				if (s_Fields.TryGetValue(t, out var f)) return f;
				var list = new List<FieldInfo>();
				for (var b = t; b != null && b != typeof(Component) && b != typeof(Object); b = b.BaseType)
					foreach (var fi in b.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
						if (!fi.IsInitOnly && (typeof(Object).IsAssignableFrom(fi.FieldType) || typeof(IList).IsAssignableFrom(fi.FieldType)))
							list.Add(fi);
				return s_Fields[t] = list.ToArray();
			}
		}

		// Points the clone's references to objects inside the copied hierarchy at their copies,
		// as the engine does for serialized fields; lists and arrays are copied, not shared.
		static void RemapReferences(Object o, Dictionary<Object, Object> map)
		{
			if (o is GameObject || o is Transform) return;
			foreach (var f in ObjectFields(o.GetType()))
			{
				var v = f.GetValue(o);
				if (v is Object ov) { if (map.TryGetValue(ov, out var n)) f.SetValue(o, n); }
				else if (v is Array arr && typeof(Object).IsAssignableFrom(arr.GetType().GetElementType()))
				{
					var copy = (Array)arr.Clone();
					for (int i = 0; i < copy.Length; i++)
						if (copy.GetValue(i) is Object e && map.TryGetValue(e, out var n)) copy.SetValue(n, i);
					f.SetValue(o, copy);
				}
				else if (v is IList list && v.GetType().IsGenericType && typeof(Object).IsAssignableFrom(v.GetType().GetGenericArguments()[0]))
				{
					var copy = (IList)Activator.CreateInstance(v.GetType());
					foreach (var e in list) copy.Add(e is Object eo && map.TryGetValue(eo, out var n) ? n : e);
					f.SetValue(o, copy);
				}
			}
		}

		public static T FindObjectOfType<T>() where T : Object => (T)FindObjectOfType(typeof(T));
		public static Object FindObjectOfType(Type type) => FindObjectsOfType(type).FirstOrDefault();
		public static T[] FindObjectsOfType<T>() where T : Object => FindObjectsOfType(typeof(T)).Cast<T>().ToArray();
		public static Object[] FindObjectsOfType(Type type)
		{
			var res = new List<Object>();
			foreach (var go in GameObject.All())
			{
				if (!go.activeInHierarchy || go.m_IsAsset) continue;
				if (type.IsInstanceOfType(go)) res.Add(go);
				foreach (var c in go.m_Components)
					if (type.IsInstanceOfType(c) && !c.m_Destroyed) res.Add(c);
			}
			return res.ToArray();
		}
		public static Object[] FindObjectsOfTypeAll(Type type) => FindObjectsOfType(type);
	}
}
