/*
 * Helpers for the paid shop. They choose the revision file URLs by server and language, run
 * coroutines that call the web API and turn its JSON into shop model objects, keep a per-language
 * file cache of data and images, and build the date and tag strings shown on shop items. Each web
 * coroutine copies the callback's text and error into locals and waits for the request to finish.
 * It treats a null text or any error as failure before parsing with JSONObject and the model's
 * SetData. Results reach the caller through a callback rather than a return value, so the returned
 * IEnumerator must be run as a Unity coroutine. Cache paths join the temporary cache folder with
 * the current language suffix, so each language has its own cache.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using System.IO;
using UnityEngine.UI;

/// <summary>
/// 有償ショップ用の関数
/// </summary>
namespace PaidShop
{
	public static partial class PaidShopUtil
	{
		#region 定数
		/// <summary>
		/// 商品・ガチャ遷移用URI
		/// </summary>
		public const string URI_COURSE_PAGE = "/payment/course/";
		public const string URI_BUYCOIN_PAGE = "/payment/coin/";

		/// <summary>
		/// コースタイプコード
		/// </summary>
		public const string MONTHLY_COURSE_TYPE_CODE = "monthly_course_dummy";

		/// <summary>
		/// コースアイコン用スプライト名
		/// </summary>
		public const string COURSE_ICON_NAME = "book_red";

		/// <summary>
		/// 補充アイテム
		/// </summary>
		public const string PACK_ITEM_TYPE_CODE = "pack";

		/// <summary>
		/// ガチャリビジョンファイルURL
		/// </summary>
		public const string GACHA_REVISION_TEXT_PATH_TEST = "https://test-jp.game-shop.example/version/";
		/// <summary>
		/// Fixed per-language revision URLs. In the shown code GetGachaRevisionPath uses them only
		/// on a production server when the platform settings give no URL.
		/// </summary>
		public const string GACHA_REVISION_TEXT_PATH_JP = "https://game-shop-jp.example/version/";
		public const string GACHA_REVISION_TEXT_PATH_EN = "https://game-shop.example/version/";
		public const string GACHA_REVISION_TEXT_PATH_KR = "https://kr.game-shop.example/version/";
		public const string GACHA_REVISION_TEXT_PATH_TW = "https://tw.game-shop.example/version/";

		/// <summary>
		/// ガチャ画像リビジョンファイルURL
		/// </summary>
		public const string IMAGE_REVISION_TEXT_PATH_TEST = "https://test-jp.game-shop.example/resource_version/";
		/// <summary>
		/// Image counterparts of the gacha revision URLs, chosen by GetImageRevisionPath under the
		/// same rules.
		/// </summary>
		public const string IMAGE_REVISION_TEXT_PATH_JP = "https://game-shop-jp.example/resource_version/";
		public const string IMAGE_REVISION_TEXT_PATH_EN = "https://game-shop.example/resource_version/";
		public const string IMAGE_REVISION_TEXT_PATH_KR = "https://kr.game-shop.example/resource_version/";
		public const string IMAGE_REVISION_TEXT_PATH_TW = "https://tw.game-shop.example/resource_version/";

		/// <summary>
		/// 購入通信のタイムアウト
		/// </summary>
		private const float DOWNLOAD_TIME_OUT = 3600f;

		/// <summary>
		/// 家具カテゴリ
		/// </summary>
		public static readonly string PRODUCT_CATEGORY_FURNITURE = "furniture";

		/// <summary>
		/// 有償ガチャ情報のキャッシュファイル(キャッシュルートから、{0} は言語の末尾英字)
		/// </summary>
		private const string GACHA_INFO_DATAS_CACHE_PATH = "/PaidShop/{0}/GachaInfoDatas.dat";

		/// <summary>
		/// 画像のキャッシュフォルダ(キャッシュルートから、{0} は言語の末尾英字)
		/// </summary>
		private const string IMAGE_CACHE_ROOT_PATH = "/PaidShop/{0}/Image/";

		/// <summary>
		/// 改行に置き換える文字列
		/// </summary>
		private static readonly string replace_string = "REPLACE_STRING";
		#endregion
		#region プロパティ
		/// <summary>
		/// 言語による末尾英字
		/// </summary>
		public static string LanguageEndCode
		{
			// The suffix also names the cache folder in gachaInfoDatasCachePath and
			// imageCacheRootPath. It is read again on every access, so those paths follow the
			// current language.
			get { return CommonUtilBase.GetSuffixOnLocale(StringTable.languageType); }
		}
		/// <summary>
		/// データのキャッシュルートパス
		/// </summary>
		public static string cacheRootPath
		{
			get { return Application.temporaryCachePath; }
		}

		/// <summary>
		/// 有償ガチャ情報を格納するキャッシュファイルのパス
		/// </summary>
		public static string gachaInfoDatasCachePath
		{
			get
			{
				// The format string begins with a slash, so the result is the cache folder, then
				// /PaidShop/, the language suffix and /GachaInfoDatas.dat.
				return cacheRootPath + string.Format(GACHA_INFO_DATAS_CACHE_PATH, LanguageEndCode);
			}
		}

		/// <summary>
		/// 画像のキャッシュルートパス
		/// </summary>
		public static string imageCacheRootPath
		{
			get
			{
				// The result ends with a slash, so callers can append an image file name directly.
				return cacheRootPath + string.Format(IMAGE_CACHE_ROOT_PATH, LanguageEndCode);
			}
		}
		#endregion

		#region public関数
		/// <summary>
		/// カテゴリごとのヘルプ表記リンクの取得
		/// </summary>
		public static string GetHelpUrl(PaidShopCategory category)
		{
			// Help links come from the platform-specific settings; with no settings every category
			// yields an empty string.
			var data = TorrelixSetting.Instance.GetDataOnPlatform();
			if (data == null)
				return string.Empty;
			// A category with no case below falls through to the empty string, the same result as
			// missing settings.
			switch (category)
			{
				case PaidShopCategory.Pickup:
					return data.ACShopHelpUrlPickup;
				case PaidShopCategory.Shop:
					return data.ACShopHelpUrlShop;
				case PaidShopCategory.Other:
					return data.ACShopHelpUrlOther;
				case PaidShopCategory.ItemGacha:
					return data.ACShopHelpUrlItem;
				case PaidShopCategory.EquipGacha:
					return data.ACShopHelpUrlEquip;
				case PaidShopCategory.Beginner:
					return data.ACShopHelpUrlBeginner;
				case PaidShopCategory.AvatarGacha:
					return data.ACShopHelpUrlAvatar;
			}
			return string.Empty;
		}

		/// <summary>
		/// ガチャ用リビジョンファイルパスの取得
		/// </summary>
		public static string GetGachaRevisionPath
		{
			get
			{
				string GACHA_REVISION_TEXT_PATH = null;
				string url = TorrelixSetting.Instance.GachaRevisionTextUrl;

				// The configured URL wins on the development server whenever it is non-null. On
				// production it wins only when non-empty; otherwise the language table below
				// decides.
				if (GameSystemBase.isDevelopServer)
				{
					// On the development server an empty configured URL is still returned as is;
					// only a null URL falls back to the test address.
					if (url != null)
						GACHA_REVISION_TEXT_PATH = url;
					else
						GACHA_REVISION_TEXT_PATH = GACHA_REVISION_TEXT_PATH_TEST;
				}
				else if (url != null && url != string.Empty)
				{
					GACHA_REVISION_TEXT_PATH = url;
				}
				else
				{
					// Example: production server, no configured URL, English selected, which gives
					// GACHA_REVISION_TEXT_PATH_EN. A language without a case gives an empty
					// string, not null.
					switch (StringTable.languageType)
					{
						case LanguageType.Japanese:
							GACHA_REVISION_TEXT_PATH = GACHA_REVISION_TEXT_PATH_JP;
							break;
						case LanguageType.English:
							GACHA_REVISION_TEXT_PATH = GACHA_REVISION_TEXT_PATH_EN;
							break;
						case LanguageType.Korean:
							GACHA_REVISION_TEXT_PATH = GACHA_REVISION_TEXT_PATH_KR;
							break;
						case LanguageType.TraditionalChinese:
							GACHA_REVISION_TEXT_PATH = GACHA_REVISION_TEXT_PATH_TW;
							break;
						default:
							GACHA_REVISION_TEXT_PATH = string.Empty;
							break;
					}
				}

				return GACHA_REVISION_TEXT_PATH;
			}
		}

		/// <summary>
		/// ガチャ画像用リビジョンファイルパスの取得
		/// </summary>
		public static string GetImageRevisionPath
		{
			get
			{
				string IMAGE_REVISION_TEXT_PATH = null;
				string url = TorrelixSetting.Instance.GachaImageRevisionTextUrl;

				// Same decisions as GetGachaRevisionPath, but reading GachaImageRevisionTextUrl
				// and the IMAGE_* constants.
				if (GameSystemBase.isDevelopServer)
				{
					if (url != null)
						IMAGE_REVISION_TEXT_PATH = url;
					else
						IMAGE_REVISION_TEXT_PATH = IMAGE_REVISION_TEXT_PATH_TEST;
				}
				else if (url != null && url != string.Empty)
				{
					IMAGE_REVISION_TEXT_PATH = url;
				}
				else
				{
					switch (StringTable.languageType)
					{
						case LanguageType.Japanese:
							IMAGE_REVISION_TEXT_PATH = IMAGE_REVISION_TEXT_PATH_JP;
							break;
						case LanguageType.English:
							IMAGE_REVISION_TEXT_PATH = IMAGE_REVISION_TEXT_PATH_EN;
							break;
						case LanguageType.Korean:
							IMAGE_REVISION_TEXT_PATH = IMAGE_REVISION_TEXT_PATH_KR;
							break;
						case LanguageType.TraditionalChinese:
							IMAGE_REVISION_TEXT_PATH = IMAGE_REVISION_TEXT_PATH_TW;
							break;
						default:
							IMAGE_REVISION_TEXT_PATH = string.Empty;
							break;
					}
				}

				return IMAGE_REVISION_TEXT_PATH;
			}
		}

		/// <summary>
		/// ショップ利用可否確認通信開始
		/// </summary>
		/// <param name="result"></param>
		/// <returns></returns>
		/// <summary>ガチャが使えるか (プラットフォームの設定が AC ショップを外していない).</summary>
		public static bool IsEnableGacha()
		{
			// True unless the platform settings set IgnoreACShop.
			return !TorrelixSetting.Instance.GetDataOnPlatform().IgnoreACShop;
		}

		public static IEnumerator GetIsACShopMaintenance(Action<bool, string> result, MonoBehaviour mono)
		{
			string param = WWWUtil.GetWebAPIRequestParamBase();
			string _wwwText = null;
			string _wwwError = null;
			// The request runs as a nested coroutine on mono, and the callback's third argument is
			// ignored. The checks below run only after the request has finished.
			yield return mono.StartCoroutine(WWWUtil.WebAPIRequestTask((text, error, _) =>
			{
				_wwwText = text;
				_wwwError = error;
			}, GameConstants.WebAPIHttpHost, "getIsACAvailable", param, mono));

			// On failure the result is "not in maintenance" (false) with a non-null message. The
			// message is the request error, or an empty string when the text is null without an
			// error, so a non-null second argument marks failure.
			if (_wwwText == null || _wwwError != null)
			{
				result(false, _wwwError ?? string.Empty);
				yield break;
			}

			var json = new JSONObject(_wwwText);
			var list = json.ToDictionary();

			var isAvailable = false;
			try
			{
				// A missing "is_available" key, or a value bool.Parse rejects, throws here. It is
				// reported like a request failure, with the exception text as the message.
				isAvailable = bool.Parse(list["is_available"]);
			}
			catch (Exception e)
			{
				result(false, e.ToString());
				yield break;
			}

			// The shop is in maintenance when it is not available.
			result(!isAvailable, null);
		}

		/// <summary>
		/// ショップのリビジョン情報を取得（通信：ファイル）
		/// </summary>
		/// <param name="dest"></param>
		/// <returns></returns>
		public static IEnumerator GetShopRevision(Action<string, bool> dest)
		{
			string error = null;
			string webGachaRevision = null;
			// Downloads the revision file from GetGachaRevisionPath. This callback receives the
			// error first and the text second, the reverse of WebAPIRequestTask. It is yielded
			// directly, so it runs nested inside the caller's coroutine.
			yield return WWWUtil.LoadWWW((err, text) =>
			{
				error = err;
				webGachaRevision = text;
			}, GetGachaRevisionPath, new byte[1], new Dictionary<string, string>() { { "ACCEPT", "*/*" } }, 30f, 6);

			// dest gets the text and true only when there was no error and text arrived; any other
			// outcome gives null and false.
			if (error == null && webGachaRevision != null)
				dest(webGachaRevision, true);
			else
				dest(null, false);
		}

		/// <summary>
		/// ショップの画像リビジョン情報を取得（通信：ファイル）
		/// </summary>
		/// <param name="dest"></param>
		/// <returns></returns>
		public static IEnumerator GetShopImageRevision(Action<string, bool> dest)
		{
			string error = null;
			string imageRevision = null;
			// Same flow as GetShopRevision, but against GetImageRevisionPath.
			yield return WWWUtil.LoadWWW((err, text) =>
			{
				error = err;
				imageRevision = text;
			}, GetImageRevisionPath, new byte[1], new Dictionary<string, string>() { { "ACCEPT", "*/*" } },30f,6);

			if (error == null && imageRevision != null)
				dest(imageRevision, true);
			else
				dest(null, false);

		}

		/// <summary>
		/// ガチャリスト取得
		/// </summary>
		/// <param name="category_code"> カテゴリコード</param>
		/// <param name="type_code"> タイプコード</param>
		/// <returns></returns>
		public static IEnumerator GetGachaList(Action<GachaInfo[], bool> dst, string category_code, string type_code, int page, MonoBehaviour monoBehaviour)
		{
			// Query parameters are appended to the base parameters. Example: category "a", type
			// "b", page 2 gives "&category_code=a&type_code=b&page=2".
			var param = WWWUtil.GetWebAPIRequestParamBase() + "&category_code=" + category_code + "&type_code=" + type_code + "&page=" + page;
			string _wwwText = null;
			string _wwwError = null;
			yield return monoBehaviour.StartCoroutine(WWWUtil.WebAPIRequestTask((text, error, _) =>
			{
				_wwwText = text;
				_wwwError = error;
			}, GameConstants.WebAPIHttpHost, "getGachaList", param, monoBehaviour)
			);

			var gotJSon = _wwwText != null && _wwwError == null;
			if (!gotJSon)
			{
				dst(null, false);
				yield break;
			}

			JSONObject json = new JSONObject(_wwwText);
			// json.list holds the top-level elements. Each element becomes one GachaInfo through
			// SetData, in the order the server sent them.
			var listCount = json.list.Count;

			GachaInfo[] datas = new GachaInfo[listCount];

			for (var i = 0; i < listCount; ++i)
			{
				var data = json.list[i];

				datas[i] = new GachaInfo();
				datas[i].SetData(data);
			}

			// An empty list is reported exactly like a failed request, as null and false.
			if (listCount > 0)
				dst(datas, true);
			else
				dst(null, false);
		}

		/// <summary>
		/// ガチャ詳細リスト取得
		/// </summary>
		/// <param name="category_code"> カテゴリコード</param>
		/// <param name="type_code"> タイプコード</param>
		/// <returns></returns>
		public static IEnumerator GetGachaDetailList(Action<List<GachaDetailInfo>, bool> dst, string category_code, string type_code, int page, MonoBehaviour monoBehaviour)
		{
			var param = WWWUtil.GetWebAPIRequestParamBase() + "&category_code=" + category_code + "&type_code=" + type_code + "&page=" + page;
			string _wwwText = null;
			string _wwwError = null;
			yield return monoBehaviour.StartCoroutine(WWWUtil.WebAPIRequestTask((text, error, _) => {
				_wwwText = text;
				_wwwError = error;
			}, GameConstants.WebAPIHttpHost, "getGachaDetailList", param, monoBehaviour)
			);

			var gotJSon = _wwwText != null && _wwwError == null;
			if (!gotJSon)
			{
				dst(null, false);
				yield break;
			}

			// The failure path returns before this line, so the connect dialog is removed here
			// only after a successful response.
			CommonUtilBase.DeleteConnectDialog();

			JSONObject json = new JSONObject(_wwwText);

			var listCount = json.list.Count;
			var result = new List<GachaDetailInfo>(listCount);

			for (var i = 0; i < listCount; ++i)
			{
				var data = json.list[i];

				GachaDetailInfo detailInfo = new GachaDetailInfo();
				detailInfo.SetData(data);

				result.Add(detailInfo);
			}

			// Unlike GetGachaList, an empty response still counts as success and delivers an empty
			// list.
			dst(result, true);
		}

		/// <summary>
		/// 商品リスト取得
		/// </summary>
		/// <param name="dst"></param>
		/// <param name="monoBehaviour"></param>
		/// <returns></returns>
		public static IEnumerator GetProduct(Action<List<ProductData>, bool> dst, MonoBehaviour monoBehaviour)
		{
			var param = WWWUtil.GetWebAPIRequestParamBase();
			string _wwwText = null;
			string _wwwError = null;
			// This is yielded directly rather than through StartCoroutine. Unity runs a yielded
			// IEnumerator as a nested coroutine, so the method still waits for the request.
			yield return WWWUtil.WebAPIRequestTask((text, error, _) =>
			{
				_wwwText = text;
				_wwwError = error;
			}, GameConstants.WebAPIHttpHost, "getProduct", param, monoBehaviour);


			var gotJSon = _wwwText != null && _wwwError == null;
			if (!gotJSon)
			{
				dst(null, false);
				yield break;
			}

			CommonUtilBase.DeleteConnectDialog();

			var json = new JSONObject(_wwwText);
			var listCount = json.list.Count;
			var result = new List<ProductData>(listCount);
			// As in GetGachaList, an empty product list is delivered as null and false, not as an
			// empty list.
			if (listCount > 0)
			{
				for (var i = 0; i < listCount; ++i)
				{
					var data = json.list[i];

					var productDetailInfo = new ProductData();
					productDetailInfo.SetData(data);

					result.Add(productDetailInfo);
				}

				dst(result, true);
			}
			else
				dst(null, false);

		}

		/// <summary>
		/// 商品詳細取得
		/// </summary>
		/// <param name="dst"></param>
		/// <param name="productId"></param>
		/// <param name="monoBehaviour"></param>
		/// <returns></returns>
		public static IEnumerator GetProductDetail(Action<ProductDetailData, bool> dst, int productId, MonoBehaviour monoBehaviour)
		{
			var param = WWWUtil.GetWebAPIRequestParamBase();
			// The product id is sent under the gacha_prize_id key. Example: productId 15 adds
			// "&gacha_prize_id=15".
			param += "&gacha_prize_id=" + productId.ToString();

			string _wwwText = null;
			string _wwwError = null;

			yield return WWWUtil.WebAPIRequestTask((text, error, _) =>
			{
				_wwwText = text;
				_wwwError = error;
			}, GameConstants.WebAPIHttpHost, "getProductDetail", param, monoBehaviour);

			var gotJSon = _wwwText != null && _wwwError == null;
			if (!gotJSon)
			{
				dst(null, false);
				yield break;
			}

			CommonUtilBase.DeleteConnectDialog();

			var json = new JSONObject(_wwwText);
			var data = new ProductDetailData();
			// The whole response object, not a list element, is parsed into the single
			// ProductDetailData.
			data.SetData(json);

			dst(data, true);
		}

		/// <summary>
		/// 購入可能ガチャコイン取得
		/// </summary>
		/// <param name="dst"></param>
		/// <param name="monoBehaviour"></param>
		/// <returns></returns>
		public static IEnumerator GetCoinInfo(Action<int, int, int, bool> dst, MonoBehaviour monoBehaviour)
		{
			var info = new MyPageCoinInfo();
			// MyPageCoinInfo.Request fills info, and its IsRequestError then decides which
			// callback branch runs.
			yield return MyPageCoinInfo.Request(info, monoBehaviour);

			// On error all three counts are 0 and the flag is false, so only the flag tells a
			// failure apart from a real zero balance.
			if (!info.IsRequestError)
				dst(info.Coin, info.FreeCoin, info.GachaPoint, true);
			else
				dst(default(int), default(int), default(int), false);
		}

		/// <summary>
		/// ガチャの詳細データを取得
		/// </summary>
		/// <param name="dest"></param>
		/// <param name="gacha_id"></param>
		/// <param name="monoBehaviour"></param>
		/// <returns></returns>
		public static IEnumerator GetGachaSaleStatus(Action<GachaSaleStatus, bool> dst, int gacha_id, MonoBehaviour monoBehaviour)
		{
			string _param = WWWUtil.GetWebAPIRequestParamBase() + "&gacha_id=" + gacha_id;
			string _wwwText = null;
			string _wwwError = null;
			yield return monoBehaviour.StartCoroutine(WWWUtil.WebAPIRequestTask((text, error, _) =>
			{
				_wwwText = text;
				_wwwError = error;
			}, GameConstants.WebAPIHttpHost, "getGachaSaleStatus", _param, monoBehaviour)
			);

			var gotJSon = _wwwText != null && _wwwError == null;
			if (!gotJSon)
			{
				dst(null, false);
				yield break;
			}

			var json = new JSONObject(_wwwText);
			var listCount = json.list.Count;

			var gachaSaleStatus = new GachaSaleStatus();

			// For an object response, listCount counts its top-level fields. A response with no
			// fields is a failure; otherwise the whole object goes to SetData.
			if (listCount > 0)
			{
				gachaSaleStatus.SetData(json);

				dst(gachaSaleStatus, true);
			}
			else
			{
				dst(null, false);
			}
		}

		/// <summary>
		/// アバターガチャ景品リスト
		/// </summary>
		/// <param name="dest"></param>
		/// <param name="gacha_id"></param>
		/// <param name="page"></param>
		/// <param name="isAll"></param>
		/// <param name="monoBehaviour"></param>
		/// <returns></returns>
		public static IEnumerator GetGachaPrizeList(Action<GachaPrize[], bool> dst, int gacha_id, int page, bool isAll, MonoBehaviour monoBehaviour)
		{
			// isAll is sent as 1 or 0. Example: gacha 7, page 1, isAll true gives
			// "&gacha_id=7&page=1&is_all=1".
			var param = WWWUtil.GetWebAPIRequestParamBase() + "&gacha_id=" + gacha_id + "&page=" + page + "&is_all=" + (isAll ? 1 : 0);
			string _wwwText = null;
			string _wwwError = null;
			yield return monoBehaviour.StartCoroutine(WWWUtil.WebAPIRequestTask((text, error, _) =>
			{
				_wwwText = text;
				_wwwError = error;
			}, GameConstants.WebAPIHttpHost, "getGachaPrizeList", param, monoBehaviour)
			);

			var gotJSon = _wwwText != null && _wwwError == null;
			if (!gotJSon)
			{
				dst(null, false);
				yield break;
			}

			JSONObject json = new JSONObject(_wwwText);
			var listCount = json.list.Count;

			GachaPrize[] datas = new GachaPrize[listCount];
			// An empty prize list is delivered as null and false, the same as a failed request.
			if (listCount > 0)
			{
				for (var i = 0; i < listCount; ++i)
				{
					var data = json.list[i];

					datas[i] = new GachaPrize();
					datas[i].SetData(data);
				}

				dst(datas, true);
			}
			else
				dst(null, false);

		}

		/// <summary>
		/// ゲーム内ガチャ景品リスト
		/// </summary>
		/// <param name="dst"></param>
		/// <param name="gameGachaId"></param>
		/// <returns></returns>
		public static IEnumerator GetGameGachaPrizeList(Action<List<GachaPrize>> dst, int gameGachaId)
		{
			GameGachaListLineupResponse.LineupData[] data = null;
			// The lineup arrives through the lambda. If it delivers null, dst gets null rather
			// than an empty list, since this method passes no success flag.
			yield return CommonApi.GameGachaListLineupStart_New(d => data = d, gameGachaId);

			List<GachaPrize> result = null;
			if (data != null)
			{
				result = new List<GachaPrize>(data.Length);
				for (var i = 0; i < data.Length; ++i)
				{
					var gachaPrize = new GachaPrize();
					gachaPrize.SetData(data[i]);

					result.Add(gachaPrize);
				}
			}
			dst(result);
		}

		/// <summary>
		/// ガチャ結果取得
		/// </summary>
		/// <param name="dest"></param>
		/// <param name="gacha_id"></param>
		/// <param name="gacha_set"></param>
		/// <param name="monoBehaviour"></param>
		/// <returns></returns>
		public static IEnumerator PurchaseExec(Action<GachaPurchaseInfo> dst, int gacha_id, GachaSet gacha_set, string codeType, MonoBehaviour monoBehaviour)
		{
			var purchaseInfo = new GachaPurchaseInfo();

			// Despite its name, url holds only query parameters: the base parameters plus the
			// gacha id, gacha_set's set_id and the code type.
			var url = WWWUtil.GetWebAPIRequestParamBase()
				+ "&gacha_id=" + gacha_id
				+ "&set_id=" + gacha_set.set_id
				+ "&code_type=" + codeType;

			string _wwwText = null;
			string _wwwError = null;

			// The purchase call passes 0 and DOWNLOAD_TIME_OUT as extra arguments that the read
			// requests in this file leave at their defaults.
			yield return monoBehaviour.StartCoroutine(WWWUtil.WebAPIRequestTask((text, error, _) =>
			{
				_wwwText = text;
				_wwwError = error;
			}, GameConstants.WebAPIHttpHost, "putGachaExecution", url, monoBehaviour, 0, DOWNLOAD_TIME_OUT)
			);

			var gotJSon = _wwwText != null && _wwwError == null;
			if (!gotJSon)
			{
				purchaseInfo.purchase_code = "purchase_success";
				dst(purchaseInfo);
				yield break;
			}

			JSONObject json = new JSONObject(_wwwText);
			// The response is parsed into the same purchaseInfo instance that dst receives.
			purchaseInfo.SetData(json);

			dst(purchaseInfo);
		}

		/// <summary>
		/// 商品購入開始
		/// </summary>
		/// <param name="dst"></param>
		/// <param name="data"></param>
		/// <param name="num"></param>
		/// <param name="monoBehaviour"></param>
		/// <returns></returns>
		public static IEnumerator PurchaseExec(Action<ProductPurchaseInfo> dst, ProductData data, int num, MonoBehaviour monoBehaviour)
		{
			// dst is called exactly once on every path, always with this same instance.
			var result = new ProductPurchaseInfo();
			result.purchase_code = "purchase_success";

			var param = WWWUtil.GetWebAPIRequestParamBase();
			// Example: product_id 12 and num 3 give "&product_id=12&purchase_number=3".
			param += string.Format("&product_id={0}&purchase_number={1}", data.product_id, num);

			string _wwwText = null;
			string _wwwError = null;

			yield return WWWUtil.WebAPIRequestTask((text, error, _) =>
			{
				_wwwText = text;
				_wwwError = error;
			}, GameConstants.WebAPIHttpHost, "putProductPurchase", param, monoBehaviour, 0, DOWNLOAD_TIME_OUT);

			var gotJSon = _wwwText != null && _wwwError == null;
			if (!gotJSon)
			{
				dst(result);
				yield break;
			}

			var json = new JSONObject(_wwwText);
			result.SetData(json);
			dst(result);
		}
		#endregion

		#region static関数
		/// <summary>
		/// 画像をzip形式で保存
		/// </summary>
		/// <param name="bytes"></param>
		/// <param name="path"></param>
		public static void SaveZip( byte[] bytes, string path )
		{
			// No compression happens here: the bytes are written exactly as given.
			SaveBin( bytes, path );
		}
		/// <summary>
		/// 画像を保存
		/// </summary>
		/// <param name="bytes"></param>
		/// <param name="path"></param>
		public static void SaveImage(Texture2D tex, string path)
		{
			// The texture is stored as PNG whatever its source format, which LoadImage can decode
			// later.
			byte[] bytes = tex.EncodeToPNG();
			while (true)
			{
				SaveBin(bytes, path);
				break;
			}
		}
		/// <summary>
		/// バイナリ形式で保存
		/// </summary>
		/// <param name="bytes"></param>
		/// <param name="path"></param>
		public static void SaveBin( byte[] bytes, string path )
		{
			try
			{
				// The directory name is taken before the null check. Null bytes return without
				// creating folders or touching an existing file.
				var dir = Path.GetDirectoryName( path );

				if (bytes == null)
					return;

				// Creates the whole missing folder chain, such as the per-language Image folder on
				// the first image save.
				if (Directory.Exists(dir) == false)
					Directory.CreateDirectory(dir);

				File.WriteAllBytes(path, bytes);
				
			}
			catch(Exception)
			{
				// Any failure while creating the folder or writing deletes the target path, so
				// LoadBin will then find no file there.
				File.Delete(path);
			}
		}
		/// <summary>
		/// 画像読み込み
		/// </summary>
		/// <param name="path"></param>
		/// <returns></returns>
		public static Texture2D LoadImage( string path )
		{
			if (File.Exists(path) == false)
				return null;

			byte[] bytes = LoadBin( path );

			if (bytes != null)
			{
				if (bytes.Length > 0)
				{
					// The 2x2 RGB24 texture is only a starting object; Texture2D.LoadImage
					// replaces its size and format with those of the decoded data.
					Texture2D result = new Texture2D(2, 2, TextureFormat.RGB24, false);

					//読み込み成功したら
					if (result.LoadImage( bytes ) == true)
					{
						return result;
					}
					else
					{
						// A texture that failed to decode is destroyed so its native object is
						// released. The caller gets null here, as it does for a missing,
						// unreadable or empty file.
						GameObject.Destroy(result);
					}
				}
			}

			return null;

		}

		/// <summary>
		/// バイナリ読み込み
		/// </summary>
		/// <param name="path"></param>
		/// <returns></returns>
		public static byte[] LoadBin( string path )
		{
			if (File.Exists(path) == false)
				return null;

			byte[] bytes = null;

			try
			{
				bytes = File.ReadAllBytes(path);
			}
			catch(Exception)
			{
				// An unreadable file is deleted, so the next call sees no file and returns null at
				// once.
				File.Delete(path);
				bytes = null;
			}

			return bytes;
		}

		/// <summary>
		/// ガチャ情報のキャッシュデータ削除
		/// </summary>
		public static void DeleteCache()
		{
			// Only the gacha info file for the current language is removed; cached images and
			// other languages' files stay.
			if (File.Exists(gachaInfoDatasCachePath))
				File.Delete(gachaInfoDatasCachePath);
		}

		/// <summary>
		/// ガチャ名を得る
		/// </summary>
		/// <param name="category"></param>
		/// <returns></returns>
		public static string GetCategoryName(PaidShopCategory category)
		{
			// A category without a case returns an empty string, matching GetHelpUrl.
			switch (category)
			{
				case PaidShopCategory.Pickup:
					return StringTable.GetStringTable(StringTable.TableData.GASYA_TITLE_PICKUP);
				case PaidShopCategory.Beginner:
					return StringTable.GetStringTable(StringTable.TableData.GASYA_TITLE_BEGINNER);
				case PaidShopCategory.EquipGacha:
					return StringTable.GetStringTable(StringTable.TableData.GASYA_TITLE_EQUIP);
				case PaidShopCategory.ItemGacha:
					return StringTable.GetStringTable(StringTable.TableData.GASYA_TITLE_ITEM);
				case PaidShopCategory.AvatarGacha:
					return StringTable.GetStringTable(StringTable.TableData.GASYA_TITLE_AVATAR);
				case PaidShopCategory.Other:
					return StringTable.GetStringTable(StringTable.TableData.GASYA_TITLE_OTHER);
				case PaidShopCategory.Shop:
					return StringTable.GetStringTable(StringTable.TableData.GASYA_TITLE_SHOP);
			}
			return string.Empty;
		}

		/// <summary>
		/// 外側に出すタグリストを得る
		/// </summary>
		/// <returns></returns>
		public static List<string> GetTagString(GachaDetailInfo info)
		{
			List<string> tags = new List<string>();
			// The limit text comes from the earlier of the two dates; see the two-argument
			// GetLimitString.
			var limit = GetLimitString(info.purchase_end_date, info.sale_limit_date);

			if (!string.IsNullOrEmpty(limit))
			{
				tags.Add(limit);
			}

			// For a box gacha the tag shows purchased prizes against the total. Example: 3 of 10
			// prizes with is_purchased formats the text with 3 and 10.
			if (info.box_flg && info.gacha_prize != null)
			{
				int getFormHaveCount = 0;
				for (int i = 0; i < info.gacha_prize.Length; i++)
				{
					if (info.gacha_prize[i].is_purchased)
					{
						getFormHaveCount++;
					}
				}

				tags.Add(
					string.Format(
						StringTable.GetStringTable(StringTable.TableData.GASYA_GET_HAVE_COUNT),
						getFormHaveCount,
						info.gacha_prize.Length
					));
			}

			return tags;
		}

		/// <summary>
		/// 補充アイテム等でのタグ取得
		/// </summary>
		/// <returns></returns>
		public static List<string> GetTagString(ProductData data)
		{
			List<string> tags = new List<string>();

			var limit = GetLimitString(data.purchase_end_date, data.sale_limit_date);

			if (!string.IsNullOrEmpty(limit))
			{
				tags.Add(limit);
			}

			// The furniture tag is added when product_type equals PRODUCT_CATEGORY_FURNITURE.
			bool isFurniture = data.product_type == PaidShopUtil.PRODUCT_CATEGORY_FURNITURE;
			if(isFurniture)
			{
				tags.Add(StringTable.GetStringTable(StringTable.TableData.GASYA_HAVE_FURNITURE));
			}

			// A purchase_limit of 0 or less adds no count tag. Example: 2 bought with a limit of 5
			// formats the text with 2 and 5.
			if(data.purchase_limit > 0)
			{
				tags.Add(string.Format(StringTable.GetStringTable(StringTable.TableData.GASYA_BANTAI_BUY_COUNT)
					, data.purchase_number, data.purchase_limit));
			}

			return tags;
		}

		/// <summary>
		/// リミットの時間表記を得る
		/// </summary>
		/// <param name="time"> </param>
		/// <returns></returns>
		public static string GetLimitString(DateTime time, bool enableTimeDisp = true)
		{
			// The date is compared with the server time rather than the device clock, so "today"
			// follows the server's date.
			DateTime now = SceneManager.serverTimeManager.SeverTime;

			//今日なら時間
			if (time.Date == now.Date)
			{
				// Hour and minute are passed without zero padding. Example: 9:05 gives "9" and
				// "5".
				if (enableTimeDisp == true)
					return string.Format(StringTable.GetStringTable(StringTable.TableData.GASYA_DATE_TIME_MD)
						, time.Hour.ToString(), time.Minute.ToString());

				return StringTable.GetStringTable(StringTable.TableData.GASYA_DATE_TODAY);
			}

			//それ以外は年月日
			int year = time.Year;
			var str = year.ToString();
			// Only the last two characters of the year string are shown, so a four-digit year
			// keeps its final two digits.
			return string.Format(StringTable.GetStringTable(StringTable.TableData.GASYA_DATE_TIME_YMD), str.Substring(str.Length - 2, 2)
				, time.Month, time.Day);
		}

		/// <summary>
		/// 商品やガチャから、リミットの時間表記取得
		/// </summary>
		/// <param name="purchase_end_date"></param>
		/// <param name="sale_limit_date"></param>
		/// <returns></returns>
		public static string GetLimitString(DateTime? purchase_end_date, DateTime? sale_limit_date)
		{
			// When both dates exist, the earlier one is shown; on a tie the purchase end date
			// wins. A purchase end date is formatted without clock time, so on the current day it
			// shows the "today" text. A sale limit date on the current day shows hour and minute.
			// With both dates null the result is null, which the GetTagString overloads skip.
			if (purchase_end_date != null && sale_limit_date != null)
			{
				if (purchase_end_date <= sale_limit_date)
				{
					return GetLimitString((DateTime)purchase_end_date, false);
				}
				else
				{
					return GetLimitString((DateTime)sale_limit_date);
				}
			}
			else if (purchase_end_date == null && sale_limit_date != null)
			{
				return GetLimitString((DateTime)sale_limit_date);
			}
			else if (purchase_end_date != null && sale_limit_date == null)
			{
				return GetLimitString((DateTime)purchase_end_date, false);
			}

			return null;
		}

		/// <summary>
		/// For Japanese the web time is shown one hour earlier; other languages get it unchanged.
		/// </summary>
		public static DateTime GetDispTime(DateTime webTime)
		{
			if (StringTable.languageType == LanguageType.Japanese)
				return webTime.AddHours(-1.0f);//夏時間対応

			return webTime;
		}

		/// <summary>
		/// 改行処理を行います
		/// </summary>
		/// <param name="str"></param>
		/// <returns></returns>
		public static string EnterReplace(string str)
		{
			// Every occurrence of the REPLACE_STRING marker becomes a newline. A null str throws
			// here.
			var newStr = str.Replace(replace_string, "\n");
			return newStr;
		}

		#endregion

		#region debug
		/// <summary>
		/// Conditional("DEBUG_LOG") removes every call, including the evaluation of its arguments,
		/// unless the DEBUG_LOG symbol is defined.
		/// </summary>
		[System.Diagnostics.Conditional("DEBUG_LOG")]
		public static void DumpJson(string name,JSONObject obj)
		{
			var output = "「" + name + "」\n";
			// keys and list run in parallel, so key i names value i. Value types without a case
			// below add nothing.
			for (int i = 0; i < obj.list.Count; ++i)
			{
				JSONObject v = obj.list[i];
				switch (v.type)
				{
					case JSONObject.Type.STRING:
						output += string.Format("{0} : STRING {1} : {2}\n", obj.keys[i], v.type, v.str);
						break;
					case JSONObject.Type.NUMBER:
						output += string.Format("{0} : NUMBER {1} : {2}\n", obj.keys[i], v.type, v.n);
						break;
					case JSONObject.Type.BOOL:
						output += string.Format("{0} : BOOL {1} : {2}\n", obj.keys[i], v.type, v.b);
						break;
					case JSONObject.Type.OBJECT:
					case JSONObject.Type.ARRAY:
						output += string.Format("{0} : {1}\n", obj.keys[i], v.type);
						break;
				}
			}
		}
		#endregion
	}
}
