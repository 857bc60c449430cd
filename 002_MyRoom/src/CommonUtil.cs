using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System;
using UnityEngine;
using ICSharpCode.SharpZipLib.Zip;
using System.IO;
using System.Xml.Serialization;
using ItemKind = ItemElementBase.NewItemKind;

public partial class CommonUtil : CommonApiBase
{
	private static int[] rate_min_delta100S;
	private static int[] rate_max_delta100S;

	/// <summary>
	/// 武器種別ごとの攻撃幅補正率(最小・最大、幅に対する%)を武器種別マスタから設定する
	/// </summary>
	/// <param name="data">武器種別マスタ</param>
	public static void SetWeaponTypeRates(WeaponTypeData data)
	{
		int count = 0;
		for (int i = 0; i < data.element_count; ++i)
		{
			if (data.elements[i] != null)
			{
				count = Math.Max(count, data.elements[i].type + 1);
			}
		}
		rate_min_delta100S = new int[count];
		rate_max_delta100S = new int[count];
		for (int i = 0; i < data.element_count; ++i)
		{
			if (data.elements[i] != null)
			{
				rate_min_delta100S[data.elements[i].type] = data.elements[i].minATKAdj;
				rate_max_delta100S[data.elements[i].type] = data.elements[i].maxATKAdj;
			}
		}
	}

	private static bool IsPathInsideFolder(string folder, string filepath)
	{
		string root = Path.GetFullPath(folder);
		if (!root.EndsWith(Path.DirectorySeparatorChar.ToString()) && !root.EndsWith(Path.AltDirectorySeparatorChar.ToString()))
		{
			root += Path.DirectorySeparatorChar;
		}
		return Path.GetFullPath(filepath).StartsWith(root, StringComparison.Ordinal);
	}

