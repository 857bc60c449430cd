/*
 * Holds the key names of the paid shop's product list reply as constants, so every reader of that
 * reply looks fields up by one shared spelling.
 */
namespace PaidShop
{
	/// <summary>
	/// Keys of the paid shop's product list reply.
	/// </summary>
	public static class CommonJsonField
	{
		/// <summary>
		/// Each value is the literal key in the reply, so editing one breaks reading that field;
		/// the constant names mirror the keys in capitals.
		/// </summary>
		public const string CATEGORY = "category";
		public const string COIN_EXPENSE_TYPE_ID = "coin_expense_type_id";
		public const string DETAIL_IMG_URL = "detail_img_url";
		public const string DISPLAY_END_TIME = "display_end_time";
		/// <summary>
		/// EXPLAIN_1 maps to "explain1", with no underscore, unlike the constant's name.
		/// </summary>
		public const string EXPLAIN_1 = "explain1";
		public const string GAME_ID = "game_id";
		public const string GAME_PRODCUT_ID = "game_product_id";
		public const string ICON_IMG_URL = "icon_img_url";
		public const string NAME = "name";
		public const string PICKUP_FLG = "pickup_flg";
		public const string PRICE = "price";
		public const string PRODUCT_ID = "product_id";
		public const string PRODUCT_TYPE = "product_type";
		public const string PURCHASE_LIMIT = "purchase_limit";
		public const string PURCHASE_NUMBER = "purchase_number";
		public const string RIBBON_IMG_URL = "ribbon_img_url";
		public const string SALE_LIMIT_DATE = "sale_limit_date";
		public const string STACK = "stack";
		public const string SUB_CATEGORY = "sub_category";
		public const string SUB_CATEGORY_EXPLAIN = "sub_category_explain";
		public const string SUB_CATEGORY_IMG_URL = "sub_category_img_url";
		public const string SUB_CATEGORY_VIEW_NUM = "sub_category_view_num";
	}
}
