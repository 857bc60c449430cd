/// <summary>
/// Keys of the shop web API replies.
/// </summary>
public static class CommonTag
{
	/// <summary>
	/// Constants are kept in alphabetical order of their key strings, so a new key belongs at its
	/// sorted place. Each value must match the reply's key exactly, including case and underscores.
	/// </summary>
	public const string CAMPAIGN_FLG = "campaign_flg";
	public const string CATEGORY = "category";
	public const string COIN = "coin";
	public const string COIN_EXPENSE_TYPE_ID = "coin_expense_type_id";
	public const string EXPLAIN1 = "explain1";
	public const string EXPLAIN2 = "explain2";
	public const string EXPLAIN3 = "explain3";
	public const string EXPLAIN4 = "explain4";
	/// <summary>
	/// GAME_ID, GAME_PRODUCT_ID and PRODUCT_ID are distinct strings, so reading one key never
	/// yields another's value.
	/// </summary>
	public const string GAME_ID = "game_id";
	public const string GAME_PRODUCT_ID = "game_product_id";
	public const string GAME_PRODUCT_NAME = "game_product_name";
	public const string GAME_PRODUCT_UNIT_CODE = "game_product_unit_code";
	public const string GRADE = "grade";
	public const string ICON_ID = "icon_id";
	public const string ICON_IMG_URL = "icon_img_url";
	/// <summary>
	/// These three flags are separate keys for coin, purchase and ticket availability, each read on
	/// its own.
	/// </summary>
	public const string IS_COIN_AVAILABLE = "is_coin_available";
	public const string IS_PURCHASE_AVAILABLE = "is_purchase_available";
	public const string IS_TICKET_AVAILABLE = "is_ticket_available";
	public const string NAME = "name";
	public const string NEW_FLG = "new_flg";
	public const string POPULAR_FLG = "popular_flg";
	public const string PRICE = "price";
	/// <summary>
	/// PRICE_GACHA_POINT is a separate key from PRICE, so the two prices are read independently of
	/// each other.
	/// </summary>
	public const string PRICE_GACHA_POINT = "price_gacha_point";
	public const string PRIZE_ID = "prize_id";
	public const string PRODUCT_ID = "product_id";
	public const string PRODUCT_NAME = "product_name";
	public const string PRODUCT_OBTAIN_CODE = "product_obtain_code";
	public const string PRODUCT_TYPE = "product_type";
	public const string RARE = "rare";
	public const string REFINE = "refine";
	public const string SALE_LIMIT_DATE = "sale_limit_date";
	public const string SET_ID = "set_id";
	public const string SLOT = "slot";
	public const string STACK = "stack";
	public const string SUB_CATEGORY = "sub_category";
}