	public static void CleanCache()
	{
		// キャッシャーにあるもの全て消して
		Caching.CleanCache ();
    }
	public static IEnumerator AppQuitAfterCacheDelete()
	{
		yield return null;
		// ゲームを終了させる
		yield return null;
		yield return null;
		yield return null;
		Application.Quit();
	}
	//! @brief 対象の場所に一番近い場所への移動位置(フィールド内配置情報)
	//! @param[in] fldId    場所のフィールドID
	//! @param[in] pos      対象の場所
	//! @return 移動位置
	public static Vector3 GetNearFieldEntrancePosition(int fldId, Vector3 pos)
	{
		float nearDist = float.MaxValue;
		Vector3 retPos = Vector3.zero;
		bool found = false;

		var globalres = GlobalResources.GLOBAL_RESOURCES;

		List<FieldEntranceElement> fieldEnts = globalres.fieldEntranceData.findMapNoList(fldId);
		for (int idx = 0; idx < fieldEnts.Count; ++idx)
		{
			Vector3 ent_pos = new Vector3(fieldEnts[idx].position_x
			                              , fieldEnts[idx].position_y
			                              , fieldEnts[idx].position_z);
			float dist = Vector3.Distance(pos, ent_pos);
			if(dist < nearDist)
			{
				nearDist = dist;
				retPos = ent_pos;
				found = true;
			}
		}

		// 特殊フィールド用チェック
		var fieldData  = globalres.fieldData.find(fldId);
		string curField = fieldData.hightMap;
		foreach(var fielddata in globalres.fieldSpecialInfoList)
		{
			if (globalres.fieldData.find(fielddata.fieldId)?.hightMap != curField)
				continue;

			var ent_pos = fielddata.pos;
			var dist = Vector3.Distance(pos, ent_pos);
			if(dist < nearDist)
			{
				nearDist = dist;
				retPos = ent_pos;
				found = true;
			}
		}
		if (found == true)
		{
			return retPos;
		}
		return Vector3.zero;
	}
	//! スキル対象決定関連 -------------------------------------------
	/// @break 地面のタッチ位置を取得
	public static void TargetingLandByTouch(
		ref bool tgtPosSelected, 
		ref Vector3 selectedPosition, 
		Vector3 position, float radius)
	{
		Vector2 touchPos;
		if( TapManager.GetTapPosition(out touchPos) )
		{
			RaycastHit hit;
			Ray ray = CommonUtilBase.GetUnityMainCamera().ScreenPointToRay(touchPos);
			if( Physics.Raycast(
				ray, 
				out hit, 100f, 
				(1 << TorrelixLayerMask.inst.GROUND) | 
				(1 << TorrelixLayerMask.inst.MOVE_FLOOR)
			) ) 
			{
				Vector3 dst = hit.point;
				Vector3 dir = dst - position;
				float radius_dif = 1.0f;
				//! プレイヤーよりも、カメラ側のタッチは高負荷なので抑制する
				if(CommonUtilBase.IsDistanceInRangeXZ(position, dst, radius))
				{
					radius -= radius_dif;
				}
				dir.Normalize();
				bool valid = false;
				while(radius > 0.0f)
				{
					dst = position + (dir * radius);
					dst.y = position.y;
					valid = CommonUtilBase.AdjustHeight(ref dst, GameConstants.GROUND_ADJUST_Y);
					if(valid)
					{
						break;
					}
					radius -= 1.0f;
				}

				tgtPosSelected = true;
				selectedPosition = dst;
			}
		}
	}
	public static void CreateUITouchMask(float z)
	{
		CreateUITouchMask(z, true);
	}
	public static void CreateUITouchMask(float z, bool useBkScreen)
	{
		GameObject mask = GameObject.Find("ToushMask");
		if(mask == null)
		{//! 遷移先でタッチを受け付けないようにマスクをかける
			mask = NGUITools.AddChild(UIManager.AnchorCenter.gameObject);
			mask.name = "ToushMask";
			mask.transform.position = new Vector3(0, 0, z*mask.transform.lossyScale.z);

			BoxCollider col = mask.AddComponent<BoxCollider>();
			col.size = new Vector3(GameSystemBase.UIRootWidth, GameSystemBase.UIRootHeight, 1);
		}

		if(useBkScreen)
		{
			GameObject tmp = GameObject.Find("GameManager");
			if(tmp == null)
			{
				UISprite screen_effect = UGUI.UIUtil.CreateUISprite(AtlasResources.inst.main_atlas1
				                                               , "Screen_Mask"
				                                               , UIManager.AnchorCenter.gameObject
				                                               , "MainView2D");
				screen_effect.color = new Color(1f, 1f, 1f, 0.8f);
				screen_effect.transform.localScale = new Vector3( GameSystemBase.UIRootWidth + 8f, GameSystemBase.UIRootHeight + 8f, 1 );

				screen_effect.enabled = true;
				screen_effect.transform.position = new Vector3(0, 0, z*screen_effect.transform.lossyScale.z);
			}
		}
	}
	public static void RemoveUITouchMask()
	{
		GameObject mask = GameObject.Find("ToushMask");
		if(mask != null)
		{
			GameObject.Destroy(mask);
		}
		GameObject bk = GameObject.Find("Screen_Mask");
		if(bk != null)
		{
			GameObject.Destroy(bk);
		}
	}

	public static IEnumerator ShowErrorDialogAndQuit(string msg, string err_text)
	{
		yield return MessageBoxTask(null, msg, err_text, true);
		Application.Quit();
	}

	public static IEnumerator GetLatestInformationDateTask(Action<string> dst, MonoBehaviour parent)
	{
		string text = null;
		Hashtable headers = new Hashtable();
		headers.Add("Pragma", "no-cache");
		yield return parent.StartCoroutine(WWWUtil.HttpRequestWithRetryTask((string wwwText, string wwwError, string status) =>
		{
			text = (wwwError == null) ? wwwText : null;
		}, GameConstants.WebAPIHttpHost + GameConstants.WebAPIPathLatestInfo, headers));
		if (dst != null)
		{
			dst(text);
		}
	}

	public static IEnumerator CheckTorrelixSettingTask()
	{
		return CheckTorrelixSettingTask(null, false);
	}

	/// <summary>The text of the server settings file last loaded by DownloadTorrelixSettingXml.</summary>
	private static string s_TorrelixSettingXmlText;

