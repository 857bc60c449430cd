/*
 * Holds paid-shop product and gacha data and fills it from server JSON or from game response
 * packets. Each JSON-based SetData looks up one key at a time and overwrites a field only when the
 * key is present, so fields whose keys are missing keep their earlier values. Text fields are
 * passed through a decoding step before they are stored: CommonApiBase for product details, and
 * placeholder replacement, URI unescaping and EnterReplace for gacha names and explanations. The
 * packet-based overloads take the item number from the packet and read the display name from the
 * global item data.
 */
using UnityEngine;

namespace PaidShop
{
    /// <summary>プロダクト詳細データ</summary>
    public class ProductDetailData
    {
        /// <summary>プロダクトID</summary>
        public int product_id;

        /// <summary>名前</summary>
        public string name;

        /// <summary>ゲーム側プロダクトID</summary>
        public int game_product_id;

        /// <summary>ゲームID</summary>
        public int game_id;

        /// <summary>プロダクトの大カテゴリ</summary>
        public string category;

        /// <summary>プロダクトの小カテゴリ</summary>
        public string sub_category;

        /// <summary>プロダクト種別</summary>
        public string product_type;

        /// <summary>説明文1</summary>
        public string explain1;

        /// <summary>説明文2</summary>
        public string explain2;

        /// <summary>説明文3</summary>
        public string explain3;

        /// <summary>説明文4</summary>
        public string explain4;

        /// <summary>New表示フラグ</summary>
        public bool new_flg;

        /// <summary>キャンペーン期間フラグ</summary>
        public bool campaign_flg;

        /// <summary>おすすめ表示フラグ</summary>
        public bool recommend_flg;

        /// <summary>人気商品フラグ</summary>
        public bool popular_flg;

        /// <summary>基準価格</summary>
        public int price;

        /// <summary>スタック</summary>
        public int stack;

        /// <summary>ゲーム側プロダクト単位コード</summary>
        public string game_product_unit_code;

        /// <summary>ゲーム側プロダクト名</summary>
        public string game_product_name;

        /// <summary>購入制限数</summary>
        public int purchase_limit;

        /// <summary>購入数</summary>
        public int purchase_number;

        /// <summary>精錬値</summary>
        public int refine;

        /// <summary>グレード</summary>
        public string grade;

        /// <summary>スロット数</summary>
        public int slot;

        /// <summary>獲得済みコード</summary>
        public string product_obtain_code;

        /// <summary>コイン数</summary>
        public int coin;

        /// <summary>販売時間</summary>
        public System.DateTime? sale_limit_date;

        /// <summary>アイコン画像URL</summary>
        public string icon_img_url;

