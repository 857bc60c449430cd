/*
 * Holds one shop product's fields and fills them from a JSON object in SetData. A field is written
 * only when its key is present, so missing keys keep the earlier value. The two dates are the
 * exception: they are reset to null first. Numbers are cast from the JSON number to int. Most text
 * goes through the web API response text helper. Icon, ribbon and detail URLs are stored as given.
 * The sub category image URL and explain text are unescaped.
 */
using System;

namespace PaidShop
{
	//----------------------------------------------------
	//ショップの商品データ(JsonのgetMall_getSubProduct参照)
	//----------------------------------------------------
	public class ProductData
	{
		//----------------------------------------------------
		//商品情報
		//----------------------------------------------------
		public int product_id;                             //商品ID
		public string name;                            //商品名
		public int game_product_id;                        //ゲーム側商品ID
		public int game_id;                                //ゲームID
		public string category;                        //カテゴリー
		public string sub_category;                    //サブカテゴリー
		public string sub_category_img_url;            //サブカテゴリー画像URL
		public string sub_category_explain;            //サブカテゴリー説明文
		public int sub_category_view_num;                  //サブカテゴリー表示順序
		public string product_type;                    //商品タイプ
		public string explain1;
		public bool pickup_flg;
		public DateTime? purchase_end_date; //表示終了時間
		public DateTime? sale_limit_date;   //販売終了時間
		public int price;                       //商品金額
		public int stack;                       //ゲーム主な効果

		//購入制限系
		public int purchase_limit;                     //購入制限数

		//購入済みの数
		public int purchase_number;                    //購入済み数


		//画像系
		public string icon_img_url;            //アイコン画像URL
		public string ribbon_img_url;          //リボン画像URL
		public string detail_img_url;          //詳細画像URL

		//切り替え系
		public int coin_expense_type_id;       //購入に使うコインタイプID

		//----------------------------------------------------
		public void SetData(JSONObject json)
		{
			JSONObject field = null;

			field = json.GetField (CommonJsonField.PRODUCT_ID);
			if (field != null) {
				// The cast truncates toward zero, so 12.9 becomes 12. The same holds for every
				// numeric field below.
				this.product_id = (int)field.n;
			}

			field = json.GetField (CommonJsonField.NAME);
			if (field != null) {
				this.name = CommonApiBase.GetWebAPIResponseText (field.str);
			}

			field = json.GetField (CommonJsonField.GAME_PRODCUT_ID);
			if (field != null) {
				this.game_product_id = (int)field.n;
			}

			field = json.GetField (CommonJsonField.GAME_ID);
			if (field != null) {
				this.game_id = (int)field.n;
			}

			field = json.GetField (CommonJsonField.CATEGORY);
			if (field != null) {
				this.category = CommonApiBase.GetWebAPIResponseText (field.str);
			}

			field = json.GetField (CommonJsonField.SUB_CATEGORY);
			if (field != null) {
				this.sub_category = CommonApiBase.GetWebAPIResponseText (field.str);
			}

			field = json.GetField (CommonJsonField.SUB_CATEGORY_IMG_URL);
			if (field != null) {
				// The escape token from the string table becomes the "++" it stands for before URL
				// unescaping, as the gacha entries' image address restores it.
				this.sub_category_img_url =
					System.Uri.UnescapeDataString (
						field.str
							.Replace (StringTable.GetStringTable
								(StringTable.TableData.CommonElement_UrlEscape)
								, "++")
						);
			}

			field = json.GetField (CommonJsonField.SUB_CATEGORY_EXPLAIN);
			if (field != null) {
				// Escaped line-break tokens are first swapped for the table's line-break text,
				// then URL escaping is undone on the whole string.
				this.sub_category_explain =
					Uri.UnescapeDataString (
						field.str
							.Replace (StringTable.GetStringTable
								(StringTable.TableData.CommonElement_UrlEscape_CrLf)
								, StringTable.GetStringTable
								(StringTable.TableData.CommonElement_CrLf))
						);
			}

			field = json.GetField (CommonJsonField.SUB_CATEGORY_VIEW_NUM);
			if (field != null) {
				this.sub_category_view_num = (int)field.n;
			}

			field = json.GetField (CommonJsonField.PRODUCT_TYPE);
			if (field != null) {
				this.product_type = CommonApiBase.GetWebAPIResponseText (field.str);
			}

			field = json.GetField (CommonJsonField.EXPLAIN_1);
			if (field != null) {
				this.explain1 = CommonApiBase.GetWebAPIResponseText (field.str);
			}

			field = json.GetField (CommonJsonField.PICKUP_FLG);

			if (field != null) {
				this.pickup_flg = field.b;
			}

			// Reset before reading, so a missing or unparsable value leaves no date from an
			// earlier call.
			purchase_end_date = null;
			field = json.GetField (CommonJsonField.DISPLAY_END_TIME);
			if (field != null) {
				var text = field.str;
				// Parsed with the current culture's rules, then pushed 23 hours 59 minutes later.
				// A bare date at midnight becomes 23:59 the same day, but a text time of 10:00
				// would become 09:59 the next day.
				if (DateTime.TryParse (text, out DateTime endTime)) {
					this.purchase_end_date = endTime
						.AddHours (23)
						.AddMinutes (59);
				}
			}

			// Reset for the same reason as the display end date.
			sale_limit_date = null;
			field = json.GetField (CommonJsonField.SALE_LIMIT_DATE);
			if (field != null) {
				var text = field.str;

				//日付時間の型でパースできるようにする
				DateTime workDate;
				// Parsed strictly against the table's format with the invariant culture; any other
				// shape leaves the date null.
				if (DateTime.TryParseExact(text,
					StringTable.GetStringTable(StringTable.TableData.CommonElement_DateFormat),
					System.Globalization.CultureInfo.InvariantCulture,
					System.Globalization.DateTimeStyles.None,
					out workDate)) {

					//表示する時間は終了日付を含めるので調整する
					this.sale_limit_date = PaidShopUtil.GetDispTime(workDate);
				}
			}

			field = json.GetField(CommonJsonField.PRICE);
			if(field != null){
				this.price = (int)field.n;
			}

			field = json.GetField (CommonJsonField.STACK);
			if (field != null) {
				this.stack = (int)field.n;
			}

			field = json.GetField (CommonJsonField.PURCHASE_LIMIT);
			if (field != null) {
				this.purchase_limit = (int)field.n;
			}

			field = json.GetField(CommonJsonField.PURCHASE_NUMBER);
			if(field != null){
				this.purchase_number = (int)field.n;
			}

			field = json.GetField (CommonJsonField.ICON_IMG_URL);
			if (field != null) {
				// Stored raw, with no escape-token replacement or unescaping, unlike the sub
				// category image URL.
				this.icon_img_url = field.str;
			}

			field = json.GetField(CommonJsonField.RIBBON_IMG_URL);
			if(field != null){
				this.ribbon_img_url = field.str;
			}

			field = json.GetField (CommonJsonField.DETAIL_IMG_URL);
			if (field != null) {
				this.detail_img_url = field.str;
			}

			field = json.GetField(CommonJsonField.COIN_EXPENSE_TYPE_ID);
			if(field != null){
				// A missing key keeps the prior value, which is 0 on a new object.
				this.coin_expense_type_id = (int)field.n;
			}
		}
	}
}
