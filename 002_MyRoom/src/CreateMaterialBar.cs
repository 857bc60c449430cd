/*
 * Shows one row of a material selection list and reports the row's number when it is clicked. One
 * of the SetInfo, SetWeaponInfo or SetArmorInfo methods fills the name, effect and count labels,
 * the item icon and the shared rank parts. A negative row number marks an empty row, which is
 * drawn in OFF_COLOR and ignores clicks. The owning list calls BackColorCheck with the selected
 * number to swap each row's frame. OnClick sends myNo to eventReceiver through SendMessage, using
 * the method name stored by SetInfo.
 */
using UnityEngine;
using System;

public class CreateMaterialBar : MonoBehaviour
{
	/** CONST */
	private const string NON_SELECT_SPRITE = "windowFrameBlack";
	private const string SELECT_SPRITE = "windowFrameWhite";

	/** Attribute */
	[SerializeField] private UILabel  NameLabel;	/** 武器名前 */
	[SerializeField] private UILabel  EffectLabel;	/** 武器効果 */
	[SerializeField] private UISlicedSprite  Background;	/** プレート色 */
	[SerializeField] private UIGrid   m_RankRoot;
	[SerializeField] private UILabel  m_ItemCountLabel;
	[SerializeField] private UISprite ElementIcon;
	[SerializeField] private UILabel  m_SlashLabel;
	[SerializeField] private UILabel  m_haveItemCoutLabel;
	[SerializeField] private Transform itemIconRoot;

	/// <summary>
	/// Set by every SetInfo overload and used by OnClick, so a row must be filled before it can be
	/// clicked.
	/// </summary>
	private GameObject eventReceiver;
	private string callWhenSelected;
	private int myNo = 0;		/** 自分の番号。-1であれば空データ */
	private UIPanel m_panel = null;
	private Transform parent;
	private float windowSize = 0;
	/// <summary>
	/// Set only by the SetInfo overload that takes a bag, and exposed through BagItem.
	/// </summary>
	InventoryListResponsePacket.Bag bagItem;


	/** Color */
	private readonly Color32 NON_SELECT_COLOR	= new Color32(255, 255, 255, 255);		//白
	private readonly Color32 SELECT_COLOR		= new Color32(84, 255, 0, 80);			//緑
	private readonly Color32 OFF_COLOR			= new Color32(121, 121, 121, 255);		//黒

	protected ItemBarCommonParts CommonParts;
	private ItemIcon itemIcon;

	//--変更有り無し
	public bool isChangeItemFlg { get; set; } = false;
	#region インスペクタより設定

	/// <summary>
	/// Creates the item icon under itemIconRoot here, because every SetInfo overload writes to
	/// itemIcon.
	/// </summary>
	void Awake()
	{
		CommonParts.GetRankIcon(m_RankRoot,m_SlashLabel);
		itemIcon = ItemIcon.Create(itemIconRoot);
	}
		
	#endregion
	#region プロパティ

	public int MyNo
	{
		get { return myNo; }
	}

	/** バッグ情報を生成 */
	public InventoryListResponsePacket.Bag BagItem
	{
		get { return bagItem; }
	}