        /// <summary>
        /// JSONデータからプロダクト詳細データに変換
        /// </summary>
        /// <param name="json"></param>
        public void SetData(JSONObject json)
        {
            // Each step reads one key and assigns only when GetValue finds it, so this method can
            // be called again on a partly filled object to update just the keys the new JSON
            // carries.
            JSONObject tmp = null;
            tmp = GetValue( json, CommonTag.PRODUCT_ID);
            // Numbers are read from the node's numeric value and cast to int; string fields
            // further down go through GetWebAPIResponseText instead.
            if (tmp != null) product_id = (int)tmp.n;
            tmp = GetValue( json, CommonTag.GAME_PRODUCT_ID);
            if (tmp != null) game_product_id = (int)tmp.n;
            tmp = GetValue( json, CommonTag.GAME_ID);
            if (tmp != null) game_id = (int)tmp.n;
            tmp = GetValue( json, CommonTag.NAME);
            // Name, categories, product type, explanations, grade, unit code, game product name
            // and obtain code are all decoded the same way before they are stored.
            if (tmp != null) name = GetWebAPIResponseText(tmp.str);
            tmp = GetValue( json, CommonTag.CATEGORY);
            if (tmp != null) category = GetWebAPIResponseText(tmp.str);
            tmp = GetValue( json, CommonTag.SUB_CATEGORY);
            if (tmp != null) sub_category = GetWebAPIResponseText(tmp.str);
            tmp = GetValue( json, CommonTag.PRODUCT_TYPE);
            if (tmp != null) product_type = GetWebAPIResponseText(tmp.str);
            tmp = GetValue( json, CommonTag.EXPLAIN1);
            if (tmp != null) explain1 = GetWebAPIResponseText(tmp.str);
            tmp = GetValue( json, CommonTag.EXPLAIN2);
            if (tmp != null) explain2 = GetWebAPIResponseText(tmp.str);
            tmp = GetValue( json, CommonTag.EXPLAIN3);
            if (tmp != null) explain3 = GetWebAPIResponseText(tmp.str);
            tmp = GetValue( json, CommonTag.EXPLAIN4);
            if (tmp != null) explain4 = GetWebAPIResponseText(tmp.str);
            tmp = GetValue( json, CommonTag.NEW_FLG);
            if (tmp != null) new_flg = tmp.b;
            tmp = GetValue( json, CommonTag.CAMPAIGN_FLG);
            if (tmp != null) campaign_flg = tmp.b;
            tmp = GetValue( json, CommonTag.POPULAR_FLG);
            if (tmp != null) popular_flg = tmp.b;
            tmp = GetValue( json, CommonTag.PRICE);
            if (tmp != null) price = (int)tmp.n;
            tmp = GetValue( json, CommonTag.STACK);
            if (tmp != null) stack = (int)tmp.n;
            tmp = GetValue( json, CommonTag.REFINE);
            if (tmp != null) refine = (int)tmp.n;
            tmp = GetValue( json, CommonTag.GRADE);
            if (tmp != null) grade = GetWebAPIResponseText(tmp.str);
            tmp = GetValue( json, CommonTag.SLOT);
            if (tmp != null) slot = (int)tmp.n;
            tmp = GetValue( json, CommonTag.GAME_PRODUCT_UNIT_CODE);
            if (tmp != null) game_product_unit_code = GetWebAPIResponseText(tmp.str);
            tmp = GetValue( json, CommonTag.GAME_PRODUCT_NAME);
            if (tmp != null) game_product_name = GetWebAPIResponseText(tmp.str);
            tmp = GetValue( json, CommonTag.PRODUCT_OBTAIN_CODE);
            if (tmp != null) product_obtain_code = GetWebAPIResponseText(tmp.str);
            tmp = GetValue( json, CommonTag.COIN);
            if (tmp != null) coin = (int)tmp.n;
            System.DateTime dt = new System.DateTime();
            tmp = GetValue( json, CommonTag.SALE_LIMIT_DATE);
            // Unlike the other fields, sale_limit_date is reset to null both when the key is
            // absent and when the text does not parse, so an earlier value never survives a call
            // to SetData.
            if (tmp != null)
            {
                string strDt = tmp.str;
                // The date must match "yyyy-MM-dd HH:mm:ss" exactly, for example "2024-01-31
                // 23:59:00". A 'T' separator or missing seconds fails the parse and leaves the
                // date null. The invariant culture's calendar and separators are used. The
                // parsed value is then converted for display by GetDispTime before it is stored.
                if( System.DateTime.TryParseExact( strDt, "yyyy-MM-dd HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None, out dt))
                {
                    sale_limit_date = PaidShopUtil.GetDispTime(dt);
                }
                else
                {
                    sale_limit_date = null;
                }
            }
            else
            {
                sale_limit_date = null;
            }
            tmp = GetValue( json, CommonTag.ICON_IMG_URL);
            // The icon URL is stored as received, without the decoding step that the other string
            // fields get.
            if (tmp != null) icon_img_url = tmp.str;
        }

        /// <summary>
        /// Wraps GetField; every SetData in this class treats a null result as an absent key and
        /// skips that field.
        /// </summary>
        internal static JSONObject GetValue( JSONObject json, string strData)
        {
            return json.GetField(strData);
        }

        /// <summary>
        /// Delegates to CommonApiBase so that product text is decoded the same way as other Web API
        /// responses.
        /// </summary>
        internal static string GetWebAPIResponseText( string text )
        {
            return CommonApiBase.GetWebAPIResponseText(text);
        }
    }

    /// <summary>
    /// Purchase options for one gacha set: the price in two currencies, the stack and flags saying
    /// whether purchase, coin or ticket payment is available.
    /// </summary>
    public class GachaSet
    {
        public int set_id;
        public int price;
        public int price_gacha_point;
        public int stack;
        public bool is_purchase_available;
        public bool is_coin_available;
        public bool is_ticket_available;
        public int coin_expense_type_id;

        /// <summary>
        /// Uses the same read-if-present pattern as ProductDetailData, so keys that are missing
        /// leave the current values unchanged.
        /// </summary>
        public void SetData(JSONObject json)
        {
            JSONObject tmp = null;
            tmp = GetValue( json, CommonTag.SET_ID);
            if (tmp != null) set_id = (int)tmp.n;
            tmp = GetValue( json, CommonTag.PRICE);
            if (tmp != null) price = (int)tmp.n;
            tmp = GetValue( json, CommonTag.PRICE_GACHA_POINT);
            if (tmp != null) price_gacha_point = (int)tmp.n;
            tmp = GetValue( json, CommonTag.STACK);
            if (tmp != null) stack = (int)tmp.n;
            tmp = GetValue( json, CommonTag.IS_PURCHASE_AVAILABLE);
            if (tmp != null) is_purchase_available = tmp.b;
            tmp = GetValue( json, CommonTag.IS_COIN_AVAILABLE);
            if (tmp != null) is_coin_available = tmp.b;
            tmp = GetValue( json, CommonTag.IS_TICKET_AVAILABLE);
            if (tmp != null) is_ticket_available = tmp.b;
            tmp = GetValue( json, CommonTag.COIN_EXPENSE_TYPE_ID);
            if (tmp != null) coin_expense_type_id = (int)tmp.n;
        }
        internal static JSONObject GetValue(JSONObject json, string strData)
        {
            return json.GetField(strData);
        }

    }

    /// <summary>
    /// One prize in a gacha lineup, filled either from the shop's JSON or from a game lineup
    /// packet.
    /// </summary>
    public class GachaPrize
    {
        public int product_id;
        public string product_name;
        public int game_id;
        public string explain1;
        public int prize_id;
        public string product_type;
        public int rare;
        /// <summary>
        /// Starts at 1, so a new prize counts as not purchased until stack is set to 0 or below;
        /// neither SetData overload changes stack.
        /// </summary>
        public int stack = 1;

        /// <summary>
        /// Rarity levels matching the rare field, from N (0) up to SR (2).
        /// </summary>
        public const int RarityN = 0;
        public const int RarityR = 1;
        public const int RaritySR = 2;

        /// <summary>
        /// Placeholder pair swapped before URI decoding; GachaProductObtain reuses the same pair.
        /// </summary>
        internal const string ESCAPE_FROM = "{escape_from}";
        internal const string ESCAPE_TO = "{escape_to}";

        /// <summary>
        /// Derived rather than stored: a stack of 0 or a negative stack both count as purchased.
        /// </summary>
        public bool is_purchased { get { return stack <= 0; } }

        public void SetData(JSONObject json)
        {
            JSONObject tmp = null;
            tmp = GetValue(json, CommonTag.PRODUCT_ID);
            if (tmp != null) product_id = (int)tmp.n;
            tmp = GetValue(json, CommonTag.PRODUCT_NAME);
            // Order matters here: the placeholder is replaced first, then percent-escapes are
            // decoded (for example "%20" becomes a space), and EnterReplace runs last on the
            // decoded text.
            if (tmp != null) product_name = PaidShopUtil.EnterReplace(GetDecodeURI(EscapeO2RE(tmp.str, ESCAPE_FROM, ESCAPE_TO)));
            tmp = GetValue(json, CommonTag.GAME_ID);
            if (tmp != null)
            {
                // game_id may arrive as a string or as a number. A string that does not parse,
                // such as "abc", sets game_id to 0 through TryParse's out parameter.
                if (tmp.str != null) int.TryParse(tmp.str, out game_id);
                else game_id = (int)tmp.n;
            }
            tmp = GetValue(json, CommonTag.EXPLAIN1);
            if (tmp != null) explain1 = PaidShopUtil.EnterReplace (GetDecodeURI (EscapeO2RE (tmp.str, ESCAPE_FROM, ESCAPE_TO)));
            tmp = GetValue(json, CommonTag.PRIZE_ID);
            if (tmp != null) prize_id = (int)tmp.n;

            tmp = GetValue(json, CommonTag.PRODUCT_TYPE);
            if (tmp != null) product_type = tmp.str;
            tmp = GetValue(json, CommonTag.RARE);
            if (tmp != null) rare = (int)tmp.n;
        }

        /// <summary>
        /// Fills the prize from a game lineup packet instead of JSON. Both IDs become the item
        /// number, and the type and explanation are cleared to empty strings.
        /// </summary>
        public void SetData(GameGachaListLineupResponse.LineupData packet)
        {
            product_id = game_id = packet.item_no;
            product_type = "";
            explain1 = "";
            rare = packet.rare;

            // If the item number has no entry in the item data, product_name keeps whatever value
            // it had before.
            var item = GetGameProductInfo(GlobalResources.GLOBAL_RESOURCES.itemData, game_id);
            if (item != null) product_name = item.jpName;
        }

        internal static JSONObject GetValue(JSONObject json, string strData)
        {
            return json.GetField(strData);
        }
        /// <summary>
        /// Plain string replacement of every occurrence of oldValue with newValue.
        /// </summary>
        internal static string EscapeO2RE(string text, string oldValue, string newValue)
        {
            return text.Replace(oldValue, newValue);
        }
        /// <summary>
        /// Decodes percent-escapes only; a '+' stays a '+' and is not turned into a space.
        /// </summary>
        internal static string GetDecodeURI( string text)
        {
            return System.Uri.UnescapeDataString( text);
        }
        /// <summary>
        /// Callers treat a null result as an item number with no entry and then leave the name
        /// unchanged.
        /// </summary>
        internal static ItemElement GetGameProductInfo( ItemData itemData, int itemNo)
        {
            return itemData.find( itemNo);
        }

    }

    /// <summary>
    /// One item won from a gacha draw, filled from the shop's JSON or from a game draw response.
    /// </summary>
    public class GachaProductObtain
    {
        public string product_obtain_code;
        public int product_id;
        public string product_name;
        public int game_id;
        public int icon_id;
        public int rare;
        /// <summary>
        /// Additional-status data and the received flag are never set by the SetData overloads
        /// here.
        /// </summary>
        public InventoryListResponsePacket.AdditionalStatus_New[] addStatusInfos;
        public bool isReceivedAddStatus = false;
        public int dispRare;

        /// <summary>
        /// Uses the same read-if-present pattern as the other classes, including the obtain code
        /// and icon ID, which the packet overloads leave untouched.
        /// </summary>
        public void SetData(JSONObject json)
        {
            JSONObject tmp = null;
            tmp = GetValue(json, CommonTag.PRODUCT_OBTAIN_CODE);
            if (tmp != null) product_obtain_code = tmp.str;
            tmp = GetValue(json, CommonTag.PRODUCT_ID);
            if (tmp != null) product_id = (int)tmp.n;
            tmp = GetValue(json, CommonTag.PRODUCT_NAME);
            // Uses GachaPrize's placeholder pair and the same replace, decode and EnterReplace
            // order as prize names.
            if (tmp != null) product_name = PaidShopUtil.EnterReplace(GetDecodeURI(EscapeO2RE(tmp.str, GachaPrize.ESCAPE_FROM, GachaPrize.ESCAPE_TO)));
            tmp = GetValue(json, CommonTag.GAME_ID);
            if (tmp != null)
            {
                // Unlike GachaPrize, a game_id string is parsed with int.Parse, so text that is
                // not numeric throws a FormatException instead of giving 0.
                if (tmp.str == null) game_id = (int)tmp.n;
                else game_id = int.Parse(tmp.str);
            }
            tmp = GetValue(json, CommonTag.ICON_ID);
            if (tmp != null) icon_id = (int)tmp.n;
            tmp = GetValue(json, CommonTag.RARE);
            if (tmp != null) rare = (int)tmp.n;
        }
        /// <summary>
        /// Both IDs take the packet's item number, and the name comes from the global item data
        /// when a matching entry is found.
        /// </summary>
        public void SetData(GameGachaDoResponse.GainItemInfo packet)
        {
            product_id = game_id = packet.item_no;
            rare = packet.rare;
            var item = GetItemInfo(GlobalResources.GLOBAL_RESOURCES.itemData, game_id);
            if (item != null) product_name = item.jpName;
        }

        /// <summary>
        /// For pets, the pet's symbol item number serves as both IDs, and its name is looked up in
        /// the same item data as ordinary items.
        /// </summary>
        public void SetData(GameGachaDoResponse.GainPetInfo packet)
        {
            product_id = game_id = packet.pet_symbol_item_no;
            rare = packet.rare;

            var item = GetItemInfo(GlobalResources.GLOBAL_RESOURCES.itemData, game_id);
            if (item != null) product_name = item.jpName;
        }

        internal static JSONObject GetValue(JSONObject json, string strData)
        {
            return json.GetField(strData);
        }
        internal static string EscapeO2RE( string text, string oldValue, string newValue)
        {
            return text.Replace( oldValue, newValue);
        }
        internal static string GetDecodeURI( string text)
        {
            return System.Uri.UnescapeDataString( text);
        }
        /// <summary>
        /// Same lookup as GachaPrize.GetGameProductInfo; a null result leaves product_name
        /// unchanged.
        /// </summary>
        internal static ItemElement GetItemInfo( ItemData itemData, int itemNo)
        {
            return itemData.find( itemNo);
        }
    }
}
