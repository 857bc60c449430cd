/*
 * Fills a popup that shows one item's details. Create instantiates the prefab under the UI root.
 * Awake sets the title, the rank icons and an item icon. SetInfo then writes the item's name,
 * description, status and element icon. The two-argument SetInfo looks up a stored item by unique
 * ID and fills the labels later from a coroutine, behind a connect dialog; if no record exists, it
 * falls back to the one-argument form. Both paths reset the clipped panel and turn on the detail
 * box's collider only when the text is taller than the box.
 */
using System.Collections.Generic;
using UnityEngine;

public class CreateSelectedItemDetailWindow
: UiPanelControl
{
	//===========================メンバ変数============================
	[SerializeField]private UILabel TitleLabel;
	[SerializeField]private UILabel ItemNameLabel;
	[SerializeField]private UILabel ItemEffectLabel;
	[SerializeField]private UISprite ElementIcon;
	[SerializeField]private UILabel ItemDetailLabel;
	[SerializeField]private GameObject DetailWindow;
	[SerializeField]private UIGrid m_RankRoot;
	[SerializeField]private UILabel m_SlashLabel;
	[SerializeField]private UIPanel m_ParentPanel;
	[SerializeField]private Transform itemIconRoot;

	/// <summary>
	/// Panel offset and NGUI clip rectangle (centre x, centre y, width, height), restored on every
	/// SetInfo. This undoes any offset left from the previously shown item.
	/// </summary>
	private readonly Vector3 DEFAULT_PANEL_POS = new Vector3(-15, -45, 0);
	private readonly Vector4 DEFAULT_PANEL_CLIPRANGE = new Vector4(0, 0, 430, 300);

	private List<UISprite> starIconList;
	protected ItemBarCommonParts CommonParts;
	private ItemIcon itemIcon;
	//===============================================================


	//--------------------------------------
	//	コンストラクタ
	//--------------------------------------
	public CreateSelectedItemDetailWindow(){}
	//--------------------------------------
	//	初期化
	//--------------------------------------
	public static CreateSelectedItemDetailWindow Create(){
		var detailWindow
			= CommonApiBase
			.CreateUi(GameConstants.UI_ROOT_PATH,StringTable.UI_CREATE_SELECTED_ITEM_DETAIL_WINDOW_OBJECT_NAME)
			.GetComponent<CreateSelectedItemDetailWindow>();
		return detailWindow;
	}

	protected override void Awake ()
	{
		base.Awake ();

		TitleLabel.text = StringTable.GetStringTable(StringTable.TableData.ID_ITEM_Confirmation);
		CommonParts.GetRankIcon (m_RankRoot,m_SlashLabel);
		itemIcon = ItemIcon.Create(itemIconRoot);
	}

	public void SetInfo(ItemElement ele)
	{
		m_ParentPanel.transform.localPosition = DEFAULT_PANEL_POS;
		m_ParentPanel.clipRange = DEFAULT_PANEL_CLIPRANGE;

		ItemInfo info = null;

		ItemNameLabel.text = ele.jpName;
		ItemEffectLabel.text = string.Empty;

		itemIcon.SetItemInfo(ele);

		// A temporary ItemInfo built from the item number only feeds ItemStatusText; it is not a
		// stored record.
		info = new ItemInfo(0,ele.itemNo,1);
		ItemDetailLabel.text = ele.jpDescription + "\n\n";
		ItemDetailLabel.text += ItemBagUIManager.ItemStatusText(ele, info, default(ItemBagUIManager.EquipStatus), CreateWindowManager.m_inst.GetEquipElementData (), null);

		CommonParts.SetInfo (ele,false);
		Vector2 effectBoxSize = ItemDetailLabel.relativeSize;

		// The label height is compared with the box height less a 10-unit margin. For example, 15
		// × 20 = 300 > 280 − 10 enables the collider, while 10 × 20 = 200 disables it.
		if ((effectBoxSize.y * ItemDetailLabel.transform.localScale.y) > (DetailWindow.transform.localScale.y - 10.0f))
		{
			DetailWindow.GetComponent<Collider>().enabled = true;
		}
		else
		{
			DetailWindow.GetComponent<Collider>().enabled = false;
		}

		string iconGetPath = ele.GetFixElementIconPath();
		ElementIcon.spriteName = iconGetPath;
		// A null or empty path hides the sprite instead of showing a blank one.
		ElementIcon.enabled = !string.IsNullOrEmpty(iconGetPath);
	}

	public void SetInfo(ItemElement ele,long uniqueID)
	{
		var itemInfo = CreateWindowManager.m_inst.GetItemInfo(uniqueID);
		//生存判定しているので、存在しない場合はないかですが。
		if (itemInfo.HasValue)
		{
			// The dialog is closed only at the end of the callback, so it covers the whole
			// description load.
			CommonUtilBase.CreateConnectDialog();
			m_ParentPanel.transform.localPosition = DEFAULT_PANEL_POS;
			m_ParentPanel.clipRange = DEFAULT_PANEL_CLIPRANGE;
			StartCoroutine(ItemDescription.SetDescription(itemInfo.Value, 0,
				(dec) => {
					ItemDetailLabel.text = dec.desc;
					ItemNameLabel.text = dec.name;
					ItemEffectLabel.text = dec.param;
					itemIcon.SetItemInfo(ele);
					CommonParts.SetDescription (dec);
					ElementIcon.enabled = true;
					ElementIcon.spriteName = dec.attIconName;
					// Visibility is finally tied to whether the callback supplied an icon name.
					ElementIcon.enabled = (dec.attIconName == string.Empty) ? false : true;
	
					Vector2 effectBoxSize = ItemDetailLabel.relativeSize;
	
					if ((effectBoxSize.y * ItemDetailLabel.transform.localScale.y) > (DetailWindow.transform.localScale.y - 10.0f))
					{
						DetailWindow.GetComponent<Collider> ().enabled = true;
					}
					else
					{
						DetailWindow.GetComponent<Collider> ().enabled = false;
					}
					CommonUtilBase.DeleteConnectDialog();
				}));
		}
		else
		{
			// No stored record for this ID, so the item is shown from its static data.
			SetInfo(ele);
		}
	}

	//--------------------------------------
	//	インプットイベントをけすため。
	//--------------------------------------
	public List<GameObject> GetFocusObjList ()
	{
		List<GameObject> objList = new List<GameObject> ();
		// Transform.Find returns null if the named child is absent, and reading .gameObject would
		// then throw.
		objList.Add (transform.Find(StringTable.UI_CREATE_SELECTED_ITEM_DETAIL_WINDOW_BOX_OBJECT_NAME).gameObject);
		return objList;
	}
}