	/**
	 * @brief 最新リソースのダウンロード
	 * @param[in] notUpdateOnChanged データ変更時に変更方法をメッセンジャーにするかどうか 
	 * @param[out] dst 結果
	 **/
	public static IEnumerator CheckTorrelixSettingTask(Action<bool> dst, bool notUpdateOnChanged)
	{
		yield return null;
		bool needUpdate = false;

		string url = GameSystemBase.isDevelopServer
			? GameConstants.GetTorrelixSettingXmlURLForDevelop()
			: GameConstants.GetTorrelixSettingXmlURL(StringTable.languageType == LanguageType.Japanese ? LanguageType.Japanese : LanguageType.English);
		string wwwText = null;
		string wwwError = null;
		Hashtable headers = new Hashtable();
		headers.Add("Pragma", "no-cache");
		yield return CommonUtilBase.StartCoroutine(WWWUtil.HttpRequestWithRetryTask((string text, string error, string status) =>
		{
			wwwText = text;
			wwwError = error;
		}, url, headers));

		//現在のリソースとのチェック
		if (wwwError != null || string.IsNullOrEmpty(wwwText))
		{	// チェック失敗時はサーバーメンテナンスとして扱います。
			if (notUpdateOnChanged)
			{
				if (dst != null)
				{
					dst(false);
				}
				yield break;
			}
			yield return ShowErrorDialogAndQuit(StringTable.SystemUI12, wwwError);
			yield break;
		}
		// 最後に読み込んだ設定と異なれば更新ありとします。
		if (wwwText != s_TorrelixSettingXmlText)
		{
			needUpdate = true;
		}
		if (dst != null)
		{
			dst(needUpdate);
		}
	}

	public static IEnumerator CheckMaintenance(MonoBehaviour parent)
	{
		bool isWebMaintenance = false;
		yield return parent.StartCoroutine(GetWebMaintenanceState((bYesNo) => {isWebMaintenance = bYesNo;}, parent));

		// 設定ファイルのメンテナンス情報を最新にする
		yield return parent.StartCoroutine(DownloadTorrelixSettingXmlOrQuitTask());

		if (TorrelixSetting.Instance.MentenansExist || isWebMaintenance)
		{
			yield return parent.StartCoroutine(MessageBoxTask(null, string.Empty, TorrelixSetting.Instance.MentenansText, true));
			if (!string.IsNullOrEmpty(TorrelixSetting.Instance.MentenansUrlOnPlatform))
			{
				CommonUtilBase.SpawnBrowser(TorrelixSetting.Instance.MentenansUrlOnPlatform);
			}
			Application.Quit();
		}
		yield return null;
	}

	public static IEnumerator GetWebMaintenanceState(Action<bool> dst, MonoBehaviour parent)
	{
		string wwwText = null;
		string wwwError = null;
		yield return parent.StartCoroutine(WWWUtil.WebAPIRequestTask((string text, string error, string status) =>
		{
			wwwText = text;
			wwwError = error;
		}, GameConstants.WebAPIHttpHost, GameConstants.WebAPIPathMaintenanceState, WWWUtil.GetWebAPIRequestParamBase(), parent));

		bool maintenance = false;
		if (wwwError == null && wwwText != null)
		{
			JSONObject result = new JSONObject(wwwText).GetField(Constants.WebAPIResultParam.RESULT_PRMTYPE_STR_JSON);
			maintenance = (result != null) && result.b;
		}
		if (dst != null)
		{
			dst(maintenance);
		}
	}

	/// <summary>
	/// Sends param to the web API at uri and reads the reply's result number and content text;
	/// a failed request gives a null content.
	/// </summary>
	private static IEnumerator WebAPIResultTask(string uri, string param, Action<int, string> dst)
	{
		string wwwText = null;
		string wwwError = null;
		yield return CommonUtilBase.StartCoroutine(WWWUtil.WebAPIRequestTask((string text, string error, string status) =>
		{
			wwwText = text;
			wwwError = error;
		}, GameConstants.WebAPIHttpHost, uri, param, GameSystem.inst));
		if (wwwError != null || wwwText == null)
		{
			dst(-1, null);
			yield break;
		}
		JSONObject json = new JSONObject(wwwText);
		JSONObject result = json.GetField(Constants.WebAPIResultParam.RESULT_PRMTYPE_STR_JSON);
		JSONObject content = json.GetField(Constants.WebAPIResultParam.CONTENT_PRMTYPE_STR_JSON);
		dst(result != null ? (int)result.n : -1, content != null ? content.str : string.Empty);
	}

