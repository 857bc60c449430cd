/*
 * Shows a mission description row made of a type label and a description label. Init fills in the
 * text, and SetActive or the IsPermitShow setter then decides whether the row is visible, hiding
 * it when the description is empty or showing is not permitted.
 */
using UnityEngine;

/////////////////////////////////////////////////////
/// @brief ガイドラインミッションの番号ラベル
/////////////////////////////////////////////////////
public class GuideLineMissionDescPanel : MonoBehaviour
{
    [SerializeField] private UILabel m_coronLabel;
    [SerializeField] private UILabel m_descLabel;
    [SerializeField] private UILabel m_typeLabel;

    /// <summary>
    /// Defaults to true; Init only overwrites it when m_coronLabel is assigned.
    /// </summary>
    private bool m_isPermitShow = true;

    
    public bool IsPermitShow
    {
        get
        {
            return this.m_isPermitShow;
        }
        set
        {
            this.m_isPermitShow = value;
            // Setting the permission reapplies visibility at once, so false hides the panel
            // immediately.
            SetActive( value );
        }
    }

    public float DisplayHeight
    {
        get
        {
            // Sums each label's relative height scaled by its local Y scale; the colon label is
            // not counted.
            return
                this.m_typeLabel.relativeSize.y * this.m_typeLabel.transform.localScale.y +
                this.m_descLabel.relativeSize.y * this.m_descLabel.transform.localScale.y;
        }
    }

    //-----------------------
    /// 可視状態
    //-----------------------
    public bool visible { get { return this.gameObject.activeSelf; } }

    //-----------------------
    // 表示設定
    // enable: 表示か
    //-----------------------
    public void SetActive( bool enable )
    {
        // An empty or null description hides the panel whatever enable or the permission flag say.
        if ( string.IsNullOrEmpty(this.m_descLabel.text) == true )
        {
            this.gameObject.SetActive( false );
            return;
        }

        this.gameObject.SetActive( (this.m_isPermitShow == true)? enable : false );
    }

    //------------------------------
    // ラベル名の設定
    // missionDesc: テキスト
    //------------------------------
    public void Init( string missionDesc, bool isPermit)
    {
        if (this.m_coronLabel != null)
        {
            this.m_coronLabel.text = "";
            this.m_isPermitShow = isPermit;
        }

        this.m_descLabel.text = missionDesc;
        this.m_typeLabel.text = StringTable.GetStringTable(StringTable.TableData.STZ_BATTLE_ELECTROCUTION_MISSION ); // ミッション
    }
}
