/// <summary>
/// アバターリサイクル2のリサイクル成功ウィンドウ
/// </summary>
public class AvatarRecycle2RecycleResultWindow : UiPanelControl
{
	/// <summary>
	/// ウィンドウタイトルラベル.
	/// </summary>
	[UnityEngine.SerializeField]
	private UILabel m_title_label = null;

	/// <summary>
	/// アイテムバー.
	/// </summary>
	[UnityEngine.SerializeField]
	private ItemBarBase m_item_bar = null;

	/// <summary>
	/// 交換情報表示ウィンドウ操作用クラス変数.
	/// </summary>
	[UnityEngine.SerializeField]
	private CopperCoinGashaStatusWindow m_status_window = null;

	/// <summary>
	/// Awake.
	/// </summary>
	protected override void Awake()
	{
		base.Awake();

		// The name is cleared at wake so no stale text shows before an item is set.
		this.m_item_bar.NameLabel.text = string.Empty;
		this.m_title_label.text = StringTable.GetStringTable(2316);
	}

	/// <summary>
	/// Start.
	/// </summary>
	private void Start()
	{
		this.m_status_window.status_button_label_text = StringTable.GetStringTable(2317);
	}

	/// <summary>
	/// Sets the item.
	/// </summary>
	/// <param name="item_no">Item no.</param>
	public void SetItem(int item_no)
	{
		ItemElement element = GlobalResources.GLOBAL_RESOURCES.itemData.find(item_no);

		// A number with no item data still shows the window, with an empty name and the default
		// icon.
		if (element != null)
		{
			this.m_item_bar.NameLabel.text = element.jpName;
			this.m_item_bar.SetItemIcon(element);
		}
		// アイテムが取得できない場合
		else
		{
			// 名称
			this.m_item_bar.NameLabel.text = string.Empty;

			// アイコン
			this.m_item_bar.IconSprite.spriteName = "DefaultItem";
		}

		// The status window is initialised with the number even when no item data was found.
		this.m_status_window.Initialize(item_no);
	}

	public UnityEngine.GameObject[]	GetForcusObjectList()
	{
		return this.m_status_window.GetFocusObjects();
	}
}
