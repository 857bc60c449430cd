/*
 * Shows a paged list of collection-book items with a detail or 3D preview pane for the selected
 * item. Create instantiates the panel, and one of the Init overloads then supplies the item list,
 * builds the bars and fills the page. Each bar carries its item's analysis value as text in
 * ExAttr1. ClickBar parses that value back and picks the complete layout (value 100) or the
 * partial-analysis layout. The selected bar in m_NowSelectBar is the shared state every button
 * handler reads, and m_IsBackKey blocks the back key while setup or bookmark dialogs are running.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CollectBookRegistItemMenu : UiPanelControl
{
	public const string BOOKMARK_ITEM_NO_KEY = "CollectBookBookMarkItemNo";

	private const string NON_SELECT_SPRITE = "windowFrameBlack";

	private const string SELECT_SPRITE = "windowFrameWhite";

	private const string DARK_SPRITE = "windowFrameBlack";

	/// <summary>
	/// Page size; the literal 10 used in CreateBar and UpdateBar has the same value.
	/// </summary>
	public const int MAX_BAR_COUNT = 10;

	private const int CAM_HEIGHT = 460;

	/// <summary>
	/// Analysis value that marks an item as complete; the literal 100 checks in UpdateBar and
	/// ClickBar use the same value.
	/// </summary>
	private const int COMP_ANALYSIS_NUM = 100;

	private const float PAPER_BUTTON_CENTER_POSX = 275f;

	[SerializeField]
	private GameObject m_CompRoot;

	[SerializeField]
	private GameObject m_NonCompRoot;

	[SerializeField]
	private GameObject m_PrevRoot;

	[SerializeField]
	private GameObject m_DetailRoot;

	[SerializeField]
	private UISprite m_PreviewButtonBack;

	[SerializeField]
	private UISprite m_DetailButtonBack;

	[SerializeField]
	private UILabel m_PreviewButtonLabel;

	[SerializeField]
	private UILabel m_DetailButtonLabel;

	[SerializeField]
	private AvatarPreview m_AvatarPreview;

	[SerializeField]
	private Camera m_PrevCamera;

	[SerializeField]
	private UISprite m_PrevBack;

	[SerializeField]
	private UILabel m_BookMarkButtonLabel;

	[SerializeField]
	private ItemDescPanel m_ItemDescPanel;

	[SerializeField]
	private DispItemBarBase m_DispItemBarBase;

	[SerializeField]
	private UILabel m_AnalysisButtonLabel;

	[SerializeField]
	private UILabel m_DescLabel;

	[SerializeField]
	private UILabel m_AnalysisLabel;

	[SerializeField]
	private UISprite m_AnalysisButtonSprite;

	[SerializeField]
	private UILabel m_LeftTitleLabel;

	[SerializeField]
	private UILabel m_RightTitleLabel;

	[SerializeField]
	private UILabel m_BackButtonLabel;

	[SerializeField]
	private BarPageControl m_BarPageCtrl;

	[SerializeField]
	private ScrollBarPanel_lambda m_ScrollBarPanel;

	/// <summary>
	/// Items for the whole list, across all pages; UpdateBar maps the current page onto this list
	/// ten entries at a time.
	/// </summary>
	private List<CollectBookUI.CollectBookItemInfo> m_DispItemList;

	/// <summary>
	/// The fixed set of bar objects reused for every page, filled by the CreateAndSetBar callback
	/// in CreateBar.
	/// </summary>
	private List<ItemBarBase> m_BarList;

	/// <summary>
	/// Bar whose item all the button handlers act on; UpdateBar, SetNoItemBar and ClickBar set it.
	/// </summary>
	private ItemBarBase m_NowSelectBar;

	/// <summary>
	/// When false, OnBackKey ignores the back key; InitTask and ClickBookMark clear it while they
	/// run.
	/// </summary>
	private bool m_IsBackKey;

	private GameObject m_PreMenu;

	private CollectBookMenuManager m_Mane;

	private UIFocusableComponent m_FocusCom;

	private readonly Color32 NON_SELECT_COLOR = new Color32(byte.MaxValue, byte.MaxValue, byte.MaxValue, byte.MaxValue);

	/// <summary>
	/// Green tint at alpha 80 of 255, applied to whichever of the Preview and Detail tab
	/// backgrounds is active.
	/// </summary>
	private readonly Color32 SELECT_COLOR = new Color32(84, byte.MaxValue, 0, 80);

	protected override void Awake()
	{
		base.Awake();
		// A page change refills the bars and selects the first bar of the new page.
		m_BarPageCtrl.UpdateFunc = delegate
		{
			UpdateBar(0);
		};
		m_IsBackKey = true;
		m_PrevRoot.SetActive(false);
		SetText();
		m_DispItemList = new List<CollectBookUI.CollectBookItemInfo>();
		m_BarList = new List<ItemBarBase>();
		// m_BarList is still empty here, so the first focus list has no bars; InitTask sets the
		// parts again after the bars exist.
		SetFocus();
		m_DetailRoot.SetActive(true);
		m_Mane = CollectBookMenuManager.Inst;
	}

	private void SetText()
	{
		m_DetailButtonLabel.text = StringTable.GetStringTable((StringTable.TableData)1686);
		m_PreviewButtonLabel.text = StringTable.GetStringTable((StringTable.TableData)1687);
		m_BookMarkButtonLabel.text = StringTable.GetStringTable((StringTable.TableData)3666);
		m_AnalysisButtonLabel.text = StringTable.GetStringTable((StringTable.TableData)3667);
		m_DescLabel.text = StringTable.GetStringTable((StringTable.TableData)3683);
	}

	public static CollectBookRegistItemMenu Create()
	{
		CollectBookRegistItemMenu component = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, Module.gxp<string>(2883036950u)).GetComponent<CollectBookRegistItemMenu>();
		CommonApiBase.AddDeleteUIObject(component.gameObject);
		return component;
	}

	public void Init(GameObject preWindow, List<CollectBookUI.CollectBookItemInfo> dispItemList, string leftTitle)
	{
		// Opens on page 1 with the first bar selected; the other overload lets the caller restore
		// a page and bar index.
		m_IsBackKey = true;
		m_BackButtonLabel.text = StringTable.GetStringTable((StringTable.TableData)1);
		m_PreMenu = preWindow;
		m_DispItemList = dispItemList;
		m_LeftTitleLabel.text = leftTitle;
		InitTask(1, 0);
	}

	public void Init(GameObject preWindow, List<CollectBookUI.CollectBookItemInfo> dispItemList, string leftTitle, int page, int idx)
	{
		m_PreMenu = preWindow;
		m_DispItemList = dispItemList;
		m_BackButtonLabel.text = StringTable.GetStringTable((StringTable.TableData)1);
		m_LeftTitleLabel.text = leftTitle;
		InitTask(page, idx);
	}

	/// <summary>
	/// Back key is disabled while bars are rebuilt; CreateBar recalculates MaxPage from the item
	/// count before the requested page is set, and focus parts are refreshed last so they include
	/// the new bars.
	/// </summary>
	private void InitTask(int page, int idx)
	{
		CommonUtilBase.CreateConnectDialog();
		m_IsBackKey = false;
		m_BarPageCtrl.NowPage = 1;
		m_BarPageCtrl.MaxPage = 1;
		CreateBar();
		m_BarPageCtrl.NowPage = page;
		CommonUtilBase.DeleteConnectDialog();
		if (m_Mane.IsUsePaperMode)
		{
			SetPaperUseMode();
		}
		UpdateBar(idx);
		m_IsBackKey = true;
		m_FocusCom.SetParts(GetFocusObjList(), true);
	}

	private void SetPaperUseMode()
	{
		m_BookMarkButtonLabel.transform.parent.gameObject.SetActive(false);
	}

	/// <summary>
	/// Registers the four buttons so their clicks reach OnChildClick, then places the preview model
	/// and camera.
	/// </summary>
	private void Start()
	{
		m_AnalysisButtonLabel.transform.parent.gameObject.AddComponent<UiComponentControl>().panelControll = this;
		m_BookMarkButtonLabel.transform.parent.gameObject.AddComponent<UiComponentControl>().panelControll = this;
		m_PreviewButtonBack.transform.parent.gameObject.AddComponent<UiComponentControl>().panelControll = this;
		m_DetailButtonBack.transform.parent.gameObject.AddComponent<UiComponentControl>().panelControll = this;
		m_AvatarPreview.transform.parent = m_PrevRoot.transform;
		m_AvatarPreview.ResetRootPos();
		m_AvatarPreview.ResetModelTransform();
		m_PrevCamera.transform.localPosition = new Vector3(0f, 0.7f, -2f);
		m_AvatarPreview.ResetPreviewCamera();
		Vector3 localPosition = m_AvatarPreview.transform.parent.localPosition;
		float x = localPosition.x;
		Vector3 localPosition2 = m_PrevBack.transform.localPosition;
		float backdropX = x + localPosition2.x;
		Vector3 localScale = m_PrevBack.transform.localScale;
		// Normalised viewport left edge: the backdrop's left side in UI units, shifted from centre
		// origin to a 0..1 range. For example, with a root width of 1280, a backdrop centre x of
		// 200 and a width of 400: (200 - 200 + 640) / 1280 = 0.5.
		float x2 = (backdropX - localScale.x / 2f + GameSystemBase.UIRootWidth / 2f) / GameSystemBase.UIRootWidth;
		Vector3 localPosition3 = m_AvatarPreview.transform.parent.localPosition;
		float previewY = localPosition3.y;
		Vector3 localPosition4 = m_PrevBack.transform.localPosition;
		float backdropY = previewY + localPosition4.y;
		Vector3 localScale2 = m_PrevBack.transform.localScale;
		float y = (backdropY - localScale2.y / 2f + GameSystemBase.UIRootHeight / 2f) / GameSystemBase.UIRootHeight;
		Vector3 localScale3 = m_PrevBack.transform.localScale;
		float x3 = localScale3.x / GameSystemBase.UIRootWidth;
		Vector3 localScale4 = m_PrevBack.transform.localScale;
		float y2 = localScale4.y / GameSystemBase.UIRootHeight;
		// Limits the preview camera's output to the screen area covered by the backdrop sprite,
		// using the sprite's scale as its size.
		m_PrevCamera.rect = new Rect(x2, y, x3, y2);
	}

	/// <summary>
	/// Builds ten bars and stores them through the list callback; the per-bar callback does
	/// nothing.
	/// </summary>
	protected virtual void CreateBar()
	{
		m_ScrollBarPanel.AllBarDestroy();
		m_ScrollBarPanel.CreateAndSetBar(delegate(ItemBarBase bar, int idx)
		{
		}, delegate(List<ItemBarBase> list)
		{
			m_BarList = list;
		}, 10, ItemBarBase.ResPath, this);
		m_BarPageCtrl.CalcMaxPage(m_DispItemList.Count, 10);
	}

	protected virtual void UpdateBar(int idx)
	{
		// First list index for the current page, e.g. page index 2 starts at item 20; bars past
		// the end of the list are hidden.
		int i = m_BarPageCtrl.NowPageAsIdx * 10;
		foreach (ItemBarBase bar in m_BarList)
		{
			if (i < m_DispItemList.Count)
			{
				bar.gameObject.SetActive(true);
				bar.NormalMode();
				bar.ChangeNormalColor();
				InventoryListResponsePacket.Bag item = new InventoryListResponsePacket.Bag();
				CollectBookUI.CollectBookItemInfo collectBookItemInfo = m_DispItemList[i];
				item.itemNo = collectBookItemInfo.itemNo;
				bar.SetItem(item);
				bar.ParamLabel.text = string.Empty;
				bar.ItemCountLabel.text = string.Empty;
				CollectBookUI.CollectBookItemInfo collectBookItemInfo2 = m_DispItemList[i];
				int analysisVal = collectBookItemInfo2.analysisVal;
				// Items that are not fully analysed get their analysis value appended to the bar
				// name.
				if (analysisVal != 100)
				{
					UILabel nameLabel = bar.NameLabel;
					string text = nameLabel.text;
					nameLabel.text = text + Module.gxn<string>(1004868256u) + analysisVal + Module.gxm<string>(1332693632u);
				}
				// Kept as text so ClickBar can read the value from the bar alone.
				bar.ExAttr1 = analysisVal.ToString();
			}
			else
			{
				bar.gameObject.SetActive(false);
			}
			i++;
		}
		// idx must be a valid bar index when the list is non-empty. m_NowSelectBar is set before
		// ClickBar so that its reset of the old selection has a bar to work on.
		if (m_DispItemList.Count != 0)
		{
			m_BarList[idx].ChangeSelectColor();
			m_NowSelectBar = m_BarList[idx];
			ClickBar(m_BarList[idx].gameObject);
		}
		else
		{
			SetNoItemBar();
		}
		m_ScrollBarPanel.ScrollReset(false);
	}

	/// <summary>
	/// With an empty list, the first bar shows a no-item state, and the bookmark and preview
	/// buttons are hidden or disabled.
	/// </summary>
	private void SetNoItemBar()
	{
		m_CompRoot.SetActive(true);
		m_NonCompRoot.SetActive(false);
		m_BarList[0].gameObject.SetActive(true);
		m_NowSelectBar = m_BarList[0];
		m_BarList[0].NoItemMode();
		m_RightTitleLabel.text = StringTable.GetStringTable((StringTable.TableData)207);
		m_ItemDescPanel.DescText = string.Empty;
		m_BookMarkButtonLabel.transform.parent.gameObject.SetActive(false);
		m_DispItemBarBase.ItemNone();
		m_PreviewButtonBack.transform.parent.GetComponent<Collider>().enabled = false;
		m_PreviewButtonBack.spriteName = Module.gxo<string>(483304441u);
		m_PreviewButtonLabel.color = Color.gray;
		m_PreviewButtonBack.color = Color.gray;
	}

	/// <summary>
	/// Routes clicks by the clicked object's name; a name that matches none of the branches is
	/// ignored.
	/// </summary>
	public override void OnChildClick(GameObject component)
	{
		string componentName = component.name;
		if (componentName == Module.gxn<string>(1061891644u))
		{
			ClickAnalysis();
		}
		else if (componentName == Module.gxp<string>(485636819u))
		{
			StartCoroutine(ClickBookMark());
		}
		else if (componentName == Module.gxo<string>(2154264422u))
		{
			ClickBack();
		}
		else if (componentName == Module.gxo<string>(276881219u))
		{
			ClickBar(component);
		}
		else if (componentName == Module.gxo<string>(3455519988u))
		{
			ClickPreview();
		}
		else if (componentName == Module.gxl<string>(3933699887u))
		{
			ClickDetail();
		}
	}

	public override void OnBackKey()
	{
		if (m_IsBackKey)
		{
			ClickBack();
		}
	}

	/// <summary>
	/// The analysis request is sent with every entry of the registered bag list whose item
	/// number matches the selected item.
	/// </summary>
	private void ClickAnalysis()
	{
		List<InventoryListResponsePacket.Bag> list = new List<InventoryListResponsePacket.Bag>();
		foreach (InventoryListResponsePacket.Bag myBagRegistItem in m_Mane.MyBagRegistItemList)
		{
			InventoryListResponsePacket.Bag itemInfo = m_NowSelectBar.ItemInfo;
			if (itemInfo.itemNo == myBagRegistItem.itemNo)
			{
				list.Add(myBagRegistItem);
			}
		}
		// The coroutine runs on the manager, so it stays tied to the manager's object rather than
		// to this panel.
		m_Mane.StartCoroutine(m_Mane.ItemRegistTask(list));
	}

	/// <summary>
	/// Hides the avatar model and blocks the back key while the confirmation is open, and restores
	/// both at the end.
	/// </summary>
	private IEnumerator ClickBookMark()
	{
		bool result = false;
		m_AvatarPreview.ModelDisp = false;
		m_IsBackKey = false;
		YesNoWindowWithFrame yesNoWindow = YesNoWindowWithFrame.Create(delegate(bool res)
		{
			result = res;
		});
		yesNoWindow.SetModal();
		InventoryListResponsePacket.Bag itemInfo = m_NowSelectBar.ItemInfo;
		ItemElement itemElement = GlobalResources.GLOBAL_RESOURCES.itemData.find(itemInfo.itemNo);
		string msg = string.Format(StringTable.GetStringTable((StringTable.TableData)3681), itemElement.jpName);
		yesNoWindow.SetMsgLabel(StringTable.GetStringTable((StringTable.TableData)3666), msg, StringTable.GetStringTable((StringTable.TableData)3682), string.Empty);
		yesNoWindow.SetButtonLabel(StringTable.GetStringTable((StringTable.TableData)3700), StringTable.GetStringTable((StringTable.TableData)2));
		// The window counts as null once Unity has destroyed it, which is when the callback has
		// already stored the answer.
		while (yesNoWindow != null)
		{
			yield return null;
		}
		if (result)
		{
			InventoryListResponsePacket.Bag itemInfo2 = m_NowSelectBar.ItemInfo;
			// On confirmation, the selected item number is saved to PlayerPrefs, then a notice is
			// shown.
			PlayerPrefs.SetInt(Module.gxp<string>(3763386313u), itemInfo2.itemNo);
			string text = string.Format(StringTable.GetStringTable((StringTable.TableData)3702), itemElement.jpName);
			OKWindow okWindow = OKWindow.Create();
			okWindow.SetText(StringTable.GetStringTable((StringTable.TableData)3666), text);
			okWindow.SetButtonText(StringTable.GetStringTable((StringTable.TableData)10));
			okWindow.SetModal();
			// The OK window is only deactivated when closed, so it is destroyed here after the
			// wait.
			while (okWindow.gameObject.activeSelf)
			{
				yield return null;
			}
			Destroy(okWindow.gameObject);
		}
		m_AvatarPreview.ModelDisp = true;
		m_IsBackKey = true;
	}

	private void ClickBack()
	{
		m_Mane.BackFromRegistList(m_PreMenu);
	}

	/// <summary>
	/// Turns off any running preview and moves the highlight. A no-item bar gets highlighted but
	/// does not become the selection, and nothing else changes.
	/// </summary>
	private void ClickBar(GameObject component)
	{
		m_AvatarPreview.PreviewEnd();
		m_NowSelectBar.ChangeNormalColor();
		ItemBarBase clickedBar = component.GetComponent<ItemBarBase>();
		clickedBar.ChangeSelectColor();
		if (clickedBar.IsNoneBar)
		{
			return;
		}
		m_NowSelectBar = clickedBar;
		// 100 means complete; any other value, for example 40, shows the partial layout and adds
		// 40 to the title.
		int num = int.Parse(clickedBar.ExAttr1);
		if (num != 100)
		{
			SetNotComp(num);
		}
		else
		{
			SetComp();
		}
		InventoryListResponsePacket.Bag itemInfo = clickedBar.ItemInfo;
		ItemElement itemElement = GlobalResources.GLOBAL_RESOURCES.itemData.find(itemInfo.itemNo);
		if (num == 100)
		{
			m_RightTitleLabel.text = itemElement.jpName;
		}
		else
		{
			m_RightTitleLabel.text = itemElement.jpName + Module.gxo<string>(470346866u) + num + Module.gxm<string>(1332693632u);
		}
	}

	/// <summary>
	/// Shows the analysis progress. The analysis button stays gray and unclickable unless
	/// IsAnalysisButton finds the item in the registered bag list, and it is hidden entirely when
	/// the manager's IsOwn is set.
	/// </summary>
	private void SetNotComp(int analysisNum)
	{
		m_CompRoot.SetActive(false);
		m_NonCompRoot.SetActive(true);
		m_AnalysisButtonSprite.color = Color.gray;
		m_AnalysisButtonLabel.color = Color.gray;
		m_AnalysisButtonSprite.transform.parent.GetComponent<Collider>().enabled = false;
		m_AnalysisLabel.text = string.Format(StringTable.GetStringTable((StringTable.TableData)3698), analysisNum);
		m_AnalysisButtonLabel.transform.parent.gameObject.SetActive(true);
		if (IsAnalysisButton())
		{
			m_AnalysisButtonSprite.color = Color.white;
			m_AnalysisButtonLabel.color = Color.white;
			m_AnalysisButtonSprite.transform.parent.GetComponent<Collider>().enabled = true;
		}
		if (m_Mane.IsOwn)
		{
			m_AnalysisButtonLabel.transform.parent.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// True when any entry in the manager's registered bag list has the selected bar's item number.
	/// </summary>
	private bool IsAnalysisButton()
	{
		foreach (InventoryListResponsePacket.Bag myBagRegistItem in m_Mane.MyBagRegistItemList)
		{
			if (myBagRegistItem.itemNo == m_NowSelectBar.ItemInfo.itemNo)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Shows the complete layout and sets the preview button by item kind: kinds 2, 6 and 7 allow a
	/// preview and kinds 4 and 5 do not. For kind 3, subKinds 4 and 42 are excluded. Any other kind
	/// leaves the preview button as it was.
	/// </summary>
	private void SetComp()
	{
		m_CompRoot.SetActive(true);
		m_NonCompRoot.SetActive(false);
		InventoryListResponsePacket.Bag itemInfo = m_NowSelectBar.ItemInfo;
		ItemElement itemElement = GlobalResources.GLOBAL_RESOURCES.itemData.find(itemInfo.itemNo);
		switch (itemElement.itemKind)
		{
		case 2:
		case 6:
		case 7:
			PrevButtonOnOff(true);
			break;
		case 4:
		case 5:
			PrevButtonOnOff(false);
			break;
		case 3:
		{
			if (itemElement.itemsubKind == 4 || itemElement.itemsubKind == 42)
			{
				PrevButtonOnOff(false);
			}
			else
			{
				PrevButtonOnOff(true);
			}
			GameObject bookMarkButton = m_BookMarkButtonLabel.transform.parent.gameObject;
			// The bookmark button appears only when IsOwn is set, a stored PlayerPrefs flag is
			// non-zero, and paper mode is off.
			if (!m_Mane.IsOwn || PlayerPrefs.GetInt(Module.gxn<string>(2808664973u), 0) == 0)
			{
				bookMarkButton.SetActive(false);
			}
			else if (!m_Mane.IsUsePaperMode)
			{
				bookMarkButton.SetActive(true);
			}
			else
			{
				bookMarkButton.SetActive(false);
			}
			break;
		}
		}
		SetDesc();
	}

	/// <summary>
	/// Switches back to the Detail tab first, then fills the item display and description from the
	/// item data.
	/// </summary>
	private void SetDesc()
	{
		ClickDetail();
		m_DispItemBarBase.SetItemInfo(m_NowSelectBar.ItemInfo);
		m_DispItemBarBase.ItemCountLabel.text = string.Empty;
		m_DispItemBarBase.ParamLabel.text = string.Empty;
		ItemData itemData = GlobalResources.GLOBAL_RESOURCES.itemData;
		InventoryListResponsePacket.Bag itemInfo = m_NowSelectBar.ItemInfo;
		ItemElement itemElement = itemData.find(itemInfo.itemNo);
		m_ItemDescPanel.DescText = itemElement.jpDescription;
	}

	/// <summary>
	/// Starts the model preview for the selected item and resets the model and camera placement the
	/// same way Start does, then recomputes the camera viewport from the backdrop.
	/// </summary>
	private void ClickPreview()
	{
		m_PreviewButtonBack.spriteName = Module.gxm<string>(343685140u);
		m_PrevRoot.SetActive(true);
		InventoryListResponsePacket.Bag itemInfo = m_NowSelectBar.ItemInfo;
		ItemElement itemElement = GlobalResources.GLOBAL_RESOURCES.itemData.find(itemInfo.itemNo);
		m_AvatarPreview.PreviewStart(itemElement);
		m_AvatarPreview.transform.parent = m_PrevRoot.transform;
		m_AvatarPreview.ResetRootPos();
		m_AvatarPreview.ResetModelTransform();
		m_PrevCamera.transform.localPosition = new Vector3(0f, 0.7f, -2f);
		m_AvatarPreview.ResetPreviewCamera();
		m_DetailRoot.SetActive(false);
		m_PreviewButtonBack.color = SELECT_COLOR;
		m_DetailButtonBack.spriteName = Module.gxl<string>(2875652716u);
		m_DetailButtonBack.color = NON_SELECT_COLOR;
		Vector3 localPosition = m_AvatarPreview.transform.parent.localPosition;
		float x = localPosition.x;
		Vector3 localPosition2 = m_PrevBack.transform.localPosition;
		float backdropX = x + localPosition2.x;
		Vector3 localScale = m_PrevBack.transform.localScale;
		float x2 = (backdropX - localScale.x / 2f + GameSystemBase.UIRootWidth / 2f) / GameSystemBase.UIRootWidth;
		Vector3 localPosition3 = m_AvatarPreview.transform.parent.localPosition;
		float y = localPosition3.y;
		Vector3 localPosition4 = m_PrevBack.transform.localPosition;
		float backdropY = y + localPosition4.y;
		Vector3 localScale2 = m_PrevBack.transform.localScale;
		float y2 = (backdropY - localScale2.y / 2f + GameSystemBase.UIRootHeight / 2f) / GameSystemBase.UIRootHeight;
		Vector3 localScale3 = m_PrevBack.transform.localScale;
		float x3 = localScale3.x / GameSystemBase.UIRootWidth;
		Vector3 localScale4 = m_PrevBack.transform.localScale;
		float y3 = localScale4.y / GameSystemBase.UIRootHeight;
		m_PrevCamera.rect = new Rect(x2, y2, x3, y3);
	}

	private void ClickDetail()
	{
		m_PreviewButtonBack.spriteName = Module.gxo<string>(483304441u);
		m_PreviewButtonBack.color = NON_SELECT_COLOR;
		m_DetailButtonBack.spriteName = Module.gxn<string>(2602893822u);
		m_DetailButtonBack.color = SELECT_COLOR;
		m_DetailRoot.SetActive(true);
		m_PrevRoot.SetActive(false);
	}

	/// <summary>
	/// The preview stays clickable only when the caller allows it and the item has no gender
	/// restriction (0) or matches the main player's avatar sex; otherwise the preview button is
	/// grayed out and its collider disabled.
	/// </summary>
	private void PrevButtonOnOff(bool isVisible)
	{
		int sex_no = NetManager.inst.mainPlayer.FieldPlayerCtrl.GetAvatar.sex_no;
		InventoryListResponsePacket.Bag itemInfo = m_NowSelectBar.ItemInfo;
		ItemElement itemElement = GlobalResources.GLOBAL_RESOURCES.itemData.find(itemInfo.itemNo);
		if ((itemElement.gender == 0 || itemElement.gender == sex_no) && isVisible)
		{
			m_PreviewButtonBack.transform.parent.GetComponent<Collider>().enabled = true;
			m_PreviewButtonBack.spriteName = Module.gxp<string>(3556310394u);
			m_PreviewButtonBack.color = NON_SELECT_COLOR;
			m_PreviewButtonLabel.color = Color.white;
		}
		else
		{
			m_PreviewButtonBack.transform.parent.GetComponent<Collider>().enabled = false;
			m_PreviewButtonBack.spriteName = Module.gxl<string>(2875652716u);
			m_PreviewButtonBack.color = Color.gray;
			m_PreviewButtonLabel.color = Color.gray;
		}
	}

	/// <summary>
	/// Looks the item up through the manager and returns its analysis value, or 0 when the item is
	/// not found.
	/// </summary>
	private int GetAnalysisNum(int itemNo)
	{
		CollectBookUI.CollectBookItemInfo? collectBookItemFromAssortItemDic = m_Mane.GetCollectBookItemFromAssortItemDic(itemNo);
		if (collectBookItemFromAssortItemDic.HasValue)
		{
			CollectBookUI.CollectBookItemInfo value = collectBookItemFromAssortItemDic.Value;
			return value.analysisVal;
		}
		return 0;
	}

	/// <summary>
	/// Stops the preview when the panel is destroyed.
	/// </summary>
	private void OnDestroy()
	{
		m_AvatarPreview.PreviewEnd();
	}

	private void SetFocus()
	{
		m_FocusCom = UIFocusableComponent.CreateAndSetFocus(GetFocusObjList().ToArray(), UIFocusableComponent.OperationMode.HORIZONTAL, gameObject);
	}

	/// <summary>
	/// Focus order: list bars, page controls, back, detail, preview, description panel parts,
	/// bookmark, analysis.
	/// </summary>
	private List<GameObject> GetFocusObjList()
	{
		List<GameObject> list = new List<GameObject>();
		foreach (ItemBarBase bar in m_BarList)
		{
			list.Add(bar.gameObject);
		}
		list.AddRange(m_BarPageCtrl.GetFocusObjList());
		list.Add(m_BackButtonLabel.transform.parent.gameObject);
		list.Add(m_DetailButtonLabel.transform.parent.gameObject);
		list.Add(m_PreviewButtonLabel.transform.parent.gameObject);
		list.AddRange(m_ItemDescPanel.GetFocusObjList());
		list.Add(m_BookMarkButtonLabel.transform.parent.gameObject);
		list.Add(m_AnalysisButtonLabel.transform.parent.gameObject);
		return list;
	}
}
