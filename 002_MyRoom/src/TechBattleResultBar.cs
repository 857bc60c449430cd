/*
 * Fills one result row's rank, name and result labels from strings the caller has already
 * formatted; SetInfo only copies the text and keeps no other state.
 */
using UnityEngine;

public class TechBattleResultBar : MonoBehaviour
{
    #region インスペクタ参照

    [SerializeField] private UILabel m_RankLabel;    //!< ランキング順位.
    [SerializeField] private UILabel m_NameLabel;    //!< プレイヤー名.
    [SerializeField] private UILabel m_ResultLabel;  //!< リザルト.

    #endregion

    //! リザルトバーのセットアップ.
    public void SetInfo(string _rank, string _name, string _result)
    {
        m_RankLabel.text = _rank;
        m_NameLabel.text = _name;
        m_ResultLabel.text = _result;
    }
}
