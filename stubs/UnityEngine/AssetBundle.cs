// Stands in for the Unity engine: AssetBundle. A bundle here is a zip archive whose entries are
// the assets (text and data files become TextAsset, images Texture2D/Sprite, .anim files
// AnimationClip); any other data
// gives an empty bundle. An asset the bundle lacks is given as a blank placeholder of the asked
// type (an empty prefab, a blank texture...), as engine prefabs and art are not available.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;

namespace UnityEngine
{
	public class AssetBundleCreateRequest : AsyncOperation { public AssetBundle assetBundle { get; internal set; } }
	public class AssetBundleRequest : AsyncOperation
	{
		public Object asset { get; internal set; }
		public Object[] allAssets { get; internal set; } = Array.Empty<Object>();
	}

	public sealed class AssetBundleManifest : Object
	{
		/// <summary>
		/// The manifest lists no bundles or dependencies and gives a default hash, unlike Unity,
		/// which reads them from the built manifest.
		/// </summary>
		public string[] GetAllAssetBundles() => Array.Empty<string>();
		public string[] GetAllDependencies(string assetBundleName) => Array.Empty<string>();
		public string[] GetDirectDependencies(string assetBundleName) => Array.Empty<string>();
		public Hash128 GetAssetBundleHash(string assetBundleName) => default;
	}

	public class AssetBundle : Object
	{
		static readonly List<AssetBundle> s_Loaded = new List<AssetBundle>();
		readonly Dictionary<string, byte[]> m_Entries = new Dictionary<string, byte[]>(StringComparer.OrdinalIgnoreCase);
		readonly Dictionary<(string, Type), Object> m_Assets = new Dictionary<(string, Type), Object>();

		AssetBundle(byte[] data)
		{
			if (data != null && data.Length > 4 && data[0] == (byte)'P' && data[1] == (byte)'K')
			{
				using var zip = new ZipArchive(new MemoryStream(data), ZipArchiveMode.Read);
				foreach (var e in zip.Entries)
				{
					if (e.FullName.EndsWith("/")) continue;
					using var s = e.Open();
					var ms = new MemoryStream();
					s.CopyTo(ms);
					m_Entries[e.FullName] = ms.ToArray();
				}
			}
			lock (s_Loaded) s_Loaded.Add(this);
		}

		public bool isStreamedSceneAssetBundle => false;
		public Object mainAsset => LoadAsset(m_Entries.Keys.FirstOrDefault() ?? name, typeof(Object));
		public static AssetBundle LoadFromMemory(byte[] binary) => new AssetBundle(binary);
		/// <summary>
		/// The crc is ignored here, where Unity fails the load when the data's checksum does not
		/// match.
		/// </summary>
		public static AssetBundle LoadFromMemory(byte[] binary, uint crc) => new AssetBundle(binary);
		/// <summary>
		/// Async requests are loaded synchronously and passed through Done before they are
		/// returned.
		/// </summary>
		public static AssetBundleCreateRequest LoadFromMemoryAsync(byte[] binary) => Done(new AssetBundleCreateRequest { assetBundle = LoadFromMemory(binary) });
		public static AssetBundleCreateRequest LoadFromMemoryAsync(byte[] binary, uint crc) => LoadFromMemoryAsync(binary);
		public static AssetBundle LoadFromFile(string path) => File.Exists(path) ? new AssetBundle(File.ReadAllBytes(path)) { name = Path.GetFileNameWithoutExtension(path) } : null;
		public static AssetBundle LoadFromFile(string path, uint crc) => LoadFromFile(path);
		/// <summary>
		/// The offset is ignored, so the whole file is read as the bundle.
		/// </summary>
		public static AssetBundle LoadFromFile(string path, uint crc, ulong offset) => LoadFromFile(path);
		public static AssetBundleCreateRequest LoadFromFileAsync(string path) => Done(new AssetBundleCreateRequest { assetBundle = LoadFromFile(path) });
		public static AssetBundleCreateRequest LoadFromFileAsync(string path, uint crc) => LoadFromFileAsync(path);
		public static AssetBundle LoadFromStream(Stream stream) { var ms = new MemoryStream(); stream.CopyTo(ms); return new AssetBundle(ms.ToArray()); }
		public static AssetBundle[] GetAllLoadedAssetBundles() { lock (s_Loaded) return s_Loaded.ToArray(); }
		public static void UnloadAllAssetBundles(bool unloadAllObjects) { foreach (var b in GetAllLoadedAssetBundles()) b.Unload(unloadAllObjects); }
		static T Done<T>(T op) where T : AsyncOperation { op.SetDone(); return op; }

