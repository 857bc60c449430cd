/*
 * A Unity dialog for buying one shop item directly with puzzle coins. Create instantiates the
 * prefab and calls Init, which stores the caller's values and starts the InfoUpdate coroutine.
 * InfoUpdate checks maintenance, reads the coin balance, finds the product by item number, works
 * out how many sets cover the needed quantity and fills in the labels. When the buy button is
 * pressed, ItemBuyTask sends that set count to the web API and passes the returned result code to
 * the base class.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace GuildRoomField
{
	/// <summary>
	/// ACショップ装備直接購入ウィンドウ
	/// </summary>
	public class ACShopDirectPurchaseWindow : IndividualWebItemBuyDialog
	{		
		/// <summary>
		/// The quantity the caller needs, the number of sets to order, and the items per set (6
		/// unless the "item_number_max" constant gives another value).
		/// </summary>
		private int m_need_amount;
		private int m_buy_amount = 1;
		private int m_stack = 6;
		/// <summary>
		/// コンストラクタ
		/// </summary>
		public ACShopDirectPurchaseWindow() {
		}

		/// <summary>
		/// 生成
		/// </summary>
		/// <param name="callback">結果コールバック</param>
		public static ACShopDirectPurchaseWindow Create(System.Action<GameConstants.WindowResult> callback, ProductSituationCodeType situation, int item_no, int need_amount) {
			// Builds the prefab under the UI root and takes its component so that Init can start
			// loading.
			var go = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "ACShopDirectPurchaseWindow");
			var window = go.GetComponent<ACShopDirectPurchaseWindow>();
			window.Init(callback, situation, item_no, need_amount);
			return window;
		}
		/// <summary>
		/// Reads m_ProductItem, so this fails until InfoUpdate has found the product.
		/// </summary>
		public string product_name {
			get { return m_ProductItem.name; }
		}
		public int product_stack {
			get { return m_stack; }
		}
		public int product_buy_amount {
			get { return m_buy_amount; }
		}
		public void Init(System.Action<GameConstants.WindowResult> callback, ProductSituationCodeType situation, int item_no, int need_amount) {
			m_ItemNo = item_no;
			m_Result = callback;
			product_situation = situation; // 商品取得条件情報クエリコードを設定
			transform.localPosition = Vector3.zero;
			StartCoroutine(InfoUpdate());
			// StartCoroutine runs InfoUpdate only up to its first yield, and m_need_amount is read
			// several yields later, so setting it after the start still comes before its use.
			m_need_amount = need_amount;
		}
		
		protected override IEnumerator InfoUpdate() {
			bool isMaintenance;
			bool get_res;
			JSONObject json;
			CommonUtilBase.CreateConnectDialog();
			m_ProductItem = null;
			get_res = false;
			isMaintenance = false;
			yield return GetIsACShopMaintenance((isMainte, errorMsg) => {
				isMaintenance = isMainte;
				get_res = errorMsg == null;
			});
			if (!get_res)
			{
				FaildExec();
				yield break;
			}
			if (isMaintenance)
			{
				CommonUtilBase.DeleteConnectDialog();
				// During maintenance nothing is bought: the caller receives Cancel once the notice
				// closes, and the dialog destroys itself.
				OkWindowExec.Create(res => { m_Result(GameConstants.WindowResult.Cancel); Destroy(this.gameObject); },
					 StringTable.GetStringTable(StringTable.TableData.ST_MEIGOME_052),
					 StringTable.GetStringTable(StringTable.TableData.ST_MEIGOME_053),
					 true, false);
				yield break;
			}
			// Stores the balance and its display text for the coin check further down.
			yield return GachaWindowManager.GetCoinInfo((coin, res) => {
				num_coin = coin;
				coin_text = string.Format(StringTable.GetStringTable(StringTable.TableData.ST_MEIGOME_040), num_coin); // 所持パズルコイン
				get_res = res;
			}, this);
			if (!get_res)
			{
				FaildExec();
				yield break;
			}
			// With a situation code set, a single situation query supplies the list; otherwise
			// pages 1 to pagenum are fetched until one returns JSON.
			json = null;
			//状況コード毎のリクエストの開始
			if (product_situation != default(ProductSituationCodeType))
			{
				yield return GetSituationProduct(GetSituationCode(product_situation),(result, isOK) => { 
					json = result;
					get_res = isOK;
				});
			}
			else
			{
				int pagenum = 0;
				yield return GetProductNum((num, res) => {
					pagenum = num;
					get_res = res;
				});
				if (!get_res)
				{
					FaildExec();
					yield break;
				}
				int i = 1;
				while (i <= pagenum) {
					if (json != null)
					{
						break;
					}
					yield return GetProduct(i, (result, isOK) => { json = result; get_res = isOK; });
					i++;
				}
			}
			//状況コード毎のリクエストの終了
			if ((json == null) || !get_res)
			{
				FaildExec();
				yield break;
			}
			// 販売アイテムデータを作成
			var list_ie = json.list.GetEnumerator();
			// Takes the first entry whose item_no matches and skips entries that give no
			// dictionary.
			while (list_ie.MoveNext()) {
				var dic = list_ie.Current;
				var data = dic.ToDictionary();
				if (null == data) {
					continue;
				}
				int item_no = int.Parse(data["item_no"]);
				if (m_ItemNo == item_no) {
					m_ProductItem = new ACShopProductData(data);
					break;
				}
			}
			if (null == m_ProductItem) {
				FaildExec();
				yield break;
			}
			else
			{
				ItemElement itemElement;
				ConstElement countText;
				
				m_stack = 6;	//暫定的に１つの商品につき６個セットでしか買えない仕様とする
				// If the constant is missing, m_stack keeps 6; if it is present but not an
				// integer, loading fails.
				countText = (GlobalResources.GLOBAL_RESOURCES.constData.Find("item_number_max"));
				if (null != countText && !int.TryParse(countText.value[0], out m_stack))
				{
					FaildExec();
					yield break;
				}
				// Rounds up to whole sets: need 14 with stack 6 gives 14/6 = 2 with remainder 2,
				// so 3 sets are bought.
				m_buy_amount = m_need_amount / m_stack;
				if (m_need_amount % m_stack > 0)
				{
					++m_buy_amount;
				}
				// The item master supplies the description, weight and icon shown in the dialog.
				itemElement = (GlobalResources.GLOBAL_RESOURCES.itemData.find(m_ProductItem.game_id));
				if (null == itemElement)
				{
					FaildExec();
					yield break;
				}

				if ((!TorrelixSetting.Instance.GetDataOnPlatform().IgnoreACShop &&
					!AcShopManager.ignore_ac_shop) ||
					(num_coin >= m_ProductItem.price * m_buy_amount))
				{	//パズルコインが足りている時
					m_BuyItemNameLabel.text = m_ProductItem.name;
					m_BuyItemDetailLabel.text = itemElement.jpDescription;
					item_weight = itemElement.weight;
					itemIcon.SetItemInfo(itemElement);
					item_count_text = string.Format(StringTable.GetStringTable(StringTable.TableData.ST_MEIGOME_018), m_buy_amount); // 発注数
					item_cost_text = string.Format(StringTable.GetStringTable(StringTable.TableData.ST_MEIGOME_008), m_ProductItem.price * m_buy_amount); // 発注金額
					CommonUtilBase.DeleteConnectDialog();
				}
				else
				{	//パズルコインが足りていないとき
					// ポップ表示
					CommonUtilBase.DeleteConnectDialog();
					OkWindowExec.Create(res => { m_Result(GameConstants.WindowResult.Cancel); Destroy(this.gameObject); },
						StringTable.GetStringTable(StringTable.TableData.ST_MEIGOME_068),
						StringTable.GetStringTable(StringTable.TableData.ST_MEIGOME_069),
						true, false);
				}
				yield break;
			}
		}
		
		// 購入ボタンが押されたとき
		protected override IEnumerator ItemBuyTask() {
			bool get_res = true;
			string wwwText = null;
			string wwwError = null;
			string sendData;
		
			JSONObject result;
			string resultCode;
			//処理前に接続中画面を表示する
			CommonUtilBase.CreateConnectDialog();

			sendData = WWWUtil.GetWebAPIRequestParamBase();
			// Adds the product id and the number of sets (not the item count) to the base request
			// parameters.
			sendData += string.Format(Module.gxn<string>(2814724501u), m_ProductItem.product_id, m_buy_amount);

			wwwText = null;
			yield return WWWUtil.WebAPIRequestTask((text, error, apiStatus) => {
				wwwText = text;
				wwwError = error;
			}, GameConstants.WebAPIHttpHost, Module.gxn<string>(3971907871u), sendData, this);
			// A reply counts as successful only when text came back and no error was reported.
			get_res = wwwText != null && wwwError == null;
			if (!get_res)
			{
				FaildExec();
				yield break;
			}
			result = new JSONObject(wwwText);
			// Reads the result code from the reply's top-level fields and passes it to
			// ItemBuyResult after the connecting screen is closed.
			resultCode = result.ToDictionary()[Module.gxp<string>(1176462133u)];
			//全ての処理が終わった後
			CommonUtilBase.DeleteConnectDialog();
			ItemBuyResult(resultCode);
		}
    }
}
