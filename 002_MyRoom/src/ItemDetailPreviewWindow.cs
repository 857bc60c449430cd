/*
 * Shows a popup window with two tabs for one inventory item: a text description and a 3D avatar
 * preview of the item. A caller creates it with Create and then Init, or with the Create overload
 * that runs Init itself. Init stores the item and result callback and starts InitTask, which loads
 * the description while a connect dialog is shown and then builds the keyboard focus list. Tab
 * buttons switch views inside the window, and any other button or the back key passes the button
 * name and chosen count to the callback.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
public class ItemDetailPreviewWindow : UiPanelControl
{
	private const string NON_SELECT_SPRITE = "windowFrameBlack";

	private const string SELECT_SPRITE = "windowFrameWhite";

	private const string DARK_SPRITE = "windowFrameBlack";

	private const int CAM_HEIGHT = 480;

	[SerializeField]
	private UILabel m_TitleLabel;

	[SerializeField]
	private UILabel m_DetailButtonLabel;

	[SerializeField]
	private UILabel m_PrevButtonLabel;

	[SerializeField]
	private UILabel m_OKButtonLabel;

	[SerializeField]
	private UILabel m_CancelButtonLabel;

	[SerializeField]
	private UISprite m_PrevButtonSprite;

	[SerializeField]
	private UISprite m_DetailButtonSprite;

	[SerializeField]
	private GameObject m_PrevRoot;

	[SerializeField]
	private GameObject m_DetailRoot;

	[SerializeField]
	private ItemDescPanel m_ItemDescPanel;

	[SerializeField]
	private DispItemBarBase m_DispItemBar;

	[SerializeField]
	private UISprite m_BackSprite;

	[SerializeField]
	private AvatarPreview m_AvaPrev;

	[SerializeField]
	private Camera m_PrevCamera;

	[SerializeField]
	private CountInput m_CountInput;

	private Action<string, int> m_CallBack;

	private InventoryListResponsePacket.Bag m_Item;

	private ItemElement m_ItemEle;

	private int m_EquipSite;

	private readonly Color32 NON_SELECT_COLOR = new Color32(byte.MaxValue, byte.MaxValue, byte.MaxValue, byte.MaxValue);

	private readonly Color32 SELECT_COLOR = new Color32(84, byte.MaxValue, 0, 80);

	private UIFocusableComponent m_FocusCom;

	public string OKLabelText
	{
		get
		{
			return m_OKButtonLabel.text;
		}
		set
		{
			m_OKButtonLabel.text = value;
		}
	}

	public string CancelLabelText
	{
		get
		{
			return m_CancelButtonLabel.text;
		}
		set
		{
			m_CancelButtonLabel.text = value;
		}
	}

	public string TitleLabelText
	{
		get
		{
			return m_TitleLabel.text;
		}
		set
		{
			m_TitleLabel.text = value;
		}
	}

	public bool EnableCoutInput
	{
		get
		{
			return m_CountInput.gameObject.activeSelf;
		}
		set
		{
			m_CountInput.gameObject.SetActive(value);
		}
	}

	/// <summary>
	/// The preview tab starts disabled and grey until SetPrevButton decides otherwise. The no-op
	/// callback lets ClickDefault run without a null delegate if a button is pressed before Init.
	/// </summary>
	protected override void Awake()
	{
		base.Awake();
		m_PrevRoot.SetActive(false);
		m_PrevButtonSprite.transform.parent.GetComponent<Collider>().enabled = false;
		m_PrevButtonSprite.spriteName = "windowFrameBlack";
		m_PrevButtonSprite.color = Color.gray;
		m_PrevButtonLabel.color = Color.gray;
		m_CallBack = delegate
		{
		};
		SetText();
		m_EquipSite = 0;
	}

	private void SetText()
	{
		m_DetailButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.TD_PreviewWindow_Detail);
		m_PrevButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.TD_PreviewWindow_BtnAva);
		m_OKButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.TD_Common_OK);
		m_CancelButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.TD_Common_Cancel);
	}

	public static ItemDetailPreviewWindow Create()
	{
		return CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, GameConstants.ITEM_DETAIL_WINDOW_ASSET_PATH).GetComponent<ItemDetailPreviewWindow>();
	}

	public static ItemDetailPreviewWindow Create(Action<string, int> clickAction, InventoryListResponsePacket.Bag item, ItemDescription.ItemDescInfo? descInfo = null)
	{
		ItemDetailPreviewWindow component = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, GameConstants.ITEM_DETAIL_WINDOW_ASSET_PATH).GetComponent<ItemDetailPreviewWindow>();
		component.Init(clickAction, item, descInfo);
		return component;
	}

	/// <summary>
	/// Opens on the detail tab. The count input, when present, is limited to 1 through the item's
	/// stack count, so an item with itemCount 5 allows 1 to 5.
	/// </summary>
	public void Init(Action<string, int> clickAction, InventoryListResponsePacket.Bag item, ItemDescription.ItemDescInfo? descInfo = null)
	{
		m_PrevButtonSprite.spriteName = "windowFrameWhite";
		m_PrevButtonSprite.color = NON_SELECT_COLOR;
		m_DetailButtonSprite.spriteName = "windowFrameBlack";
		m_DetailButtonSprite.color = SELECT_COLOR;
		m_DetailRoot.SetActive(true);
		m_PrevRoot.SetActive(false);
		m_Item = item;
		m_CallBack = clickAction;
		if (m_CountInput != null)
		{
			m_CountInput.MinCnt = 1;
			m_CountInput.NowCnt = 1;
			m_CountInput.MaxCnt = item.itemCount;
		}
		StartCoroutine(InitTask(descInfo));
	}

	/// <summary>
	/// Stores the equip site so that ClickPrevButton previews by item number and site instead of by
	/// item element. The count input range is not set here.
	/// </summary>
	public void Init(Action<string, int> clickAction, InventoryListResponsePacket.Bag item, EquipSite site)
	{
		m_PrevButtonSprite.spriteName = "windowFrameBlack";
		m_PrevButtonSprite.color = NON_SELECT_COLOR;
		m_DetailButtonSprite.spriteName = "windowFrameWhite";
		m_DetailButtonSprite.color = SELECT_COLOR;
		m_DetailRoot.SetActive(true);
		m_PrevRoot.SetActive(false);
		m_Item = item;
		m_CallBack = clickAction;
		m_EquipSite = (int)site;
		StartCoroutine(InitTask());
	}

	/// <summary>
	/// Runs as a coroutine started by Init. The descInfo passed in is kept unless the
	/// SetDescription callback replaces it. The connect dialog stays up only while that call is
	/// yielded.
	/// </summary>
	private IEnumerator InitTask(ItemDescription.ItemDescInfo? descInfo = null)
	{
		m_ItemEle = GlobalResources.GLOBAL_RESOURCES.itemData.find(m_Item.itemNo);
		SetPrevButton(m_ItemEle.isPrev);
		CommonUtilBase.CreateConnectDialog();
		yield return ItemDescription.SetDescription(m_Item, 0, delegate(ItemDescription.ItemDescInfo arg1)
		{
			descInfo = arg1;
		});
		CommonUtilBase.DeleteConnectDialog();
		// With no description from either source, the panel and item bar keep their current
		// contents.
		if (descInfo.HasValue)
		{
			m_ItemDescPanel.DescText = descInfo.Value.desc;
			m_DispItemBar.SetItemDescInfo(descInfo.Value, m_ItemEle);
		}
		// The focus list needs the description panel and count input to be ready, so it is built
		// last. Initial focus goes on the OK button.
		SetFocus();
		m_FocusCom.selectedObject = m_OKButtonLabel.transform.parent.gameObject;
	}

	/// <summary>
	/// An item with gender 0 follows the isVisible flag. Any other gender enables the button only
	/// when it equals the main player's avatar sex_no. For example, gender 2 with sex_no 1 stays
	/// disabled even if isVisible is true.
	/// </summary>
	private void SetPrevButton(bool isVisible)
	{
		int sex_no = NetManager.inst.mainPlayer.FieldPlayerCtrl.GetAvatar.sex_no;
		bool enable;
		if (m_ItemEle.gender != 0)
		{
			enable = m_ItemEle.gender == sex_no;
		}
		else
		{
			enable = isVisible;
		}
		if (!enable)
		{
			m_PrevButtonSprite.transform.parent.GetComponent<Collider>().enabled = false;
			m_PrevButtonSprite.spriteName = "windowFrameBlack";
			m_PrevButtonSprite.color = Color.gray;
			m_PrevButtonLabel.color = Color.gray;
		}
		else
		{
			m_PrevButtonSprite.transform.parent.GetComponent<Collider>().enabled = true;
			m_PrevButtonLabel.color = Color.white;
			m_PrevButtonSprite.spriteName = "windowFrameBlack";
			m_PrevButtonSprite.color = NON_SELECT_COLOR;
		}
	}

	/// <summary>
	/// The two tab buttons switch views and return. Every other name, null included, falls out of
	/// the switch and goes to the caller's callback through ClickDefault.
	/// </summary>
	public override void OnChildClick(GameObject component)
	{
		string name = component.name;
		switch (name)
		{
		case null:
			break;
		default:
			if (!(name == "SelectButton_DetailButton"))
			{
				if (!(name == "SelectButton_AvaButton"))
				{
					break;
				}
				ClickPrevButton();
			}
			else
			{
				ClickDetailButton();
			}
			return;
		}
		ClickDefault(component.name);
	}

	/// <summary>
	/// The back key acts as if the cancel button had been clicked, so the callback receives the
	/// cancel button's object name.
	/// </summary>
	public override void OnBackKey()
	{
		ClickDefault(m_CancelButtonLabel.transform.parent.gameObject.name);
	}

	/// <summary>
	/// The avatar preview is started, moved under the preview root and reset each time the tab
	/// opens. The camera is then placed and fitted to the backdrop sprite's position and scale.
	/// </summary>
	private void ClickPrevButton()
	{
		m_PrevButtonSprite.spriteName = "windowFrameBlack";
		m_DetailButtonSprite.spriteName = "windowFrameWhite";
		m_PrevButtonSprite.color = SELECT_COLOR;
		m_DetailButtonSprite.color = NON_SELECT_COLOR;
		m_DetailRoot.SetActive(false);
		m_PrevRoot.SetActive(true);
		// A nonzero m_EquipSite means the EquipSite Init overload was used.
		if (m_EquipSite != 0)
		{
			m_AvaPrev.PreviewStart(m_ItemEle.itemNo, (EquipSite)m_EquipSite);
		}
		else
		{
			m_AvaPrev.PreviewStart(m_ItemEle);
		}
		m_AvaPrev.transform.parent = m_PrevRoot.transform;
		m_AvaPrev.ResetRootPos();
		m_AvaPrev.ResetModelTransform();
		m_AvaPrev.ResetPreviewCamera();
		m_PrevCamera.transform.localPosition = new Vector3(0f, 0.7f, -2f);
		CommonUtil.SetPreviewCameraSetting(m_PrevCamera, m_BackSprite.transform.localPosition, m_BackSprite.transform.localScale);
	}

	private void ClickDetailButton()
	{
		m_PrevButtonSprite.spriteName = "windowFrameBlack";
		m_PrevButtonSprite.color = NON_SELECT_COLOR;
		m_DetailButtonSprite.spriteName = "windowFrameWhite";
		m_DetailButtonSprite.color = SELECT_COLOR;
		m_DetailRoot.SetActive(true);
		m_PrevRoot.SetActive(false);
	}

	/// <summary>
	/// The count is 0 when the window has no count input, and otherwise the value the user has
	/// currently chosen.
	/// </summary>
	private void ClickDefault(string btnName)
	{
		int num = 0;
		if (m_CountInput != null)
		{
			num = m_CountInput.NowCnt;
		}
		m_CallBack(btnName, num);
	}

	public void PreviewEnd()
	{
		m_AvaPrev.PreviewEnd();
	}

	/// <summary>
	/// The preview is also ended whenever the window is disabled, so callers don't need to call
	/// PreviewEnd first.
	/// </summary>
	private void OnDisable()
	{
		m_AvaPrev.PreviewEnd();
	}

	/// <summary>
	/// Centres the OK button and hides cancel. This also stops the cancel key in SetFocus from
	/// moving focus, because that handler checks whether the cancel button is active.
	/// </summary>
	public void SetOneButtonMode()
	{
		m_OKButtonLabel.transform.parent.SetLocalPosX(0f);
		m_CancelButtonLabel.transform.parent.gameObject.SetActive(false);
	}

	private void SetFocus()
	{
		m_FocusCom = UIFocusableComponent.CreateAndSetFocus(GetFocusObjList().ToArray(), UIFocusableComponent.OperationMode.NORMAL, base.gameObject);
		m_FocusCom.onCancelKeyAction = delegate
		{
			if (m_CancelButtonLabel != null && m_CancelButtonLabel.transform.parent.gameObject.activeSelf)
			{
				m_FocusCom.SelectObject(m_CancelButtonLabel.transform.parent.gameObject, false);
			}
		};
	}

	/// <summary>
	/// The order here sets focus navigation: tab buttons, then description panel items, then count
	/// input items, then OK and cancel.
	/// </summary>
	private List<GameObject> GetFocusObjList()
	{
		List<GameObject> list = new List<GameObject>();
		list.Add(m_DetailButtonLabel.transform.parent.gameObject);
		list.Add(m_PrevButtonLabel.transform.parent.gameObject);
		list.AddRange(m_ItemDescPanel.GetFocusObjList());
		if (m_CountInput != null)
		{
			list.AddRange(m_CountInput.GetFocusObjList());
		}
		list.Add(m_OKButtonLabel.transform.parent.gameObject);
		list.Add(m_CancelButtonLabel.transform.parent.gameObject);
		return list;
	}
}