	#endregion
	#region 親に設定して位置決める
	void Start()
	{
		parent = transform.parent;
		m_panel = parent.parent.GetComponent<UIPanel>();
	}
	#endregion
	#region カラー変更
	/// <summary>
	/// For example, with myNo 3, BackColorCheck(3) gives the white frame tinted with translucent
	/// green, and any other number gives the black frame with white tint. Empty rows return early
	/// and keep OFF_COLOR. The sprite name check skips rows that already show the right frame.
	/// </summary>
	public void BackColorCheck(int in_no)
	{
		if (myNo < 0)
		{
			return;
		}

		if (myNo == in_no)
		{
			if (Background.spriteName != CreateMaterialBar.SELECT_SPRITE)
			{
				Background.spriteName = CreateMaterialBar.SELECT_SPRITE;
				Background.color = SELECT_COLOR;
			}
		}
		else
		{
			if (Background.spriteName != CreateMaterialBar.NON_SELECT_SPRITE)
			{
				Background.spriteName = CreateMaterialBar.NON_SELECT_SPRITE;
				Background.color = NON_SELECT_COLOR;
			}
		}
	}
	#endregion
	#region ItemBaseから情報を取得してUIに設定
	/**
	* SetInfo (Item)
	*
	* @brief	ItemBaseから情報を取得してUIに設定
	* @return	－
	*/
	public void SetInfo(GameObject in_eventReceiver, string callName, ItemElement ele, int in_no, int item_num, int? have_ItemNum = null, float in_windowSize = 0f, bool isReleased = false)
	{
		
		eventReceiver = in_eventReceiver;
		callWhenSelected = callName;
		if (isReleased == false)
		{
			NameLabel.text = ele.jpName;
		}
		else
		{
			// A released item's name is wrapped in full-width parentheses.
			NameLabel.text =  "（" + ele.jpName + "）";
		}
		myNo = in_no;
		windowSize = in_windowSize;
		EffectLabel.text = string.Empty;

		//--所持数を表示してほしい時に有効化
		if (have_ItemNum.HasValue)
		{
			m_ItemCountLabel.enabled = false;
			m_haveItemCoutLabel.enabled = true;
			m_haveItemCoutLabel.text = have_ItemNum.ToString() + " / " + item_num.ToString();
		}
		else
		{
			m_ItemCountLabel.enabled = true;
			m_ItemCountLabel.text = item_num.ToString();
			m_haveItemCoutLabel.enabled = false;
		}

		itemIcon.SetItemInfo(ele);
		ElementIcon.enabled = false;

		// Only empty rows are recolored here. Rows with a number keep whatever colors they already
		// had.
		if (myNo < 0)
		{
			Background.color = OFF_COLOR;
			NameLabel.color = OFF_COLOR;
			EffectLabel.color = OFF_COLOR;
			itemIcon.SetColor(OFF_COLOR);
		}
		CommonParts.SetInfo(ele, false);
	}

	/// <summary>
	/// Fills a row that has only a text name. The name goes in the effect label, the name label is
	/// cleared, and the rank parts are reset.
	/// </summary>
	public void SetInfo(GameObject in_eventReceiver, string callName, string itemName, ItemElement ele, int in_no, float in_windowSize)
	{
		eventReceiver = in_eventReceiver;
		callWhenSelected = callName;
		NameLabel.text = string.Empty;
		myNo = in_no;
		windowSize = in_windowSize;
		EffectLabel.text = itemName;
		m_ItemCountLabel.text = string.Empty;
		ElementIcon.enabled = false;
		itemIcon.SetItemInfo(ele);
		if (myNo < 0) {
			NameLabel.color = OFF_COLOR;
			Background.color = OFF_COLOR;
			EffectLabel.color = OFF_COLOR;
			itemIcon.SetColor(OFF_COLOR);
		}
		CommonParts.Reset();
	}

	public void SetInfo(GameObject in_eventReceiver, string callName, ItemElement ele, int in_no, int item_num, float in_windowSize, bool isReleased, InventoryListResponsePacket.Bag item)
	{
		eventReceiver = in_eventReceiver;
		callWhenSelected = callName;
		NameLabel.text = ele.jpName;
		myNo = in_no;
		windowSize = in_windowSize;
		EffectLabel.text = string.Empty;
		m_ItemCountLabel.text = string.Empty;
		ElementIcon.enabled = false;

		itemIcon.SetItemInfo(ele);

		if (myNo < 0) {
			Background.color = OFF_COLOR;
			NameLabel.color = OFF_COLOR;
			EffectLabel.color = OFF_COLOR;
			itemIcon.SetColor(OFF_COLOR);
		}
		CommonParts.SetInfoEx(item);
		// Kinds 2 and 3 skip the count text. For other kinds, item_num 2 and a bag count of 10
		// give "2 / 10".
		if (ele.itemKind != 2 && ele.itemKind != 3)
		{
			m_haveItemCoutLabel.text = item_num.ToString() + " / " + item.itemCount.ToString();
		}
		bagItem = item;
	}
	#endregion


