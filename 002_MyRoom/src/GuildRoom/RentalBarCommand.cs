/*
 * Runs when a rental bar is chosen. It reads the bar's RentalBar.BarMetaData, shows that facility
 * in the detail UI and passes the facility id to the rental manager; either collaborator may be
 * null and is then skipped.
 */
namespace GuildRoom
{
/// <summary>
/// 賃貸バーコマンド
/// </summary>
public class RentalBarCommand : IBarCommand
{
    private FacilityDetailUI m_facility_detail = null;        //!< 施設詳細
    private IRentalManager m_rental_manager = null;           //!< 賃貸管理

    /// <summary>
    /// コンストラクタ
    /// </summary>
    public RentalBarCommand(FacilityDetailUI facility_detail, IRentalManager rental_manager)
    {
        // 受け取った施設詳細を登録する
        m_facility_detail           = facility_detail;

        // 受け取った賃貸管理を登録する
        m_rental_manager            = rental_manager;
        return;
    }

    /// <summary>
    /// 実行関数
    /// </summary>
    /// <param name="bar">処理をするバー</param>
    public void Execute(BarBase bar)
    {
        // 賃貸バーのメタデータを取得する
        var rental_bar              = (RentalBar.BarMetaData)bar.MetaData;
        
        // 施設詳細があるなら施設情報を設定する
        if (m_facility_detail != null)
        {
            // The bar must carry RentalBar metadata with a non-null facility_info, because the
            // rental manager step reads the id from it.
            m_facility_detail.SetFacilityInfo(rental_bar.facility_info);
        }

        // nullでないなら以下の処理を行う
        if (m_rental_manager != null)
        {
            // IDを送る
            m_rental_manager.id     = rental_bar.facility_info.id;
        }
        return;
    }
}
}