	/* シリアルコード入力処理 */
	public static IEnumerator SerialCodeInputTask()
	{
		bool input = false;
		string serialCode = null;
		yield return InputDialogStart((ok, text) =>
		{
			input = ok;
			serialCode = text;
		}, string.Empty, string.Empty, null, null, 32, string.Empty, UIInput.KeyboardType.Default, null, null);
		if (!input || string.IsNullOrEmpty(serialCode))
		{
			yield break;
		}

		int resultCheck = -1;
		string resultContent = null;
		yield return WebAPIResultTask(GameConstants.WebAPIPathSerialCode, WWWUtil.GetWebAPIRequestParamBase() + "&serial_code=" + Uri.EscapeDataString(serialCode), (check, content) =>
		{
			resultCheck = check;
			resultContent = content;
		});

		if (resultContent == null)
		{	// 通信エラー
			yield break;
		}
		if (resultCheck == 1)
		{
			yield return MessageBoxTask(null, StringTable.StringTableGetValue("MsgSerialCodeSucceed"), true);
		}
		else if (resultCheck == -3 || resultCheck == 0)
		{	//別サーバー用のシリアルコード、応募受付確認
			Debug.LogWarning("obj" + resultContent);
			yield return MessageBoxTask(null, resultContent, true);
		}
		else
		{
			yield return MessageBoxTask(null, StringTable.StringTableGetValue("MsgSerialCodeNotFound"), true);
		}
	}

