/*
 * Shows one item slot as a bar in a scrollable list and sends clicks on it to GuildGarageManager.
 * Start attaches a drag component that scrolls the parent grid vertically. Each frame, Update
 * enables the bar's collider only when the scroll offset is near the bar and the slot is not
 * empty. InfoUpdate fills the labels and icon from m_itemInfo and builds the detail text that
 * OnClick passes on to the manager's input window.
 */
using UnityEngine;

/// <summary>
/// ギルドガレージ表示バー
/// </summary>
public class GuildGarageBar : MonoBehaviour {
	// アイテム名表示
	[SerializeField]
	private UILabel m_itemNameLabel;
	// アイテム数表示
	[SerializeField]
	private UILabel m_itemNumLabel;
	// アイテム効果テキスト表示
	[SerializeField]
	private UILabel m_itemEffectLabel;
	// アイテム画像
	[SerializeField]
	private UISprite m_itemTexture;
	// 装備マーク
	[SerializeField]
	private UILabel m_equipMark;
	// バーの背面画像
	[SerializeField]
	private UISlicedSprite m_buttonBack;
	// アイテム詳細
	private string m_itemDetail;

	// アイテム一覧のグリッド参照
	private Transform m_grid;

	// ObjectDrag
	private UIDragObject dObj;
	// コライダー参照
	private Collider m_collider;
	// ボタンの色
	public Color m_buttonColor;

	// アイテム情報
	public ItemInfo m_itemInfo;
	// ガレージ種類
	public GuildGarageInputExec.GarageKind m_garageKind;

	/// <summary>
	/// Half-height of the band around the bar's local y in which the collider may be enabled.
	/// </summary>
	private float windowSize = 200f;
	// 空きスロットかどうか
	private bool m_isEmptySlot;

    // 開始時に呼ばれる
    private void Start(){
        // Update reads these cached references, so Start must run before the first Update.
        m_collider = GetComponent<Collider>();
        m_grid = transform.parent;
        dObj = this.gameObject.AddComponent<UIDragObject>();
        // The drag moves the parent grid, not the bar, and the zero x and z scale limit dragging
        // to the vertical axis.
        dObj.scale = new Vector3(0, 1, 0);
        dObj.target = m_grid;
        dObj.restrictWithinPanel = true;
        dObj.momentumAmount = 5f;
        dObj.scrollWheelFactor = 1f;		
	}

    // 枠の表示を一定領域で停止
	void Update ()
    {
		Vector3 limitLeft = m_grid.localPosition;
        // Example: bar y = -300 gives a band of -500 to -100 for the negated grid y. A grid y of
        // 150 gives -150, which is inside the band, so the collider is enabled; a grid y of 50
        // gives -50, which is above -100, so it is disabled.
        if(-limitLeft.y > transform.localPosition.y + windowSize ){
			m_collider.enabled = false;
			return;
		}
		Vector3 limitRight = m_grid.localPosition;
        if(-limitRight.y >= transform.localPosition.y - windowSize){
			// Empty slots keep their collider off even inside the band.
			m_collider.enabled = !m_isEmptySlot;
		}else {
			m_collider.enabled = false;
		}
	}

	/// <summary>
	/// ガレージバーと同期を行います
	/// </summary>
	public void InfoUpdate()
    {
		// A unique ID of zero or below marks an empty slot, which gets the sprite set here, no
		// effect text and no detail text.
		if ( m_itemInfo.m_itemUniqueID <= 0 )
        {
            m_itemTexture.spriteName = Module.gxn<string>(3355447343u);
            m_itemNameLabel.text = m_itemInfo.m_itemName;
            m_itemNumLabel.text = (m_itemInfo.m_itemNum).ToString();
            m_itemEffectLabel.text = string.Empty;
            base.GetComponent<Collider>().enabled = false;
            // Update reads this flag every frame, so the collider stays off after this early
            // return.
            m_isEmptySlot = true;
            return;
        }

        m_isEmptySlot = false;
        var _element = GlobalResources.GLOBAL_RESOURCES.itemData.find(m_itemInfo.m_itemNo);
        string description = _element.jpDescription;
        if (description != string.Empty)
        {
            // The same fragment is placed before and after a non-empty description; an empty one
            // is used as it is.
            m_itemDetail = Module.gxo<string>(913527427u) + description + Module.gxo<string>(913527427u);
        }
        else
        {
            m_itemDetail = description;
        }
        // The status text is always appended, even when the description is empty.
        m_itemDetail = m_itemDetail + Module.gxn<string>(4258195577u) + ItemBagUIManager.ItemStatusText(_element, m_itemInfo, GuildGarageManager.m_inst.m_equipStatus, GuildGarageManager.m_inst.m_equipElementData, null);
        // The icon path is stored back into the item info before the sprite is set from it.
        m_itemInfo.m_itemTexture = _element.iconPath;
        m_itemTexture.spriteName = m_itemInfo.m_itemTexture;

        m_itemNameLabel.text = m_itemInfo.m_itemName;
        m_itemNumLabel.text = Module.gxn<string>(3355447544u) + (m_itemInfo.m_itemNum).ToString();
        m_itemEffectLabel.text = ItemBagUIManager.ItemEffectGet(m_itemInfo);           
    }

    /// <summary>
    /// 渡された情報を反映して更新を行う用（Garageのみ）
    /// </summary>
    /// <param name="in_info"></param>
    /// <returns></returns>
    public ItemInfo InfoUpdate(ItemInfo in_info)
    {
        m_itemInfo = in_info;
        InfoUpdate();
        // The caller receives the stored info, which now carries the icon path from InfoUpdate.
        return m_itemInfo;
    }

    /// <summary>
    /// 装備マーク表示切り替え
    /// </summary>
    /// <param name="in_active"></param>
    public void EquipMarkActiveChange(bool in_EquipOrShortcut,bool in_active)
    {
        // The mark is toggled only when its state changes; hiding it leaves its text and colours
        // as they were.
        if (m_equipMark.enabled != in_active)
        {
            m_equipMark.enabled = in_active;
        }
        if (in_active)
        {
            if (in_EquipOrShortcut){
                m_equipMark.text = Module.gxl<string>(843574791u);
                m_equipMark.color = new Color(1, 0, 0);
            }
            else{
                m_equipMark.text = Module.gxn<string>(997086422u);
                m_equipMark.color = new Color(0, 0.7843137f, 1);
                // Only this branch sets the effect colour, so the other branch keeps whatever
                // effect colour was set before.
                m_equipMark.effectColor = new Color(0, 0, 1);
            }
        }
    }

    /// <summary>
    /// バー選択時処理
    /// </summary>
    private void OnClick()
    {
        if(m_equipMark.enabled)
        {
            // While the mark shows this literal text, the click only shows an error message and no
            // input window opens.
            if(m_equipMark.text == "装備中")
            {
                GuildGarageManager.m_inst.MessageCreate("Guild_ButtonErrorText");
                return;
            }
        }
        // The manager receives the slot's garage kind, item info, built detail text and the effect
        // label text.
        GuildGarageManager.m_inst.InputWindowMove(m_garageKind, m_itemInfo, m_itemDetail, m_itemEffectLabel.text);

    }
}
