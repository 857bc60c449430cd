/*
 * Takes one asset out of an open AssetBundle: the coroutine looks it up by a path's file name,
 * else falls back to GetMainAsset, and hands the result to the callback.
 */
using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// アセットバンドルのメインアセットを取り出す. メインアセットはバンドルのパスと同じ名前のアセット、
/// なければバンドルの先頭のアセット.
/// </summary>
public static class AssetBundleExtension
{
	public static UnityEngine.Object GetMainAsset(this AssetBundle bundle)
	{
		string[] names = bundle.GetAllAssetNames();
		// An empty bundle lists no names, so the bundle's own name is tried.
		return bundle.LoadAsset(names.Length > 0 ? names[0] : bundle.name);
	}

	public static IEnumerator GetMainAssetAsync(AssetBundle bundle, string path, Action<UnityEngine.Object> dst)
	{
		// For example, "ui/a/ResultWindow.prefab" is looked up as "ResultWindow".
		string name = System.IO.Path.GetFileNameWithoutExtension(path);
		if (bundle.Contains(name))
		{
			AssetBundleRequest request = bundle.LoadAssetAsync(name);
			yield return request;
			dst(request.asset);
		}
		else
		{
			dst(bundle.GetMainAsset());
		}
	}
}
