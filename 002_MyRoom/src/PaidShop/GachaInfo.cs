/*
 * Holds one entry of the gacha list, with display flags, ticket and coin amounts, and purchase
 * sets, filled from a server JSON object. As in the detail record, each scalar is assigned only
 * when its key is present and keeps its earlier value otherwise. The set array is rebuilt on every
 * call and ordered by stack from largest to smallest, and category_no is reset to 0 at the end of
 * every SetData call.
 */
using System;
using System.Collections.Generic;

namespace PaidShop
{
    public class GachaInfo
    {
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
        public string category;

        /// <summary>
        /// NEWフラグ
        /// </summary>
        public bool new_flag;

        /// <summary>
        /// キャンペーンフラグ
        /// </summary>
        public bool campaign_flag;

        /// <summary>
        /// おすすめフラグ
        /// </summary>
        public bool recommend_flag;

        /// <summary>
        /// 人気フラグ
        /// </summary>
        public bool popular_flag;

        /// <summary>
        /// アイコン画像カラー
        /// </summary>
        public int gacha_icon_id1;

        /// <summary>
        /// 説明文１
        /// </summary>
        public string explain1;

        /// <summary>
        /// ガチャチケット
        /// </summary>
        public int gacha_ticket;

        /// <summary>
        /// ガチャコイン
        /// </summary>
        public int coin;

        /// <summary>
        /// 回せるガチャセット
        /// </summary>
        public GachaSet[] gacha_set;

        /// <summary>
        /// 参考のため、無料ガチャの場合の残り時間を分けておく
        /// </summary>
        public int free_remaining;

        /// <summary>
        /// ガチャカテゴリ
        /// </summary>
        public byte category_no;

        // ---

        public void SetData( JSONObject json )
        {
            var tmp = json.GetField( "gacha_id" );
            if( tmp != null )
            {
                gacha_id = (int)tmp.n;
            }
            tmp = json.GetField( "name" );
            if( tmp != null )
            {
                // Text fields here go through GachaWindowManager.EnterReplace rather than the
                // PaidShopUtil version used by the detail record, always after placeholder
                // replacement and percent-decoding.
                name = GachaWindowManager.EnterReplace( Uri.UnescapeDataString( tmp.str.Replace( "%%repl01%%", "&" ) ) );
            }
            tmp = json.GetField( "category" );
            if( tmp != null )
            {
                // Here category is decoded text, not the numeric category of GachaDetailInfo, and
                // it takes the "++" placeholder rather than the ampersand one.
                category = Uri.UnescapeDataString( tmp.str.Replace( "%%repl02%%", "++" ) );
            }
            tmp = json.GetField( "new_flag" );
            if( tmp != null )
            {
                new_flag = tmp.b;
            }
            tmp = json.GetField( "campaign_flag" );
            if( tmp != null )
            {
                campaign_flag = tmp.b;
            }
            tmp = json.GetField( "recommend_flag" );
            if( tmp != null )
            {
                recommend_flag = tmp.b;
            }
            tmp = json.GetField( "popular_flag" );
            if( tmp != null )
            {
                popular_flag = tmp.b;
            }
            tmp = json.GetField( "gacha_icon_id1" );
            if( tmp != null )
            {
                gacha_icon_id1 = (int)tmp.n;
            }
            tmp = json.GetField( "explain1" );
            if( tmp != null )
            {
                explain1 = GachaWindowManager.EnterReplace( Uri.UnescapeDataString( tmp.str.Replace( "%%repl02%%", "++" ) ) );
            }
            tmp = json.GetField( "gacha_ticket" );
            if( tmp != null )
            {
                gacha_ticket = (int)tmp.n;
            }
            tmp = json.GetField( "coin" );
            if( tmp != null )
            {
                coin = (int)tmp.n;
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
                // Largest stack first, e.g. stacks 1 and 10 become 10 then 1; sets with equal
                // stacks may swap places because List.Sort is not stable.
                list.Sort( ( set1, set2 ) => { return set2.stack - set1.stack; } );
                gacha_set = list.ToArray();
            }
            
            // category_no is not read from the JSON; any other value has to be assigned after
            // SetData returns, because every later call sets it back to 0.
            category_no = 0;
        }
    }
}
