// Stands in for the Unity engine: GameObject, holding its components and its place in the hierarchy.
// An object of a blank prefab (where the prefab is missing) has what the code asks of it: a
// component it lacks is added when asked for, by type or by name (an engine kind named in general: its first concrete
// one; a skinned renderer with a blank mesh, a renderer with a blank material), a child it lacks is made when looked up.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal static readonly List<GameObject> s_All = new List<GameObject>();
		internal static List<GameObject> All() { lock (s_All) return s_All.ToList(); }
		internal readonly List<Component> m_Components = new List<Component>();
		internal Transform m_Transform;
		internal bool m_ActiveSelf = true;
		internal bool m_IsAsset;
		internal bool m_DontDestroyOnLoad;
		internal int m_Placeholder; // a blank prefab's object: 1 at its root, one more each level down; 0 for others
		internal bool m_Relay; // a blank prefab's button that the views file gives its click relay (UiComponentControl)
		string m_Tag = "Untagged";

		public GameObject() : this("New Game Object") { }
		public GameObject(string name) : this(name, false) { }
		public GameObject(string name, params Type[] components) : this(name, false, components) { }
		internal GameObject(string name, bool asset, params Type[] components)
		{
			this.name = name;
			m_IsAsset = asset;
			bool rect = components != null && components.Any(t => typeof(RectTransform).IsAssignableFrom(t));
			m_Transform = rect ? new RectTransform() : new Transform();
			m_Transform.m_GameObject = this;
			m_Components.Add(m_Transform);
			lock (s_All) s_All.Add(this);
			if (components != null)
				foreach (var t in components)
					if (!typeof(Transform).IsAssignableFrom(t)) AddComponent(t);
		}

		// A stand-in for a prefab or other asset: it is not in the scene, so its scripts don't run until it is instantiated.
		internal static GameObject CreateAsset(string name) => new GameObject(name, true) { m_Placeholder = 1 };

		// A new blank child of a blank prefab's object (a RectTransform one under a RectTransform).
		internal GameObject PlaceholderChild(string childName)
		{
			var go = m_Transform is RectTransform ? new GameObject(childName, false, typeof(RectTransform)) : new GameObject(childName, false);
			go.m_Placeholder = m_Placeholder + 1;
			go.m_Transform.SetParentRaw(m_Transform);
			return go;
		}
		// An engine kind named only in general (a layout group, a renderer...) is the engine's first
		// concrete one, as a blank prefab's fields get; a skinned renderer holds a blank mesh, a
		// renderer a blank material. A button that the views file gives its click relay (m_Relay) holds
		// no other script of the game. A script of the game asked for brings the parts that the views
		// file gives it (a window made from a path that other prefabs share).
		Component AddMissing(Type type)
		{
			if (m_Placeholder == 0 || m_Destroyed || !typeof(Component).IsAssignableFrom(type) || type.ContainsGenericParameters) return null;
			if (m_Relay && type.Assembly != typeof(Object).Assembly) return null;
			type = Assets.Concrete(type);
			var added = type.IsAbstract ? null : AddComponent(type);
			// a script of the game asked for carries the parts that the views file gives that script ("script:Name" in place of a path)
			if (added is MonoBehaviour && type.Assembly != typeof(Object).Assembly) InstanceCopier.AddViewScripts(this, "script:" + type.FullName);
			if (added is SkinnedMeshRenderer skin) skin.sharedMesh = new Mesh();
			if (added is Renderer renderer) renderer.sharedMaterial = new Material(Shader.Find("Standard"));
			return added;
		}

		public Transform transform => m_Transform;
		public GameObject gameObject => this;
		public int layer { get; set; }
		public bool isStatic { get; set; }
		public string tag { get => m_Tag; set => m_Tag = value ?? "Untagged"; }
		public bool CompareTag(string t) => m_Tag == t;
		public SceneManagement.Scene scene => SceneManagement.SceneManager.GetActiveScene();
		public bool activeSelf => m_ActiveSelf;
		public bool active { get => activeInHierarchy; set => SetActive(value); }
		public bool activeInHierarchy
		{
			get
			{
				for (var t = m_Transform; t != null; t = t.m_Parent)
					if (!t.m_GameObject.m_ActiveSelf) return false;
				return !m_Destroyed;
			}
		}
		internal bool InScene => activeInHierarchy && !m_Transform.root.m_GameObject.m_IsAsset;

		public void SetActive(bool value)
		{
			if (m_ActiveSelf == value) return;
			bool was = InScene;
			m_ActiveSelf = value;
			ActivationChanged(was);
		}
		public void SetActiveRecursively(bool state)
		{
			SetActive(state);
			foreach (Transform c in transform) c.gameObject.SetActiveRecursively(state);
		}

		// Runs Awake/OnEnable or OnDisable on this object and below when being in the scene changed.
		internal void ActivationChanged(bool wasInScene)
		{
			bool now = InScene;
			if (wasInScene == now) return;
			if (now) Activate(); else Deactivate();
		}

		void Activate()
		{
			if (!m_ActiveSelf) return;
			foreach (var c in m_Components.ToArray())
				if (c is Behaviour b && !b.m_Destroyed && m_ActiveSelf)
				{
					b.DoAwake();
					if (b.m_Enabled && !b.m_Destroyed && InScene) b.DoEnable();
				}
			foreach (var child in m_Transform.m_Children.ToArray()) child.m_GameObject.Activate();
		}
		void Deactivate()
		{
			foreach (var c in m_Components.ToArray())
				if (c is Behaviour b)
				{
					b.DoDisable();
					(b as MonoBehaviour)?.StopAllCoroutines();
				}
			foreach (var child in m_Transform.m_Children.ToArray())
				if (child.m_GameObject.m_ActiveSelf) child.m_GameObject.Deactivate();
		}
		internal void ActivateClone()
		{
			if (InScene) Activate();
		}

		public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
		public Component AddComponent(Type type)
		{
			if (typeof(Transform).IsAssignableFrom(type))
			{
				if (type.IsInstanceOfType(m_Transform)) return null;
				var rt = new RectTransform();
				m_Transform.MoveTo(rt);
				return rt;
			}
			foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true))
				foreach (var rt in new[] { req.m_Type0, req.m_Type1, req.m_Type2 })
					if (rt != null && GetComponent(rt) == null) AddComponent(rt);
			var c = (Component)Activator.CreateInstance(type, true);
			c.m_GameObject = this;
			m_Components.Add(c);
			InstanceCopier.SetSerializedDefaults(c);
			InstanceCopier.PointPartsAt(c);
			if (c is Behaviour b && InScene)
			{
				b.DoAwake();
				if (b.m_Enabled && !b.m_Destroyed && InScene) b.DoEnable();
			}
			return c;
		}
		public Component AddComponent(string className)
		{
			var t = EngineLoop.FindType(className);
			return t == null ? null : AddComponent(t);
		}

		IEnumerable<Component> Live => m_Components.Where(c => !c.m_Destroyed);
		public T GetComponent<T>() { foreach (var c in Live) if (c is T t) return t; return AddMissing(typeof(T)) is T a ? a : default; }
		public Component GetComponent(Type type) => Live.FirstOrDefault(type.IsInstanceOfType) ?? AddMissing(type);
		public Component GetComponent(string type) => Live.FirstOrDefault(c => c.GetType().Name == type || c.GetType().FullName == type)
			?? (m_Placeholder > 0 && EngineLoop.FindType(type) is Type named ? AddMissing(named) : null);
		public bool TryGetComponent<T>(out T component) { component = GetComponent<T>(); return component != null; }
		public T[] GetComponents<T>() => Live.OfType<T>().ToArray();
		public void GetComponents<T>(List<T> results) { results.Clear(); results.AddRange(Live.OfType<T>()); }
		public Component[] GetComponents(Type type) => Live.Where(type.IsInstanceOfType).ToArray();

		internal IEnumerable<GameObject> SelfAndDescendants(bool includeInactive)
		{
			if (!includeInactive && !activeInHierarchy) yield break;
			yield return this;
			foreach (var c in m_Transform.m_Children.ToArray())
				foreach (var g in c.m_GameObject.SelfAndDescendants(includeInactive)) yield return g;
		}
		IEnumerable<GameObject> SelfAndAncestors()
		{
			for (var t = m_Transform; t != null; t = t.m_Parent) yield return t.m_GameObject;
		}
		public T GetComponentInChildren<T>() => GetComponentInChildren<T>(false);
		public T GetComponentInChildren<T>(bool includeInactive)
		{
			foreach (var c in SelfAndDescendants(includeInactive).SelectMany(g => g.Live)) if (c is T t) return t;
			return AddMissing(typeof(T)) is T a ? a : default;
		}
		public Component GetComponentInChildren(Type type) => GetComponentInChildren(type, false);
		public Component GetComponentInChildren(Type type, bool includeInactive) => SelfAndDescendants(includeInactive).SelectMany(g => g.Live).FirstOrDefault(type.IsInstanceOfType) ?? AddMissing(type);
		public T[] GetComponentsInChildren<T>() => GetComponentsInChildren<T>(false);
		public T[] GetComponentsInChildren<T>(bool includeInactive) => SelfAndDescendants(includeInactive).SelectMany(g => g.Live).OfType<T>().ToArray();
		public void GetComponentsInChildren<T>(List<T> results) => GetComponentsInChildren(false, results);
		public void GetComponentsInChildren<T>(bool includeInactive, List<T> results) { results.Clear(); results.AddRange(GetComponentsInChildren<T>(includeInactive)); }
		public Component[] GetComponentsInChildren(Type type) => GetComponentsInChildren(type, false);
		public Component[] GetComponentsInChildren(Type type, bool includeInactive) => SelfAndDescendants(includeInactive).SelectMany(g => g.Live).Where(type.IsInstanceOfType).ToArray();
		public T GetComponentInParent<T>() => GetComponentInParent<T>(false);
		public T GetComponentInParent<T>(bool includeInactive) => SelfAndAncestors().Where(g => includeInactive || g.activeInHierarchy).SelectMany(g => g.Live).OfType<T>().FirstOrDefault();
		public Component GetComponentInParent(Type type) => SelfAndAncestors().Where(g => g.activeInHierarchy).SelectMany(g => g.Live).FirstOrDefault(type.IsInstanceOfType);
		public T[] GetComponentsInParent<T>() => GetComponentsInParent<T>(false);
		public T[] GetComponentsInParent<T>(bool includeInactive) => SelfAndAncestors().Where(g => includeInactive || g.activeInHierarchy).SelectMany(g => g.Live).OfType<T>().ToArray();

		public void SendMessage(string methodName) => SendMessage(methodName, null, SendMessageOptions.RequireReceiver);
		public void SendMessage(string methodName, object value) => SendMessage(methodName, value, SendMessageOptions.RequireReceiver);
		public void SendMessage(string methodName, SendMessageOptions options) => SendMessage(methodName, null, options);
		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			bool found = Deliver(methodName, value);
			if (!found && options == SendMessageOptions.RequireReceiver)
				Debug.LogError($"SendMessage {methodName} has no receiver!");
		}
		public void SendMessageUpwards(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
		{
			bool found = false;
			foreach (var g in SelfAndAncestors().ToList()) found |= g.Deliver(methodName, value);
			if (!found && options == SendMessageOptions.RequireReceiver) Debug.LogError($"SendMessage {methodName} has no receiver!");
		}
		public void SendMessageUpwards(string methodName, SendMessageOptions options) => SendMessageUpwards(methodName, null, options);
		public void BroadcastMessage(string methodName) => BroadcastMessage(methodName, null, SendMessageOptions.RequireReceiver);
		public void BroadcastMessage(string methodName, object parameter) => BroadcastMessage(methodName, parameter, SendMessageOptions.RequireReceiver);
		public void BroadcastMessage(string methodName, SendMessageOptions options) => BroadcastMessage(methodName, null, options);
		public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options)
		{
			bool found = false;
			foreach (var g in SelfAndDescendants(false).ToList()) found |= g.Deliver(methodName, parameter);
			if (!found && options == SendMessageOptions.RequireReceiver) Debug.LogError($"BroadcastMessage {methodName} has no receiver!");
		}

		// Calls the named method, with the value or with no argument, on each script of this object.
		bool Deliver(string methodName, object value)
		{
			bool found = false;
			foreach (var c in Live.OfType<MonoBehaviour>().ToList())
			{
				MethodInfo m = MonoBehaviour.FindMethod(c.GetType(), methodName, 1);
				object[] args = null;
				if (m != null && (value == null ? !m.GetParameters()[0].ParameterType.IsValueType : m.GetParameters()[0].ParameterType.IsInstanceOfType(value)))
					args = new[] { value };
				else
				{
					m = MonoBehaviour.FindMethod(c.GetType(), methodName, 0);
					if (m == null) continue;
				}
				found = true;
				var ret = EngineLoop.Guard(() => m.Invoke(c, BindingFlags.DoNotWrapExceptions, null, args, null));
				if (ret is System.Collections.IEnumerator e && c.isActiveAndEnabled) c.StartCoroutine(e);
			}
			return found;
		}

		public static GameObject Find(string name)
		{
			if (string.IsNullOrEmpty(name)) return null;
			var path = name.TrimStart('/');
			var first = path.Split('/')[0];
			foreach (var go in All())
			{
				// only the scene's objects (a loaded prefab's parts are in no scene)
				if (go.m_Destroyed || !go.InScene) continue;
				if (name.StartsWith("/") && go.transform.parent != null) continue;
				if (!path.Contains('/')) { if (go.name == path) return go; continue; }
				if (go.name != first) continue;
				var t = go.transform.Find(path.Substring(first.Length + 1));
				if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
			}
			return null;
		}
		public static GameObject FindWithTag(string tag) => FindGameObjectWithTag(tag);
		public static GameObject FindGameObjectWithTag(string tag) => FindGameObjectsWithTag(tag).FirstOrDefault();
		public static GameObject[] FindGameObjectsWithTag(string tag) => All().Where(g => !g.m_Destroyed && !g.m_IsAsset && g.activeInHierarchy && g.m_Tag == tag).ToArray();

		internal GameObject CloneHierarchy(Dictionary<Object, Object> map, List<(Component, Component)> pairs)
		{
			var go = new GameObject(name, false);
			go.m_ActiveSelf = m_ActiveSelf;
			go.layer = layer;
			go.m_Tag = m_Tag;
			go.m_Placeholder = m_Placeholder;
			go.m_Relay = m_Relay;
			map[this] = go;
			if (m_Transform is RectTransform) go.m_Transform.MoveTo(new RectTransform());
			m_Transform.CopyLocalTo(go.m_Transform);
			map[m_Transform] = go.m_Transform;
			// while cloning, the new object is kept out of the scene so no script runs before all are copied
			go.m_ActiveSelf = false;
			foreach (var c in m_Components)
			{
				if (c is Transform || c.m_Destroyed) continue;
				// a new instance, as the engine makes: field initializers run, then the fields are copied
				var nc = (Component)Activator.CreateInstance(c.GetType(), true);
				nc.m_GameObject = go;
				go.m_Components.Add(nc);
				map[c] = nc;
				pairs.Add((c, nc));
			}
			foreach (var child in m_Transform.m_Children)
			{
				var cc = child.m_GameObject.CloneHierarchy(map, pairs);
				cc.m_Transform.SetParentRaw(go.m_Transform);
			}
			go.m_ActiveSelf = m_ActiveSelf;
			return go;
		}

		internal override void DestroyNow()
		{
			if (m_Destroyed) return;
			bool inScene = InScene;
			foreach (var child in m_Transform.m_Children.ToArray()) child.m_GameObject.DestroyNow();
			if (inScene)
				foreach (var c in m_Components.ToArray()) if (c is Behaviour b) b.DoDisable();
			foreach (var c in m_Components.ToArray()) if (!(c is Transform)) c.DestroyNow();
			m_Transform.SetParentRaw(null);
			m_Transform.m_Destroyed = true;
			m_Destroyed = true;
			lock (s_All) s_All.Remove(this);
		}
	}

}
