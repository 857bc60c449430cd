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
					valid = CommonUtilBase.AdjustHeight(ref dst, GameConstants.SKILL_TARGETING_DIF_Y_MAX);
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
			UIUtilBase.ReInstanceObjectName(mask, "ToushMask");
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
		CommonDialog.CreateErrorAdvise(ReqMaintenance.MAINTENANCE_TITLE, msg, err_text);
		while(!CommonDialog.IsClosed())
		{
			yield return null;
		}
		MessageDialog.ExitApp ();
	}

	public static IEnumerator GetLatestInformationDateTask(Action<string> dst, MonoBehaviour parent)
	{
		WebController webcon = WebController.GetController(parent);
		webcon.WebGet(Def.LATEST_INFO_PAHT);
		while (!webcon.IsDone)
		{
			yield return null;
		}
		if (dst != null)
		{
			dst(webcon.Text);
		}
	}

	public static IEnumerator CheckTorrelixSettingTask()
	{
		return CheckTorrelixSettingTask(null, false);
	}

	/**
	 * @brief 最新リソースのダウンロード
	 * @param[in] notUpdateOnChanged データ変更時に変更方法をメッセンジャーにするかどうか 
	 * @param[out] dst 結果
	 **/
	public static IEnumerator CheckTorrelixSettingTask(Action<bool> dst, bool notUpdateOnChanged)
	{
		yield return null;
		bool needUpdate = false;
		
		AccessURLInfo.AccessURLData urlinfo = GlobalResources.GLOBAL_RESOURCES.accuxm400data.GetAccessURLInfoFirst();
		if (urlinfo != null)
		{
			var ws = urlinfo.WebAPI_URL;
			string url = ws + Def.DOWNLOAD_XML_PATH + "XML2.zip";
			string plannerUrl = ws + Def.DOWNLOAD_XML_PATH + "XMLPlanner.zip";
			XMLDownloader xmldown = XMLDownloader.Get(null);
			xmldown.Download(url, "dmrfuigreduigrduigr.xml", null, null);    //解凍・設定の保存は必要ないので中途半端な指定
			XMLDownloader plannerDown = XMLDownloader.Get(null);
			plannerDown.Download(plannerUrl, "dmrfuigreduigrdPlanneruigr.xml", null, null);    //解凍・設定の保存は必要ないので中途半端な指定
			
			yield return null;
			while (xmldown.IsError == 2 || plannerDown.IsError == 2)
			{
				yield return null;
			}
			
			var xmlszd = xmldown.DownloadFileSize;
			var plannerSzd = plannerDown.DownloadFileSize;
			bool mainXmlIsNotCached = Caching.IsVersionCached (url, 1);
			bool plannerXmlIsNotCached = Caching.IsVersionCached (plannerUrl, 1);
			//現在のリソースとのチェック
			if ((xmldown.IsError != 0) || (plannerDown.IsError != 0))
			{	// チェック失敗時はサーバーメンテナンスとして扱います。
				if (notUpdateOnChanged)
				{
					if (dst != null)
					{
						dst(false);
					}
				}
				else
				{
					yield return ShowErrorDialogAndQuit(GameMain.ErrorMaintenance, urlinfo.NOT_FIND_ON_THE_URL);
					while (true)
					{
						Debug.LogError("ShowErrorDialogAndQuit が戻ってきてしまった");
						yield return null;
					}
				}
			}
			else
			{	// ローカルは初期ファイルとWebAPIからの最新ファイルの2種類存在するため、
				// どちらのファイルと照合する場合も更新ありとします。
				
				if ((GlobalResources.GLOBAL_RESOURCES.fileInfoData.xmlFileSize != xmlszd) || (mainXmlIsNotCached))
				{
					needUpdate = true;
					GlobalResources.GLOBAL_RESOURCES.fileInfoData.xmlURL = url;
					GlobalResources.GLOBAL_RESOURCES.fileInfoData.xmlFileSize = xmlszd;	//ここで保存すれば DL -> parseSettingXml();が不要
				}
				if ((GlobalResources.GLOBAL_RESOURCES.fileInfoData.xmlPlannerFileSize != plannerSzd) || (plannerXmlIsNotCached))
				{
					needUpdate = true;
					GlobalResources.GLOBAL_RESOURCES.fileInfoData.xmlPlannerURL = plannerUrl;
					GlobalResources.GLOBAL_RESOURCES.fileInfoData.xmlPlannerFileSize = plannerSzd;	//ここで保存すれば DL -> parseSettingXml();が不要
				}
			}
			if (File.Exists(GameSystemBase.WritablePath + "/dmrfuigreduigrduigr.xml"))
			{	// 判定のためにダウンロードしたファイルは削除
				File.Delete(GameSystemBase.WritablePath + "/dmrfuigreduigrduigr.xml");
			}
			if (File.Exists(GameSystemBase.WritablePath + "/dmrfuigreduigrduigr.xml.meta"))
			{	// 判定のためにダウンロードしたファイルは削除
				File.Delete(GameSystemBase.WritablePath + "/dmrfuigreduigrduigr.xml.meta");
			}
			if (File.Exists(GameSystemBase.WritablePath + "/dmrfuigreduigrdPlanneruigr.xml"))
			{	// 判定のためにダウンロードしたファイルは削除
				File.Delete(GameSystemBase.WritablePath + "/dmrfuigreduigrdPlanneruigr.xml");
			}
			if (File.Exists(GameSystemBase.WritablePath + "/dmrfuigreduigrdPlanneruigr.xml.meta"))
			{	// 判定のためにダウンロードしたファイルは削除
				File.Delete(GameSystemBase.WritablePath + "/dmrfuigreduigrdPlanneruigr.xml.meta");
			}
		}
		if (dst != null)
		{
			dst(needUpdate);
		}
	}

	//! @brief 最新リソースのダウンロード
	static private IEnumerator UpdateTorrelixSettingsInfo()
	{
		yield return null;

		var ws = GameSystemBase.CurrentWebAPIXXX;
		string url = ws + Def.DOWNLOAD_XML_PATH + "XML2.zip";
		string savepath = GameSystemBase.WritablePath + "/XML2.zip";

		XMLDownloader xmldown = XMLDownloader.Get(null);
		//繰り返し
		bool loop = false;
		while (RetryManager.InitBefore(xmldown, ref loop))
		{
			/* サーバーに問い合わせる */
			xmldown.Download(url, savepath, null, null);
			yield return null;
			while (xmldown.IsError == 2)
			{
				yield return null;
			}
		}
		RetryManager.ReleaseAfter(xmldown);

		//ダウンロードの成功、失敗の判定
		bool next = false;
		if (xmldown.IsError == 0)
		{
			/* データ解凍 */
			string path = GameSystemBase.WritablePath + "/XML2/";
			string temp = GameSystemBase.WritablePath + "/temp/XML2/";
			if (!Directory.Exists(temp))
			{
				Directory.CreateDirectory(temp);
			}

			FileInfo fi = new System.IO.FileInfo(savepath);
			ZipInputStream zipfile = new ZipInputStream(File.OpenRead(fi.FullName));

			bool bDelOldData = false;
			ZipEntry entry;
			while ((entry = zipfile.GetNextEntry()) != null)
			{
				/* これ以前のデータがあれば削除 */
				if (!bDelOldData)
				{
					DirectoryInfo di = new DirectoryInfo(path);
					if (di.Exists)
					{
						di.Delete(true);
					}
					bDelOldData = true;
				}

				/* データ解凍・保存 */
				string filepath = temp + entry.Name;
				if (!IsPathInsideFolder(temp, filepath))
				{
					continue;
				}
				FileStream fsw = new FileStream(filepath, FileMode.Create);
				int size = 0;
				byte[] data = new byte[2048];
				while ((size = zipfile.Read(data, 0, data.Length)) > 0)
				{
					fsw.Write(data, 0, size);
				}
				fsw.Close();
			}
			zipfile.Close();

			Directory.Move(temp, path);

			if (File.Exists(savepath))
			{
				File.Delete(savepath);
			}

			next = true;
		}

		/* 更新失敗 */
		if (!next)
		{
			string msg = "最新リソースのダウンロードに失敗しました。\n";
			AccessURLInfo.AccessURLData urlinfo = GlobalResources.GLOBAL_RESOURCES.accuxm400data.GetAccessURLInfoFirst();
			if (urlinfo != null)
			{
				msg += TextManager.GetTranstText(urlinfo.NOT_FIND_ON_THE_URL);
			}
			yield return ShowErrorDialogAndQuit(GameMain.ErrorDownload, msg);
			while (true)
			{
				Debug.LogError("ShowErrorDialogAndQuit が戻ってきてしまった");
				yield return null;
			}
		}

		na_parseSettingXml(GameSystemBase.WritablePath + "/XML2/chkUpdSetting.xml");
		
	}

	//! @brief 最新プランナーリソースのダウンロード
	static private IEnumerator UpdatePlannerSettingsInfo()
	{
		yield return null;

		var ws = GameSystemBase.CurrentWebAPIXXX;
		string url = ws + Def.DOWNLOAD_XML_PATH + "XMLPlanner.zip";
		string savepath = GameSystemBase.WritablePath + "/XMLPlanner.zip";

		XMLDownloader xmldown = XMLDownloader.Get(null);
		//繰り返し
		bool loop = false;
		while (RetryManager.InitBefore(xmldown, ref loop))
		{
			/* サーバーに問い合わせる */
			xmldown.Download(url, savepath, null, null);
			yield return null;
			while (xmldown.IsError == 2)
			{
				yield return null;
			}
		}
		RetryManager.ReleaseAfter(xmldown);

		/* 更新失敗 */
		if (xmldown.IsError != 0)
		{
			string msg = "最新リソースのダウンロードに失敗しました。\n";
			AccessURLInfo.AccessURLData urlinfo = GlobalResources.GLOBAL_RESOURCES.accuxm400data.GetAccessURLInfoFirst();
			if (urlinfo != null)
			{
				msg += TextManager.GetTranstText(urlinfo.NOT_FIND_ON_THE_URL);
			}
			yield return ShowErrorDialogAndQuit(GameMain.ErrorDownload, msg);
			while (true)
			{
				Debug.LogError("ShowErrorDialogAndQuit が戻ってきてしまった");
				yield return null;
			}
		}

		/* データ解凍 */
		string path = GameSystemBase.WritablePath + "/XMLPlanner/";
		string temp = GameSystemBase.WritablePath + "/temp/XMLPlanner/";
		if (!Directory.Exists(temp))
		{
			Directory.CreateDirectory(temp);
		}

		ZipInputStream plannerZip = new ZipInputStream(File.OpenRead(new FileInfo(savepath).FullName));
		bool oldDataRemoved = false;
		ZipEntry plannerEntry;
		while ((plannerEntry = plannerZip.GetNextEntry()) != null)
		{
			/* これ以前のデータがあれば削除 */
			if (!oldDataRemoved)
			{
				if (Directory.Exists(path))
				{
					Directory.Delete(path, true);
				}
				oldDataRemoved = true;
			}
			/* データ解凍・保存 */
			if (!IsPathInsideFolder(temp, temp + plannerEntry.Name))
			{
				continue;
			}
			using (FileStream output = new FileStream(temp + plannerEntry.Name, FileMode.Create))
			{
				byte[] buffer = new byte[2048];
				int readSize;
				while ((readSize = plannerZip.Read(buffer, 0, buffer.Length)) > 0)
				{
					output.Write(buffer, 0, readSize);
				}
			}
		}
		plannerZip.Close();

		Directory.Move(temp, path);

		if (File.Exists(savepath))
		{
			File.Delete(savepath);
		}

		na_parseSettingXml(path + "chkUpdSettingPlanner.xml");
	}

	public static IEnumerator CheckMaintenance(MonoBehaviour parent)
	{
		const int checkcnt = 6;
		bool[] retcord = new bool[checkcnt];
		yield return parent.StartCoroutine(GetWebMaintenanceState((bYesNo) => {retcord[0] = bYesNo;}, parent));

		AccessURLInfo.AccessURLData urlinfo = GlobalResources.GLOBAL_RESOURCES.accuxm400data.GetAccessURLInfoFirst();
		if (urlinfo != null)
		{
			if (urlinfo.WebAPI_URL.Length > 0)
			{
				var ws = urlinfo.WebAPI_URL;
				var req = new ReqMaintenance(delegate(MsgMaintenanceInf mcb)
				{   // リクエストが失敗していないかもしれないが、問題ない扱いとする
					GlobalResources.GLOBAL_RESOURCES.maintenance = mcb;
				});
				req.SetUrl(ws + WebAPI.MAINTENANCE_DATA_URL);
			}
			{
				var ws = urlinfo.WebAPI_URL_SUB;
				var req2 = new ReqMaintenance(delegate(MsgMaintenanceInf mcb)
				                              {   // リクエストが失敗していないかもしれないが、問題ない扱いとする
					if ((GlobalResources.GLOBAL_RESOURCES.maintenance == null) && (mcb != null))
					{
						GlobalResources.GLOBAL_RESOURCES.maintenance = mcb;
						GlobalResources.GLOBAL_RESOURCES.accuxm400data.InterChanegeURL();
					}
					retcord[2] = true;
				});
				req2.SetUrl(ws + WebAPI.MAINTENANCE_DATA_URL);
			}

			var accli = GlobalResources.GLOBAL_RESOURCES.accuxm400data.accessURLdata;
			foreach (var accinfo in accli)
			{
				var accurl = accinfo.WebAPI_URL;
				if (accurl.Length <= 0)
				{
					retcord[4] = true;
					continue;
				}
				{
					var req = new ReqMaintenance(delegate(MsgMaintenanceInf mcb)
					                             {   // リクエストが失敗していないかもしれないが、問題ない扱いとする
						GlobalResources.GLOBAL_RESOURCES.maintenance = mcb;
					});
					req.SetUrl(accurl + WebAPI.MAINTENANCE_DATA_URL);
				}
			}

			bool chkok = false;
			for (int lp = 0; lp < checkcnt; ++lp)
			{
				if (retcord[lp])
				{
					chkok = true;
				}
			}
			bool chk2 = false;
			{
				for(int i=0;i < 10;i++) {
				WebAPI.IsUrlSslValid (Def.NOTICE_COMMON_URL, false, (Def.SslCallBackMode res_url) =>
					                     {
				    if (res_url == Def.SslCallBackMode.OK)
				    {	// 404エラーの場合も呼出されるため外部データ読出しを中止しないので、中止フラグを立てるのではなく直に通信停止
				        WebAPI.Abort();
				        GlobalResources.GLOBAL_RESOURCES.accuxm400data.InterChanegeURL2();
				        Application.Quit();
				    }
				    else if (res_url == Def.SslCallBackMode.AuthenticationNG)
				    {	// 通信失敗による終了時のみ各ＵＲＬを試す
				        chk2 = true;
				    }
				});
					yield return 0;
				}
            }
			if (chk2 == true)
			{
				GlobalResources.GLOBAL_RESOURCES.accuxm400data.InterChanegeURL();
			}
			if (chkok == false)
			{
				GlobalResources.GLOBAL_RESOURCES.maintenance = new MsgMaintenanceInf();
				if (com.nhn.sharp.net.http.NetStatus.networkType != com.nhn.sharp.net.http.NetConnect.NONE)
				{
					yield return parent.StartCoroutine(ShowErrorDialogAndQuit(GameMain.ErrorMaintenance, ReqMaintenance.MAINTENANCE_ERROR_MSG));
					while(true)
					{
						Debug.LogError("ShowErrorDialogAndQuit が戻ってきてしまった");
						yield return null;
					}
				}
			}
			if (GlobalResources.GLOBAL_RESOURCES.maintenance == null)
			{	//本番鯖メンテが無く申し込んだ各鯖のメンテが無い＝０
				GlobalResources.GLOBAL_RESOURCES.maintenance = new MsgMaintenanceInf();
				yield return parent.StartCoroutine(ShowErrorDialogAndQuit(GameMain.ErrorMaintenance, ReqMaintenance.MAINTENANCE_ERROR_MSG));
				while(true)
				{	//戻ってくるはずないですが
					Debug.LogError("ShowErrorDialogAndQuit が戻ってきてしまった");
					yield return null;
				}
			}
		}
		yield return null;
	}

	static IEnumerator GetWebMaintenanceState(Action<bool> dst, MonoBehaviour parent)
	{
		BIJWWW w = BIJImage.WWW(Def.MAINTENANCE_STATE_URL);

		while (!w.isDone)
		{
			yield return null;
		}

		bool maintenance = false;
		if (w.error == null)
		{
			if (w.text != null)
			{
				parent.StopCoroutine("TimeCountOver");
				if (dst != null)
				{
					dst(w.text.Contains(Def.MAINTENANCE_RESULT));
				}
				if (w.text.Contains(Def.MAINTENANCE_RESULT))
				{
					maintenance = true;
				}
			}
		}

		if (maintenance)
		{
			while (true)
			{
				yield return null;
			}
		}
	}

	/* 無条件でアイテム情報を取得する */
	public static IEnumerator GetItemElementByGameProductId(Action<ItemElement> obj, int product_id)
	{
		GlobalResources g_res = GlobalResources.GLOBAL_RESOURCES;
		ItemElement item_element = g_res.itemData.GetByGameProductId(product_id);

		if (item_element == null)
		{
			yield return null;
			/* 事後の情報取り込みで検索する */
			AccessURLInfo.AccessURLData   urlinfo = g_res.accuxm400data.GetAccessURLInfoBattle();

			if (urlinfo != null)
			{
				var ws = urlinfo.WebAPI_URL;
				WWWForm wwwForm = GameMain.CreateWWWFormSID();
				wwwForm.AddField("product_id", product_id);

				Packet pct = new BatReqGetItemInfoByGameProductId();
				pct.Query(ws + WebAPI.XURL_ACT00500061, wwwForm);
				pct.RetryAvailable = true;
				yield return null;
				pct.Start();
				while (!pct.IsCompleted())
				{
					yield return null;
				}
				if (pct.GetError() == false)
				{
					/* 取り込み成功・検索続行 */
					item_element =  g_res.itemData.GetByGameProductId(product_id);
				}
			}
		}

		obj(item_element);
	}

	/* シリアルコード入力処理 */
	public static IEnumerator SerialCodeInputTask()
	{
		int barStatus = GlobalResources.GLOBAL_RESOURCES.inchkDataBase.barStatus;

		AccessURLInfo.AccessURLData urlinfo = GlobalResources.GLOBAL_RESOURCES.accuxm400data.GetAccessURLInfoManagement();
		if (urlinfo != null)
		{
			var ws = urlinfo.WebAPI_URL;
			InputDialog.Create(button_action_positive: (text) =>
			{
				barStatus = 1;
			});

			while (barStatus == 1)
			{
				yield return null;
			}
			if (barStatus == -1)
			{
				yield break;
			}

			WWWForm wwwForm = GameMain.CreateWWWFormSID();
			wwwForm.AddField("serial_code", InputDialog.textBox.text);

			Packet pct = new ManReqSerialSet();
			pct.RetryAvailable = true;
			pct.Query(ws + WebAPI.XURL_MON00500030, wwwForm);
			pct.Start();
			barStatus = 4;
			yield return null;
			while (barStatus == 4)
			{
				if (pct.IsCompleted() == true)
				{
					barStatus = 0;
					if(((ManReqSerialSet)pct).result_check == -3)
                    {	//別サーバー用のシリアルコード
                        barStatus = -1;
                        var resmsg = ((ManReqSerialSet)pct).result_content;
                        Debug.LogWarning("obj" + resmsg);
                        {
                            var resultobj = CommonDialog.CreateConfirmAdvise(resmsg, button_action_positive: () =>
                            {
                                barStatus = 1;
                            });
                            while (resultobj.isClosed == false)
                            {
                                yield return null;
                            }
                            yield return null;
                        }
					}
                    else if (((ManReqSerialSet)pct).result_check == 0)
                    {
                        /* 応募受付確認 */
                        var resmsg = ((ManReqSerialSet)pct).result_content;
                        Debug.LogWarning("obj" + resmsg);
						var resultobj = CommonDialog.CreateInvitationCode( resmsg
						                                                 , button_action_positive: () =>
						{
							                                              barStatus = 1;
						                                              }
						);
						while(!resultobj.isClosed)
						{
							yield return null;
						}
                        yield return null;
                    }
                    else if (((ManReqSerialSet)pct).result_check != 1)
                    {
                        if (((ManReqSerialSet)pct).result_check <= 0)
                        {
                                var resmsg = ((ManReqSerialSet)pct).result_content;
                                Debug.LogWarning("obj" + resmsg);
                                GameMain.Once_serial_code_http_server_query(PlayerPrefs.GetString("Passwd") + InputDialog.textBox.text);
                                bool queryDone = false;
                                while (!queryDone)
                                {
                                    switch ((int)GlobalResources.GLOBAL_RESOURCES.http_serial_code_server_query_info.status)
                                    {
                                        case 1:
                                            /* クエリ成功 */
                                            queryDone = true;
                                            break;
                                        case 2:
                                            /* 対象外 */
                                            barStatus = 3;
                                            queryDone = true;
                                            break;
                                        case -1:
                                            /* 通信エラー */
                                            barStatus = 1;
                                            queryDone = true;
                                            break;
                                    }
                                    if (!queryDone)
                                    {
                                        yield return null;
                                    }
                                }
                        }
                    }
                }
				yield return null;
			}
		}

		switch (barStatus)
		{
			case 1:
				yield break;
			case 3:
			{
                var resmsg = TextManager.GetTranstText("MsgSerialCodeNotFound");
                {
                    var resultobj = CommonDialog.CreateConfirmAdvise(resmsg, button_action_positive: () =>
                    {
                        barStatus = 5;
                    });
                    while (resultobj.isClosed == false)
                    {
                        yield return null;
                    }
                    yield return null;
                }
                break;
			}
			case 0:
			{
				var resmsg = TextManager.GetTranstText("MsgSerialCodeSucceed");
				var resultobj = CommonDialog.CreateConfirmAdvise(resmsg);
				while(resultobj.isClosed == false)
				{
					yield return null;
				}
				yield return null;
				break;
			}
			default:
				break;
		}
	}

	public static IEnumerator FriendInviteTask()
	{
		bool positive = false;
		/* 個人番号表示 */
		var dlg = CommonDialog.CreateJdge("個人番号表示",
		                                  "個人番号を表示します、よろしいですか？",
		                                  themeFuncPositive: () =>
		                                  {/* はいが押されたら */
			positive = true;
		},
		                                  themeFuncNegative: () =>
		                                  {/* いいえが押されたら */
			CloseFullDialog();
		});
		dlg.SetPositiveText("はい");
		dlg.SetNegativeText("いいえ");

		while (!dlg.isClosed)
		{
			yield return null;
		}
		if (!positive)
		{
			yield break;
		}

		if (com.nhn.sharp.net.http.NetStatus.networkType == com.nhn.sharp.net.http.NetConnect.NONE)
		{
			AlertMessage.CreateOK(global::AlertMessage.Type.ERROR, TextManager.GetTranstText("dialog_message_callnetwork"));
			yield break;
		}
		AccessURLInfo.AccessURLData urlinfo = GlobalResources.GLOBAL_RESOURCES.accuxm400data.GetAccessURLInfoManagement();
		if (urlinfo != null)
		{
			var ws = urlinfo.WebAPI_URL;
            WWWForm wwwForm = GameMain.CreateWWWFormSID();
            string send_str = ws + WebAPI.INFORMATION_SERIAL_URL;
#if DEBUG
			Debug.LogWarning("ciL" + send_str);
#endif
			Packet serial = new ManReqResultFriendCode();
			serial.RetryAvailable = true;
            serial.Query(send_str, wwwForm);
            serial.Start();
            while (!serial.IsCompleted())
            {
                yield return null;
            }
            string err_stat_str = "";
            if (serial.GetError() == false)
            {
                var result_msg = ((ManReqResultFriendCode)serial).result_content;
                if (((ManReqResultFriendCode)serial).result_check > 0)
                {
                    Debug.LogWarning("cLjWARNING a sereial number is empty.");
                    err_stat_str = result_msg;
				}
            }
            else
            {
                err_stat_str = TextManager.GetTranstText("information_android_serial_error");	//! 通信エラー文言と同一
            }
			if (err_stat_str != "")
			{
				AlertMessage.create(AlertMessage.Type.INFORMATION, err_stat_str);
				while (AlertMessage.isActive)
				{
					yield return null;
				}
			}
			else
			{
				CommonUtil.ShowFullDialog();
				string iincscmA = "互いに異なる個人番号の保持者同士で\n" + "フレンド申請で承認後、\n" + "１度だけ贈りあうことが可能です。\n";
				MessageBox.Create("コード表示",
				                  iincscmA +
				                  "\n" +
				                  "[FFE34E]" + TextManager.GetTranstText("information_serialcode_listtitle") + "[-]" +
				                  "\n" +
				                  ((ManReqResultFriendCode)serial).result_content,
				                  actionOK: () =>
				                  {
					CloseFullDialog();
				});
			}
		}
		else
		{	//サーバーURLがnullになる以上の例外
			AlertMessage.CreateOK(global::AlertMessage.Type.ERROR, "Error:GlobalResources\n" + "accuxm400data\n" + "GetAccessURLInfoManagement()\n" + "return null");
		}
	}
	public static IEnumerator UserAffiliateTask()
	{
		bool endFlag = false;
		while (!endFlag)
		{
			string textmsg = "[FFE34E]" + "あなたのユーザーID " + PlayerPrefs.GetString("PlayerID", "") + "[-]" + "\n" +
					"[FFE34E]" + "あなたの個人番号 " + PlayerPrefs.GetString("PCode", "") + "[-]";
			var dlg = CommonDialog.CreateJdge("個人番号入力",
			                                  textmsg,
			                                  "合言葉を入力してください",
			                                  themeFuncPositive: (string input) =>
			                                  {
				var res = GlobalResources.GLOBAL_RESOURCES;
				string send_str;
				if (input == "")
				{	//! 送信しない
					res.g_error_no = 0;
					res.g_error_content = "情報入力にクリアします";
				}
				else if (input == "underdream_boss")
				{	//! キャンペーン用コード：ショップ経由購入少量ランク保障ボスチケット４０枚
					res.product_id = -151;
				}
				else
				{
					WWWForm wwwForm = null;
					{// ユーザー毎固有のデータが無い状態ではhttp接続不可（ユーザー単位の認証が必要）
						if (GameSystemBase.isUnAuthorize == true)
						{	//! 通信不可なら
							res.g_error_no = 0;
							res.g_error_content = "通信エラーがありました";
						}
						else
						{
							wwwForm = GameMain.CreateWWWFormSID();
						}
					}
					send_str = WebAPI.BasicUrl + WebAPI.INFORMATION_URL;
					{	// キャンペーンコード用(購入＋プレゼント+シリアル)
						AccessURLInfo.AccessURLData urlinfo = GlobalResources.GLOBAL_RESOURCES.accuxm400data.GetAccessURLInfoBattle();
						send_str = urlinfo.WebAPI_URL + WebAPI.INFORMATION_URL;
					}
					if (wwwForm == null)
					{
					}
					else if (input.Contains("default_0829_1226") || input.Contains("after_01234567_abcdef_0829"))
					{   // チームコード用(シリアル)
						AccessURLInfo.AccessURLData urlinfo = GlobalResources.GLOBAL_RESOURCES.accuxm400data.GetAccessURLInfoManagement();
						send_str = urlinfo.WebAPI_URL + WebAPI.XURL_MON00500030;
						wwwForm.AddField("serial_code", input);
					}
					else if (input == "unknown" + PlayerPrefs.GetString("PlayerID", "ERRORPAss"))
					{	// お試し登録用(シリアル)補填処理
						AccessURLInfo.AccessURLData urlinfo = GlobalResources.GLOBAL_RESOURCES.accuxm400data.GetAccessURLInfoManagement();
						send_str = urlinfo.WebAPI_URL + WebAPI.XURL_MON00500030;
						wwwForm.AddField("serial_code", input);

					}
					else
					{
						wwwForm.AddField("membership_pass", input);
					}
					if (wwwForm != null)
					{
						wwwForm.AddField(Def.ANAL_WEBAPI_RDA_KEYTYPE, (int)Def.ANAL_WEBAPI_RDA_KEYTYPE_NAME.NONE);
						wwwForm.AddField(Def.ANAL_WEBAPI_RDA_SAVEDATA_ID, GameSystemBase.save_local_.saveid);
						SaveLocal.OutputDebugStubs.na_WebAPI_CALL();
						GlobalResources.GLOBAL_RESOURCES.renewal_sapi_process_kind = com.nhn.sharp.data.GlobalData.PROCESS_NONE;
						LayoutCanvas canvas = LayoutCanvas.instance;
						CommonUtilBase.trans_attribute = new com.nhn.sharp.data.GlobalData.RSAPI_ATTRIBUTE
						{
							type = com.nhn.sharp.data.GlobalData.RSAPI_WAIT_SPIN, fade = com.nhn.sharp.data.GlobalData.RSAPI_FADE_NONE,
							attribute = { raster = com.nhn.sharp.data.GlobalData.RSAPI_COLLISION_COMPLETE_TRANSPARENT, colors = canvas.color },
							callback = { w = canvas.font.lineHeight, h = a_sapi_view_callback }
						};
						a_send_sapi_source(send_str);
					}
				}
				endFlag = true;
			});
			dlg.SetPositiveText("はい");
			dlg.SetNegativeText("いいえ");

			while (!dlg.isClosed)
			{
				yield return null;
			}
			while (GlobalResources.GLOBAL_RESOURCES.g_error_no == 1)
			{
				yield return null;
			}
			if (GlobalResources.GLOBAL_RESOURCES.renewal_sapi_process_kind == com.nhn.sharp.data.GlobalData.PROCESS_END)
			{
				if (GlobalResources.GLOBAL_RESOURCES.product_id == -152)
				{//単純な一文返答
					var dialog = CommonDialog.CreateErrorAdvise("サーバーアクセス結果", GlobalResources.GLOBAL_RESOURCES.g_error_content);
					while (!dialog.isClosed)
					{
						yield return null;
					}
				}
				else if (GlobalResources.GLOBAL_RESOURCES.product_id == -151)
				{   //アプリ内ボス救済対象
					var dialog = MessageDialog.CreateOK(
					             	"アプリ内ボス救済",
					             	"ファイフシンセシス(外伝)も購入でき\nファントムデート彼方からのアクセス\nと溶け合うことが出来ます・・・。",
					             	(result) =>
					             	{
						MessageDialog.CreateOK(
						               	"サーバーアクセス結果", "サーバーアクセスに成功しました。\n" +
						               	"今のうちに他の購入も済ませて\n" +
						               	"応援チケットをお受け取りください。");
					});
					while (!dialog.isClosed)
					{
						yield return null;
					}
				}
				else if (GlobalResources.GLOBAL_RESOURCES.product_id == -500)
				{
					var dialog = MessageDialog.CreateOK("クイックタイトルスキップ",
					                                    "タイトルスキップが選択できるメールが届きます\n" +
					                                    "先送りは一回のみ選択できません。\n" +
					                                    "もう一度考え直してください。");
				}
				break;
			}
			else if (GlobalResources.GLOBAL_RESOURCES.g_error_no == 2)
			{
				var dialog = CommonDialog.CreateErrorAdvise("サーバーアクセス結果", GlobalResources.GLOBAL_RESOURCES.g_error_content);
				while (!dialog.isClosed)
				{
					yield return null;
				}
			}
			else if (GlobalResources.GLOBAL_RESOURCES.g_error_no == 3)
			{
				var dialog = CommonDialog.CreateErrorAdvise("サーバーアクセス結果", GlobalResources.GLOBAL_RESOURCES.g_error_content);
				while (!dialog.isClosed)
				{
					yield return null;
				}
				break;
			}
			else if (GlobalResources.GLOBAL_RESOURCES.g_error_no == -64)
			{	// 通信アベイラブルがリトライを設定した場合。
				var dialog = CommonDialog.CreateErrorAdvise("サーバーアクセス結果", GlobalResources.GLOBAL_RESOURCES.g_error_content);
				while (!dialog.isClosed)
				{
					yield return null;
				}
			}
			else if (GlobalResources.GLOBAL_RESOURCES.g_error_no < 0)
			{	// 普通の通信エラー
				yield return OnWindowErrorXXX(
					GlobalResources.GLOBAL_RESOURCES.renewal_sapi_process_kind,
					GlobalResources.GLOBAL_RESOURCES.g_error_status,
					GlobalResources.GLOBAL_RESOURCES.g_error_content);
			}
		}
	}

	public static IEnumerator FacebookTask()
	{
		var dlg = CommonDialog.CreateJdge("Facebook連携",
		                                  "引き継ぎデータはありません。",
		                                  themeFuncPositive: () =>
		                                  {/* はいが押されたら */
			if (com.nhn.sharp.net.http.NetStatus.networkType == com.nhn.sharp.net.http.NetConnect.NONE)
			{
				AlertMessage.CreateOK(global::AlertMessage.Type.ERROR, TextManager.GetTranstText("dialog_message_callnetwork"));
				return;
			}
			FBManager.CheckFBUnity();
		},
		                                  themeFuncNegative: () =>
		                                  {/* いいえが押されたら */
		});
		dlg.SetPositiveText("はい");
		dlg.SetNegativeText("いいえ");

		while (!dlg.isClosed)
		{
			yield return null;
		}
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
		if( dst_phys_max_atk > 0 )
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
				tname = GlobalResources.GLOBAL_RESOURCES.wepTypeData.GetID2Data(stack.uneven_reduce).name;
			}
			return string.Format("[00ffff]{1}[-]{0} ＬＶ{2}",
			                ele.jpName,
			                tname,
			                stack.build_lv
			                );
		}
		if( ele.isArmor )
		{	//防具
			if( FortuneData.Check(ele) )
			{
				return string.Format( "道{0} ＬＶ{1}", ele.jpName, stack.build_lv);
			}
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
				ret_txt += string.Format(GlobalResources.GLOBAL_RESOURCES.stt03001data.GetText(01287) + "{0}/{1}"
				                               , min_phs
				                               , max_phs
				                               );
			}
			if(max_mag != 0)
			{	//属性対応武器補正
				ret_txt += string.Format(GlobalResources.GLOBAL_RESOURCES.stt03001data.GetText(01288) + "{0}/{1}"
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
				ret_txt += 			string.Format(GlobalResources.GLOBAL_RESOURCES.stt03001data.GetText(01289) + "{0}",
				                phys_val
				                );
			}
			if(mag_val != 0)
			{	//新規防具対応
				ret_txt += 			string.Format(GlobalResources.GLOBAL_RESOURCES.stt03001data.GetText(01290) + "{0}",
				                     	mag_val);
			}
			return ret_txt;
		}
		return ret_txt;
	}
}
