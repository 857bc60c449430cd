/*
 * Switches a scroll list entry's collider off while the entry sits outside the visible clip area
 * of the draggable panel two levels up. GetPanelRange must run first to find that panel and store
 * its top and bottom y limits. ColChange then checks the entry's summed y against those limits.
 * The select colors, sprite names and price color tags are kept here for derived entries to share.
 */
using UnityEngine;

/// <summary>
/// スクロールバー
/// </summary>
public class ScrollBarBase : MonoBehaviour {

    [SerializeField]
    protected UILabel       m_NameLabel;

    public UILabel          NameLabel { get { return  m_NameLabel; } set { m_NameLabel = value; } }


    [SerializeField]
    protected BoxCollider   m_collider;

    protected UIDraggablePanel  m_Panel;                                    //スクロールパネルのクラス
    protected Vector2           m_PanelLimit = Vector2.zero;                //パネルのスクロールリミット

    protected readonly Color32  NON_SELECT_COLOR = new Color32( 255, 255, 255, 255 );
    protected readonly Color32  SELECT_COLOR = new Color32(84, 255, 0, 80);

    protected readonly string   NON_SELECT_SPRITE = "001AI^VPKKC";
    protected readonly string   SELECT_SPRITE = "161AIGBPK";

    /// <summary>値段の色指定: 所持が足りない時 (赤) と足りている時 (白).</summary>
    public const string HAVE_CRISTAL_PRICE = "[ff0000]";
    public const string OVER_CRISTAL_PRICE = "[ffffff]";




    //==============================================================================
    /// <summary>
    /// 初期化
    /// </summary>
    protected void GetPanelRange()
    {
        //パネルの取得
        m_Panel = gameObject.transform.parent.parent.GetComponent<UIDraggablePanel>();

        //nullチェック
        if( m_Panel != null ) {

            Vector3 uiPos = m_Panel.gameObject.transform.localPosition;
            float panel_iyp = uiPos.y + m_Panel.panel.clipRange.y; //クリップ範囲の中心のy位置
            
            //スクロール限界点の算出
            m_PanelLimit.x = panel_iyp + m_Panel.panel.clipRange.w / 2; // ( px + w/2)
            // Because clipRange.w is the clip height, x holds the top edge and y holds the bottom
            // edge.
            m_PanelLimit.y = panel_iyp - m_Panel.panel.clipRange.w / 2; // ( px - w/2)
        }
    }

    //==============================================================================
    /// <summary>
    /// パネルの位置によって当たり判定を変える
    /// </summary>
    protected void ColChange()
    {
        //当たり判定スキップ
        if( m_PanelLimit.x == 0 ){
            // A zero top limit is taken to mean that GetPanelRange found no panel or has not run
            // yet, so the collider is left as it is.
            return;
        }

        //中心のワールドに置ける位置
        Vector3 uiPos = gameObject.transform.localPosition;
        Vector3 target = gameObject.transform.parent.localPosition;

        // The entry's y is summed through its parent and the panel to match the space of the
        // limits.
        float myPointZ = uiPos.y +target.y;
        float mypoint = myPointZ + m_Panel.transform.localPosition.y;


        //当たり判定のチェック
        m_collider.enabled = ( (m_PanelLimit.x > mypoint) && ( m_PanelLimit.y < mypoint ) && ( m_PanelLimit.y != 0 ) );
    }
}
