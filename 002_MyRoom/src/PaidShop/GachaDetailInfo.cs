/*
 * Holds one gacha's detail record for the paid shop and fills it from either of two sources: a
 * server JSON object or an in-game master pack. The JSON path assigns each scalar field only when
 * its key is present, so absent keys keep earlier values, while the set and prize arrays and both
 * dates are reassigned on every call. The master-pack path sets the identity, text, set, image and
 * flag fields from the pack, builds purchase sets itself, and stores the pack in
 * inGameGachaElement, which the JSON path never assigns. isRareExist reads gacha_prize, which only
 * the JSON path fills.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace PaidShop
{
    public class GachaDetailInfo {
        /// <summary>
        /// ガチャID
        /// </summary>
        public int gacha_id;

        /// <summary>
        /// ガチャ名
        /// </summary>
        public string name;

        /// <summary>
        /// カテゴリ名
        /// </summary>
        public int category;

        /// <summary>
		/// ガチャカテゴリID
        /// </summary>
        public GachaWindowManager.GachaCategory category_id
        {
            get
            {
                // Casting through byte keeps only the low 8 bits of category in the default
                // unchecked context, so 257 yields the same enum value as 1.
                return (GachaWindowManager.GachaCategory)(byte)category;
            }
        }

        /// <summary>
        /// 販売ガチャカテゴリ名
        /// </summary>
        public string sub_category;

        /// <summary>
        /// 販売ガチャカテゴリのバナー画像URL
        /// </summary>
        public string sub_category_img_url;

        /// <summary>
        /// 販売ガチャカテゴリの説明文
        /// </summary>
        public string sub_category_explain;

        /// <summary>
        /// 販売ガチャカテゴリ内での並び順
        /// </summary>
        public int sub_category_view_num;

        /// <summary>
        /// ピックアップフラグ
        /// </summary>
        public bool pickup_flg;

        /// <summary>
        /// 説明文１
        /// </summary>
        public string explain1;

        /// <summary>
        /// 参考のため、無料ガチャの場合の残り時間を分けておく
        /// </summary>
        public int free_remaining;

        /// <summary>
        /// 回せるガチャセット
        /// </summary>
        public GachaSet[] gacha_set;

        /// <summary>
        /// 景品リスト
        /// </summary>
        public GachaPrize[] gacha_prize;

        /// <summary>
        /// 景品数
        /// </summary>
        public int gacha_prize_count;

        /// <summary>
        /// 購入終了日時
        /// </summary>
        public DateTime? purchase_end_date;

        /// <summary>
        /// 表示上の購入終了日時
        /// </summary>
        public DateTime? sale_limit_date;

        /// <summary>
        /// コンプボックスフラグ
        /// </summary>
        public bool box_flg;

        /// <summary>
        /// 排出確率
        /// </summary>
        public string probability_url;

        /// <summary>
        /// PaidShopで使用するリボン画像
        /// </summary>
        public string ribbon_img_url;

        /// <summary>
        /// PaidShopで使用するアイコン画像
        /// </summary>
        public string icon_img_url;

        /// <summary>
        /// PaidShopで使用するバナー画像
        /// </summary>
        public string banner_img_url;

        /// <summary>
        /// 価格切り替え有無
        /// </summary>
        public bool switch_prices;

        /// <summary>
        /// ゲーム内で使用するガチャ情報
        /// </summary>
        [System.Xml.Serialization.XmlIgnore]
        public PaidShopGameGachaElementPack inGameGachaElement {
            // Excluded from XML serialization and stays null until
            // SetData(PaidShopGameGachaElementPack) runs, since that overload is the only
            // assignment in this class.
            get;
            private set;
        }

        public bool isRareExist
        {
            get
            {
                // A prize counts as rare when its rare value is 1 or 2; a null or empty prize
                // array, or one with no such prize, gives false.
                return gacha_prize != null && Array.Find( gacha_prize, prize => prize.rare == 1 || prize.rare == 2 ) != null;
            }
        }

        // ---

        public void SetData( JSONObject json )
        {
            // Each scalar field follows the same pattern: a missing key leaves the current value
            // untouched rather than resetting it.
            var tmp = json.GetField( "gacha_id" );
            if( tmp != null )
            {
                gacha_id = (int)tmp.n;
            }
            tmp = json.GetField( "name" );
            if( tmp != null )
            {
                // The placeholder is turned into a literal ampersand before percent-decoding, and
                // EnterReplace runs last on the already decoded text.
                name = PaidShopUtil.EnterReplace( Uri.UnescapeDataString( tmp.str.Replace( "%%repl01%%", "&" ) ) );
            }
            tmp = json.GetField( "category" );
            if( tmp != null )
            {
                category = (int)tmp.n;
            }
            tmp = json.GetField( "sub_category" );
            if( tmp != null )
            {
                // Uri.UnescapeDataString leaves plus signs as they are, so the "++" put back here
                // survives decoding unchanged.
                sub_category = Uri.UnescapeDataString( tmp.str.Replace( "%%repl02%%", "++" ) );
            }
            tmp = json.GetField( "sub_category_img_url" );
            if( tmp != null )
            {
                sub_category_img_url = Uri.UnescapeDataString( tmp.str.Replace( "%%repl02%%", "++" ) );
            }
            tmp = json.GetField( "sub_category_explain" );
            if( tmp != null )
            {
                sub_category_explain = Uri.UnescapeDataString( tmp.str.Replace( "%%repl01%%", "&" ) );
            }
            tmp = json.GetField( "sub_category_view_num" );
            if( tmp != null )
            {
                sub_category_view_num = (int)tmp.n;
            }
            tmp = json.GetField( "pickup_flg" );
            if( tmp != null )
            {
                pickup_flg = tmp.b;
            }
            tmp = json.GetField( "explain1" );
            if( tmp != null )
            {
                explain1 = PaidShopUtil.EnterReplace( Uri.UnescapeDataString( tmp.str.Replace( "%%repl02%%", "++" ) ) );
            }
            tmp = json.GetField( "free_remaining" );
            if( tmp != null )
            {
                free_remaining = (int)tmp.n;
            }
            tmp = json.GetField( "gacha_set" );
            // A missing gacha_set key yields an empty array rather than null.
            int count = ( tmp != null )? tmp.list.Count: 0;
            int i;

            gacha_set = new GachaSet[count];
            for( i = 0; i < count; ++i )
            {
                gacha_set[i] = new GachaSet();
                gacha_set[i].SetData( tmp.list[i] );
            }
            if( gacha_set.Length > 1 )
            {
                List<GachaSet> list = new List<GachaSet>( gacha_set );
                // Orders sets by stack from largest to smallest, e.g. stacks 1 and 10 become 10
                // then 1; List.Sort is not stable, so sets with equal stacks may change places.
                list.Sort( ( set1, set2 ) => { return set2.stack - set1.stack; } );
                gacha_set = list.ToArray();
            }

            tmp = json.GetField( "gacha_prize" );
            int count2 = ( tmp != null )? tmp.list.Count: 0;
            int j;
            // A missing gacha_prize key leaves an empty array, which makes isRareExist false.
            gacha_prize = new GachaPrize[count2];

            for( j = 0; j < count2; ++j )
            {
                gacha_prize[j] = new GachaPrize();
                gacha_prize[j].SetData( tmp.list[j] );
            }

            tmp = json.GetField( "gacha_prize_count" );
            if( tmp != null )
            {
                // Read as its own value, not taken from the length of gacha_prize.
                gacha_prize_count = (int)tmp.n;
            }
            tmp = json.GetField( "purchase_end_date" );
            if( tmp != null )
            {
                string str = tmp.str;
                DateTime dt;
                // DateTime.TryParse uses the current culture's date conventions, unlike the exact
                // invariant-culture parse for sale_limit_date below.
                if( DateTime.TryParse( str, out dt ) )
                {
                    // Adds 23 hours 59 minutes to whatever was parsed: a date-only value at
                    // midnight becomes 23:59 that day, while a value of 10:00 becomes 09:59 the
                    // next day.
                    purchase_end_date = dt.AddHours( 23 ).AddMinutes( 59 );
                }
                else
                {
                    // Unlike the scalar fields, an unparsable or missing date clears any earlier
                    // value to null.
                    purchase_end_date = null;
                }
            }
            else
            {
                purchase_end_date = null;
            }
            tmp = json.GetField( "sale_limit_date" );
            if( tmp != null )
            {
                string str = tmp.str;
                DateTime dt;
                // Needs the exact "yyyy-MM-dd HH:mm:ss" form, read with the invariant culture's
                // calendar and separators; any other layout gives null.
                if( DateTime.TryParseExact( str, "yyyy-MM-dd HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None, out dt ) )
                {
                    // The parsed value is passed through PaidShopUtil.GetDispTime before it is
                    // stored.
                    sale_limit_date = PaidShopUtil.GetDispTime( dt );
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
            tmp = json.GetField( "box_flg" );
            if( tmp != null )
            {
                box_flg = tmp.b;
            }
            tmp = json.GetField( "probability_url" );
            if( tmp != null )
            {
                probability_url = tmp.str;
            }
            tmp = json.GetField( "ribbon_img_url" );
            if( tmp != null )
            {
                ribbon_img_url = tmp.str;
            }
            tmp = json.GetField( "icon_img_url" );
            if( tmp != null )
            {
                icon_img_url = tmp.str;
            }
            tmp = json.GetField( "banner_img_url" );
            if( tmp != null )
            {
                banner_img_url = tmp.str;
            }
            tmp = json.GetField( "switch_prices" );
            if( tmp != null )
            {
                // The flag arrives as a number and is true only when it equals exactly 1; 0, 2 or
                // any other value gives false.
                switch_prices = ( tmp.n == 1 )? true: false;
            }
        }

        /// <summary>
        /// Fills the record from a master pack instead of JSON; category, free_remaining,
        /// gacha_prize_count and both dates are not touched here and keep their earlier values.
        /// </summary>
        public void SetData( PaidShopGameGachaElementPack master )
        {
            inGameGachaElement = master;

            gacha_id = master.gachaElement.id;
            // Only the placeholder is replaced here; there is no percent-decoding or EnterReplace
            // step as in the JSON path.
            name = master.gachaElement.name.Replace( "%%repl01%%", "&" );
            sub_category = string.Empty;
            sub_category_img_url = string.Empty;
            sub_category_explain = string.Empty;
            sub_category_view_num = 0;
            explain1 = master.paidShopElement.description.Replace( "%%repl02%%", "++" );
            pickup_flg = false;

            // A single pull is priced at cost_amount, and the bundle below uses set_count pulls at
            // set_cost_amount.
            GachaSet set1 = new GachaSet();
            set1.stack = 1;
            set1.price = master.gachaElement.cost_amount;
            set1.is_purchase_available = true;

            GachaSet set10 = new GachaSet();
            set10.stack = master.gachaElement.set_count;
            set10.price = master.gachaElement.set_cost_amount;
            set10.is_purchase_available = true;

            // With set_count above 0 the array is {set10, set1}, the same largest-stack-first
            // order the JSON path sorts into, e.g. set_count 10 gives stacks 10 then 1. With
            // set_count 0 or less, a bundle price of exactly 1 leaves only set10 with that stack;
            // otherwise only the single pull remains.
            gacha_set = new GachaSet[]{ set1 };
            if( master.gachaElement.set_count > 0 )
            {
                gacha_set = new GachaSet[]{ set10, set1 };
            }
            else if( set10.price == 1 )
            {
                gacha_set = new GachaSet[]{ set10 };
            }

            // With no prize list, isRareExist reports false for records built this way.
            gacha_prize = null;
            box_flg = false;
            probability_url = master.paidShopElement.probabilityUrl;
            ribbon_img_url = master.paidShopElement.ribbonImage;
            icon_img_url = master.paidShopElement.iconImage;
            banner_img_url = master.paidShopElement.detailImage;
            switch_prices = false;
        }
    }
}
