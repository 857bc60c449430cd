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
		/// <summary>
		/// allowDestroyingAssets is ignored and any live object is destroyed, whereas Unity refuses
		/// to destroy an asset unless that flag is true.
		/// </summary>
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
			var pairs = new List<(Component, Component)>();
			var clone = srcGo.CloneHierarchy(map, pairs);
			clone.name = srcGo.name + "(Clone)";
			foreach (var (from, to) in pairs) InstanceCopier.CopyComponent(from, to, map);
			var t = clone.transform;
			if (parent != null) t.SetParent(parent, worldStays);
			if (pos.HasValue) { t.position = pos.Value; t.rotation = rot.Value; }
			clone.ActivateClone();
			if (original is GameObject) return clone;
			return map.TryGetValue(original, out var mapped) ? mapped : clone;
		}

		public static T FindObjectOfType<T>() where T : Object => (T)FindObjectOfType(typeof(T));
		public static Object FindObjectOfType(Type type) => FindObjectsOfType(type).FirstOrDefault();
		public static T[] FindObjectsOfType<T>() where T : Object => FindObjectsOfType(typeof(T)).Cast<T>().ToArray();
		/// <summary>
		/// No active-state check is made, so inactive GameObjects and their components are returned
		/// too; Unity's FindObjectsOfType leaves them out by default.
		/// </summary>
		public static Object[] FindObjectsOfType(Type type)
		{
			var res = new List<Object>();
			foreach (var go in GameObject.All())
			{
				// an asset's objects (a prefab's parts too) are in no scene
				if (!go.InScene) continue;
				if (type.IsInstanceOfType(go)) res.Add(go);
				foreach (var c in go.m_Components)
					if (type.IsInstanceOfType(c) && !c.m_Destroyed) res.Add(c);
			}
			return res.ToArray();
		}
		/// <summary>
		/// Identical to FindObjectsOfType in this stub, so assets and other objects outside a scene
		/// are skipped, unlike Unity, which returns them as well.
		/// </summary>
		public static Object[] FindObjectsOfTypeAll(Type type) => FindObjectsOfType(type);
	}
}