	public static IEnumerator FriendInviteTask()
	{
		bool positive = false;
		/* 個人番号表示 */
		yield return YesNoDialogTask((yes) => { positive = yes; },
		                             "個人番号表示",
		                             "個人番号を表示します、よろしいですか？",
		                             "はい", "いいえ");
		if (!positive)
		{
			yield break;
		}

		if (Application.internetReachability == NetworkReachability.NotReachable)
		{
			yield return MessageBoxTask(null, StringTable.StringTableGetValue("dialog_message_callnetwork"), true);
			yield break;
		}
		int resultCheck = -1;
		string resultContent = null;
		yield return WebAPIResultTask(GameConstants.WebAPIPathFriendCode, WWWUtil.GetWebAPIRequestParamBase(), (check, content) =>
		{
			resultCheck = check;
			resultContent = content;
		});
		string err_stat_str = "";
		if (resultContent == null)
		{
			err_stat_str = StringTable.StringTableGetValue("information_android_serial_error");	//! 通信エラー文言と同一
		}
		else if (resultCheck > 0)
		{
			Debug.LogWarning("cLjWARNING a sereial number is empty.");
			err_stat_str = resultContent;
		}
		if (err_stat_str != "")
		{
			yield return MessageBoxTask(null, err_stat_str, true);
		}
		else
		{
			string iincscmA = "互いに異なる個人番号の保持者同士で\n" + "フレンド申請で承認後、\n" + "１度だけ贈りあうことが可能です。\n";
			yield return MessageBoxTask(null, "コード表示",
			                  iincscmA +
			                  "\n" +
			                  "[FFE34E]" + StringTable.StringTableGetValue("information_serialcode_listtitle") + "[-]" +
			                  "\n" +
			                  resultContent,
			                  true);
		}
	}
	public static IEnumerator UserAffiliateTask()
	{
		bool endFlag = false;
		while (!endFlag)
		{
			string textmsg = "[FFE34E]" + "あなたのユーザーID " + PlayerPrefs.GetString("PlayerID", "") + "[-]" + "\n" +
					"[FFE34E]" + "あなたの個人番号 " + PlayerPrefs.GetString("PCode", "") + "[-]";
			bool positive = false;
			string input = null;
			yield return InputDialogStart((ok, text) =>
			{
				positive = ok;
				input = text;
			}, "個人番号入力", textmsg, "はい", "いいえ", 64, string.Empty, UIInput.KeyboardType.Default, null, null);
			endFlag = true;
			if (!positive || string.IsNullOrEmpty(input))
			{	//! 送信しない
				break;
			}
			if (input == "underdream_boss")
			{	//! キャンペーン用コード：ショップ経由購入少量ランク保障ボスチケット４０枚
				yield return MessageBoxTask(null, "アプリ内ボス救済",
				             	"ファイフシンセシス(外伝)も購入でき\nファントムデート彼方からのアクセス\nと溶け合うことが出来ます・・・。", true);
				yield return MessageBoxTask(null, "サーバーアクセス結果", "サーバーアクセスに成功しました。\n" +
				               	"今のうちに他の購入も済ませて\n" +
				               	"応援チケットをお受け取りください。", true);
				break;
			}
			// キャンペーンコード用(購入＋プレゼント+シリアル)
			string uri = GameConstants.WebAPIPathInformation;
			string param = WWWUtil.GetWebAPIRequestParamBase();
			if (input.Contains("default_0829_1226") || input.Contains("after_01234567_abcdef_0829")
			    || input == "unknown" + PlayerPrefs.GetString("PlayerID", "ERRORPAss"))
			{   // チームコード用、お試し登録用(シリアル)補填処理
				uri = GameConstants.WebAPIPathSerialCode;
				param += "&serial_code=" + Uri.EscapeDataString(input);
			}
			else
			{
				param += "&membership_pass=" + Uri.EscapeDataString(input);
			}
			int resultCheck = -1;
			string resultContent = null;
			yield return WebAPIResultTask(uri, param, (check, content) =>
			{
				resultCheck = check;
				resultContent = content;
			});
			if (resultContent == null)
			{	// 普通の通信エラー: もう一度入力させる
				yield return MessageBoxTask(null, "サーバーアクセス結果", "通信エラーがありました", true);
				endFlag = false;
				continue;
			}
			yield return MessageBoxTask(null, "サーバーアクセス結果", resultContent, true);
		}
	}

	public static IEnumerator FacebookTask()
	{
		bool positive = false;
		yield return YesNoDialogTask((yes) => { positive = yes; },
		                             "Facebook連携",
		                             "引き継ぎデータはありません。",
		                             "はい", "いいえ");
		if (!positive)
		{/* いいえが押されたら */
			yield break;
		}
		/* はいが押されたら */
		if (Application.internetReachability == NetworkReachability.NotReachable)
		{
			yield return MessageBoxTask(null, StringTable.StringTableGetValue("dialog_message_callnetwork"), true);
			yield break;
		}
		FBManager.CheckFBUnity();
	}
	public static void BattleCalcWeaponPower( out int dst_phys_min_atk, out int dst_phys_max_atk
	                                         ,out int dst_mag_min_atk, out int dst_mag_max_atk
	                                         ,ItemElement item, FullItemInfo itemdata )
	{
		// 各武器依存値
		int delta = item.maxATK - item.minATK;
		int or_delta = item.maxMATK - item.minMATK;

		int min_atk_rate = 0;
		int max_atk_rate = 0;
		if( ( 0 <= itemdata.uneven_reduce ) &&
		   ( itemdata.uneven_reduce < rate_min_delta100S.Length ) )
		{
			min_atk_rate = rate_min_delta100S[itemdata.uneven_reduce];
		}
		if( ( 0 <= itemdata.uneven_reduce ) &&
		   ( itemdata.uneven_reduce < rate_max_delta100S.Length ) )
		{
			max_atk_rate = rate_max_delta100S[itemdata.uneven_reduce];
		}

		// 物攻
		int upd_phys_atk = (int)(item.upgPhysicUpVal * Math.Max( 0, (itemdata.build_lv - 1) ));
		// 魔攻
		int upd_magic_atk = (int)(item.upgMagicUpVal * Math.Max( 0, (itemdata.build_lv - 1) ));

		dst_phys_min_atk = Math.Max( 0, item.minATK + delta * min_atk_rate / 100 );
		dst_phys_max_atk = Math.Max( 0, item.maxATK + delta * max_atk_rate / 100 );

		dst_mag_min_atk = Math.Max( 0, item.minMATK + or_delta * min_atk_rate / 100 );
		dst_mag_max_atk = Math.Max( 0, item.maxMATK + or_delta * max_atk_rate / 100 );

		dst_phys_min_atk += upd_phys_atk;
		dst_phys_max_atk += upd_phys_atk;
		if( dst_mag_max_atk > 0 )
		{
			dst_mag_min_atk += upd_magic_atk;
		}
		if( dst_mag_max_atk > 0 )
		{
			dst_mag_max_atk += upd_magic_atk;
		}
	}
	
