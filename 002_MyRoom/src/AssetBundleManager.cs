/*
 * Loads Unity asset bundles from a resource server or from copies packed with the app, and keeps
 * loaded bundles in an in-memory cache. initTask has to run first: it downloads a zip holding the
 * revision list, fills versionTable with a version and CRC per bundle path, can merge an internal
 * list into internalVersionTable, and loads one common bundle. The loaders check the memory cache
 * first, then fetch through loadAssetBundleFromPath or a WWW cache, decrypt when encryption is on,
 * and register bundles through MemoryCacheAdd. curWWWS, fgCurWWWS and bgCurWWWS record the paths
 * in flight, so a second request for a path waits or stops and concurrent loads stay capped.
 * LateUpdate trims the few-seconds cache every frame.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using System.IO;
using ICSharpCode.SharpZipLib.Core;
using ICSharpCode.SharpZipLib.Zip;
using System.Text;
using System.Text.RegularExpressions;

public class AssetBundleManager : MonoBehaviour
{

	/// <summary>
	/// Limit on fgCurWWWS entries. A LOW request always waits below it, a NORMAL request waits only
	/// while isLoadingMapResource is set, and a HIGH request never waits.
	/// </summary>
	readonly static int fgCurWWWSMax = 2;
	/// <summary>
	/// downloadResourceTask waits while bgCurWWWS holds this many entries, so with 1 only one
	/// background download runs at a time. loadResourceCR adds to bgCurWWWS without checking this
	/// limit.
	/// </summary>
	readonly static int bgCurWWWSMax = 1;

	const string ready_asset_path = "data/ready";

	/// <summary>
	/// アセットバンドルの管理ファイル(版の一覧)の、リソースサーバーでのパス. Its folder ends at the
	/// separator that initTask cuts it at (a hidden string, whose placeholder it carries).
	/// </summary>
	public static readonly string ASSET_BUNDLE_CACHE_ROOT = "AssetBundles" + Module.gxm<string>(951405725u) + "revisionlist.txt";

	/// <summary>
	/// ResetFewSecondsBundle removes entries from the front of bundleTableFewSeconds until at most
	/// this many remain. For example, with 32 entries the two oldest are dropped.
	/// </summary>
	const int assetCacheCount = 30;

	/// <summary>
	/// Filled lazily by the inst getter, not by Awake.
	/// </summary>
	static AssetBundleManager m_inst;

	/// <summary>
	/// AssetBundle管理用バージョン情報辞書
	/// </summary>
	/// <value>The version table.</value>
	Dictionary<string, AssetBundleInfo> versionTable = new Dictionary<string, AssetBundleInfo>();

	/// <summary>
	/// AssetBundle管理用バージョン情報辞書（内部ｱｾｯﾄ用）
	/// </summary>
	/// <value>The version table.</value>
	Dictionary<string, AssetBundleInfo> internalVersionTable = new Dictionary<string, AssetBundleInfo>();

	/// <summary>
	/// The three fields below are set by initTask. baseUrl stays null until then, and it prefixes
	/// every server bundle URL that GetAssetBaseURL returns.
	/// </summary>
	string revisionListPath;
	string baseUrl;
	string commonBundleResouceUrl;

	/// <summary>
	/// Holds the bundle loaded from commonBundleResouceUrl. OnApplicationQuit clears the list but
	/// does not unload its bundles.
	/// </summary>
	List<UnityEngine.AssetBundle> commonBundleS = new List<UnityEngine.AssetBundle>();

	/// <summary>
	/// Returns the live list itself, so changes a caller makes affect the in-flight checks of every
	/// loader.
	/// </summary>
	public List<string> __curWWWS
	{
		get
		{
			return curWWWS;
		}
	}
	/// <summary>
	/// Every path that any loader is working on. Loaders wait or stop when their path is found
	/// here, and ResetFewSecondsBundle does not unload a trimmed bundle whose path is listed here.
	/// </summary>
	List<string> curWWWS = new List<string>();
	List<string> fgCurWWWS = new List<string>();
	List<string> bgCurWWWS = new List<string>();

	/// <summary>
	/// getSumProgress adds up the progress of each WWW in this list.
	/// </summary>
	List<WWW> progress_wwwS = new List<WWW>();

	string editorBasePath = Module.gxp<string>(1752985698u);

	/// <summary>
	/// While false in the Windows or macOS editor, loadResourceCacheOrDownload passes CRC 0, which
	/// turns off Unity's CRC check for that download.
	/// </summary>
	public static bool loadFromServerInEditor = false;

	/// <summary>
	/// Set only while initTask waits on a WWWUtil.LoadWWW call.
	/// </summary>
	public bool duringLoad = false;

	/// <summary>
	/// While set, NORMAL-priority loads also wait for a free foreground slot.
	/// </summary>
	private bool isLoadingMapResource = false;

	public bool IsLoadingMapResource
	{
		set
		{
			isLoadingMapResource = value;
		}
	}

	// KeyValue:assetPath,bundle
	List<KeyValuePair<string, UnityEngine.AssetBundle>> bundleTableFewSeconds = new List<KeyValuePair<string, UnityEngine.AssetBundle>>();
	/// <summary>
	/// Bundles registered with UnloadTiming.AppQuit, keyed by path. A second add for the same path
	/// replaces the entry.
	/// </summary>
	Dictionary<string, UnityEngine.AssetBundle> bundleTableAppQuit = new Dictionary<string, UnityEngine.AssetBundle>();

	/// <summary>
	/// The last streamed-scene bundle that loadMapResourceTask produced. It is kept out of the
	/// memory cache until the next map load moves it in, with that call's unloadTiming.
	/// </summary>
	UnityEngine.AssetBundle cacheSceneMap;
	string cacheSceneMapPath = string.Empty;

	/// <summary>
	/// Low background loading priority makes Unity favour frame rate over async load speed.
	/// DontDestroyOnLoad keeps the manager and its caches alive across scene changes.
	/// </summary>
	void Awake()
	{
		Application.backgroundLoadingPriority = ThreadPriority.Low;
		DontDestroyOnLoad(this);
	}

	/// <summary>
	/// dst receives null when initialization completes, or an error string when an expected zip
	/// entry is missing.
	/// </summary>
	public Coroutine initStart(Action<string> dst, string commonBundleResouceUrl, string baseUrl, string revisionListPath)
	{
		return StartCoroutine(initTask(dst, commonBundleResouceUrl, baseUrl, revisionListPath));
	}

	/// <summary>
	/// Download failures and parse failures show a dialog through
	/// InitGameSystem.OfficialSiteDialogTask. A failure to fetch the list or the common bundle
	/// repeats until it succeeds, with no attempt limit.
	/// </summary>
	IEnumerator initTask(Action<string> dst, string commonBundleResouceUrl, string baseUrl, string revisionListPath)
	{
		this.commonBundleResouceUrl = commonBundleResouceUrl;
		this.baseUrl = baseUrl;
		this.revisionListPath = revisionListPath;

		object coroutine;
		string errorText = null;
		string text_revwww = null;

		///
		/// Assetbundle管理ファイルを読み込む
		/// 
		while (true)
		{
			string wwwError = null;
			byte[] wwwBytes = null;
			// The zip URL is built by cutting revisionListPath at the last occurrence of the
			// Module.gxm(951405725u) string and appending another stored string; the download goes
			// to baseUrl plus this path.
			string zipPath = revisionListPath.Substring(0, revisionListPath.LastIndexOf(Module.gxm<string>(951405725u))) + Module.gxm<string>(2622575007u);

			duringLoad = true;
			// The callback only stores the error and bytes. They are read after the yield, once
			// the LoadWWW coroutine has finished.
			coroutine = WWWUtil.LoadWWW((error, bytes) =>
			{
				wwwError = error;
				wwwBytes = bytes;
			}, baseUrl + zipPath, new byte[1], new Dictionary<string, string>() { { Module.gxp<string>(4277224628u), Module.gxo<string>(1145416810u) } },
			30.0f, 6);
			yield return coroutine;
			duringLoad = false;

			// After the dialog closes, the loop starts the download again.
			if (wwwError != null)
			{
				coroutine = InitGameSystem.OfficialSiteDialogTask(StringTable.SystemUI12, 41.ToString(), wwwError, true);
				yield return coroutine;
				continue;
			}

			// Both tables are emptied on every pass, so a later pass cannot hit Dictionary.Add
			// with keys already present.
			internalVersionTable.Clear();
			versionTable.Clear();
			errorText = null;
			text_revwww = null;

			if (wwwBytes != null)
			{
				try
				{
					using (var stream = new MemoryStream(wwwBytes))
					using (var zipFile = new ZipFile(stream))
					{
						// Inside the zip, the list entry has the same name as revisionListPath. If
						// it is missing, dst gets an error and initialization ends without the
						// internal list or the common bundle.
						var entry = zipFile.GetEntry(revisionListPath);
						if (entry == null)
						{
							dst(Module.gxp<string>(740782716u));
							yield break;
						}
						// entry.Size is the uncompressed size, and ReadFully fills the whole array
						// from the entry stream.
						var data = new byte[entry.Size];
						using (var zipStream = zipFile.GetInputStream(entry))
						{
							StreamUtils.ReadFully(zipStream, data);
						}

						text_revwww = Encoding.UTF8.GetString(data);
					}
				}
				catch (System.Exception e)
				{
					errorText = Module.gxp<string>(2004155886u) + e.ToString();
				}
			}

			if (string.IsNullOrEmpty(errorText))
			{
				break;
			}

			coroutine = InitGameSystem.OfficialSiteDialogTask(StringTable.SystemUI12, 43.ToString(), errorText, true);
			yield return coroutine;
			errorText = null;
		}

		try
		{
			using (StringReader reader = new StringReader(text_revwww))
			{
				// The first line is a header and is skipped.
				reader.ReadLine();

				string line;
				while ((line = reader.ReadLine()) != null)
				{
					// A row is read as path, version, unused column, CRC, and optional second CRC.
					// For example, "a/b,12,x,3456,789" gives version 12 and CRC 3456, or 789 when
					// MyCacheSystem is on. Rows whose version does not parse as an int are
					// skipped.
					string[] table = line.Split(',');
					if (table.Length >= 2)
					{
						string assetPath = table[0];

						int ver = 0;
						if (int.TryParse(table[1], out ver))
						{
							uint crc = 0;

							if (table.Length >= 4)
							{
								uint.TryParse(table[3], out crc);
							}

							// In MyCacheSystem mode only the fifth column counts. A row with four
							// columns gets CRC 0 in that mode.
							if (TorrelixSetting.Instance.MyCacheSystem)
							{
								if (table.Length >= 5)
								{
									uint.TryParse(table[4], out crc);
								}
								else
								{
									crc = 0;
								}
							}

							// A repeated path makes Add throw. The catch below then ends parsing,
							// and rows added before it stay in the table.
							versionTable.Add(assetPath, new AssetBundleInfo(ver, crc));
						}
					}
				}
			}
		}
		catch (System.Exception e)
		{
			errorText = Module.gxo<string>(2601414961u) + e.ToString();
		}

		// The last argument is false here, and initialization carries on after the dialog with
		// whatever rows were read.
		if (!string.IsNullOrEmpty(errorText))
		{
			coroutine = InitGameSystem.OfficialSiteDialogTask(StringTable.SystemUI12, 44.ToString(), errorText, false);
			yield return coroutine;
			errorText = null;
		}

		// 内部ｱｾｯﾄの場合
		if (!Application.isEditor && !TorrelixSetting.Instance.GetDataOnPlatform().IgnoreInternalResources)
		{
			byte[] internalBytes = null;
			// The TextAsset's bytes are read as a zip archive, in the same way as the downloaded
			// list.
			TextAsset internalList = (TextAsset)Resources.Load(Module.gxo<string>(1133932224u));
			if (internalList != null)
			{
				internalBytes = internalList.bytes;
			}

			if (internalBytes != null)
			{
				try
				{
					using (var stream = new MemoryStream(internalBytes))
					using (var zipFile = new ZipFile(stream))
					{
						var entry = zipFile.GetEntry(Module.gxn<string>(3498193889u));
						if (entry == null)
						{
							dst(Module.gxo<string>(4101878467u));
							yield break;
						}
						var data = new byte[entry.Size];
						using (var zipStream = zipFile.GetInputStream(entry))
						{
							StreamUtils.ReadFully(zipStream, data);
						}

						string text_internal = Encoding.UTF8.GetString(data);

						using (StringReader reader = new StringReader(text_internal))
						{
							reader.ReadLine();

							while (reader.Peek() >= 0)
							{
								string line = reader.ReadLine();
								if (line == null)
								{
									break;
								}

								string[] table = line.Split(',');
								if (table.Length < 2)
								{
									continue;
								}

								string assetPath = table[0];
								// int.Parse throws on a bad version. The empty catch below then
								// stops internal parsing without a message and keeps the rows
								// added so far.
								int ver = int.Parse(table[1]);

								uint crc = 0;
								if (table.Length >= 4)
								{
									uint.TryParse(table[3], out crc);
								}

								if (TorrelixSetting.Instance.MyCacheSystem)
								{
									if (table.Length >= 5)
									{
										uint.TryParse(table[4], out crc);
									}
									else
									{
										crc = 0;
									}
								}

								// When a path repeats, its first row wins.
								if (internalVersionTable.ContainsKey(assetPath))
								{
									continue;
								}

								// サーバー側のバージョンが新しい場合は内部ｱｾｯﾄを使わない
								bool skip = false;
								// A path stays internal unless the server lists a higher version.
								// For example, server 5 and internal 4 drops it, while server 4
								// and internal 4 keeps it. When kept, getVersion, getCRC and
								// GetAssetBaseURL prefer the internal entry.
								if (versionTable.ContainsKey(assetPath))
								{
									if (ver < versionTable[assetPath].ver)
									{
										skip = true;
									}
								}

								if (!skip)
								{
									internalVersionTable.Add(assetPath, new AssetBundleInfo(ver, crc));
								}
							}
						}
					}
				}
				catch (System.Exception)
				{
				}
			}
		}

		// With no common bundle URL, initialization reports success right away.
		if (commonBundleResouceUrl == null)
		{
			dst(null);
			yield break;
		}

		// cache
		while (true)
		{
			string wwwError = null;
			byte[] wwwBytes = null;

			duringLoad = true;
			coroutine = WWWUtil.LoadWWW((error, bytes) =>
			{
				wwwError = error;
				wwwBytes = bytes;
			}, commonBundleResouceUrl, new byte[1], new Dictionary<string, string>() { { Module.gxn<string>(2666808193u), Module.gxp<string>(1877317087u) } },
			30.0f, 6);
			yield return coroutine;
			duringLoad = false;

			if (wwwError != null)
			{
				coroutine = InitGameSystem.OfficialSiteDialogTask(StringTable.SystemUI12, 42.ToString(), wwwError, true);
				yield return coroutine;
				continue;
			}

			if (wwwBytes != null)
			{
				// Encrypted bytes are decrypted before Unity parses them.
				if (TorrelixSetting.Instance.isEncryption)
				{
					wwwBytes = CommonUtilBase.DecryptAssetBundle(wwwBytes);
				}
				AssetBundleCreateRequest loader = UnityEngine.AssetBundle.LoadFromMemoryAsync(wwwBytes);
				coroutine = loader;// WWWを使うとcrc64でハングする
				yield return coroutine;
				UnityEngine.AssetBundle assetBundle = loader.assetBundle;
				// The loop ends after the first fetch that reports no error, even when no bytes
				// came back.
				commonBundleS.Add(assetBundle);
			}
			break;
		}

		dst(null);
	}


	/// <summary>
	/// アセットに対応したベースURLを検索します
	/// </summary>
	/// <returns>The asset base U.</returns>
	/// <param name="assetPath">Asset path.</param>
	string GetAssetBaseURL(string assetPath)
	{
		// Paths found in the internal table resolve to the streaming assets folder. A stored
		// prefix is added on iOS and in the editor, and a stored suffix is appended. All other
		// paths use baseUrl.
		if (internalVersionTable.ContainsKey(assetPath))
		{
			string commonBundleUrl = Application.streamingAssetsPath;

			if (Application.platform == RuntimePlatform.IPhonePlayer || Application.isEditor)
			{
				commonBundleUrl = Module.gxl<string>(1654766061u) + Application.streamingAssetsPath;
			}

			return commonBundleUrl + Module.gxl<string>(2558020444u);
		}

		return baseUrl;
	}

	/// <summary>
	/// Uses SceneLoad and NORMAL. MemoryCacheAdd treats SceneLoad like FewSecondsLater, so the
	/// bundle goes into the trimmed list.
	/// </summary>
	public static Coroutine LoadResourceStart(Action<string, UnityEngine.Object> dst, string assetPath)
	{
		return LoadResourceStart(dst, assetPath, UnloadTiming.SceneLoad, LOAD_PRIORITY.NORMAL);
	}

	public static Coroutine LoadResourceStart(Action<string, UnityEngine.Object> dst, string assetPath, UnloadTiming unloadTiming, LOAD_PRIORITY loadPriority = LOAD_PRIORITY.NORMAL)
	{
		// Needs an AssetBundleManager in the scene. If inst is null, this throws
		// NullReferenceException.
		return inst.StartCoroutine(inst.loadResourceTask(dst, assetPath, unloadTiming, false, loadPriority));
	}

	public enum LOAD_PRIORITY
	{
		NORMAL,
		LOW,	// 低 先行読み込み
		HIGH,	// 高 マップリソース　優先して読み込み
	}

	/// <summary>
	/// Only AppQuit is handled differently by MemoryCacheAdd. The other two values both go into
	/// bundleTableFewSeconds, which is trimmed to assetCacheCount.
	/// </summary>
	public enum UnloadTiming
	{
		FewSecondsLater,
		SceneLoad,
		AppQuit,
	}

	/// <summary>
	/// Callback order is error, then asset. The flow is: wait for the path to be free, wait for a
	/// slot, try the memory cache, download through loadAssetBundleFromPath, cache the bundle,
	/// return its main asset. If nothing is downloaded and there is no error, it falls back to
	/// Resources.Load.
	/// </summary>
	public IEnumerator loadResourceTask(Action<string, UnityEngine.Object> dst, string path, UnloadTiming unloadTiming, bool do_progress, LOAD_PRIORITY loadPriority = LOAD_PRIORITY.NORMAL)
	{
		string path2 = path + Module.gxl<string>(1711728121u);
		string assetBase = GetAssetBaseURL(path2);

		string assetPath = assetBase + path2;

		// 同じパスを読み込み中なら終わるまで待つ
		while (curWWWS.FindIndex((url) => url == path) >= 0)
		{
			yield return null;
		}

		// 優先度が高い場合は同時読み込み数の制限を受けない
		if (loadPriority != LOAD_PRIORITY.HIGH)
		{
			// Both loops poll once per frame. A HIGH request skips the slot wait but still waits
			// for its own path.
			if (loadPriority == LOAD_PRIORITY.LOW || isLoadingMapResource)
			{
				while (fgCurWWWS.Count >= fgCurWWWSMax)
				{
					yield return null;
				}
			}
		}

		///
		/// メモリ上にキャッシュされたデータを検索
		/// 
		UnityEngine.Object foundAsset = null;
		object coroutine = findInMemoryCacheAsync(path, (res) =>
		{
			foundAsset = res;
		});
		yield return coroutine;

		if (foundAsset != null)
		{
			dst(null, foundAsset);
			yield break;
		}

		// Another coroutine can claim the path while the cache lookup yields. In that case this
		// one ends without calling dst.
		if (curWWWS.FindIndex((url) => url == path) >= 0)
		{
			yield break;
		}

		// The path is added to both lists here and removed from both at the end of the method.
		curWWWS.Add(path);
		fgCurWWWS.Add(path);

		// load webdata
		string error_text = null;
		UnityEngine.AssetBundle bundle = null;
		coroutine = loadAssetBundleFromPath((arg1, arg2) =>
		{
			error_text = arg1;
			bundle = arg2;
		}, path, do_progress);
		yield return coroutine;

		if (error_text == null)
		{
			if (bundle != null)
			{
				UnityEngine.Object asset = null;
				coroutine = AssetBundleExtension.GetMainAssetAsync(bundle, path, (res) =>
				{
					asset = res;
				});
				yield return coroutine;

				MemoryCacheAdd(path, unloadTiming, bundle);
				dst(null, asset);
			}
			else
			{
				// Without an error or a bundle, the same path is tried in the app's Resources. A
				// miss there reports a stored error string.
				UnityEngine.Object localAsset = Resources.Load(path);

				if (localAsset != null)
				{
					dst(null, localAsset);
				}
				else
				{
					dst(Module.gxl<string>(2938950663u), null);
				}
			}
		}
		else
		{
			dst(error_text, null);
		}

		curWWWS.Remove(path);
		fgCurWWWS.Remove(path);
	}

	public static Coroutine loadMapResourceStart(Action<string, UnityEngine.Object, string> dst, string path)
	{
		return inst.StartCoroutine(inst.loadMapResourceTask(dst, path, UnloadTiming.SceneLoad, false, LOAD_PRIORITY.NORMAL));
	}

	/// <summary>
	/// dst gets error, object and scene name. A non-empty scene name marks a streamed-scene bundle;
	/// the object is then the bundle itself on a cache hit, or null after a download.
	/// </summary>
	public IEnumerator loadMapResourceTask(Action<string, UnityEngine.Object, string> dst, string path, UnloadTiming unloadTiming, bool do_progress, LOAD_PRIORITY loadPriority = LOAD_PRIORITY.NORMAL)
	{
		string path2 = path + Module.gxl<string>(1711728121u);
		string assetBase = GetAssetBaseURL(path2);

		string assetPath = assetBase + path2;

		object coroutine;

		// 同じパスを読み込み中なら終わるまで待つ
		while (curWWWS.FindIndex((url) => url == path) >= 0)
		{
			yield return null;
		}

		// 優先度が高い場合は同時読み込み数の制限を受けない
		if (loadPriority != LOAD_PRIORITY.HIGH)
		{
			if (loadPriority == LOAD_PRIORITY.LOW || isLoadingMapResource)
			{
				while (fgCurWWWS.Count >= fgCurWWWSMax)
				{
					yield return null;
				}
			}
		}

		// 前回のシーン用バンドルはメモリキャッシュへ移す
		if (cacheSceneMap)
		{
			MemoryCacheAdd(cacheSceneMapPath, unloadTiming, cacheSceneMap);
			cacheSceneMap = null;
			cacheSceneMapPath = string.Empty;
			yield return null;
		}

		// The path counts as loading before the cache lookup. fgCurWWWS gets it only if a download
		// is needed.
		curWWWS.Add(path);

		///
		/// メモリ上にキャッシュされたデータを検索
		/// 
		UnityEngine.AssetBundle checkBundle = MemoryCacheFind(path);

		if (checkBundle != null)
		{
			string sceneName = null;
			UnityEngine.Object foundAsset = checkBundle;

			// A cached scene bundle becomes cacheSceneMap again. The scene name comes from its
			// first scene path.
			if (checkBundle.isStreamedSceneAssetBundle)
			{
				sceneName = GetStreamedSceneName(checkBundle);
				cacheSceneMap = checkBundle;
				cacheSceneMapPath = path;
			}
			else
			{
				sceneName = string.Empty;

				coroutine = AssetBundleExtension.GetMainAssetAsync(checkBundle, path, (res) =>
				{
					foundAsset = res;
				});
				yield return coroutine;

				// A cached non-scene bundle is added to the cache again with this call's
				// unloadTiming.
				MemoryCacheAdd(path, unloadTiming, checkBundle);
			}

			dst(null, foundAsset, sceneName);

			curWWWS.Remove(path);
			yield break;
		}

		fgCurWWWS.Add(path);

		// load webdata
		string error_text = null;
		UnityEngine.AssetBundle bundle = null;
		coroutine = loadAssetBundleFromPath((arg1, arg2) =>
		{
			error_text = arg1;
			bundle = arg2;
		}, path, do_progress);
		yield return coroutine;

		if (error_text != null)
		{
			dst(error_text, null, null);
		}
		else if (bundle != null)
		{
			UnityEngine.Object obj = null;
			string sceneName = string.Empty;

			coroutine = JudgeMapAssetExec((prefab, assetSceneName) =>
			{
				obj = prefab;
				sceneName = assetSceneName;
			}, bundle, path);
			yield return coroutine;

			// Non-scene bundles go into the memory cache. A scene bundle is held in cacheSceneMap
			// until the next map load.
			if (string.IsNullOrEmpty(sceneName))
			{
				MemoryCacheAdd(path, unloadTiming, bundle);
			}
			else
			{
				// シーン読み込み用
				cacheSceneMap = bundle;
				cacheSceneMapPath = path;
			}

			dst(null, obj, sceneName);
		}
		else
		{
			dst(Module.gxm<string>(561497318u), null, null);
		}

		curWWWS.Remove(path);
		fgCurWWWS.Remove(path);
	}

	#region マップ用RAW
	/// <summary>
	/// Always passes null to dst.
	/// </summary>
	void LoadLocalAsset(Action<UnityEngine.Object> dst, string path, string extension, Type findType)
	{
		dst(null);
	}

	// アサートバンドルをとりあえず大雑把に調査
	IEnumerator JudgeMapAssetExec(Action<UnityEngine.Object, string> dst, UnityEngine.AssetBundle checkAssetBundle, string path)
	{
		// A streamed-scene bundle has no main asset to fetch, so only its scene name is returned.
		if (checkAssetBundle.isStreamedSceneAssetBundle)
		{
			dst(null, GetStreamedSceneName(checkAssetBundle));
			yield break;
		}

		UnityEngine.Object foundAsset = null;
		object coroutine = AssetBundleExtension.GetMainAssetAsync(checkAssetBundle, path, (res) =>
		{
			foundAsset = res;
		});
		yield return coroutine;

		dst(foundAsset, null);
	}

	/// <summary>
	/// Takes the file name of the bundle's first scene without its extension; for example
	/// "Assets/Maps/Room01.unity" gives "Room01". Callers use it only on streamed-scene bundles.
	/// </summary>
	string GetStreamedSceneName(UnityEngine.AssetBundle asset)
	{
		string[] pathList = asset.GetAllScenePaths();
		string sceneName = System.IO.Path.GetFileNameWithoutExtension(pathList[0]);

		return sceneName;
	}

	#endregion


	/// <summary>
	/// ロード。キャッシュが有ればキャッシュから引っ張る。無ければダウンロード。
	/// </summary>
	/// <param name="dst">Destination.</param>
	/// <param name="path">Path.</param>
	/// <param name="timeout">Timeout.</param>
	/// <param name="unloadTiming">Unload timing.</param>
	public static Coroutine LoadResourceCacheOrDownload(Action<string, UnityEngine.Object> dst, string path, float timeout, UnloadTiming unloadTiming = UnloadTiming.FewSecondsLater)
	{
		return inst.StartCoroutine(inst.loadResourceCacheOrDownload(dst, path, timeout, unloadTiming));
	}

	/// <summary>
	/// Success is reported with an empty string, not null, as the error. This path does not touch
	/// curWWWS, so it does not wait for or block other loaders of the same path.
	/// </summary>
	public IEnumerator loadResourceCacheOrDownload(Action<string, UnityEngine.Object> dst, string path, float timeout, UnloadTiming unloadTiming)
	{
		string original_path = path;
		string path2 = path + Module.gxl<string>(1711728121u);
		string assetBase = getBaseUrl();
		string assetPath = assetBase + path2;

		///
		/// メモリ上にキャッシュされたデータを検索
		/// 
		{
			// A cache hit returns at once, and also moves the bundle to the newest end of the
			// few-seconds list.
			var foundAsset = findInMemoryCache(original_path);
			if (foundAsset != null)
			{
				dst("", foundAsset);
				yield break;
			}
		}

		UnityEngine.AssetBundle bundle = null;

		{
			// まだデータが手に入ってないなら、ネットワークチェック
			bool caching_ready = Caching.ready;

			// When Unity's cache is not ready, a stored error string is reported and no fallback
			// runs.
			if (caching_ready)
			{
				uint crc = 0;
				if (AssetBundleManager.loadFromServerInEditor == false && (Application.platform == RuntimePlatform.WindowsEditor ||
				                                                           Application.platform == RuntimePlatform.OSXEditor))
				{
					crc = 0;
				}
				else
				{
					crc = getCRC(path2);
				}
				// getVersion and getCRC return 0 for paths in neither table.
				WWW www2 = WWW.LoadFromCacheOrDownload(assetPath, getVersion(path2), crc);

				try
				{
					if (www2 != null)
					{
						// The finally block disposes the WWW after the bundle has been taken from
						// it.
						yield return www2;

						if (TorrelixSetting.Instance.isEncryption)
						{
							bundle = UnityEngine.AssetBundle.LoadFromMemory(CommonUtilBase.DecryptAssetBundle(www2.bytes));
						}
						else
						{
							bundle = www2.assetBundle;
						}

						MemoryCacheAdd(original_path, unloadTiming, bundle);
					}

				}
				finally
				{
					if (www2 != null)
					{
						www2.Dispose();
					}
				}
			}
			else
			{
				dst(Module.gxl<string>(2798224162u), null);
				yield break;
			}
		}

		if (bundle != null)
		{
			UnityEngine.Object dstData = bundle.GetMainAsset();

			// The loop polls once per frame until the main asset is non-null.
			if (dstData == null) // ポインターに先立って開放されると　ぬるぽになる
			{
				for(; ; )
				{
					yield return null;

					dstData = bundle.GetMainAsset();

					if (dstData != null)
					{
						break;
					}
				}
			}
			dst("", dstData);
		}
		else
		{
			///
			/// ローカルに保存したファイルから読み込む
			/// 
			string filename = CommonApi.ConversionFileName(path2);
			// Fallback: a file in persistentDataPath, named by CommonApi.ConversionFileName, is
			// decrypted when encryption is on and loaded directly otherwise.
			string save_path = Application.persistentDataPath + CommonApi.ASSET_SAVE_PATH + filename;

			if (TorrelixSetting.Instance.isEncryption && File.Exists(save_path))
			{
				byte[] curVersionData = File.ReadAllBytes(save_path);
				byte[] bytes = CommonUtilBase.DecryptAssetBundle(curVersionData);

				bundle = UnityEngine.AssetBundle.LoadFromMemory(bytes);
			}
			else
			{
				bundle = UnityEngine.AssetBundle.LoadFromFile(save_path);
			}

			if (bundle != null)
			{
				UnityEngine.Object dstData = bundle.GetMainAsset();

				if (dstData == null) // ポインターに先立って開放されると　ぬるぽになる
				{
					for(; ; )
					{
						yield return null;

						dstData = bundle.GetMainAsset();

						if (dstData != null)
						{
							break;
						}
					}
				}

				MemoryCacheAdd(original_path, unloadTiming, bundle);

				dst("", bundle.GetMainAsset());
			}
			else
			{
				// 設定エラー
				dst(Module.gxl<string>(2938950663u), null);
			}
		}
	}



	/// <summary>
	/// Same as the three-argument overload without progress polling.
	/// </summary>
	public IEnumerator downloadResourceTask(Action<string> dst, string path)
	{
		return downloadResourceTask(dst, path, false);
	}
	/// <summary>
	/// True when the Unity version is 4.2 or at least 4.3. IsFileCached then strips prefixes with
	/// RemovePathPrefab.
	/// </summary>
	public static bool isEnablePrefabTrap
	{
		get
		{
			return isVersion420;
		}
	}
	/// <summary>
	/// -1 means not yet worked out, 0 older than 4.2, 1 exactly 4.2, and 2 for 4.3 or later.
	/// GetUnityVersion still runs on every read, before this cached value is checked.
	/// </summary>
	static int state_version420 = -1;
	static bool isVersion420
	{
		get
		{
			float version = GetUnityVersion();

			if (state_version420 < 0)
			{
				if (version == 4.2f)
					state_version420 = 1;
				else if (version >= 4.3f)
					state_version420 = 2;
				else
					state_version420 = 0;
			}
			return 0 < state_version420;
		}
	}
	public static float GetUnityVersion()
	{
		// Parses the pattern's first match in Application.unityVersion as a float.
		var regex = new Regex(Module.gxn<string>(1457663217u));
		var match = regex.Match(Application.unityVersion);
		return float.Parse(match.Value);
	}

	/// <summary>
	/// Prefetches a bundle and then unloads it, so dst(null) means nothing more needs fetching. It
	/// returns early when the bundle is already cached or present in Resources, and it ends without
	/// calling dst when the path is already loading.
	/// </summary>
	public IEnumerator downloadResourceTask(Action<string> dst, string path, bool do_progress)
	{
		string path2 = path + Module.gxn<string>(660226834u);

		string assetBase = GetAssetBaseURL(path2);

		string assetPath = assetBase + path2;

		// キャッシュ済みなら何もしない
		if (isCachedFromPath(path))
		{
			dst(null);
			yield break;
		}

		// アプリ内に含まれているなら何もしない
		UnityEngine.Object localAsset = Resources.Load(path);
		if (localAsset != null)
		{
			// The Resources probe is unloaded at once, because it only checks that the asset
			// exists.
			Resources.UnloadAsset(localAsset);
			dst(null);
			yield break;
		}

		while (bgCurWWWS.Count >= bgCurWWWSMax)
		{
			yield return null;
		}

		if (curWWWS.FindIndex((url) => url == path) >= 0)
		{
			yield break;
		}

		curWWWS.Add(path);
		bgCurWWWS.Add(path);

		// load webdata
		string error_text = null;
		UnityEngine.AssetBundle bundle = null;
		var coroutine = loadAssetBundleFromPath((arg1, arg2) =>
		{
			error_text = arg1;
			bundle = arg2;
		}, path, do_progress);
		yield return coroutine;

		if (string.IsNullOrEmpty(error_text))
		{
			if (bundle != null)
			{
				// The bundle is fetched, then unloaded together with all of its objects, and is
				// not put into the memory cache.
				bundle.Unload(true);
				dst(null);
			}
			else
			{
				dst(Module.gxl<string>(2938950663u));
			}
		}
		else
		{
			dst(error_text);
		}

		curWWWS.Remove(path);
		bgCurWWWS.Remove(path);
	}

	/// <summary>
	/// Removes every occurrence of the first stored string. Only if that removes nothing, checked
	/// by comparing lengths, does it remove the second string. For example, a 20-character path
	/// still 20 long after the first pass gets the second pass.
	/// </summary>
	static private string RemovePathPrefab(string path)
	{
		int lp = path.Length;
		// 先頭.Prefab除去
		{
			path = path.Replace(Module.gxp<string>(4023547030u), string.Empty);

			if (path.Length >= lp)
			{
				path = path.Replace(Module.gxn<string>(3026555180u), string.Empty);
			}
		}

		return path;
	}

	IEnumerator loadAssetBundleFromPath(Action<string, UnityEngine.AssetBundle> dst, string path, bool do_progress)
	{
		string path2 = path + Module.gxl<string>(1711728121u);
		string ap = GetAssetBaseURL(path2) + path2;
		WWW www = CommonApi.LoadWWWResource(ap);

		try
		{
			if (do_progress)
			{
				for (; www.progress < 1.0f && string.IsNullOrEmpty(www.error); ) yield return null;
			}
			else
			{
				while (!www.isDone) yield return null;
			}

			if (!string.IsNullOrEmpty(www.error))
			{
				dst(www.error, null);
				yield break;
			}

			UnityEngine.AssetBundle asset;

			if (TorrelixSetting.Instance.isEncryption)
			{
				asset = UnityEngine.AssetBundle.LoadFromMemory(CommonUtilBase.DecryptAssetBundle(www.bytes));
			}
			else
			{
				asset = www.assetBundle;
			}

			dst(null, asset);
		}
		finally
		{
			if (www != null)
			{
				www.Dispose();
			}
		}
	}

	/// <summary>
	/// Waits for loadAssetBundleFromPath on one fixed stored path.
	/// </summary>
	public IEnumerator ReadyAssetBundle()
	{
		///
		/// 管理ファイルがあるかチェック
		/// 
		string error_text = null;
		UnityEngine.AssetBundle bundle = null;
		object coroutine = loadAssetBundleFromPath((arg1, arg2) =>
		{
			error_text = arg1;
			bundle = arg2;
		}, Module.gxn<string>(2882623127u), false);
		yield return coroutine;
	}




	/// <summary>
	/// Trims the few-seconds cache, then asks Unity to unload assets that are no longer referenced.
	/// </summary>
	public void Reset()
	{
		ResetFewSecondsBundle();

		Resources.UnloadUnusedAssets();
	}


	/// <summary>
	/// Removes entries from the front while more than 30 remain. An entry whose path is in curWWWS
	/// leaves the list without being unloaded. Others are unloaded with false, so objects already
	/// taken from them stay alive. For example, with 31 entries and the first one still loading,
	/// that entry is dropped unloaded and the count becomes 30.
	/// </summary>
	void ResetFewSecondsBundle()
	{
		while (bundleTableFewSeconds.Count > assetCacheCount)
		{
			KeyValuePair<string, UnityEngine.AssetBundle> pair = bundleTableFewSeconds[0];

			if (string.IsNullOrEmpty(pair.Key))
			{
				if (pair.Value)
				{
					pair.Value.Unload(false);
				}
				bundleTableFewSeconds.RemoveAt(0);
			}
			else if (!curWWWS.Contains(pair.Key))
			{
				if (pair.Value)
				{
					pair.Value.Unload(false);
				}
				bundleTableFewSeconds.RemoveAt(0);
			}
			else
			{
				bundleTableFewSeconds.RemoveAt(0);
			}
		}
	}

	void SetNoBackupAttribute()
	{

	}

	void OnApplicationPause()
	{
		SetNoBackupAttribute();
	}
	/// <summary>
	/// Trims the cache to 30, then empties commonBundleS.
	/// </summary>
	void OnApplicationQuit()
	{
		ResetFewSecondsBundle();

		commonBundleS.Clear();

		SetNoBackupAttribute();
	}


	public static AssetBundleManager inst
	{
		get
		{
			// The Unity bool check is also false for a destroyed object, so a destroyed manager is
			// looked up again. With none in the scene this returns null.
			if (!m_inst)
			{
				m_inst = (AssetBundleManager)FindObjectOfType(typeof(AssetBundleManager));
			}
			return m_inst;
		}
	}

	// Synchronous.
	public static UnityEngine.Object LoadResource(string assetPath, UnloadTiming unloadTiming)
	{
		// Returns at once. It may return null while the path is loading, or a Resources fallback
		// while a background download starts.
		return inst.loadResource(assetPath, unloadTiming);
	}

	/// <summary>
	/// Lookup order: memory cache; then, in MyCacheSystem mode, the stored file when its
	/// PlayerPrefs version matches the table; otherwise Unity's cache when IsVersionCached is true;
	/// finally Resources.Load. When the stored version is 0, stale, or its file is missing, a
	/// background loadResourceCacheOrDownload starts and this call still returns Resources.Load.
	/// </summary>
	UnityEngine.Object loadResource(string path, UnloadTiming unloadTiming)
	{
		string path2 = path + Module.gxl<string>(1711728121u);
		string assetBase = GetAssetBaseURL(path2);
		string assetPath = assetBase + path2;

		///
		/// メモリ上にキャッシュされたデータを検索
		/// 
		UnityEngine.Object foundAsset = findInMemoryCache(path);

		if (foundAsset != null)
			return foundAsset;

		// 読み込み中
		if (curWWWS.FindIndex((url) => url == path) >= 0)
		{
			return null;
		}

		///
		/// キャッシュエリアへ保存してあるなら保存ファイルをロード
		/// 
		UnityEngine.Object dstData = null;
		UnityEngine.AssetBundle bundle = null;

		if (Caching.ready)
		{
			if (TorrelixSetting.Instance.MyCacheSystem)
			{
				int curr_ver = getVersion(path2);
				// The stored version is a PlayerPrefs int keyed by the suffixed path. It is 0 when
				// no key exists.
				int ver = PlayerPrefs.GetInt(path2);

				if (ver == 0 || ver != curr_ver)
				{
					///
					/// ネットワークに一旦以前のデータを取る
					/// 
					StartCoroutine(loadResourceCacheOrDownload((str, obj) =>
					{
					}, path, 3.0f, UnloadTiming.FewSecondsLater));
				}
				else
				{
					string filename = CommonApi.ConversionFileName(path2);
					string save_path = Application.persistentDataPath + CommonApi.ASSET_SAVE_PATH + filename;

					if (File.Exists(save_path))
					{
						if (TorrelixSetting.Instance.isEncryption)
						{
							byte[] curVersionData = File.ReadAllBytes(save_path);
							byte[] bytes = CommonUtilBase.DecryptAssetBundle(curVersionData);

							bundle = UnityEngine.AssetBundle.LoadFromMemory(bytes);
						}
						else
						{
							bundle = UnityEngine.AssetBundle.LoadFromFile(save_path);
						}
					}
					else
					{
						///
						/// ネットワークに一旦以前のデータを取る
						/// 
						StartCoroutine(loadResourceCacheOrDownload((str, obj) =>
						{
						}, path, 3.0f, UnloadTiming.FewSecondsLater));
					}
				}
			}
			else if (Caching.IsVersionCached(assetPath, getVersion(path2)))
			{
				WWW www = loadWWWFromURLAndPath(assetBase, path2);
				try
				{
					if (www != null)
					{
						if (TorrelixSetting.Instance.isEncryption)
						{
							bundle = UnityEngine.AssetBundle.LoadFromMemory(CommonUtilBase.DecryptAssetBundle(www.bytes));
						}
						else
						{
							bundle = www.assetBundle;
						}
					}
				}
				finally
				{
					if (www != null)
					{
						www.Dispose();
					}
				}
			}
		}

		if (bundle != null)
		{
			dstData = bundle.GetMainAsset();

			// Only bundles read here are cached. A Resources fallback is returned without caching.
			MemoryCacheAdd(path, unloadTiming, bundle);
		}
		else
		{
			dstData = Resources.Load(path);
		}

		return dstData;
	}

	/// <summary>
	/// The asset arrives through obj. The return value is whatever _asset holds when StartCoroutine
	/// returns, which is null unless the coroutine has already reached its callback.
	/// </summary>
	public static UnityEngine.Object LoadResourceCR(string assetPath, UnloadTiming unloadTiming, Action<UnityEngine.Object> obj)
	{
		UnityEngine.Object _asset = null;
		inst.StartCoroutine(inst.loadResourceCR(assetPath, unloadTiming, (_a1) =>
		{
			_asset = _a1;
			obj(_a1);
		}));
		return _asset;
	}

	/// <summary>
	/// Waits until neither list holds the path, then claims it in both lists and releases it on
	/// every exit. After a memory-cache miss it downloads through loadWWWFromURLAndPath, cuts the
	/// wait at 30 seconds, caches the bundle, and falls back to Resources.Load.
	/// </summary>
	IEnumerator loadResourceCR(string path, UnloadTiming unloadTiming, Action<UnityEngine.Object> _asset)
	{
		// 同じパスを読み込み中なら終わるまで待つ
		while (curWWWS.Contains(path) || bgCurWWWS.Contains(path))
		{
			yield return null;
		}

		string path2 = path + Module.gxp<string>(2887012659u);
		string assetBase = GetAssetBaseURL(path2);
		string assetPath = assetBase + path2;

		curWWWS.Add(path);
		bgCurWWWS.Add(path);

		///
		/// メモリ上にキャッシュされたデータを検索
		/// 
		UnityEngine.Object foundAsset = null;
		object coroutine = findInMemoryCacheAsync(path, (res) =>
		{
			foundAsset = res;
		});
		yield return coroutine;

		if (foundAsset != null)
		{
			_asset(foundAsset);

			curWWWS.Remove(path);
			bgCurWWWS.Remove(path);
			yield break;
		}

		///
		/// キャッシュエリアへ保存してあるなら保存ファイルをロード
		/// 
		UnityEngine.Object dstData = null;
		UnityEngine.AssetBundle bundle = null;

		if (TorrelixSetting.Instance.MyCacheSystem || Caching.ready)
		{
			WWW current = loadWWWFromURLAndPath(assetBase, path2);

			try
			{
				float currProg = 0.0f;
				// The time limit uses wall-clock time. After it runs out, isDone is still false,
				// no bundle is made, and the Resources fallback runs.
				DateTime timeLimit = DateTime.Now.AddSeconds(30.0);

				if (current != null)
				{
					while (!current.isDone)
					{
						if (currProg < current.progress)
						{
							currProg = current.progress;
						}

						if (timeLimit < DateTime.Now)
						{
							// timeover
							break;
						}

						yield return null;
					}

					if (current.isDone)
					{
						string errorStr = current.error;

						if (string.IsNullOrEmpty(errorStr))
						{
							if (TorrelixSetting.Instance.isEncryption)
							{
								bundle = UnityEngine.AssetBundle.LoadFromMemory(CommonUtilBase.DecryptAssetBundle(current.bytes));
							}
							else
							{
								bundle = current.assetBundle;
							}

							// In MyCacheSystem mode the downloaded data is saved with the table
							// version. Later version checks compare that version with PlayerPrefs.
							if (bundle != null && TorrelixSetting.Instance.MyCacheSystem)
							{
								CommonApi.WriteCacheInStorage(current, path2, getVersion(path2));
							}
						}
					}
				}
			}
			finally
			{
				if (current != null)
				{
					((System.IDisposable)current).Dispose();
				}
			}
		}

		if (bundle != null)
		{
			UnityEngine.Object asset = null;
			coroutine = AssetBundleExtension.GetMainAssetAsync(bundle, path, (res) =>
			{
				asset = res;
			});
			yield return coroutine;

			MemoryCacheAdd(path, unloadTiming, bundle);
			dstData = asset;
		}
		else
		{
			dstData = Resources.Load(path);
		}

		_asset(dstData);

		curWWWS.Remove(path);
		bgCurWWWS.Remove(path);
	}



	/// <summary>
	/// Picks the source. MyCacheSystem uses the manager's own file cache and ignores url and CRC. A
	/// ready Unity cache gets LoadFromCacheOrDownload with the version and, when CRCCheck is on,
	/// the CRC; 0 turns that check off. Otherwise a plain WWW is made.
	/// </summary>
	WWW loadWWWFromURLAndPath(string url, string assetPath)
	{
		int version = 0;
		uint crc = 0;
		string curFullURL = url + assetPath;

		version = getVersion(assetPath);

		if (TorrelixSetting.Instance.CRCCheck)
		{
			crc = getCRC(assetPath);
		}
		else
		{
			crc = 0;
		}

		// 読み込み開始.
		if (TorrelixSetting.Instance.MyCacheSystem)
		{
			return loadCacheOrDownload(assetPath, version);
		}

		if (Caching.ready)
		{
			return WWW.LoadFromCacheOrDownload(curFullURL, version, crc);
		}

		return new WWW(curFullURL);
	}

	WWW loadCacheOrDownload(string assetPath, int version)
	{
		int storeVersion = PlayerPrefs.GetInt(assetPath);
		string filename = CommonApi.ConversionFileName(assetPath);

		WWW www = null;

		// A stored file is used only when the stored version is non-zero, the file exists, and the
		// version equals the table version. Anything else downloads again.
		if (storeVersion != 0 && File.Exists(Application.persistentDataPath + CommonApi.ASSET_SAVE_PATH + filename) && storeVersion == version)
		{
			www = CommonApi.ReadCacheInStorage(filename);
		}
		else
		{
			www = CommonApi.LoadWWWResource(assetPath);
		}

		return www;
	}

	/// <summary>
	/// After an error or a CRC mismatch it retries through a recursive call with retryCnt reduced
	/// by one. An error seen with retryCnt at 0 reports null. For example, the default 3 allows up
	/// to three retries after the first attempt. A CRC of 0 skips the check.
	/// </summary>
	IEnumerator loadCacheOrDownload(Action<WWW> act, string assetPath, int ver, uint crc = 0, int retryCnt = 3)
	{
		object coroutine = null;

		WWW www = loadCacheOrDownload(assetPath, ver);

		while (!www.isDone)
		{
			yield return null;
		}

		if (!string.IsNullOrEmpty(www.error))
		{
			if (retryCnt <= 0)
			{
				act(null);
				yield break;
			}

			// 失敗したらリトライ
			www.Dispose();
			coroutine = loadCacheOrDownload((lambdaArg) =>
			{
				www = lambdaArg;
			}, assetPath, ver, crc, --retryCnt);
			yield return coroutine;
		}

		if (crc != 0)
		{
			uint calcCRC = CRC32.Calc(www.bytes);

			if (calcCRC != crc)
			{
				// CRCのチェックが失敗したらリトライ
				www.Dispose();
				coroutine = loadCacheOrDownload((lambdaArg) =>
				{
					www = lambdaArg;
				}, assetPath, ver, crc, --retryCnt);
				yield return coroutine;
			}
		}

		act(www);
	}

	#region バンドルCRC
	/// <summary>
	/// One revision-list row: bundle version and expected CRC.
	/// </summary>
	struct AssetBundleInfo
	{
		public int ver;
		public uint crc;

		public AssetBundleInfo(int ver, uint crc)
		{
			this.ver = ver;
			this.crc = crc;
		}
	}

	/// <summary>
	/// AssetBundle管理用バージョン情報辞書のチェック
	/// </summary>
	/// <returns><c>true</c> if this instance containskey version table the specified assetPath; otherwise, <c>false</c>.</returns>
	/// <param name="assetPath">Asset path.</param>
	public bool ContainsKeyVersionTable(string assetPath)
	{
		return versionTable.ContainsKey(assetPath) || internalVersionTable.ContainsKey(assetPath);
	}

	/// <summary>
	/// AssetBundle管理用バージョン情報辞書を参照し、AssetBundleのバージョンを取得
	/// </summary>
	/// <returns>The version.</returns>
	/// <param name="assetPath">Asset path.</param>
	public int getVersion(string assetPath)
	{
		// アセットバージョンを取得
		int ver = 0;
		// The internal entry wins when both tables list the path. The result is 0 when neither
		// does.
		if (internalVersionTable.ContainsKey(assetPath))
		{
			AssetBundleInfo info = internalVersionTable[assetPath];
			ver = info.ver;
		}
		else if (versionTable.ContainsKey(assetPath))
		{
			AssetBundleInfo info = versionTable[assetPath];
			ver = info.ver;
		}

		return ver;
	}

	/// <summary>
	/// AssetBundle管理用バージョン情報辞書を参照し、AssetBundleのCRC登録情報を取得
	/// </summary>
	/// <returns>The C.</returns>
	/// <param name="assetPath">Asset path.</param>
	public uint getCRC(string assetPath)
	{
		// アセットCRCを取得
		uint crc = 0;
		// Same lookup order as getVersion. The result is 0 when neither table lists the path.
		if (internalVersionTable.ContainsKey(assetPath))
		{
			AssetBundleInfo info = internalVersionTable[assetPath];
			crc = info.crc;
		}
		else if (versionTable.ContainsKey(assetPath))
		{
			AssetBundleInfo info = versionTable[assetPath];
			crc = info.crc;
		}

		return crc;
	}

	#endregion

	/// <summary>
	/// Memory cache first. Then, in MyCacheSystem mode, the saved file must exist and its
	/// PlayerPrefs version must equal the table version; otherwise Unity's cache must hold that
	/// version. Paths in neither table are never reported as cached on disk.
	/// </summary>
	public bool isCachedFromPath(string path)
	{
		bool result = false;
		result = MemoryCacheIsCachedFromPath(path);

		if (result == false)
		{
			string path2 = path + Module.gxo<string>(2548410998u);
			string assetBase = GetAssetBaseURL(path2);
			string assetPath = assetBase + path2;

			{
				if (TorrelixSetting.Instance.MyCacheSystem)
				{
					if (ContainsKeyVersionTable(path2))
					{
						// resourceの場合
						string filename = CommonApi.ConversionFileName(path2);
						string save_path = Application.persistentDataPath + CommonApi.ASSET_SAVE_PATH + filename;

						if (File.Exists(save_path))
						{
							/// キャッシュチェック
							int curr_ver = getVersion(path2);
							int ver = PlayerPrefs.GetInt(path2);

							if (ver == curr_ver)
							{
								result = true;
							}
						}
					}
				}
				else
				{
					if (ContainsKeyVersionTable(path2))
					{
						if (Caching.ready)
						{
							// resourceの場合
							int version = getVersion(path2);

							/// キャッシュチェック
							if (Caching.IsVersionCached(assetPath, version))
							{
								result = true;
							}
						}
					}
				}
			}
		}

		return result;
	}

	/// <summary>
	/// メモリー上の参照モードで読み込む
	/// </summary>
	/// <returns>The in memory cache.</returns>
	/// <param name="path">Path.</param>
	UnityEngine.Object findInMemoryCache(string path)
	{
		UnityEngine.Object foundAsset = null;

		// A hit also moves the bundle to the newest end of the few-seconds list.
		var bundle = MemoryCacheFind(path);
		if (bundle != null)
		{
			var curr = bundle.GetMainAsset();
			foundAsset = curr;
		}

		return foundAsset;
	}

	/// <summary>
	/// 読み込み済みのバンドルのメインアセット(テキスト)のバイト列. 読み込まれていなければ null.
	/// </summary>
	public static byte[] LoadedBundleByteLoad(string path)
	{
		// The cast gives null for main assets that are not TextAssets, so they also return null.
		TextAsset text = inst.findInMemoryCache(path) as TextAsset;
		return text != null ? text.bytes : null;
	}

	/// <summary>
	/// 見つかったアセットを返す
	/// </summary>
	/// <returns>The in memory cache async.</returns>
	/// <param name="path">Path.</param>
	/// <param name="dest">Destination.</param>
	IEnumerator findInMemoryCacheAsync(string path, Action<UnityEngine.Object> dest)
	{
		var bundle = MemoryCacheFind(path);
		// dest is not called on a miss, so callers set their variable to null beforehand.
		if (bundle != null)
		{
			UnityEngine.Object foundAsset = null;
			var coroutine = AssetBundleExtension.GetMainAssetAsync(bundle, path, (res) =>
			{
				foundAsset = res;
			});
			yield return coroutine;

			dest(foundAsset);
		}
	}

	#region メモリキャッシュ関数
	/// <summary>
	/// 参照用メモリキャッシュ
	/// </summary>
	/// <returns>The cache.</returns>
	/// <param name="path">Path.</param>
	UnityEngine.AssetBundle MemoryCacheFind(string path)
	{
		UnityEngine.AssetBundle bundle = null;

		// A hit is moved to the end of the list, and trimming removes from the front, so the least
		// recently found bundle is dropped first. For example, [A,B,C] becomes [B,C,A] after
		// finding A.
		var index = bundleTableFewSeconds.FindIndex((pair) => { return pair.Key == path; });
		if (index >= 0)
		{
			var pair = bundleTableFewSeconds[index];

			bundle = pair.Value;

			bundleTableFewSeconds.RemoveAt(index);
			bundleTableFewSeconds.Add(pair);
		}
		else
		{
			UnityEngine.AssetBundle tb;
			if (bundleTableAppQuit.TryGetValue(path, out tb))
			{
				bundle = tb;
			}
		}

		return bundle;
	}

	bool MemoryCacheIsCachedFromPath(string path)
	{
		bool result = false;

		// Same lookup as MemoryCacheFind but without reordering, so checking a path does not
		// protect it from trimming.
		if (bundleTableFewSeconds.Exists((KeyValuePair<string, UnityEngine.AssetBundle> pair) => { return pair.Key == path; }))
		{
			result = true;
		}
		else
		{
			if (bundleTableAppQuit.ContainsKey(path))
			{
				result = true;
			}
		}

		return result;
	}

	void MemoryCacheAdd(string path, UnloadTiming unloadTiming, UnityEngine.AssetBundle bundle)
	{
		switch (unloadTiming)
		{
			case UnloadTiming.AppQuit:
				{
					// Replaces any earlier bundle stored for this path.
					bundleTableAppQuit[path] = bundle;
				}
				break;
			default:
				// Appended even when the path is already listed, so one path can have several
				// entries; lookups return the first of them.
				bundleTableFewSeconds.Add(new KeyValuePair<string, UnityEngine.AssetBundle>(path, bundle));
				break;
		}

	}

	#endregion


	// プログレスバー用の進捗を返します
	public float getSumProgress()
	{
		float num = 0.0f;

		// 全てのロード中の進捗の割合をトータルします
		foreach (WWW www in progress_wwwS)
		{
			// This is a sum, not an average. For example, two loads at 0.5 give 1.0.
			num += www.progress;
		}

		return num;
	}

	// ロード中のパス数を返します
	public int countOfLoading()
	{
		// Counts foreground, map, background and loadResourceCR paths, because all of them are
		// added to curWWWS.
		return curWWWS.Count;
	}

	// ロード中のパスがあるか
	public static bool IsLoading()
	{
		return inst.countOfLoading() > 0;
	}

	void LateUpdate()
	{
		// Runs every frame, so the few-seconds list is brought back to at most 30 entries at the
		// end of each frame.
		ResetFewSecondsBundle();
	}

	/// <summary>
	/// Unloads and removes the first matching list entry and any dictionary entry for the path.
	/// unloadAllLoadedObjects is passed to Unload.
	/// </summary>
	public void removeResource(string path, bool unloadAllLoadedObjects = false)
	{
		var assetPath = path;
		var index = bundleTableFewSeconds.FindIndex((KeyValuePair<string, UnityEngine.AssetBundle> pair) => { return pair.Key == assetPath; });
		if (index >= 0)
		{
			var pair = bundleTableFewSeconds[index];
			pair.Value.Unload(unloadAllLoadedObjects);
			bundleTableFewSeconds.RemoveAt(index);
		}

		if (bundleTableAppQuit.ContainsKey(path))
		{
			bundleTableAppQuit[path].Unload(unloadAllLoadedObjects);
			bundleTableAppQuit.Remove(path);
		}
	}

	public string getBaseUrl()
	{
		return baseUrl;
	}

	/// <summary>
	/// Checks disk caches only, using baseUrl rather than GetAssetBaseURL. In MyCacheSystem mode it
	/// needs both a matching PlayerPrefs version and an existing file; when the versions differ it
	/// falls through to false.
	/// </summary>
	public static bool IsFileCached(string path)
	{
		if (isEnablePrefabTrap)
		{
			// 先頭.Prefab除去.
			path = RemovePathPrefab(path);
		}
		string path2 = path + Module.gxl<string>(1711728121u);

		int version;

		string assetBase = inst.baseUrl;

		string assetPath = assetBase + path2;

		{
			version = AssetBundleManager.inst.getVersion(path2);

			if (TorrelixSetting.Instance.MyCacheSystem)
			{
				if (version == PlayerPrefs.GetInt(path2))
				{
					string filename = CommonApi.ConversionFileName(path2);
					string save_path = Application.persistentDataPath + CommonApi.ASSET_SAVE_PATH + filename;

					if (File.Exists(save_path))
					{
						return true;
					}

					return false;
				}
			}
			else
			{
				bool result = false;

				if (Caching.IsVersionCached(assetPath, version))
					result = true;

				return result;
			}
		}
		return false;
	}

	public bool IsFileLoaded(string path)
	{
		// メモリにある場合
		{
			// Checks memory only, without reordering the cache.
			if (MemoryCacheIsCachedFromPath(path))
				return true;
		}

		return false;
	}

	/// <summary>
	/// Clears Unity's cache and recursively deletes the saved-bundle folder, ignoring any
	/// exception. PlayerPrefs versions remain, but every disk check here also requires the file to
	/// exist.
	/// </summary>
	public static void CleanCache()
	{
		Caching.ClearCache();

		try
		{
			string pathh = Application.persistentDataPath + CommonApi.ASSET_SAVE_PATH;

			if (Directory.Exists(pathh))
			{
				Directory.Delete(pathh, true);
			}
		}
		catch
		{
		}
	}

	protected void ClearCommonTexture()
	{
		// Destroys each texture before clearing the dictionary, so the entries no longer point at
		// live textures.
		foreach (var kvp in GenericDictionaryExtention.GetEnumerable(CommonTextureData))
		{
			Destroy(kvp.Value);
		}

		CommonTextureData.Clear();
	}

	#region オプションコモンデータ

	// Option Common Data.
	public Dictionary<string, Texture> CommonTextureData = new Dictionary<string, Texture>();

	#endregion
}
