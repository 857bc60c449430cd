/*
 * Displays one rented facility as a list bar. Assigning MetaData takes a BarMetaData, finds the
 * level entry matching the facility's experience to set the rank icons, and shows the facility
 * element's name. When the element or the level entry is missing, that part of the display is left
 * unchanged.
 */
using UnityEngine;

namespace GuildRoom
{
/// <summary>
/// 賃貸バー
/// </summary>
public class RentalBar : HighlightBarBase
{
    public static readonly string kResourcePath = "Prefabs/RentalBar";

    // このコメント以下だけエディタで設定する変数
    [SerializeField] private UILabel m_name_label = null;                   //!< 名前ラベル
    [SerializeField] private RankIconManager m_icons_root = null;           //!< ランクアイコンマネージャー
    // このコメント以上だけエディタで設定する変数

    private BarMetaData m_meta_data = null;                                 //!< メタデータ

    /// <summary>
    /// コンストラクタ
    /// </summary>
    public RentalBar() : base()
    {
        // 空
        return;
    }

    /// <summary>
    /// メタデータ
    /// </summary> 
    public override object MetaData
    {
        get
        {
            // 受け取ったメタデータを返す
            return m_meta_data;
        }
        // Any object that is not a BarMetaData makes the cast throw. A null value passes the cast
        // but fails when facility_info is read on the next line.
        set
        {
            // 受け取ったメタデータを保存する
            m_meta_data = (BarMetaData)value;

            // 施設の詳細を探す
            var detail = m_meta_data.facility_info.facility_element;

            // 対象が見つかったら
            if (detail != null)
            {
                // 経験値に対応するレベルアップテーブルを見つける
                var levelup_details = detail.GetLevelUpTableInExp(m_meta_data.facility_info.exp);

                // 見つかったら
                if (levelup_details != null)
                {
                    // ランク表示マネージャの数を経験値に合わせた数にする
                    m_icons_root.SetRank(levelup_details.level);
                }

                // 名前を代入する
                m_name_label.text = detail.name;
            }
            return;
        }
    }
    
    /// <summary>
    /// バーメタデータ
    /// </summary>
    public class BarMetaData
    {
        public Facility facility_info; //!< 施設情報
    }
}
}
