// Stands in for the Unity engine: Resources. An asset is read from the Resources folder under
// Application.dataPath when the file is there (text and images); where the prefab or art is
// missing a blank placeholder of the asked type is given (a blank prefab, a blank texture...). A
// script on a blank prefab gets blank references: children named after its fields, blank art.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	public class ResourceRequest : AsyncOperation
	{
		public Object asset { get; internal set; }
	}

	public static class Resources
	{
		static readonly Dictionary<(string, Type), Object> s_Loaded = new Dictionary<(string, Type), Object>();

		public static Object Load(string path) => Load(path, typeof(Object));
		public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;
		public static Object Load(string path, Type systemTypeInstance)
		{
			if (path == null) return null;
			lock (s_Loaded)
			{
				var key = (path, systemTypeInstance);
				if (!(s_Loaded.TryGetValue(key, out var o) && o))
				{
					o = Assets.LoadOrPlaceholder(Path.Combine(Application.dataPath, "Resources"), path, systemTypeInstance);
					// (a script asked for: the prefab that carries it)
					if ((o is Component script ? script.gameObject : o as GameObject) is GameObject prefab && prefab.m_Placeholder > 0) InstanceCopier.AddViewScripts(prefab, path);
				}
				if (o is GameObject made && made.m_Placeholder > 0) InstanceCopier.NameByMaker(made, path);
				if (o != null) s_Loaded[key] = o;
				return o;
			}
		}
		public static ResourceRequest LoadAsync(string path) => LoadAsync(path, typeof(Object));
		public static ResourceRequest LoadAsync<T>(string path) where T : Object => LoadAsync(path, typeof(T));
		public static ResourceRequest LoadAsync(string path, Type type)
		{
			var r = new ResourceRequest { asset = Load(path, type) };
			r.SetDone();
			return r;
		}
		public static T[] LoadAll<T>(string path) where T : Object => LoadAll(path, typeof(T)).Cast<T>().ToArray();
		public static Object[] LoadAll(string path) => LoadAll(path, typeof(Object));
		public static Object[] LoadAll(string path, Type type)
		{
			var dir = Path.Combine(Application.dataPath, "Resources", path);
			if (!Directory.Exists(dir)) return Array.Empty<Object>();
			return Directory.GetFiles(dir).Select(f => Path.Combine(path, Path.GetFileNameWithoutExtension(f)))
				.Distinct().Select(p => Load(p, type)).Where(o => o != null).ToArray();
		}
		public static T GetBuiltinResource<T>(string path) where T : Object => Load<T>(path);
		public static void UnloadAsset(Object assetToUnload)
		{
			lock (s_Loaded) foreach (var k in s_Loaded.Where(kv => kv.Value == assetToUnload).Select(kv => kv.Key).ToList()) s_Loaded.Remove(k);
		}
		internal static void Forget() { lock (s_Loaded) s_Loaded.Clear(); }
		public static AsyncOperation UnloadUnusedAssets()
		{
			var op = new AsyncOperation();
			op.SetDone();
			return op;
		}
		public static T[] FindObjectsOfTypeAll<T>() where T : Object => Object.FindObjectsOfType<T>();
	}

	// Makes assets from files, or blank placeholders where the file is missing.
	internal static class Assets
	{
		static readonly string[] s_ImageExt = { ".png", ".jpg", ".jpeg" };

		internal static Object LoadOrPlaceholder(string root, string path, Type type)
		{
			string file = null;
			if (Directory.Exists(Path.GetDirectoryName(Path.Combine(root, path))))
				file = Directory.GetFiles(Path.GetDirectoryName(Path.Combine(root, path)), Path.GetFileName(path) + ".*").FirstOrDefault(f => !f.EndsWith(".meta"));
			string name = Path.GetFileName(path);
			if (type == typeof(TextAsset))
				return file != null ? new TextAsset(File.ReadAllBytes(file)) { name = name } : null;
			if (file != null && (type == typeof(Texture2D) || type == typeof(Texture) || type == typeof(Sprite) || type == typeof(Object))
				&& s_ImageExt.Contains(Path.GetExtension(file).ToLowerInvariant()))
			{
				var tex = new Texture2D(2, 2) { name = name };
				tex.LoadImage(File.ReadAllBytes(file));
				if (type == typeof(Sprite)) return Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), new Vector2(0.5f, 0.5f));
				return tex;
			}
			if (file != null && type == typeof(Object) && !s_ImageExt.Contains(Path.GetExtension(file).ToLowerInvariant()) && Path.GetExtension(file) != ".prefab")
				return new TextAsset(File.ReadAllBytes(file)) { name = name };
			return Placeholder(name, type);
		}

		const int PlaceholderDepth = 3;

		// What a blank prefab's script holds in a reference field: a child named after the field
		// for an object or a component (itself blank, filled in turn down to a small depth, and
		// a level deeper for the objects and engine components that a script there hangs on), blank art.
		// A component's child hangs, as in a real prefab, on a blank object of its own (a label on its
		// button: its parent is not the script's object), named after it with Holder after the name
		// (one the prefab already holds, or a new one).
		internal const string Holder = "Holder";
		internal static Object PlaceholderFor(GameObject owner, string name, Type type)
		{
			if (owner == null || owner.m_Placeholder == 0 || owner.m_Placeholder > PlaceholderDepth + 1) return null;
			if (owner.m_Placeholder > PlaceholderDepth && type != typeof(GameObject) && !(typeof(Component).IsAssignableFrom(type) && type.Assembly == typeof(Object).Assembly)) return null;
			if (type == typeof(GameObject)) return owner.PlaceholderChild(name);
			if (typeof(Component).IsAssignableFrom(type))
			{
				type = Concrete(type);
				if (type.IsAbstract) return null;
				if (typeof(Transform).IsAssignableFrom(type)) return owner.PlaceholderChild(name).GetComponent(type);
				var go = owner.m_Transform.Find(name + Holder).gameObject.PlaceholderChild(name);
				go.m_Placeholder = owner.m_Placeholder + 1;
				return go.GetComponent(type);
			}
			if (type == typeof(Object) || typeof(ScriptableObject).IsAssignableFrom(type)) return null;
			return Placeholder(name, type);
		}

		// An engine kind named only in general (Graphic, Renderer...): the engine's first concrete one.
		internal static Type Concrete(Type type) =>
			type.IsAbstract && type.Assembly == typeof(Object).Assembly
				? type.Assembly.GetTypes().Where(t => t.IsPublic && !t.IsAbstract && type.IsAssignableFrom(t)).OrderBy(t => t.Name).FirstOrDefault() ?? type
				: type;

		internal static Object Placeholder(string name, Type type)
		{
			if (type == null || type == typeof(Object) || type == typeof(GameObject))
				return GameObject.CreateAsset(name);
			if (typeof(Component).IsAssignableFrom(type))
			{
				if (type.IsAbstract) return null;
				var go = GameObject.CreateAsset(name);
				return typeof(Transform).IsAssignableFrom(type) ? (Object)go.transform : go.AddComponent(type);
			}
			if (type == typeof(Texture) || type == typeof(Texture2D)) return new Texture2D(2, 2) { name = name };
			if (type == typeof(Sprite)) return Sprite.Create(new Texture2D(2, 2) { name = name }, new Rect(0, 0, 2, 2), new Vector2(0.5f, 0.5f));
			if (type == typeof(Material)) return new Material(Shader.Find("Standard")) { name = name };
			if (typeof(ScriptableObject).IsAssignableFrom(type)) { var so = ScriptableObject.CreateInstance(type); if (so != null) so.name = name; return so; }
			if (type == typeof(TextAsset)) return null;
			if (type.IsAbstract) return null;
			try
			{
				var o = (Object)Activator.CreateInstance(type, true);
				o.name = name;
				return o;
			}
			catch (MissingMethodException) { return null; }
		}
	}
}
