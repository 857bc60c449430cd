/*
 * Loads gacha catalog data for a shop UI, caches it as XML under Application.temporaryCachePath
 * keyed by a remote revision string, and opens gacha windows from that data. GetGachaInfos
 * downloads the revision text and compares it with the cached GachaDatas. When they differ, it
 * downloads the detail list and rebuilds the per-category arrays and the file; when they match, it
 * reuses the cache. Either way it rebuilds the campaign list. The static Create*Gacha helpers read
 * m_GachaDatas through the static inst, so they depend on GetGachaInfos having filled it on that
 * instance. The static Web API coroutines build a query from the common request parameters, wait
 * on a request started on the given MonoBehaviour, and pass a parsed result and a success flag to
 * a callback.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Xml;
using System.Xml.Serialization;
using System.Collections;
using System.IO;
using System.Text;

/// <summary>
/// Instance coroutines such as GetGachaInfos and CreateCoinBuyPage run on this component, so it
/// must live on an active GameObject; Create supplies one.
/// </summary>
public class GachaWindowManager : MonoBehaviour
{
	/// <summary>
	/// Values are stored as ints in GachaDetailInfo.category_no. The name of Free is also compared
	/// against the server's category text and sent as a category code, so renaming it changes both.
	/// </summary>
	public enum GachaCategory : byte
	{
		Non = 0,
		Avatar,
		Equip,
		Item,
		/// <summary>フリーガチャ</summary>
		Free,
		/// <summary>ペットガチャ</summary>
		Pet,
		/// <summary>初心者アバター</summary>
		BeginnerAvatar,
		/// <summary>初心者装備</summary>
		BeginnerEquip,
		/// <summary>初心者アタッチ</summary>
		BeginnerItem,
		/// <summary>初心者ペット</summary>
		BeginnerPet,
		/// <summary>Webview</summary>
		WebView,
		Voice,
		Emotion,
		Furniture,
		Beginner,
	}

	/// <summary>
	/// Page that createCoinBuyPage opens in the web shop view.
	/// </summary>
	static readonly string URL_BUYCOIN_PAGE = "https://torrelix.net/ac/point/charge/1";

	// キャッシュファイル名
	static readonly string IMG_CHACHE_PATH = "\\image.xml";
	/// <summary>
	/// Both cache names start with a backslash and are appended directly to
	/// Application.temporaryCachePath. The image name is further suffixed with a language code and
	/// IMG_CHACHE_SEPARATOR.
	/// </summary>
	static readonly string GACHA_DATA_PATH = "\\gacha.xml";

	//ガチャのリビジョンパス
	static readonly string GACHA_REVISION_TEXT_PATH_TEST = "https://resource.torrelix.net/avabelfilecenter/checkfile_test/Text/gacharevision.xml";
	static readonly string GACHA_REVISION_TEXT_PATH_JP		= "https://resource.torrelix.net/avabelfilecenter/checkfile/Text/gacharevision.xml";
	static readonly string GACHA_REVISION_TEXT_PATH_EN		= "https://resource.torrelix.net/avabelfilecenter/checkfile_en/Text/gacharevision.xml";
	static readonly string GACHA_REVISION_TEXT_PATH_KR		= "https://resource.torrelix.net/avabelfilecenter/checkfile_kr/Text/gacharevision.xml";
	static readonly string GACHA_REVISION_TEXT_PATH_TW		= "https://resource.torrelix.net/avabelfilecenter/checkfile_tw/Text/gacharevision.xml";

	/// <summary>
	/// Passed by GetGachaInfos as the Web API path for GetGachaDetailList, relative to
	/// GameConstants.WebAPIHttpHost.
	/// </summary>
	static readonly string GACHA_DETAIL_LIST_URI = "gacha_detail_list_uri";
	static readonly string IMG_CHACHE_SEPARATOR = "_";
	static readonly string GACHA_IMAGE_URL_FORMAT = "{0}{1}";

	/// <summary>
	/// Set in Awake and cleared in OnDestroy only while it still points to the destroyed instance.
	/// The static Create* helpers return without doing anything while it is null.
	/// </summary>
	public static GachaWindowManager inst;

	/// <summary>
	/// コイン不足の通知の後に開いたコイン購入ページから戻った時、呼び出し元の窓に送るメッセージ
	/// (コイン数を取り直す).
	/// </summary>
	public readonly string NON_BUY_ERROR_MESSAGE = "GetCoinTask";

	/// <summary>
	/// Image list read from the disk cache. gachaImagesClass holds the list parsed from the latest
	/// download. GetGachaImageTask resets both, so either may be null afterwards.
	/// </summary>
	GachaImagesClass[] chacheImagesClass;
	GachaImagesClass[] gachaImagesClass;

	/// <summary>
	/// Written by the image download callback and read right after the download in
	/// GetGachaImageTask.
	/// </summary>
	string loadXmlText;

	/// <summary>
	/// Same marker that EnterReplace replaces by a literal. Example: "A(br)B" becomes "A" and "B"
	/// on two lines.
	/// </summary>
	const string replace_string = "(br)";

	public static string EnterReplace(string str)
	{
		return str.Replace("(br)", "\n");
	}

	public GachaImagesClass[] ChacheImagesClass {
		get { return chacheImagesClass; }
	}

	public GachaImagesClass[] GachaImagesClass {
		get { return gachaImagesClass; }
	}

	public bool IsXmlLoadSuccess {
		get { return isXmlLoadSuccess; }
	}

	/// <summary>
	/// Static flag that is only stored and read through this property; nothing else in this class
	/// changes it.
	/// </summary>
	public static bool IsFreeGachaLoad {
		get { return isFreeGachaLoad; }
		set { isFreeGachaLoad = value; }
	}

	//もし複数キャンペーンガチャがきた時のことを考慮して内部的にリスト化しておく
	List<GachaInfo> m_CampaignGachaList;
	/// <summary>
	/// List.ToArray returns a new array on each call. The list is only created inside GetGachaInfos
	/// once the revision download succeeds, so read this after that point.
	/// </summary>
	public GachaInfo[] CampaignGachaInfos { get { return m_CampaignGachaList.ToArray(); } }
	static bool isFreeGachaLoad;

	/// <summary>
	/// Starts true. Only GetGachaImageTask sets it false, when both the download and the cache
	/// fail, and nothing here sets it back.
	/// </summary>
	bool isXmlLoadSuccess = true;
	/// <summary>
	/// GetGachaInfos replaces this with the cache load result, which may be null. OnDestroy nulls
	/// it.
	/// </summary>
	GachaDatas m_GachaDatas = new GachaDatas();
	public GachaDatas _GachaDatas { get { return m_GachaDatas; } set { m_GachaDatas = value; } }
	/// <summary>
	/// Reports through result exactly once per completed run. It reports false when the revision
	/// request fails or returns null, or when the detail list is empty. Otherwise it reports the
	/// detail request's flag after a refetch, or true on the cache path. Example: if the downloaded
	/// text equals the revision stored in the cached file, no detail list is requested.
	/// </summary>
	public IEnumerator GetGachaInfos(Action<bool> result)
	{
		var avatarInfos = new List<GachaInfo>();
		var equipInfos = new List<GachaInfo>();
		var attachInfos = new List<GachaInfo>();
		var voiceInfos = new List<GachaInfo>();
		var emotionInfos = new List<GachaInfo>();
		GachaInfo freeGachaInfo = null;

		var avatarDetailInfos = new List<GachaDetailInfo>();
		var equipDetailInfos = new List<GachaDetailInfo>();
		var attachDetailInfos = new List<GachaDetailInfo>();
		var voiceDetailInfos = new List<GachaDetailInfo>();
		var emotionDetailInfos = new List<GachaDetailInfo>();
		GachaDetailInfo freeDetailInfo = null;

		string loadText = null;
		string error = null;
		string revision = string.Empty;
		var getTargetUrl = GetGachaRevisionPath();

		// The revision request posts a one-byte body with a JSON content type; the callback only
		// captures the error and the text.
		yield return WWWUtil.LoadWWW((err, text) => {
			error = err;
			loadText = text;
		}, getTargetUrl, new byte[1], new Dictionary<string, string>() {
			{ WWWUtil.POST_HEADER_CONTENT_TYPE, WWWUtil.POST_HEADER_CONTENT_TYPE_JSON }
		}, 30f, 6);

		// The shop window's progress advances up to three times per run, and only when a shop
		// window exists.
		if ( ACShopWindowManager.Inst != null ) { ACShopWindowManager.Inst.NextProgress(); }

		if ( error != null ) {
			result(false);
			yield break;
		}

		if ( loadText == null ) {
			result(false);
			yield break;
		}

		// The whole response text is the revision. It is compared to the cached one by exact
		// string equality, so any change in the text, including whitespace, triggers a refetch.
		revision = loadText;
		// Comes back null when no cache file exists, and that null forces the refetch branch.
		m_GachaDatas = CommonUtilBase.LoadFromXml<GachaDatas>(Application.temporaryCachePath + GACHA_DATA_PATH);
		// A fresh list on every call keeps campaign entries from piling up across calls.
		m_CampaignGachaList = new List<GachaInfo>();

		//リビジョンが変わっていればガチャ情報を取り直す
		if ( m_GachaDatas == null || m_GachaDatas.revision != revision ) {
			bool getRes = false;
			var detailList = new List<GachaDetailInfo>();

			if ( ACShopWindowManager.Inst != null ) { ACShopWindowManager.Inst.NextProgress(); }

			// Requests the full detail list with empty category and type codes and page 0. The
			// callback copies entries into a local list before the result is checked.
			yield return GetGachaDetailList((infos, res) => {
				if ( infos != null ) {
					detailList.AddRange(infos);
				}
				getRes = res;
			}, GACHA_DETAIL_LIST_URI, string.Empty, string.Empty, 0, this);

			// Fails without touching the cached file. GetGachaDetailList also reports an empty
			// list as null, so this covers both network and empty responses.
			if ( detailList.Count <= 0 ) {
				result(false);
				yield break;
			}

			// Maps server category strings to enum values: "Equipment" becomes Equip and
			// "Accessory" becomes Item. Only the first Free entry is kept. Entries with unknown
			// categories go into no category array.
			if ( getRes ) {
				for ( int i = 0, cnt = detailList.Count; i < cnt; i++ ) {
					var detail = detailList[i];
					if ( detail.category == "Avatar" ) {
						detail.category_no = (int)GachaCategory.Avatar;
						avatarDetailInfos.Add(detail);
						avatarInfos.Add(new GachaInfo(detail));
					}
					else if ( detail.category == "Equipment" ) {
						detail.category_no = (int)GachaCategory.Equip;
						equipDetailInfos.Add(detail);
						equipInfos.Add(new GachaInfo(detail));
					}
					else if ( detail.category == "Accessory" ) {
						detail.category_no = (int)GachaCategory.Item;
						attachDetailInfos.Add(detail);
						attachInfos.Add(new GachaInfo(detail));
					}
					else if ( detail.category == GachaCategory.Free.ToString() ) {
						detail.category_no = (int)GachaCategory.Free;
						if ( freeDetailInfo == null ) {
							freeDetailInfo = detail;
							freeGachaInfo = new GachaInfo(detail);
						}
					}
					else if ( detail.category == "Voice" ) {
						detail.category_no = (int)GachaCategory.Voice;
						voiceDetailInfos.Add(detail);
						voiceInfos.Add(new GachaInfo(detail));
					}
					else if ( detail.category == "Emotion" ) {
						detail.category_no = (int)GachaCategory.Emotion;
						emotionDetailInfos.Add(detail);
						emotionInfos.Add(new GachaInfo(detail));
					}

					//キャンペーンガチャ
					if ( detail.campaign_flag ) {
						// Checked after, and apart from, the category chain, so a flagged entry
						// shows up both in its category array and here as a separate GachaInfo
						// object. Flagged entries with unknown categories, or later Free entries,
						// still land here.
						m_CampaignGachaList.Add(new GachaInfo(detail));
					}
				}

				if ( m_GachaDatas == null ) {
					m_GachaDatas = new GachaDatas();
				}
				// Storing the new revision makes the next call with the same revision text take
				// the cache path. SaveGachaData then writes the data to disk.
				m_GachaDatas.SetData(revision,
					avatarInfos.ToArray(), equipInfos.ToArray(), attachInfos.ToArray(), voiceInfos.ToArray(), emotionInfos.ToArray(),
					freeGachaInfo,
					avatarDetailInfos.ToArray(), equipDetailInfos.ToArray(), attachDetailInfos.ToArray(), voiceDetailInfos.ToArray(), emotionDetailInfos.ToArray());
				SaveGachaData();
			}

			if ( ACShopWindowManager.Inst != null ) { ACShopWindowManager.Inst.NextProgress(); }
			// On the refetch path the campaign list comes from the fresh details, and the
			// cached-array loops below are skipped.
			result(getRes);
			yield break;
		}

		//キャッシュからキャンペーンガチャを集める
		for ( int i = 0, cnt = m_GachaDatas.avatarGachaInfos.Length; i < cnt; i++ ) {
			var info = m_GachaDatas.avatarGachaInfos[i];
			if ( info != null && info.campaign_flag ) {
				m_CampaignGachaList.Add(info);
			}
		}
		for ( int i = 0, cnt = m_GachaDatas.equipGachaInfos.Length; i < cnt; i++ ) {
			var info = m_GachaDatas.equipGachaInfos[i];
			if ( info != null && info.campaign_flag ) {
				m_CampaignGachaList.Add(info);
			}
		}
		for ( int i = 0, cnt = m_GachaDatas.itemGachaInfos.Length; i < cnt; i++ ) {
			var info = m_GachaDatas.itemGachaInfos[i];
			if ( info != null && info.campaign_flag ) {
				m_CampaignGachaList.Add(info);
			}
		}
		for ( int i = 0, cnt = m_GachaDatas.voiceGachaInfos.Length; i < cnt; i++ ) {
			var info = m_GachaDatas.voiceGachaInfos[i];
			if ( info != null && info.campaign_flag ) {
				m_CampaignGachaList.Add(info);
			}
		}
		for ( int i = 0, cnt = m_GachaDatas.emotionGachaInfos.Length; i < cnt; i++ ) {
			var info = m_GachaDatas.emotionGachaInfos[i];
			if ( info != null && info.campaign_flag ) {
				m_CampaignGachaList.Add(info);
			}
		}
		// The free gacha is a single object rather than an array, so it needs its own null check.
		if ( m_GachaDatas.freeGachaInfos != null && m_GachaDatas.freeGachaInfos.campaign_flag ) {
			m_CampaignGachaList.Add(m_GachaDatas.freeGachaInfos);
		}

		result(true);
	}

	/// <summary>
	/// Serializes m_GachaDatas as UTF-8 XML and overwrites the cache file. On any exception it
	/// disposes the writer and deletes the file, swallowing errors from both steps. The next
	/// GetGachaInfos then finds no cache and refetches instead of reading a partial file.
	/// </summary>
	public void SaveGachaData()
	{
		XmlSerializer serializer = null;
		string temporaryCachePath = Application.temporaryCachePath;
		string path = temporaryCachePath + GACHA_DATA_PATH;
		StreamWriter writer = null;
		try {
			XmlSerializerNamespaces Namespace = new XmlSerializerNamespaces();
			writer = new StreamWriter(path, false, Encoding.UTF8);
			serializer = new XmlSerializer(typeof(GachaDatas));
			serializer.Serialize(writer, m_GachaDatas, Namespace);
			writer.Close();
		}
		catch ( Exception ) {
			try {
				if ( writer != null ) { writer.Dispose(); }
			}
			catch {
			}
			try {
				System.IO.File.Delete(path);
			}
			catch {
			}
		}
	}

	private void Awake()
	{
		inst = this;
	}
	/// <summary>
	/// Unity calls Awake during AddComponent on an active GameObject, so inst already points to the
	/// new component when Create returns.
	/// </summary>
	public static GachaWindowManager Create()
	{
		GachaWindowManager ins = new GameObject("GACHA_WINDOW_MANAGER").AddComponent<GachaWindowManager>();

		return ins;
	}
	/// <summary>
	/// アバター
	/// </summary>
	/// <param name="res"></param>
	/// <param name="gacha_icon_id2"></param>
	public static void CreateAvatarGacha(Action<GameConstants.WindowResult> res, int? gacha_icon_id2)
	{
		if ( inst == null ) { return; }
		// Finds the detail by icon id through GachaDatas, then confirms that a matching avatar
		// info exists. If either lookup fails, the window opens with no preselected gacha.
		GachaDetailInfo detail = gacha_icon_id2.HasValue ? inst.m_GachaDatas.GetAvatarGachaDetailToIconID(gacha_icon_id2.Value) : null;
		var gacha_id = (int?)null;
		if ( detail != null ) {
			var avatar_info = Array.Find(inst.m_GachaDatas.avatarGachaInfos, item => item.gacha_id == detail.gacha_id);
			if ( avatar_info != null ) {
				gacha_id = avatar_info.gacha_id;
			}
		}
		GachaWindow.Create(ww => {
			res(ww);
		}, inst.m_GachaDatas.avatarGachaInfos, gacha_id, StringTable.GetStringTable(StringTable.TableData.GACHA_TITLE_AVATAR));
	}

	/// <summary>
	/// 装備
	/// </summary>
	/// <param name="res"></param>
	/// <param name="gacha_icon_id2"></param>
	public static void CreateEquipGacha(Action<GameConstants.WindowResult> res, int? gacha_icon_id2)
	{
		if ( inst == null ) { return; }
		var equip_cc = inst.m_GachaDatas;
		// The extra null test makes a null argument match nothing. Example: with gacha_icon_id2
		// null, (null ?? 0) is 0 and would equal a detail whose icon id is 0, but the second
		// clause is false.
		var detail = Array.Find(inst.m_GachaDatas.equipGachaDetailInfos, item => item.gacha_icon_id2 == (gacha_icon_id2 ?? 0) && gacha_icon_id2 != null);
		int? gacha_id = (int?)null;
		if ( detail != null ) {
			gacha_id = detail.gacha_id;
		}
		GachaWindow.Create(w_res => {
			res(w_res);
		}, equip_cc.equipGachaInfos, gacha_id, StringTable.GetStringTable(StringTable.TableData.GACHA_TITLE_EQUIP));
	}

	/// <summary>
	/// アタッチアイテム
	/// </summary>
	/// <param name="res"></param>
	/// <param name="gacha_icon_id2"></param>
	public static void CreateItemGacha(Action<GameConstants.WindowResult> res, int? gacha_icon_id2)
	{
		if ( inst == null ) { return; }
		var item_cc = inst.m_GachaDatas;
		// Same icon-id match as the equipment helper, applied to the accessory detail infos.
		var detail = Array.Find(inst.m_GachaDatas.itemGachaDetailInfos, item => item.gacha_icon_id2 == (gacha_icon_id2 ?? 0) && gacha_icon_id2 != null);
		int? gacha_id = (int?)null;
		if ( detail != null ) {
			gacha_id = detail.gacha_id;
		}
		GachaWindow.Create(w_res => {
			res(w_res);
		}, item_cc.itemGachaInfos, gacha_id, StringTable.GetStringTable(StringTable.TableData.GACHA_TITLE_ATTACH));
	}
	/// <summary>
	/// フリーガチャ
	/// </summary>
	/// <param name="res"></param>
	public static void CreateFreeGacha(Action<GameConstants.WindowResult> res)
	{
		if ( inst == null ) { return; }
		// Passes the single free gacha info, which is null if the list had no Free entry.
		FreeGachaWindow.Create(w_res => {
			res(w_res);
		}, inst.m_GachaDatas.freeGachaInfos);
	}
	/// <summary>
	/// キャンペーンガチャ
	/// </summary>
	/// <param name="res"></param>
	public static void CreateCampaignGacha(Action<GameConstants.WindowResult> res)
	{
		if ( inst == null ) { return; }
		// Gets a copied array of campaign infos and no preselected gacha id.
		GachaWindow.Create(w_res => {
			res(w_res);
		}, inst.CampaignGachaInfos, null, StringTable.GetStringTable(StringTable.TableData.GACHA_TITLE_LIMITED));
	}

	/// <summary>
	/// Searches the avatar, equipment and accessory arrays in that order and opens the first match.
	/// Voice, emotion, free and campaign data are not searched. With no match, or with inst null,
	/// it reports Cancel right away.
	/// </summary>
	public static void CreateGachaFromGachaID(Action<GameConstants.WindowResult> res, int gacha_id)
	{
		if(inst != null) {
			var avatarGachaInfo = Array.Find(inst._GachaDatas.avatarGachaInfos, item => item.gacha_id == gacha_id);
			if(avatarGachaInfo != null) {
				GachaWindow.Create(w_res => {
					res(w_res);
				}, inst._GachaDatas.avatarGachaInfos, gacha_id, StringTable.GetStringTable(StringTable.TableData.GACHA_TITLE_AVATAR));
				return;
			}
			var equipGachaInfo = Array.Find(inst._GachaDatas.equipGachaInfos, item => item.gacha_id == gacha_id);
			if(equipGachaInfo != null) {
				GachaWindow.Create(w_res => {
					res(w_res);
				}, inst._GachaDatas.equipGachaInfos, gacha_id, StringTable.GetStringTable(StringTable.TableData.GACHA_TITLE_EQUIP));
				return;
			}
			var itemGachaInfo = Array.Find(inst._GachaDatas.itemGachaInfos, item => item.gacha_id == gacha_id);
			if(itemGachaInfo != null) {
				GachaWindow.Create(w_res => {
					res(w_res);
				}, inst._GachaDatas.itemGachaInfos, gacha_id, StringTable.GetStringTable(StringTable.TableData.GACHA_TITLE_ATTACH));
				return;
			}
		}
		//該当するガチャが無い
		res(GameConstants.WindowResult.Cancel);
	}
	/// <summary>
	/// ガチャの数を取得する
	/// </summary>
	/// <param name="dst"></param>
	/// <param name="category_code"></param>
	/// <param name="type_code"></param>
	/// <param name="monoBehaviour"></param>
	/// <returns></returns>
	public static IEnumerator GetGachaCount(Action<GachaAllCount, bool> dst,
		string category_code,
		string type_code,
		MonoBehaviour monoBehaviour)
	{
		// Category and type codes are appended to the query as given. The connect dialog is
		// removed before the callback, whether the request succeeded or failed.
		var packetGet = WWWUtil.GetWebAPIRequestParamBase() +
			"&category=" + category_code +
			"&type=" + type_code;
		string _wwwText = null;
		string _wwwError = null;
		yield return monoBehaviour.StartCoroutine(WWWUtil.WebAPIRequestTask((text, error, status) => {
			_wwwText = text;
			_wwwError = error;
		}, GameConstants.WebAPIHttpHost, "ac/shop/gacha_count.api", packetGet, monoBehaviour));
		var bad = _wwwText == null || _wwwError != null;
		CommonUtilBase.DeleteConnectDialog();

		if(bad) {
			dst(null, false);
		}
		else {
			var json = new JSONObject(_wwwText);
			var gachaAllCount = new GachaAllCount();
			gachaAllCount.SetData(json);
			dst(gachaAllCount, true);
		}
	}

	/// <summary>
	/// ガチャ情報を取得する
	/// </summary>
	/// <param name="dst"></param>
	/// <param name="category_code"></param>
	/// <param name="type_code"></param>
	/// <param name="page"></param>
	/// <param name="monoBehaviour"></param>
	/// <returns></returns>
	public static IEnumerator GetGachaList(Action<GachaInfo[], bool> dst,
		string category_code,
		string type_code,
		int page,
		MonoBehaviour monoBehaviour)
	{

		// An empty JSON list is reported as (null, false), the same as a network error, so callers
		// cannot tell the two apart.
		var packetGet = WWWUtil.GetWebAPIRequestParamBase() +
			"&category=" + category_code +
			"&type=" + type_code +
			"&page=" + page;

		string _wwwText = null;
		string _wwwError = null;
		yield return monoBehaviour.StartCoroutine(WWWUtil.WebAPIRequestTask((text, error, status) => {
			_wwwText = text;
			_wwwError = error;
		}, GameConstants.WebAPIHttpHost, "ac/shop/gacha_list.api", packetGet, monoBehaviour));
		var bad = _wwwText == null || _wwwError != null;
		CommonUtilBase.DeleteConnectDialog();

		if(bad) {
			dst(null, false);
			yield break;
		}

		var json = new JSONObject(_wwwText);
		var count = json.list.Count;
		GachaInfo[] gachaInfos;
		if(count > 0) {
			gachaInfos = new GachaInfo[count];
			for(int i = 0; i < count; i++) {
				var info = json.list[i] as JSONObject;
				gachaInfos[i] = new GachaInfo();
				gachaInfos[i].SetData(info);
			}
			dst(gachaInfos, true);
		}
		else {
			dst(null, false);
		}
	}

	/// <summary>
	/// ガチャの詳細リストを取得する
	/// </summary>
	/// <param name="dst"></param>
	/// <param name="uri"></param>
	/// <param name="category_code"></param>
	/// <param name="type_code"></param>
	/// <param name="page"></param>
	/// <param name="monoBehaviour"></param>
	/// <returns></returns>
	public static IEnumerator GetGachaDetailList(Action<GachaDetailInfo[], bool>
			dst, string uri,
			string category_code,
			string type_code,
			int page,
			MonoBehaviour monoBehaviour)
	{
		// Same request and parse pattern as GetGachaList, but the API path comes from the caller
		// and the items become GachaDetailInfo.
		var packetGet = WWWUtil.GetWebAPIRequestParamBase() +
		"&category=" + category_code +
		"&type=" + type_code +
		"&page=" + page;

		string _wwwText = null;
		string _wwwError = null;
		yield return monoBehaviour.StartCoroutine(WWWUtil.WebAPIRequestTask((text, error, status) => {
			_wwwText = text;
			_wwwError = error;
		}, GameConstants.WebAPIHttpHost, uri, packetGet, monoBehaviour));
		var bad = _wwwText == null || _wwwError != null;
		CommonUtilBase.DeleteConnectDialog();

		if(bad) {
			dst(null, false);
			yield break;
		}

		var json = new JSONObject(_wwwText);
		var count = json.list.Count;
		GachaDetailInfo[] gachaInfos;
		if(count > 0) {
			gachaInfos = new GachaDetailInfo[count];
			for(int i = 0; i < count; i++) {
				var info = json.list[i] as JSONObject;
				gachaInfos[i] = new GachaDetailInfo();
				gachaInfos[i].SetData(info);
			}
			dst(gachaInfos, true);
		}
		else {
			dst(null, false);
		}
	}

	/// <summary>
	/// ガチャの販売ステータスを取得する
	/// </summary>
	/// <param name="dst"></param>
	/// <param name="uri"></param>
	/// <param name="gacha_id"></param>
	/// <param name="monoBehaviour"></param>
	/// <returns></returns>
	public static IEnumerator GetGachaSaleStatus(Action<GachaSaleStatus, bool>
			dst, string uri,
			int gacha_id,
			MonoBehaviour monoBehaviour)
	{
		// The whole JSON object goes to GachaSaleStatus.SetData. The list count only serves as an
		// emptiness check.
		var packetGet = WWWUtil.GetWebAPIRequestParamBase() +
		"&gacha_id=" + gacha_id;

		string _wwwText = null;
		string _wwwError = null;
		yield return monoBehaviour.StartCoroutine(WWWUtil.WebAPIRequestTask((text, error, status) => {
			_wwwText = text;
			_wwwError = error;
		}, GameConstants.WebAPIHttpHost, uri, packetGet, monoBehaviour));
		var bad = _wwwText == null || _wwwError != null;
		CommonUtilBase.DeleteConnectDialog();

		if(bad) {
			dst(null, false);
			yield break;
		}

		var json = new JSONObject(_wwwText);
		var count = json.list.Count;
		if(count > 0) {
			var info = new GachaSaleStatus();
			info.SetData(json);
			dst(info, true);
		}
		else {
			dst(null, false);
		}
	}

	/// <summary>
	/// フリーガチャの情報を取得する
	/// </summary>
	/// <returns></returns>
	public static Coroutine GetFreeGachaInfo(Action<GachaInfo, bool> dst)
	{
		// Runs on NetManager.inst instead of a caller's component and asks for page 1 of the Free
		// category. It hands back only the first entry and passes the request flag through, so an
		// empty list gives (null, false).
		return NetManager.inst.StartCoroutine(GetGachaList((infos, res) => {
			GachaInfo free_info = null;
			if(infos != null) {
				if(infos.Length > 0) {
					free_info = infos[0];
				}
			}
			dst(free_info, res);
		}, GachaCategory.Free.ToString(), string.Empty, 1, NetManager.inst));
	}

	/// <summary>
	/// 購入を実行する
	/// </summary>
	/// <param name="dst"></param>
	/// <param name="gacha_id"></param>
	/// <param name="gacha_set"></param>
	/// <param name="codeType"></param>
	/// <param name="monoBehaviour"></param>
	/// <returns></returns>
	public static IEnumerator PurchaseExec(Action<GachaPurchaseInfo> dst,
				int gacha_id,
				GachaSet gacha_set,
				string codeType,
				MonoBehaviour monoBehaviour)
	{
		// Passes two extra arguments, 0 and 3600f, that the other requests here omit, and does not
		// remove the connect dialog. The callback receives an info object on every completed run,
		// never null.
		GachaPurchaseInfo info = new GachaPurchaseInfo();
		var packetGet = WWWUtil.GetWebAPIRequestParamBase() +
		"&gacha_id=" + gacha_id +
		"&set_id=" + gacha_set.set_id +
		"&pay_type=" + codeType;

		string _wwwText = null;
		string _wwwError = null;
		yield return monoBehaviour.StartCoroutine(WWWUtil.WebAPIRequestTask((text, error, status) => {
			_wwwText = text;
			_wwwError = error;
		}, GameConstants.WebAPIHttpHost, "ac/shop/gacha_buy.api", packetGet, monoBehaviour, 0, 3600f));
		var bad = _wwwText == null || _wwwError != null;

		if ( bad ) {
			// A failed request marks purchase_code with the text "null" before the response is
			// parsed.
			info.purchase_code = "null";
		}

		var json = new JSONObject(_wwwText);
		info.SetData(json);
		dst(info);
	}

	/// <summary>
	/// ガチャの詳細情報を取得する
	/// </summary>
	/// <param name="dst"></param>
	/// <param name="gacha_id"></param>
	/// <param name="monoBehaviour"></param>
	/// <returns></returns>
	public static IEnumerator GetGachaDetailInfo(Action<GachaDetailInfo, bool> dst,
			int gacha_id,
			MonoBehaviour monoBehaviour)
	{
		// Has no emptiness check: any response without an error is parsed into a GachaDetailInfo
		// and reported as success.
		var packetGet = WWWUtil.GetWebAPIRequestParamBase() +
		"&gacha_id=" + gacha_id;

		string _wwwText = null;
		string _wwwError = null;
		yield return monoBehaviour.StartCoroutine(WWWUtil.WebAPIRequestTask((text, error, status) => {
			_wwwText = text;
			_wwwError = error;
		}, GameConstants.WebAPIHttpHost, "ac/shop/gacha.api", packetGet, monoBehaviour));
		var bad = _wwwText == null || _wwwError != null;

		if(bad) {
			dst(null, false);
		}
		else {
			GachaDetailInfo info = new GachaDetailInfo();
			var json = new JSONObject(_wwwText);
			info.SetData(json);
			dst(info, true);
		}
	}

	/// <summary>
	/// ガチャの景品リストを出力する
	/// </summary>
	/// <param name="dst"></param>
	/// <param name="gacha_id"></param>
	/// <param name="page"></param>
	/// <param name="isAll"></param>
	/// <param name="monoBehaviour"></param>
	/// <returns></returns>
	public static IEnumerator GetGachaPrizeList(Action<GachaPrize[], bool> dst,
			int gacha_id,
			int page,
			bool isAll,
			MonoBehaviour monoBehaviour)
	{
		// The isAll flag is sent as 1 or 0.
		var packetGet = WWWUtil.GetWebAPIRequestParamBase() +
		"&gacha_id=" + gacha_id +
		"&page=" + page +
		"&is_all=" + (isAll ? 1 : 0);

		string _wwwText = null;
		string _wwwError = null;
		yield return monoBehaviour.StartCoroutine(WWWUtil.WebAPIRequestTask((text, error, status) => {
			_wwwText = text;
			_wwwError = error;
		}, GameConstants.WebAPIHttpHost, "ac/shop/gacha_prize_list.api", packetGet, monoBehaviour));
		var bad = _wwwText == null || _wwwError != null;

		if(bad) {
			dst(null, false);
			yield break;
		}

		var json = new JSONObject(_wwwText);

		var count = json.list.Count;

		GachaPrize[] gachaInfos;
		if(count > 0) {
			gachaInfos = new GachaPrize[count];
			for(int i = 0; i < count; i++) {
				var info = json.list[i] as JSONObject;
				gachaInfos[i] = new GachaPrize();
				gachaInfos[i].SetData(info);
			}
			dst(gachaInfos, true);
		}
		else {
			dst(null, false);
		}
	}

	/// <summary>
	/// コイン情報を取得
	/// </summary>
	/// <param name="dst"></param>
	/// <param name="monoBehaviour"></param>
	/// <returns></returns>
	public static IEnumerator GetCoinInfo(Action<int, bool> dst, MonoBehaviour monoBehaviour)
	{
		// On a request error the callback gets zero coins and false.
		var info = new MyPageCoinInfo();
		yield return monoBehaviour.StartCoroutine(MyPageCoinInfo.Request(info, monoBehaviour));
		if(info.IsRequestError) dst(0, false);
		else dst(info.Coin, true);
	}

	/// <summary>
	/// コインとポイントを取得
	/// </summary>
	/// <param name="dst"></param>
	/// <param name="monoBehaviour"></param>
	/// <returns></returns>
	public static IEnumerator GetCoinInfo(Action<int, int, bool> dst, MonoBehaviour monoBehaviour)
	{
		var info = new MyPageCoinInfo();
		yield return monoBehaviour.StartCoroutine(MyPageCoinInfo.Request(info, monoBehaviour));
		// Same as the single-value overload, but also returns the gacha points; both numbers are
		// zero on error.
		if(info.IsRequestError) dst(0, 0, false);
		else dst(info.Coin, info.GachaPoint, true);
	}

	/// <summary>
	/// The coroutine runs on this manager, so it stops if the manager is destroyed while the web
	/// view is open.
	/// </summary>
	public Coroutine CreateCoinBuyPage(GameObject off_obj, string call_name)
	{
		return StartCoroutine(createCoinBuyPage(off_obj, call_name));
	}

	public IEnumerator createCoinBuyPage(GameObject off_obj, string call_name)
	{
		// Hides the calling window while the web shop view exists. It polls once per frame until
		// Unity reports the view object destroyed. Then it reactivates the window and sends it
		// call_name, for example NON_BUY_ERROR_MESSAGE to reread the coin count.
		off_obj.SetActive(false);

		var webView = WebViewShopWindow.LoginWebShop(URL_BUYCOIN_PAGE, -50f);
		while(webView) { yield return null; }

		off_obj.SetActive(true);
		off_obj.SendMessage(call_name);
	}
	/// <summary>
	/// ガチャの景品取得テスク(おまけステータス込み)
	/// </summary>
	/// <param name="dst"></param>
	/// <param name="gProduct"></param>
	/// <returns></returns>
	public static IEnumerator GachaProductAddStatusGetTask(Action<bool, InventoryListResponsePacket.AdditionalStatus_New[]> dst,
		GachaProductObtain gProduct)
	{
		// Returns (false, null) without a request when the platform setting says to skip these
		// extra stats, or the item is unknown, or it is not a random-status item.
		var itemElem = GlobalResources.GLOBAL_RESOURCES.itemData.find(gProduct.game_id);
		if(TorrelixSetting.Instance.GetDataOnPlatform().IgnoreGachaAddStatus
			|| itemElem == null || !itemElem.isRandomStatusItem) {
			dst(false, null);
			yield break;
		}

		InventoryListResponsePacket.AdditionalStatus_New[] addStatusInfos = null;
		bool isReceivedAddStatus = false;
		// When logged in, the request includes the current character number; at the title screen
		// it does not. In both cases only a GAMEAPIRESULT_OK result counts as received.
		if(NetManager.inst.isLogin) {
			yield return CommonApi.ShopRandomStatusProductGain((result, statuses) => {
				if(result == ServerApiResult.GAMEAPIRESULT_OK) {
					addStatusInfos = statuses;
					isReceivedAddStatus = true;
				}
			}, AccountInfo.inst, gProduct.product_id, PlayerController.inst.playerStatus.charaNo);
		}
		else {
			yield return CommonApi.ShopRandomStatusProductGainAtTitle((result, statuses) => {
				if(result == ServerApiResult.GAMEAPIRESULT_OK) {
					addStatusInfos = statuses;
					isReceivedAddStatus = true;
				}
			}, AccountInfo.inst, gProduct.product_id);
		}

		dst(isReceivedAddStatus, addStatusInfos);
	}
	/// <summary>
	/// ガチャ画像の情報を取得し、キャッシュに保存する
	/// </summary>
	/// <returns></returns>
	public IEnumerator GetGachaImageTask()
	{
		// Languages not listed leave langPath empty, so the cache path and the URL are built
		// without a language code.
		string langPath = string.Empty;
		switch(StringTable.languageType) {
			case LanguageType.English:
				langPath = "lang_en";
				break;
			case LanguageType.Japanese:
				langPath = "lang_jp";
				break;
			case LanguageType.TraditionalChinese:
				langPath = "lang_tw";
				break;
			case LanguageType.Korean:
				langPath = "lang_kr";
				break;
		}

		// Example: the cache root plus "\image.xml", "lang_en" and "_" gives a file named
		// "image.xmllang_en_" in the cache folder.
		var cachePath = Application.temporaryCachePath + IMG_CHACHE_PATH + langPath + IMG_CHACHE_SEPARATOR;
		chacheImagesClass = null;
		chacheImagesClass = LoadChacheXML(cachePath);

		string wwwError = null;
		// The image list URL is GameConstants.WebResURL followed directly by the language code.
		var url = string.Format(GACHA_IMAGE_URL_FORMAT, GameConstants.WebResURL, langPath);

		yield return WWWUtil.LoadWWW((error, text) => {
			wwwError = error;
			loadXmlText = text;
		}, url, new byte[1], new Dictionary<string, string>() {
			{ WWWUtil.POST_HEADER_CONTENT_TYPE, WWWUtil.POST_HEADER_CONTENT_TYPE_JSON }
		}, 30f, 6);

		gachaImagesClass = null;
		// A failed download keeps the cached array and leaves gachaImagesClass null. It marks the
		// load as failed only when there is no cache either.
		if(loadXmlText == null) {
			if(chacheImagesClass == null) {
				isXmlLoadSuccess = false;
			}
			yield break;
		}

		// The text is written to the cache only if it parses, so an unparsable download never
		// replaces an existing cache file.
		gachaImagesClass = DeserializeAdsPathClass(loadXmlText);
		if(gachaImagesClass != null) {
			SaveXmlSetting(cachePath, loadXmlText, langPath);
		}
	}

	/// <summary>
	/// Ignores null or empty text. An existing file is overwritten. Otherwise a directory named
	/// after the cache name and language code, without the separator, is created under the cache
	/// root, and then the file is created and written. On any exception it clears chacheImagesClass
	/// and deletes the file.
	/// </summary>
	void SaveXmlSetting(string path, string text, string end)
	{
		if(text == null)
			return;

		if(text == string.Empty)
			return;

		FileStream writer = null;

		try {
			if(System.IO.File.Exists(path)) {
				System.IO.File.WriteAllText(path, text);
			}
			else {
				Directory.CreateDirectory(Application.temporaryCachePath + IMG_CHACHE_PATH + end);
				writer = System.IO.File.Create(path);
				writer.Close();
				System.IO.File.WriteAllText(path, text);
			}
		}
		catch(Exception) {
			chacheImagesClass = null;
			System.IO.File.Delete(path);
		}
	}

	/// <summary>
	/// Returns null when the file is missing or its text does not parse.
	/// </summary>
	GachaImagesClass[] LoadChacheXML(string path)
	{
		GachaImagesClass[] arr = null;
		if(System.IO.File.Exists(path)) {
			string xml_text_str = System.IO.File.ReadAllText(path);
			arr = DeserializeAdsPathClass(xml_text_str);
		}
		return arr;
	}


	/// <summary>
	/// GachaImagesClassへ変換
	/// </summary>
	/// <param name="xml_text"></param>
	private GachaImagesClass[] DeserializeAdsPathClass(string xml_text)
	{
		// Returns null for null or empty text and for any exception during parsing. The reader has
		// no XmlResolver and ignores DTDs, so external resources and DTDs are not processed.
		GachaImagesClass[] arr = null;

		if(xml_text == string.Empty)
			return null;

		if(xml_text == null)
			return null;

		try {
			XmlSerializer serializer = new XmlSerializer(typeof(GachaImagesClass[]));
			var reader = new XmlTextReader(new StringReader(xml_text));
			reader.XmlResolver = null;
			reader.DtdProcessing = DtdProcessing.Ignore;
			arr = ((GachaImagesClass[])serializer.Deserialize(reader));
		}
		catch(XmlException) {
			return null;
		}
		catch(Exception) {
			return null;
		}

		return arr;
	}

	//ガチャのリビジョンリスト取得
	public static string GetGachaRevisionPath()
	{
		// On the development server, the configured URL is used, or the test URL when none is
		// configured. Elsewhere, a configured URL is used unless it is null or equals the test
		// URL; otherwise the language picks the URL, with English as the default. Example: a
		// production build configured with the test URL gets the language URL instead.
		var path = TorrelixSetting.Instance.GachaRevisionTextUrl;
		string bpath = null;
		if(GameSystemBase.isDevelopServer == true) {
			if(path != null) {
				bpath = path;
			}
			else {
				bpath = GACHA_REVISION_TEXT_PATH_TEST;
			}
		}
		else if(path != null && path != GACHA_REVISION_TEXT_PATH_TEST) {
			bpath = path;
		}
		else {
			switch(StringTable.languageType) {
				case LanguageType.English:
					bpath = GACHA_REVISION_TEXT_PATH_EN;
					break;
				case LanguageType.Japanese:
					bpath = GACHA_REVISION_TEXT_PATH_JP;
					break;
				case LanguageType.TraditionalChinese:
					bpath = GACHA_REVISION_TEXT_PATH_TW;
					break;
				case LanguageType.Korean:
					bpath = GACHA_REVISION_TEXT_PATH_KR;
					break;
				default:
					bpath = GACHA_REVISION_TEXT_PATH_EN;
					break;
			}
		}
		return bpath;
	}

	private void OnDestroy()
	{
		// Clears the static instance, when it is still this one, so the Create* helpers stop once
		// it is destroyed; a newer instance is left in place.
		if ( inst == this ) {
			inst.m_GachaDatas = null;
			inst = null;
		}
	}
}
