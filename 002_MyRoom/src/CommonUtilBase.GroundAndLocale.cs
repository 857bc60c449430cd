/*
 * Finds ground heights with rays against the ground and moving-floor layers, maps the device
 * language to a LanguageType and that type to a locale code used as a web resource folder name,
 * turns a JSON array into a row-by-key table, and builds motion asset bundle paths and clip names.
 * AdjustHeight builds on GetGroundHeight, and GetSuffixOnLocale builds on GetLocaleCode, using the
 * English code when the code is empty. The ground methods share only the layer mask below.
 */
using UnityEngine;

/// <summary>
/// フィールドの地面の高さと、端末の言語.
/// </summary>
public partial class CommonUtilBase
{
	/// <summary>地面を探す時に見るレイヤー(地面と動く床).</summary>
	private static int GroundLayerMask
	{
		// Each layer index becomes one bit, so the ray stops on either layer; for example, layer
		// indices 8 and 9 would give 256 | 512 = 768.
		get { return (1 << TorrelixLayerMask.inst.GROUND) | (1 << TorrelixLayerMask.inst.MOVE_FLOOR); }
	}

	/// <summary>pos の上下 range の中にある地面の高さ. 無ければ null.</summary>
	public static float? GetGroundHeight(Vector3 pos, float range)
	{
		RaycastHit hit;
		// The ray starts range above pos and travels 2 * range down, so it covers pos.y - range to
		// pos.y + range. For example, with pos.y 5 and range 3 it casts from 8 down to 2, and the
		// first hit is the highest ground in that span.
		if (Physics.Raycast(new Vector3(pos.x, pos.y + range, pos.z), Vector3.down, out hit, range * 2f, GroundLayerMask))
		{
			return hit.point.y;
		}
		return null;
	}

	/// <summary>pos の上下 range の中に地面があれば pos の高さをそこに合わせて true. 無ければ pos はそのままで false.</summary>
	public static bool AdjustHeight(ref Vector3 pos, float range)
	{
		float? height = GetGroundHeight(pos, range);
		if (height == null)
		{
			return false;
		}
		// Only y changes; x and z keep their values.
		pos.y = height.Value;
		return true;
	}

	/// <summary>pos の真下、無ければ真上にある一番近い地面へ pos を移して true. どちらにも無ければ false.</summary>
	public static bool GetNearGroundPosition(ref Vector3 pos)
	{
		RaycastHit hit;
		// The downward cast is tried first and the upward one only when it misses, so ground below
		// wins even when ground above is closer. Both casts write the same hit, which holds
		// whichever succeeded.
		if (Physics.Raycast(pos, Vector3.down, out hit, float.PositiveInfinity, GroundLayerMask)
			|| Physics.Raycast(pos, Vector3.up, out hit, float.PositiveInfinity, GroundLayerMask))
		{
			pos = hit.point;
			return true;
		}
		return false;
	}

	/// <summary>端末の言語. 対応していない言語は英語.</summary>
	public static LanguageType GetTerminalLocale()
	{
		switch (Application.systemLanguage)
		{
			case SystemLanguage.Japanese: return LanguageType.Japanese;
			case SystemLanguage.French: return LanguageType.French;
			case SystemLanguage.German: return LanguageType.German;
			case SystemLanguage.Italian: return LanguageType.Italian;
			case SystemLanguage.Spanish: return LanguageType.Spanish;
			case SystemLanguage.Portuguese: return LanguageType.Portuguese;
			case SystemLanguage.Russian: return LanguageType.Russian;
			case SystemLanguage.Thai: return LanguageType.Thai;
			case SystemLanguage.Turkish: return LanguageType.Turkish;
			case SystemLanguage.Indonesian: return LanguageType.Indonesian;
			case SystemLanguage.Korean: return LanguageType.Korean;
			// Plain Chinese falls through to the simplified case.
			case SystemLanguage.Chinese:
			case SystemLanguage.ChineseSimplified: return LanguageType.Chinese;
			case SystemLanguage.ChineseTraditional: return LanguageType.TraditionalChinese;
			// Every language without a case, including unknown, maps to English.
			default: return LanguageType.English;
		}
	}