		string Entry(string name)
		{
			if (name == null) return null;
			if (m_Entries.ContainsKey(name)) return name;
			var n = name.Replace('\\', '/');
			return m_Entries.Keys.FirstOrDefault(k => string.Equals(Path.ChangeExtension(k, null), Path.ChangeExtension(n, null), StringComparison.OrdinalIgnoreCase)
				|| string.Equals(Path.GetFileNameWithoutExtension(k), Path.GetFileNameWithoutExtension(n), StringComparison.OrdinalIgnoreCase));
		}
		public bool Contains(string name) => Entry(name) != null;
		public string[] GetAllAssetNames() => m_Entries.Keys.Select(k => k.ToLowerInvariant()).ToArray();
		public string[] GetAllScenePaths() => Array.Empty<string>();

		public Object LoadAsset(string name) => LoadAsset(name, typeof(Object));
		public T LoadAsset<T>(string name) where T : Object => LoadAsset(name, typeof(T)) as T;
		public Object LoadAsset(string name, Type type)
		{
			if (m_Destroyed) return null;
			var key = (name ?? "", type);
			if (m_Assets.TryGetValue(key, out var o) && o) return o;
			var entry = Entry(name);
			o = entry != null ? FromEntry(entry, type) : null;
			o ??= Assets.Placeholder(Path.GetFileNameWithoutExtension(name ?? ""), type);
			// a blank prefab carries the scripts that the views file names for its path in the bundle
			if (o is GameObject prefab && prefab.m_Placeholder > 0 && entry != null) InstanceCopier.AddViewScripts(prefab, Path.ChangeExtension(entry, null));
			if (o != null) m_Assets[key] = o;
			return o;
		}
		Object FromEntry(string entry, Type type)
		{
			var data = m_Entries[entry];
			string n = Path.GetFileNameWithoutExtension(entry);
			var ext = Path.GetExtension(entry).ToLowerInvariant();
			bool image = ext == ".png" || ext == ".jpg" || ext == ".jpeg";
			if (image && (type == typeof(Texture2D) || type == typeof(Texture) || type == typeof(Object) || type == typeof(Sprite)))
			{
				var tex = new Texture2D(2, 2) { name = n };
				tex.LoadImage(data);
				return type == typeof(Sprite) ? Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), new Vector2(0.5f, 0.5f)) : (Object)tex;
			}
			if (ext == ".anim" && (type == typeof(AnimationClip) || type == typeof(Object))) return new AnimationClip { name = n };
			if (!image && (type == typeof(TextAsset) || type == typeof(Object)) && ext != ".prefab")
				return new TextAsset(data) { name = n };
			return null;
		}
		public AssetBundleRequest LoadAssetAsync(string name) => LoadAssetAsync(name, typeof(Object));
		public AssetBundleRequest LoadAssetAsync<T>(string name) => LoadAssetAsync(name, typeof(T));
		public AssetBundleRequest LoadAssetAsync(string name, Type type) { var a = LoadAsset(name, type); return Done(new AssetBundleRequest { asset = a, allAssets = a == null ? Array.Empty<Object>() : new[] { a } }); }
		public Object[] LoadAllAssets() => LoadAllAssets(typeof(Object));
		public T[] LoadAllAssets<T>() where T : Object => LoadAllAssets(typeof(T)).OfType<T>().ToArray();
		public Object[] LoadAllAssets(Type type) => m_Entries.Keys.Select(k => LoadAsset(k, type)).Where(o => o != null).ToArray();
		public AssetBundleRequest LoadAllAssetsAsync() => LoadAllAssetsAsync(typeof(Object));
		public AssetBundleRequest LoadAllAssetsAsync<T>() => LoadAllAssetsAsync(typeof(T));
		public AssetBundleRequest LoadAllAssetsAsync(Type type) { var all = LoadAllAssets(type); return Done(new AssetBundleRequest { asset = all.FirstOrDefault(), allAssets = all }); }
		/// <summary>
		/// Gives only the named asset in a one-item array, without the sub-assets Unity would add.
		/// </summary>
		public Object[] LoadAssetWithSubAssets(string name) => new[] { LoadAsset(name) };
		public T[] LoadAssetWithSubAssets<T>(string name) where T : Object => new[] { LoadAsset<T>(name) };
		public void Unload(bool unloadAllLoadedObjects)
		{
			if (unloadAllLoadedObjects) foreach (var a in m_Assets.Values) if (a) DestroyImmediate(a);
			m_Assets.Clear();
			lock (s_Loaded) s_Loaded.Remove(this);
			DestroyNow();
		}
	}
}