	/// <summary>
	/// 武器情報設定
	/// </summary>
	public void SetWeaponInfo(CreateMaterialSelectWindow.WeaponItemInfo info,ItemElement ele, int? possessionNum = null)
	{
		// The labels are filled inside the callback that receives the weapon's details. The
		// element icon is shown only when an icon path is given.
		CommonUtil.GetWeaponUniqueInfo(info.bag, info.effect, (arg1) => 
		{
			this.NameLabel.text = arg1.name;
			this.EffectLabel.text = arg1.param;
			if (arg1.ElementIconPath != string.Empty)
			{
				this.ElementIcon.enabled = true;
				this.ElementIcon.spriteName = arg1.ElementIconPath;
			}
			else
			{
				this.ElementIcon.enabled = false;
			}
			if (possessionNum.HasValue)
			{
				// A count of 4 reads "4個所持".
				this.m_haveItemCoutLabel.text = possessionNum + "個所持";
			}
			this.CommonParts.SetInfoEx(arg1);
		}, true);
	}

	public void SetWeaponInfo(CreateMaterialSelectWindow.WeaponItemInfo info, ItemElement ele, InventoryListResponsePacket.Bag item,bool isFake)
	{
		CommonUtil.GetWeaponUniqueInfo(item, info.effect, (arg1) => 
		{
			NameLabel.text = arg1.name;
			// The effect label is cleared first, so in the fake case it holds only the text built
			// from the weapon type.
			EffectLabel.text = string.Empty;
			if (isFake)
			{
				// The weapon type is looked up by the bag's uneven_reduce value.
				var typeEle = GlobalResources.GLOBAL_RESOURCES.wepTypeData.find(item.uneven_reduce);
				EffectLabel.text = EffectLabel.text + CommonUtil.GetWeaponParamText(info.effect, ele, typeEle);
			}
			else
			{
				EffectLabel.text = arg1.param;
			}
			if (arg1.ElementIconPath != string.Empty)
			{
				this.ElementIcon.enabled = true;
				this.ElementIcon.spriteName = arg1.ElementIconPath;
			}
			else
			{
				this.ElementIcon.enabled = false;
			}
			this.CommonParts.SetInfoEx(arg1);
		}, true);
	}

	/// <summary>
	/// 防具情報設定
	/// </summary>
	public void SetArmorInfo(CreateMaterialSelectWindow.ArmorItemInfo info, ItemElement ele, int? possessionNum = null)
	{
		// Works like the first SetWeaponInfo, but uses cloth details. Here the rank parts are set
		// before the count text.
		CommonUtil.GetClothUniqueInfo(info.bag, info.effect, (arg1) => {
			this.NameLabel.text = arg1.name;
			this.EffectLabel.text = arg1.param;
			if (arg1.ElementIconPath != string.Empty)
			{
				this.ElementIcon.enabled = true;
				this.ElementIcon.spriteName = arg1.ElementIconPath;
			}
			else
			{
				this.ElementIcon.enabled = false;
			}
			this.CommonParts.SetInfoEx(arg1);
			if (possessionNum.HasValue)
			{
				this.m_haveItemCoutLabel.text = possessionNum + "個所持";
			}
		}, true);
	}

	#region OnClick

	void OnClick()
	{
		// Empty rows with a negative number send nothing. DontRequireReceiver keeps SendMessage
		// from reporting an error when the receiver has no such method.
		if (myNo >= 0)
		{
			eventReceiver.SendMessage(callWhenSelected, myNo, SendMessageOptions.DontRequireReceiver);	//選ばれた瞬間にそのアイテム情報を返す
		}
	}

	#endregion
}