	/// <summary>言語のロケール名(ISO 639-1、中国語は地域付き). 言語でないもの(System, None)は空.</summary>
	public static string GetLocaleCode(LanguageType type)
	{
		switch (type)
		{
			case LanguageType.Japanese: return "ja";
			case LanguageType.English: return "en";
			case LanguageType.French: return "fr";
			case LanguageType.German: return "de";
			case LanguageType.Italian: return "it";
			case LanguageType.Spanish: return "es";
			case LanguageType.Portuguese: return "pt";
			case LanguageType.Russian: return "ru";
			case LanguageType.Thai: return "th";
			case LanguageType.Turkish: return "tr";
			case LanguageType.Indonesian: return "id";
			case LanguageType.Korean: return "ko";
			case LanguageType.Chinese: return "zh-CN";
			case LanguageType.TraditionalChinese: return "zh-TW";
			case LanguageType.Telugu: return "te";
			case LanguageType.Bengali: return "bn";
			// Types without a case, such as System and None, give an empty string, which
			// GetSuffixOnLocale reads as having no language.
			default: return string.Empty;
		}
	}

	/// <summary>言語別の Web リソースのフォルダ名(ロケール名). 言語でないもの(System, None)は英語の物.</summary>
	public static string GetSuffixOnLocale(LanguageType type)
	{
		string code = GetLocaleCode(type);
		// For example, None gives an empty code here, so the English folder "en" is used.
		return code.Length > 0 ? code : GetLocaleCode(LanguageType.English);
	}

	/// <summary>name の名前のオブジェクトを作り、T を付けて返す.</summary>
	public static T CreateComponentObject<T>(string name) where T : Component
	{
		return new GameObject(name).AddComponent<T>();
	}

	/// <summary>
	/// 配列 array の各要素から keys の値を取り出して [行, キー] の表にする.
	/// 配列でない時、またはどれかの要素にどれかのキーが無い時は null.
	/// </summary>
	public static JSONObject[,] GetJSONObjects(JSONObject array, string[] keys)
	{
		if (array == null || array.type != JSONObject.Type.ARRAY || array.list == null)
		{
			return null;
		}
		// Rows follow the array order and columns follow the order of keys; an empty array gives a
		// table with no rows.
		var cells = new JSONObject[array.list.Count, keys.Length];
		for (int row = 0; row < array.list.Count; row++)
		{
			for (int col = 0; col < keys.Length; col++)
			{
				// A null element counts as missing every key.
				JSONObject cell = array.list[row] != null ? array.list[row].GetField(keys[col]) : null;
				if (cell == null)
				{
					// A single missing field discards the whole table instead of leaving an empty
					// cell.
					return null;
				}
				cells[row, col] = cell;
			}
		}
		return cells;
	}

	/// <summary>
	/// 暗号化されたアセットバンドルを戻す. 暗号の鍵と手順はこのソースに含まれていないため、
	/// 暗号化バンドル(TorrelixSetting.isEncryption)は読めない.
	/// </summary>
	public static byte[] DecryptAssetBundle(byte[] bytes)
	{
		throw new System.NotSupportedException("DecryptAssetBundle: the asset bundle cipher is not part of this source; serve plain bundles (isEncryption off)");
	}

	/// <summary>モーションのバンドル名からアセットバンドルのパス(拡張子なし). 名前が空なら空.</summary>
	public static string GetMotionAssetBundlePath(string motionBundleName)
	{
		if (string.IsNullOrEmpty(motionBundleName))
		{
			return string.Empty;
		}
		// A null extension strips the existing one; for example, "walk.unity3d" becomes
		// "Motion/walk".
		return MOTION_ASSET_BUNDLE_PATH + System.IO.Path.ChangeExtension(motionBundleName, null);
	}

	/// <summary>モーションのアセットのパスからアニメーションクリップの名前(ファイル名、拡張子なし).</summary>
	public static string GetAnimationClipNameByAssetPath(string assetPath)
	{
		return System.IO.Path.GetFileNameWithoutExtension(assetPath);
	}

	/// <summary>モーションのアセットバンドルの置き場所.</summary>
	public const string MOTION_ASSET_BUNDLE_PATH = "Motion/";
}