	public static void BattleCalcArmorPower( out int dst_phys_val, out int dst_mag_val
	                                        , ItemElement item, FullItemInfo itemdata )
	{
		// 物攻
		int upd_phys_atk = (int)(item.upgPhysicUpVal * Math.Max( 0, (itemdata.build_lv - 1) ));
		// 魔攻
		int upd_magic_atk = (int)(item.upgMagicUpVal * Math.Max( 0, (itemdata.build_lv - 1) ));

		dst_phys_val = item.DEF + upd_phys_atk;
		dst_mag_val = item.MDEF + upd_magic_atk;
	}
	
	//フォーマットされた名前を取得（アイテム名・武器種別名・レベルを纏めた物）
	public static string FormatItemName(ItemElement ele, FullItemInfo stack)
	{
		if( ele.isWeapon )
		{	//武器
			string tname = string.Empty;
			if( stack.uneven_reduce == 1 )
			{
				tname = GlobalResources.GLOBAL_RESOURCES.wepTypeData.find(stack.uneven_reduce).name;
			}
			return string.Format("[00ffff]{1}[-]{0} ＬＶ{2}",
			                ele.jpName,
			                tname,
			                stack.build_lv
			                );
		}

		//その他アイテム
		return ele.jpName;
	}

	//パラメーター類をフォーマットした物を提供
	public static string FormatItemParam(ItemElement ele)
	{
		string noteText = string.Empty;
		if( ele.itemKind == (int)ItemKind.WEAPON )
		{
			noteText += GetWeaponParamText(null, ele, null);
		}
		if( ele.itemKind == (int)ItemKind.ARMOR )
		{
			noteText += GetClothParamText(null, ele);
		}
		return noteText;
	}
	//FormatItemParamのstack有り
	public static string FormatItemParam(ItemElement ele, FullItemInfo stack)
	{
		string ret_txt = string.Empty;
		if( ele.itemKind == (int)ItemKind.WEAPON )
		{	//武器
			int min_phs, max_phs, min_mag, max_mag;
			CommonUtil.BattleCalcWeaponPower(out min_phs, out max_phs
			                                                   , out min_mag, out max_mag
			                                                   , ele, stack);
			if(max_phs != 0)
			{
				ret_txt += string.Format(StringTable.GetStringTable(1287) + "{0}/{1}"
				                               , min_phs
				                               , max_phs
				                               );
			}
			if(max_mag != 0)
			{	//属性対応武器補正
				ret_txt += string.Format(StringTable.GetStringTable(1288) + "{0}/{1}"
				                     	, 			min_mag
				                     	, 			max_mag
				                    	);
			}
			return ret_txt;
		}
		if( ele.itemKind == (int)ItemKind.ARMOR )
		{	//防具
			int phys_val, mag_val;
			CommonUtil.BattleCalcArmorPower(out phys_val, out mag_val, ele, stack);
			if(phys_val != 0)
			{
				ret_txt += 			string.Format(StringTable.GetStringTable(1289) + "{0}",
				                phys_val
				                );
			}
			if(mag_val != 0)
			{	//新規防具対応
				ret_txt += 			string.Format(StringTable.GetStringTable(1290) + "{0}",
				                     	mag_val);
			}
			return ret_txt;
		}
		return ret_txt;
	}
}
