/*
 * Drives the hair salon screen, where the player previews and buys changes to hair type, hair
 * colour, face type and skin colour. Four HairSalonCategory objects, indexed by SalonCategory,
 * hold each category's element list, current pick and saved page and bar; paged bars, price bars
 * and a cloned avatar preview are built from them. Start loads cleared quests, money, the avatar
 * clone and bag and garage items before building the bars, and ends in ClickReset, which selects
 * the worn look. m_isProcessing, avatarUpdating and isBackKey gate input while coroutines run.
 * ChangeHairTask sends the four picks to the server and applies them to the player's own avatar.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class HairSalonMenu : UiPanelControl
{
	public enum SalonCategory
	{
		/// <summary>
		/// Values 0 to 3 index m_SalonCategoryDataArray, m_SalonCategoryBarArray and the price bar
		/// list, so the order here fixes which slot each category uses.
		/// </summary>
		HairType,
		HairColor,
		FaceType,
		SkinColor,
		ENUM_COUNT
	}

	/// <summary>
	/// Passed to each CategoryBar as callWhenSelected, so selecting a category calls CategorySort;
	/// nameof keeps the string in step if the method is renamed.
	/// </summary>
	private readonly string EVENT_METHOD_NAME = nameof(CategorySort);

	private readonly string CATEGORY_BAR_RESOURCE = Module.gxn<string>(955893159u);

	/// <summary>
	/// Bars per page; CreateBar, UpdateBar and ChangeSalonCategory write the same 10 as a literal.
	/// </summary>
	public const int MAX_BAR_NUM = 10;

	private static readonly Color32 SELECT_COLOR = new Color32(84, 255, 0, 128);

	/// <summary>
	/// Set from ChrStatResponsePacket in Start and after a successful modify; IsMoney compares the
	/// summed price against it.
	/// </summary>
	private int haveMoney;

	private List<HairSalonBar> m_HairSalonBarList;

	/// <summary>
	/// When true, UpdateAvatar zeroes the preview's head ids; otherwise it copies them from the
	/// player's avatar.
	/// </summary>
	private bool m_IsHead;

	/// <summary>
	/// The highlighted bar on the current page, or null when the selected element is on another
	/// page; ChangeSalonCategory reads its page and Idx to remember the choice.
	/// </summary>
	private HairSalonBar m_NowSelectBar;

	/// <summary>
	/// Filled by Start from the quest clear list and passed to CreateElemntList for every category.
	/// </summary>
	private HashSet<int> m_QuestClearNoList;

	private SalonCategory m_SelectSalonCategory;

	/// <summary>
	/// Combined bag and garage entries; IsHaveItem sums counts per item number across all of them.
	/// </summary>
	private List<InventoryListResponsePacket.Bag> m_ItemList;

	/// <summary>
	/// Preview avatar cloned from the player's in Start; UpdateAvatar writes every preview change
	/// to this object, not to the player's avatar.
	/// </summary>
	private AvatarDisplay m_AvaDisp;

	private bool avatarUpdating
	{
		get;
		set;
	}

	/// <summary>
	/// True while ClickCancel is closing the salon, so a second cancel from the button or back key
	/// is not started.
	/// </summary>
	private bool isCanceled
	{
		get;
		set;
	}

	[SerializeField]
	private UILabel m_MsgLabel;

	[SerializeField]
	private UILabel m_HeadOnOffLabel;

	[SerializeField]
	private ScrollBarPanel_lambda m_ScrollBarPanel;

	[SerializeField]
	private UILabel m_CancelLabel;

	[SerializeField]
	private BarPageControl m_BarPageCtrl;

	[SerializeField]
	private UISprite m_HeadOnOffSprite;

	[SerializeField]
	private GameObject m_helpBookButton;

	[SerializeField]
	private UILabel m_SalonCategoryButtonLabel;

	[SerializeField]
	private UIGrid m_SalonCategoryGrid;

	[SerializeField]
	private TweenScale m_SalonCategoryTweenScale;

	[SerializeField]
	private BoxCollider m_SalonCategoryCollider;

	private CategoryBar[] m_SalonCategoryBarArray;

	[SerializeField]
	private UILabel m_ResetButtonLabel;

	[SerializeField]
	private UILabel m_HaveMoneyLabel;

	[SerializeField]
	private UILabel m_HaveMoneyValLabel;

	[SerializeField]
	private UILabel m_SumMoneyLabel;

	[SerializeField]
	private UILabel m_SumMoneyValLabel;

	[SerializeField]
	private UILabel m_OKButtonLabel;

	[SerializeField]
	private UISprite m_OKButtonSprite;

	[SerializeField]
	private ScrollBarPanel_lambda m_PriceScrollBarPanel;

	[SerializeField]
	private UISprite m_StoneBuyButtonSprite;

	[SerializeField]
	private UILabel m_StoneBuyButtonLabel;

	private List<HairSalonPriceBar> m_HairSalonPriceBarList;

	private HairSalonCategory[] m_SalonCategoryDataArray;

	[SerializeField]
	private GameObject m_zoomInButtonObj;

	[SerializeField]
	private TweenScale m_zoomInTween;

	[SerializeField]
	private GameObject m_zoomOutButtonObj;

	[SerializeField]
	private TweenScale m_zoomOutTween;

	/// <summary>
	/// True while a stone purchase dialog is open; click case 10 does not open the category list
	/// then.
	/// </summary>
	private bool m_BuyStoneNow;

	private HelpBookElement m_helpBookElement;

	/// <summary>
	/// Focus navigation for the main panel; built in SetFocus and refreshed by UpdateBar and Init.
	/// </summary>
	private UIFocusableComponent m_FocusCom;

	/// <summary>
	/// Focus navigation for the category dropdown; active only while the dropdown collider is
	/// enabled.
	/// </summary>
	private UIFocusableComponent m_CatFocus;

	/// <summary>
	/// True from Awake until ClickReset finishes at the end of Start, and during cancel, reset,
	/// purchase and stone flows; OnChildClick ignores all clicks while it is set.
	/// </summary>
	private bool m_isProcessing;

	private bool isBackKey;

	public static HairSalonMenu Create()
	{
		// Creates the panel under the UI root and centres it.
		HairSalonMenu hairSalonMenu = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, Module.gxp<string>(1326409827u)).GetComponent<HairSalonMenu>();
		hairSalonMenu.gameObject.transform.localPosition = Vector3.zero;
		return hairSalonMenu;
	}

	protected override void Awake()
	{
		base.Awake();
		// Later lowered by Start during loading, so the back key works only before Start runs and
		// after loading ends.
		isBackKey = true;
		m_ItemList = new List<InventoryListResponsePacket.Bag>();
		m_QuestClearNoList = new HashSet<int>();
		m_helpBookButton.AddComponent<UiComponentControl>().panelControll = this;
		m_zoomInButtonObj.AddComponent<UiComponentControl>().panelControll = this;
		m_zoomOutButtonObj.AddComponent<UiComponentControl>().panelControll = this;
		m_zoomInTween.Play(false);
		m_zoomOutTween.Play(true);
		m_HeadOnOffLabel.transform.parent.gameObject.AddComponent<UiComponentControl>().panelControll = this;
		m_CancelLabel.transform.parent.gameObject.AddComponent<UiComponentControl>().panelControll = this;
		m_ResetButtonLabel.transform.parent.gameObject.AddComponent<UiComponentControl>().panelControll = this;
		m_SalonCategoryButtonLabel.transform.parent.gameObject.AddComponent<UiComponentControl>().panelControll = this;
		m_OKButtonLabel.transform.parent.gameObject.AddComponent<UiComponentControl>().panelControll = this;
		m_SalonCategoryCollider.gameObject.AddComponent<UiComponentControl>().panelControll = this;
		m_StoneBuyButtonLabel.transform.parent.gameObject.AddComponent<UiComponentControl>().panelControll = this;
		// Starts on hair type with no bar selected and with m_isProcessing set, which blocks
		// clicks until Start's ClickReset completes.
		m_IsHead = false;
		m_SelectSalonCategory = SalonCategory.HairType;
		m_NowSelectBar = null;
		m_isProcessing = true;
		m_HairSalonBarList = new List<HairSalonBar>();
		m_HairSalonPriceBarList = new List<HairSalonPriceBar>();
		// Four slots, one per SalonCategory value; ENUM_COUNT is 4.
		m_SalonCategoryBarArray = new CategoryBar[4];
		m_SalonCategoryDataArray = new HairSalonCategory[4];
		for (int i = 0; i < m_SalonCategoryDataArray.Length; i++)
		{
			m_SalonCategoryDataArray[i] = new HairSalonCategory((SalonCategory)i);
		}
		// OK and stone buy start disabled; SetRightInfo enables them once a change is selected
		// that they allow.
		m_OKButtonSprite.transform.parent.GetComponent<Collider>().enabled = false;
		m_StoneBuyButtonSprite.transform.parent.GetComponent<Collider>().enabled = false;
		// When the AC shop is ignored by either flag, the stone buy button is removed rather than
		// just greyed.
		if (AcShopManager.ignore_ac_shop || TorrelixSetting.Instance.GetDataOnPlatform().IgnoreACShop)
		{
			m_StoneBuyButtonSprite.transform.parent.gameObject.SetActive(false);
		}
		SetText();
		m_BarPageCtrl.MaxPage = 1;
		m_BarPageCtrl.NowPage = 1;
		// On a page change the bars are refilled, then the bar whose element equals the category's
		// selection is highlighted; if the selection lies on another page, m_NowSelectBar stays
		// null.
		m_BarPageCtrl.UpdateFunc = delegate(int nowPage)
		{
			UpdateBar();
			m_NowSelectBar = null;
			foreach (HairSalonBar hairSalonBar in m_HairSalonBarList)
			{
				if (hairSalonBar.SalonElement == m_SalonCategoryDataArray[(int)m_SelectSalonCategory].SelectElement)
				{
					m_NowSelectBar = hairSalonBar;
					hairSalonBar.ChangeColor(true);
				}
			}
		};
		// SetFocus runs in Awake so m_CatFocus exists before Start's CreateCategoryBar calls
		// SetParts on it.
		SetHelpBookElement();
		SetFocus();
	}

	private void SetText()
	{
		m_MsgLabel.text = StringTable.GetStringTable(StringTable.TableData.HAIR_MENU_MSG_LABEL);
		m_HeadOnOffLabel.text = StringTable.GetStringTable(StringTable.TableData.HAIR_MENU_HEAD_ON_LABEL);
		m_ResetButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.HAIR_MENU_RESET_BUTTOM_LABEL);
		m_SalonCategoryButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.HAIR_MENU_HAIR_TYPE_BUTTON_LABEL);
		m_HaveMoneyLabel.text = StringTable.GetStringTable(StringTable.TableData.HAIR_MENU_HAVE_MONEY_LABEL);
		m_SumMoneyLabel.text = StringTable.GetStringTable(StringTable.TableData.HAIR_MENU_SUM_MONEY_LABEL);
		m_CancelLabel.text = StringTable.GetStringTable(StringTable.TableData.CANCEL);
		m_OKButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.HAIR_MENU_OK_BUTTON_LABEL);
		m_StoneBuyButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.HAIR_MENU_MATERIALS_BUY_LABEL);
	}

	private void SetHelpBookElement()
	{
		HelpBookData helpBookData = GlobalResources.GLOBAL_RESOURCES.helpBookData;
		// The help button is kept only when an enabled invite entry for this window points at a
		// help book that exists.
		ContentInviteElement? contentInviteElement = GlobalResources.GLOBAL_RESOURCES.contentInviteData.Find(UiWindowNameEnum.HairSalonMenu);
		if (contentInviteElement.HasValue && contentInviteElement.Value.isEnable)
		{
			ContentInviteElement value = contentInviteElement.Value;
			m_helpBookElement = helpBookData.find(value.help_book_id);
		}
		if (m_helpBookElement == null)
		{
			m_helpBookButton.SetActive(false);
		}
	}

	private IEnumerator Start()
	{
		// Blocks the back key for the whole load; it is raised again only after every step below
		// has finished.
		isBackKey = false;
		Action<QuestClearListResponse> func = delegate(QuestClearListResponse arg1)
		{
			if (arg1.result == ServerApiResult.GAMEAPIRESULT_OK)
			{
				QuestClearInfo[] infoS = arg1.infoS;
				foreach (QuestClearInfo questClearInfo in infoS)
				{
					m_QuestClearNoList.Add(questClearInfo.quest_id);
				}
			}
		};
		// The quest clear list must be loaded before CreateList, which filters elements with it.
		yield return CommonApi.QuestClearListStart(func);
		NetManager inst = NetManager.inst;
		ChrStatRequestPacket packet2 = new ChrStatRequestPacket();
		Action<ChrStatResponsePacket> func2 = delegate(ChrStatResponsePacket arg1)
		{
			haveMoney = arg1.inHaveMoney;
			m_HaveMoneyValLabel.text = string.Format(Module.gxn<string>(955227995u), arg1.inHaveMoney);
		};
		// Money is fetched before any price comparison so IsMoney has a real balance.
		yield return inst.ExchangePacket<ChrStatResponsePacket>(func2, packet2);
		m_AvaDisp = (AvatarDisplay)PlayerController.inst.GetAvatar.Clone();
		// Items are loaded before ClickReset because its SetRightInfo checks item counts against
		// m_ItemList.
		yield return GetItemList();
		CreateCategoryBar();
		CreateList();
		CreateBar();
		UpdateBar();
		// The price bars must exist before ClickReset, since SetRightInfo indexes
		// m_HairSalonPriceBarList by category.
		CreatePriceBar();
		// Selects the worn look in every category, updates the preview and clears m_isProcessing,
		// which opens input.
		yield return ClickReset();
		CheckHeadButton();
		isBackKey = true;
	}

	/// <summary>
	/// Used after a purchase when the player chooses to continue: drops every selection, reselects
	/// the worn look, rebuilds element lists, reloads items spent by the purchase and refreshes the
	/// bars and focus.
	/// </summary>
	private IEnumerator Init()
	{
		isBackKey = false;
		CommonUtilBase.CreateConnectDialog();
		HairSalonCategory[] array = m_SalonCategoryDataArray;
		foreach (HairSalonCategory hairSalonCategory in array)
		{
			// Nulled selections leave no bar highlighted until ClickReset picks the worn setting.
			hairSalonCategory.SetSelectElement(null);
		}
		m_NowSelectBar = null;
		yield return ClickReset();
		CreateList();
		yield return GetItemList();
		CommonUtilBase.DeleteConnectDialog();
		UpdateBar();
		isBackKey = true;
		m_FocusCom.SetParts(GetFocusObjList(), true);
	}

	private void CreateList()
	{
		HairSalonCategory[] array = m_SalonCategoryDataArray;
		foreach (HairSalonCategory hairSalonCategory in array)
		{
			// Each category rebuilds its element list using the cleared quest numbers.
			hairSalonCategory.CreateElemntList(m_QuestClearNoList);
		}
	}

	private void CreatePriceBar()
	{
		Action<HairSalonPriceBar, int> func = delegate(HairSalonPriceBar bar, int idx)
		{
			// The index is used directly as the category, so price bar i shows category i.
			bar.SetSalonCategory((SalonCategory)idx);
		};
		Action<List<HairSalonPriceBar>> finishFunc = delegate(List<HairSalonPriceBar> list)
		{
			m_HairSalonPriceBarList = list;
		};
		// Four price bars are made, one per category.
		m_PriceScrollBarPanel.CreateAndSetBar(func, finishFunc, 4, HairSalonPriceBar.RESOURCE_PATH, this);
	}

	private void CreateBar()
	{
		Action<HairSalonBar, int> func = delegate(HairSalonBar bar, int idx)
		{
			bar.Idx = idx;
		};
		Action<List<HairSalonBar>> finishFunc = delegate(List<HairSalonBar> list)
		{
			m_HairSalonBarList = list;
		};
		// Ten bars are reused for every page; idx is each bar's position on the page, later used
		// as the saved bar index.
		m_ScrollBarPanel.CreateAndSetBar(func, finishFunc, 10, Module.gxm<string>(3736001555u), this);
		// Page count comes from the current category's element count at 10 per page.
		m_BarPageCtrl.CalcMaxPage(m_SalonCategoryDataArray[(int)m_SelectSalonCategory].ElementListCount, 10);
	}

	private void UpdateBar()
	{
		// Element indices start at page index times 10; on page index 2 the ten bars show elements
		// 20 to 29.
		int elementIdx = m_BarPageCtrl.NowPageAsIdx * 10;
		foreach (HairSalonBar item in m_HairSalonBarList)
		{
			m_SalonCategoryDataArray[(int)m_SelectSalonCategory].SetupBar(item, elementIdx);
			elementIdx++;
		}
		m_ScrollBarPanel.ScrollReset(false);
		// Bar contents change per page, so the focus list is rebuilt, keeping the current focus.
		m_FocusCom.SetParts(GetFocusObjList(), false);
	}

	public override void OnChildClick(GameObject component)
	{
		// Clicks are ignored on disabled colliders, during any processing flow and while the
		// preview avatar is being rebuilt.
		if (!component.GetComponent<Collider>().enabled || m_isProcessing || avatarUpdating)
		{
			return;
		}
		string buttonName = component.name;
		// Maps each button name to an action number for the switch below; unknown or null names do
		// nothing.
		Dictionary<string, int> dictionary = new Dictionary<string, int>(11);
		dictionary.Add(Module.gxn<string>(2116395620u), 0);
		dictionary.Add(Module.gxn<string>(1344940040u), 1);
		dictionary.Add(Module.gxn<string>(4103887159u), 2);
		dictionary.Add(Module.gxm<string>(3134505096u), 4);
		dictionary.Add(Module.gxn<string>(1782629436u), 3);
		dictionary.Add(Module.gxp<string>(819054631u), 5);
		dictionary.Add(Module.gxo<string>(3289292817u), 6);
		dictionary.Add(Module.gxp<string>(3891693411u), 7);
		dictionary.Add(Module.gxm<string>(2767096819u), 8);
		dictionary.Add(Module.gxp<string>(422951569u), 9);
		dictionary.Add(Module.gxl<string>(4017196969u), 10);
		int value;
		if (buttonName == null || !dictionary.TryGetValue(buttonName, out value))
		{
			return;
		}
		switch (value)
		{
		case 0:
			ClickBar(component);
			break;
		case 1:
			ClickHeadButton();
			break;
		case 2:
			// A cancel already closing the salon is not started twice.
			if (!isCanceled)
			{
				StartCoroutine(ClickCancel());
			}
			break;
		case 3:
			CategoryOpen();
			break;
		case 4:
			StartZoomIn();
			break;
		case 5:
			StartZoomOut();
			break;
		case 6:
			StartCoroutine(ClickOK());
			break;
		case 7:
			StartCoroutine(ClickReset());
			break;
		case 8:
			ClickStoneBuyButton();
			break;
		case 9:
			ClickHelpBookButton();
			break;
		case 10:
			// While a stone dialog is open this button does not toggle the category list.
			if (!m_BuyStoneNow)
			{
				CategoryOpen();
			}
			break;
		}
	}

	public override void OnBackKey()
	{
		// Back acts as Cancel only when no loading or processing step has lowered isBackKey.
		if (isBackKey && !isCanceled)
		{
			StartCoroutine(ClickCancel());
		}
	}

	public override void OnChildPress(GameObject component, bool isPressed)
	{
		string buttonName = component.name;
		// Rotation of the salon model follows the press state of one named button.
		if (buttonName != null && buttonName == Module.gxl<string>(987149943u))
		{
			HairSalonManager.Instance.IsRotate = isPressed;
		}
	}

	private void StartZoomIn()
	{
		// The zoom tweens are swapped only when the manager accepts the zoom request.
		if (HairSalonManager.Instance.StartZoomIn())
		{
			m_zoomInTween.Play(true);
			m_zoomOutTween.Play(false);
		}
	}

	private void StartZoomOut()
	{
		if (HairSalonManager.Instance.StartZoomOut())
		{
			m_zoomInTween.Play(false);
			m_zoomOutTween.Play(true);
		}
	}

	private IEnumerator ClickCancel()
	{
		// Any changed category asks for confirmation first; with none changed the salon closes at
		// once.
		m_isProcessing = true;
		bool isQuestion = false;
		HairSalonCategory[] array = m_SalonCategoryDataArray;
		for (int i = 0; i < array.Length; i++)
		{
			if (array[i].IsChanged)
			{
				isQuestion = true;
				break;
			}
		}
		if (isQuestion)
		{
			bool result = false;
			Action<bool> func = delegate(bool arg1)
			{
				result = arg1;
			};
			YesNoWindow yesNoWindow = YesNoWindow.Create(func);
			yesNoWindow.SetModal();
			yesNoWindow.SetText(StringTable.GetStringTable(StringTable.TableData.CANCEL), StringTable.GetStringTable(StringTable.TableData.HAIR_MENU_QUESTION_TEXT_LABEL));
			yesNoWindow.SetButtonText(StringTable.GetStringTable(StringTable.TableData.YES), StringTable.GetStringTable(StringTable.TableData.NO));
			// Waits until the dialog hides itself or is destroyed; the callback has set result by
			// then.
			while (yesNoWindow != null && yesNoWindow.gameObject.activeSelf)
			{
				yield return null;
			}
			if (yesNoWindow != null)
			{
				UnityEngine.Object.DestroyImmediate(yesNoWindow.gameObject);
			}
			// Answering no leaves the menu open and clears m_isProcessing.
			if (!result)
			{
				m_isProcessing = false;
				yield break;
			}
		}
		isCanceled = true;
		// isCanceled stays set across the whole close so repeated cancels are ignored.
		yield return HairSalonManager.Instance.Close();
		isCanceled = false;
		m_isProcessing = false;
	}

	private IEnumerator ClickReset()
	{
		// Same confirmation rule as ClickCancel: a prompt appears only when some category differs
		// from the worn look.
		m_isProcessing = true;
		isBackKey = false;
		bool isQuestion2 = false;
		HairSalonCategory[] array = m_SalonCategoryDataArray;
		foreach (HairSalonCategory hairSalonCategory in array)
		{
			if (hairSalonCategory.IsChanged)
			{
				isQuestion2 = true;
				break;
			}
		}
		if (isQuestion2)
		{
			bool result = false;
			Action<bool> func = delegate(bool arg1)
			{
				result = arg1;
			};
			YesNoWindow yesNoWindow = YesNoWindow.Create(func);
			yesNoWindow.SetText(StringTable.GetStringTable(StringTable.TableData.HAIR_MENU_RESET_BUTTOM_LABEL), StringTable.GetStringTable(StringTable.TableData.HAIR_SALON_RESET_TEXT));
			yesNoWindow.SetModal();
			yesNoWindow.SetButtonText(StringTable.GetStringTable(StringTable.TableData.YES), StringTable.GetStringTable(StringTable.TableData.NO));
			while (yesNoWindow.gameObject.activeSelf)
			{
				yield return null;
			}
			UnityEngine.Object.DestroyImmediate(yesNoWindow.gameObject);
			if (!result)
			{
				m_isProcessing = false;
				isBackKey = true;
				yield break;
			}
		}
		HairSalonCategory[] array2 = m_SalonCategoryDataArray;
		foreach (HairSalonCategory hairSalonCategory2 in array2)
		{
			// Every category, not only the shown one, returns to the player's current setting.
			hairSalonCategory2.SelectCurrentCharaSetting();
		}
		// The saved page and bar are read after SelectCurrentCharaSetting has set them to the worn
		// look, so the bar tapped below is the worn one.
		int beforeCategory = m_SalonCategoryDataArray[(int)m_SelectSalonCategory].BeforeSelectPage;
		int beforeBarNo = m_SalonCategoryDataArray[(int)m_SelectSalonCategory].BeforeSelectBarIndex;
		m_BarPageCtrl.NowPage = beforeCategory;
		UpdateBar();
		// Clearing the highlight first makes ClickBar treat the bar as new, so it always reselects
		// it, refreshes prices and rebuilds the preview even when the same bar was already
		// selected.
		m_NowSelectBar = null;
		ClickBar(m_HairSalonBarList[beforeBarNo].gameObject);
		isBackKey = true;
		m_isProcessing = false;
	}

	private IEnumerator ClickOK()
	{
		yield return ChangeHairTask(false);
	}

	/// <summary>
	/// Confirms, sends the four picks with HairSalonModify, and on success applies them to the
	/// player's avatar; useMakeupStone is true only when reached through the stone flows.
	/// </summary>
	private IEnumerator ChangeHairTask(bool useMakeupStone)
	{
		m_isProcessing = true;
		bool isYes = false;
		isBackKey = false;
		YesNoWindow yesNoWindow = YesNoWindow.Create(delegate(bool res)
		{
			isYes = res;
		});
		yesNoWindow.SetModal();
		yesNoWindow.SetButtonText(StringTable.GetStringTable(StringTable.TableData.OK), StringTable.GetStringTable(StringTable.TableData.CANCEL));
		yesNoWindow.SetText(StringTable.GetStringTable(StringTable.TableData.HAIR_MENU_OK_BUTTON_LABEL), StringTable.GetStringTable(StringTable.TableData.HAIR_MENU_BUY_MESSAGE_LABEL));
		while (yesNoWindow.gameObject.activeSelf)
		{
			yield return null;
		}
		UnityEngine.Object.DestroyImmediate(yesNoWindow.gameObject);
		if (isYes)
		{
			CommonUtilBase.CreateConnectDialog();
			// Ids are read by array slot: 0 hair type, 1 hair colour, 2 face type, 3 skin colour,
			// and cast to the widths HairSalonModify takes.
			ushort hairTypeId = (ushort)m_SalonCategoryDataArray[0].SendChangeID;
			byte hairColorId = (byte)m_SalonCategoryDataArray[1].SendChangeID;
			short faceTypeId = (short)m_SalonCategoryDataArray[2].SendChangeID;
			byte skinColorId = (byte)m_SalonCategoryDataArray[3].SendChangeID;
			// Starts as FAIL, so the error dialog is shown unless the callback reports OK.
			ServerApiResult result = ServerApiResult.GAMEAPIRESULT_FAIL;
			yield return CommonApi.HairSalonModify(delegate(ServerApiResult arg1)
			{
				result = arg1;
			}, hairTypeId, hairColorId, skinColorId, faceTypeId, useMakeupStone);
			if (result == ServerApiResult.GAMEAPIRESULT_OK)
			{
				HairSalonCategory[] array = m_SalonCategoryDataArray;
				foreach (HairSalonCategory hairSalonCategory in array)
				{
					// The picks are now written into the player's real avatar, unlike
					// UpdateAvatar, which writes only to the clone.
					hairSalonCategory.SetupCharaModel(PlayerController.inst.GetAvatar);
				}
				AvatarUtilBase.GraphicsQualityType quality = PlayerController.inst.GetGraphicsQualityByOptionSetting(SceneManager.inst.GQAccess_Current);
				PlayerController player = PlayerController.inst;
				// Rebuilds the field player with the new look at the quality from the current
				// graphics option.
				yield return AvatarUtil.SetAvatarTask((FieldPlayerController)player, player.GetAvatar, player.equip_weapon_category, player.dual_weapon_type, quality);
				// Money is fetched again so the balance label and IsMoney reflect what was spent.
				yield return NetManager.inst.ExchangePacket<ChrStatResponsePacket>(delegate(ChrStatResponsePacket arg1)
				{
					haveMoney = arg1.inHaveMoney;
					m_HaveMoneyValLabel.text = string.Format(Module.gxo<string>(266420633u), arg1.inHaveMoney);
				}, new ChrStatRequestPacket());
				CommonUtilBase.DeleteConnectDialog();
				YesNoWindow continueWindow = YesNoWindow.Create(delegate(bool res)
				{
					isYes = res;
				});
				continueWindow.SetModal();
				continueWindow.SetButtonText(StringTable.GetStringTable(StringTable.TableData.HAIR_MENU_CONTINUE_BUTTON_LABEL), StringTable.GetStringTable(StringTable.TableData.HAIR_MENU_EXIT_BUTTON_LABEL));
				continueWindow.SetText(StringTable.GetStringTable(StringTable.TableData.HAIR_MENU_OK_BUTTON_LABEL), StringTable.GetStringTable(StringTable.TableData.HAIR_MENU_CHANGED_MESSAGE_LABEL));
				while (continueWindow.gameObject.activeSelf)
				{
					yield return null;
				}
				UnityEngine.Object.DestroyImmediate(continueWindow.gameObject);
				// Continue runs Init to start a fresh selection; the other button closes the
				// salon.
				if (isYes)
				{
					yield return Init();
				}
				else
				{
					yield return HairSalonManager.Instance.Close();
				}
			}
			else
			{
				CommonUtilBase.DeleteConnectDialog();
				OKWindow okWindow = OKWindow.Create();
				okWindow.SetModal();
				okWindow.SetText(StringTable.GetStringTable(StringTable.TableData.HAIR_SALON_MODIFY_ERROR), StringTable.GetStringTable(StringTable.TableData.HAIR_SALON_MODIFY_ERROR));
				while (okWindow.gameObject.activeSelf)
				{
					yield return null;
				}
				UnityEngine.Object.DestroyImmediate(okWindow.gameObject);
			}
		}
		// Reached on cancel, failure and continue alike; after an exit close it is still set.
		isBackKey = true;
		m_isProcessing = false;
	}

	private void ClickBar(GameObject obj)
	{
		HairSalonBar component = obj.GetComponent<HairSalonBar>();
		// Clicking the already highlighted bar does nothing.
		if (m_NowSelectBar != component)
		{
			if (m_NowSelectBar != null)
			{
				m_NowSelectBar.ChangeColor(false);
			}
			m_NowSelectBar = component;
			m_NowSelectBar.ChangeColor(true);
			// The selection is stored in the current category so it survives page and category
			// changes.
			m_SalonCategoryDataArray[(int)m_SelectSalonCategory].SetSelectElement(component.SalonElement);
			// Prices and button states are recomputed before the preview rebuild starts.
			SetRightInfo();
			StartCoroutine(UpdateAvatar());
		}
	}

	private void ClickHeadButton()
	{
		if (m_IsHead)
		{
			m_HeadOnOffLabel.text = StringTable.GetStringTable(StringTable.TableData.HAIR_MENU_HEAD_ON_LABEL);
		}
		else
		{
			m_HeadOnOffLabel.text = StringTable.GetStringTable(StringTable.TableData.HAIR_MENU_HEAD_OFF_LABEL);
		}
		// The label shows the state the next click would switch to; the preview is then rebuilt
		// with the new head setting.
		m_IsHead = !m_IsHead;
		StartCoroutine(UpdateAvatar());
	}

	private void ClickHelpBookButton()
	{
		if (m_helpBookElement == null)
		{
			return;
		}
		// The menu is hidden while the help content is shown and reactivated by its completion
		// callback.
		base.gameObject.SetActive(false);
		Action<bool> completed = delegate
		{
			gameObject.SetActive(true);
		};
		HelpContentExec.Create(completed, m_helpBookElement);
	}

	private void ClickStoneBuyButton()
	{
		StartCoroutine(StoneBuyTask());
	}

	private IEnumerator StoneBuyTask()
	{
		m_isProcessing = true;
		isBackKey = false;
		bool isHaveStone = false;
		int stoneItemNo = 0;
		// The stone item number is the first value of a constant entry; if the entry is missing it
		// stays 0.
		ConstElement constElement = GlobalResources.GLOBAL_RESOURCES.constData.Find(GameConstants.HAIR_SALON_MAKEUP_STONE_NO);
		if (constElement != null)
		{
			stoneItemNo = int.Parse(constElement.value[0]);
		}
		yield return CheckHaveStoneItem(delegate(bool res)
		{
			isHaveStone = res;
		}, stoneItemNo);
		// Set only after the stone check, and cleared, together with the collider, by whichever
		// dialog callback runs.
		m_BuyStoneNow = true;
		m_SalonCategoryCollider.enabled = true;
		if (isHaveStone)
		{
			ItemElement itemElement = GlobalResources.GLOBAL_RESOURCES.itemData.find(stoneItemNo);
			// Already owning a stone, the player is asked to confirm; yes goes straight to the
			// purchase with the stone.
			YesNoExec.Create(delegate(bool res)
			{
				m_BuyStoneNow = false;
				m_SalonCategoryCollider.enabled = false;
				isBackKey = true;
				m_isProcessing = false;
				if (res)
				{
					StartCoroutine(ChangeHairTask(true));
				}
			}, StringTable.GetStringTable(StringTable.TableData.HAIR_MENU_MATERIALS_BUY_LABEL), StringTable.GetStringTable(StringTable.TableData.HAIR_MENU_BUY_WITHOUT_ITEM_MESSAGE_LABEL) + Module.gxn<string>(734184988u) + itemElement.jpName, true);
		}
		else
		{
			// Without a stone, the buy dialog is shown. Only an OK result goes on to the
			// change.
			HairSalonMakeupStoneBuyDialog.Create(delegate(GameConstants.WindowResult res)
			{
				m_BuyStoneNow = false;
				m_SalonCategoryCollider.enabled = false;
				m_isProcessing = false;
				isBackKey = true;
				if (res == GameConstants.WindowResult.OK)
				{
					StartCoroutine(ChangeHairTask(true));
				}
			});
		}
	}

	/// <summary>
	/// Reports whether a stone is available: first a system mail carrying at least one of the item,
	/// of which one is claimed, otherwise any bag entry with that item number. The connect dialog
	/// is removed on both paths before result is called.
	/// </summary>
	private IEnumerator CheckHaveStoneItem(Action<bool> result, int itemNo)
	{
		CommonUtilBase.CreateConnectDialog();
		MailInfo? mailInfo = null;
		yield return CommonApi.MailLoadListStart(delegate(MailInfo[] dst)
		{
			foreach (MailInfo mailInfo2 in dst)
			{
				// The first matching mail ends the search; only that mail is claimed from.
				if (mailInfo2.appended_item_no == itemNo && mailInfo2.appended_item_count > 0)
				{
					mailInfo = mailInfo2;
					break;
				}
			}
		}, MailGroup.SYSTEM);
		if (mailInfo.HasValue)
		{
			// One item is claimed from the mail; the claim's own result is not read, and true is
			// reported anyway.
			yield return CommonApi.MailGainItemStart(delegate
			{
			}, MailGroup.SYSTEM, mailInfo.Value.mail_no, 1);
			CommonUtilBase.DeleteConnectDialog();
			result(true);
		}
		else
		{
			bool inBag2 = false;
			yield return CommonApi.GetInventoryItemListStart(delegate(InventoryListResponsePacket arg1)
			{
				InventoryListResponsePacket.Bag[] inBag3 = arg1.inBag;
				foreach (InventoryListResponsePacket.Bag bag2 in inBag3)
				{
					// Presence alone counts; the entry's item count is not checked.
					if (bag2.itemNo == itemNo)
					{
						inBag2 = true;
					}
				}
			});
			CommonUtilBase.DeleteConnectDialog();
			if (inBag2)
			{
				result(true);
			}
			else
			{
				result(false);
			}
		}
	}

	/// <summary>
	/// Saves the old category's page and bar, switches, then restores the new category's saved page
	/// and highlights its saved bar.
	/// </summary>
	private void ChangeSalonCategory(SalonCategory selectSaconCategory)
	{
		HairSalonCategory hairSalonCategory = m_SalonCategoryDataArray[(int)m_SelectSalonCategory];
		int before;
		int before2;
		// With no highlighted bar (selection on another page), the previously saved page and bar
		// are kept rather than overwritten.
		if (m_NowSelectBar != null)
		{
			before = m_BarPageCtrl.NowPage;
			before2 = m_NowSelectBar.Idx;
		}
		else
		{
			before = hairSalonCategory.BeforeSelectPage;
			before2 = hairSalonCategory.BeforeSelectBarIndex;
		}
		hairSalonCategory.SetBeforeSelect(before, before2);
		m_SelectSalonCategory = selectSaconCategory;
		HairSalonCategory hairSalonCategory2 = m_SalonCategoryDataArray[(int)m_SelectSalonCategory];
		// Page count is recomputed because categories differ in element count.
		m_BarPageCtrl.CalcMaxPage(hairSalonCategory2.ElementListCount, 10);
		m_BarPageCtrl.NowPage = hairSalonCategory2.BeforeSelectPage;
		UpdateBar();
		m_HairSalonBarList[hairSalonCategory2.BeforeSelectBarIndex].ChangeColor(true);
		m_NowSelectBar = m_HairSalonBarList[hairSalonCategory2.BeforeSelectBarIndex];
		m_SalonCategoryButtonLabel.text = GetSalonCategoryName(m_SelectSalonCategory);
	}

	/// <summary>
	/// Rebuilds the salon model from the clone with every category's current pick; avatarUpdating
	/// blocks clicks until the rebuild ends.
	/// </summary>
	private IEnumerator UpdateAvatar()
	{
		avatarUpdating = true;
		isBackKey = false;
		CommonUtilBase.CreateConnectDialog();
		AvatarDisplay avaDisp = m_AvaDisp;
		HairSalonCategory[] salonCategoryArray = m_SalonCategoryDataArray;
		foreach (HairSalonCategory hairSalonCategory in salonCategoryArray)
		{
			hairSalonCategory.SetupCharaModel(avaDisp);
		}
		if (!m_IsHead)
		{
			avaDisp.head_id = PlayerController.inst.GetAvatar.head_id;
			avaDisp.head_id_org = PlayerController.inst.GetAvatar.head_id_org;
		}
		else
		{
			avaDisp.head_id = 0;
			avaDisp.head_id_org = 0;
		}
		// The preview always uses middle quality, independent of the player's graphics option.
		yield return AvatarUtil.SetAvatarTask(HairSalonManager.Instance.Model, avaDisp, AvatarUtilBase.GraphicsQualityType.middle);
		SkinnedMeshRenderer componentInChildren = HairSalonManager.Instance.Model.GetComponentInChildren<SkinnedMeshRenderer>();
		if (componentInChildren != null)
		{
			// Keeps the mesh updating when its bounds leave the view.
			componentInChildren.updateWhenOffscreen = true;
		}
		CommonUtilBase.DeleteConnectDialog();
		isBackKey = true;
		avatarUpdating = false;
	}

	private IEnumerator GetItemList()
	{
		Action<List<InventoryListResponsePacket.Bag>, List<InventoryListResponsePacket.Bag>> func = delegate(List<InventoryListResponsePacket.Bag> bag, List<InventoryListResponsePacket.Bag> garage)
		{
			m_ItemList.AddRange(bag);
			m_ItemList.AddRange(garage);
		};
		// Cleared first so repeated calls from Init do not count items twice.
		m_ItemList.Clear();
		yield return CommonUtil.GetBagAndGarageItemList(func, false);
	}

	private void CheckHeadButton()
	{
		// With no head item worn, the head toggle is greyed and its collider turned off.
		if (PlayerController.inst.GetAvatar.head_id == 0L)
		{
			m_HeadOnOffLabel.color = Color.gray;
			m_HeadOnOffSprite.color = Color.gray;
			m_HeadOnOffSprite.transform.parent.GetComponent<Collider>().enabled = false;
			return;
		}
		m_HeadOnOffLabel.color = Color.white;
		m_HeadOnOffSprite.color = Color.white;
		m_HeadOnOffSprite.transform.parent.GetComponent<Collider>().enabled = true;
	}

	/// <summary>
	/// Refreshes the price bars, the stone buy button, the OK button and the total price from the
	/// four categories.
	/// </summary>
	private void SetRightInfo()
	{
		bool isChange = false;
		HairSalonCategory[] salonCategoryArray = m_SalonCategoryDataArray;
		for (int i = 0; i < salonCategoryArray.Length; i++)
		{
			HairSalonCategory hairSalonCategory = salonCategoryArray[i];
			if (hairSalonCategory.IsChanged)
			{
				isChange = true;
			}
			hairSalonCategory.SetupPriceBarElement(m_HairSalonPriceBarList[(int)hairSalonCategory.SalonCategory]);
		}
		// Stone buy is allowed only when the AC shop is not ignored by either flag and at least
		// one category has changed.
		if (TorrelixSetting.Instance.GetDataOnPlatform().IgnoreACShop || AcShopManager.ignore_ac_shop || !isChange)
		{
			m_StoneBuyButtonSprite.transform.parent.GetComponent<Collider>().enabled = false;
			m_StoneBuyButtonLabel.color = Color.gray;
			m_StoneBuyButtonSprite.color = Color.gray;
		}
		else
		{
			m_StoneBuyButtonSprite.transform.parent.GetComponent<Collider>().enabled = true;
			m_StoneBuyButtonLabel.color = Color.white;
			m_StoneBuyButtonSprite.color = Color.white;
		}
		IsHaveItem(delegate(bool res, CompactDictionary<int, bool> dic)
		{
			// OK needs all required items owned, enough money and at least one change.
			if (res && IsMoney() && isChange)
			{
				m_OKButtonLabel.color = Color.white;
				m_OKButtonSprite.color = Color.white;
				m_OKButtonSprite.transform.parent.GetComponent<Collider>().enabled = true;
			}
			else
			{
				m_OKButtonSprite.transform.parent.GetComponent<Collider>().enabled = false;
				m_OKButtonLabel.color = Color.gray;
				m_OKButtonSprite.color = Color.gray;
			}
			HairSalonCategory[] salonCategoryArray2 = m_SalonCategoryDataArray;
			for (int j = 0; j < salonCategoryArray2.Length; j++)
			{
				HairSalonCategory hairSalonCategory2 = salonCategoryArray2[j];
				hairSalonCategory2.SetupPriceBarItem(m_HairSalonPriceBarList[(int)hairSalonCategory2.SalonCategory], dic);
			}
		});
		m_SumMoneyValLabel.text = string.Format(Module.gxo<string>(266420633u), GetSumMoney());
	}

	/// <summary>
	/// Builds the required count per item number from changed categories whose element needs an
	/// item, compares it with owned counts, and calls res with false at the first shortfall, else
	/// true; with nothing required the map is empty and res gets true.
	/// </summary>
	private void IsHaveItem(Action<bool, CompactDictionary<int, bool>> res)
	{
		CompactDictionary<int, int> compactDictionary = new CompactDictionary<int, int>();
		CompactDictionary<int, bool> compactDictionary2 = new CompactDictionary<int, bool>();
		HairSalonCategory[] salonCategoryArray = m_SalonCategoryDataArray;
		for (int i = 0; i < salonCategoryArray.Length; i++)
		{
			HairSalonCategory hairSalonCategory = salonCategoryArray[i];
			if (hairSalonCategory.SelectElement.ItemNo != 0 && hairSalonCategory.IsChanged)
			{
				if (!compactDictionary.ContainsKey(hairSalonCategory.SelectElement.ItemNo))
				{
					compactDictionary.Add(hairSalonCategory.SelectElement.ItemNo, hairSalonCategory.SelectElement.ItemCount);
				}
				else
				{
					// When two categories need the same item, the later count is added to the
					// earlier one. For example, counts of 2 then 3 for one item
					// give a requirement of 5.
					compactDictionary[hairSalonCategory.SelectElement.ItemNo] += hairSalonCategory.SelectElement.ItemCount;
				}
			}
		}
		foreach (int key in compactDictionary.Keys)
		{
			int ownedCount = 0;
			foreach (InventoryListResponsePacket.Bag item in m_ItemList)
			{
				if (item.itemNo == key)
				{
					// Owned counts are summed over every bag and garage entry with that number; 3
					// in the bag and 2 in the garage give 5.
					ownedCount += item.itemCount;
				}
			}
			// An item counts as enough when the need is at most the owned count, so needing 5 and
			// owning 5 passes.
			bool value = compactDictionary[key] <= ownedCount;
			compactDictionary2.Add(key, value);
		}
		foreach (bool isEnough in compactDictionary2.Values)
		{
			if (!isEnough)
			{
				res(false, compactDictionary2);
				return;
			}
		}
		res(true, compactDictionary2);
	}

	private bool IsMoney()
	{
		// Equal totals pass; only a sum above haveMoney fails.
		int sumMoney = GetSumMoney();
		if (sumMoney > haveMoney)
		{
			return false;
		}
		return true;
	}

	private int GetSumMoney()
	{
		int totalPrice = 0;
		HairSalonCategory[] salonCategoryArray = m_SalonCategoryDataArray;
		for (int i = 0; i < salonCategoryArray.Length; i++)
		{
			HairSalonCategory hairSalonCategory = salonCategoryArray[i];
			// Only changed categories add their price: hair type 500 and hair colour 200 changed,
			// the rest unchanged, give 700.
			totalPrice = ((!hairSalonCategory.IsChanged) ? totalPrice : (totalPrice + hairSalonCategory.SelectElement.Price));
		}
		return totalPrice;
	}

	public void CreateCategoryBar()
	{
		GameObject gameObject = (GameObject)Resources.Load(CATEGORY_BAR_RESOURCE);
		for (int i = 0; i < m_SalonCategoryBarArray.Length; i++)
		{
			// One bar per category, in enum order, so CategoryNo equals the SalonCategory value.
			m_SalonCategoryBarArray[i] = CommonApiBase.CreatePreUI(gameObject, m_SalonCategoryGrid.transform).GetComponent<CategoryBar>();
			m_SalonCategoryBarArray[i].transform.parent = m_SalonCategoryGrid.transform;
			m_SalonCategoryBarArray[i].transform.localPosition = Vector3.zero;
			m_SalonCategoryBarArray[i].transform.localScale = Vector3.one;
			m_SalonCategoryBarArray[i].eventReceiver = base.gameObject;
			m_SalonCategoryBarArray[i].callWhenSelected = EVENT_METHOD_NAME;
			m_SalonCategoryBarArray[i].CategoryName = GetSalonCategoryName((SalonCategory)i);
			m_SalonCategoryBarArray[i].CategoryNo = i;
		}
		m_SalonCategoryGrid.Reposition();
		m_SalonCategoryTweenScale.enabled = false;
		m_SalonCategoryTweenScale.Reset(false);
		CommonUtilBase.SetActiveRecursively(m_SalonCategoryTweenScale.gameObject, false);
		// The dropdown collider covers the whole UI root; CategoryOpen toggles it with the list.
		m_SalonCategoryCollider.size = new Vector3(GameSystemBase.UIRootWidth, GameSystemBase.UIRootHeight, 0f);
		m_SalonCategoryCollider.enabled = false;
		m_SalonCategoryButtonLabel.text = GetSalonCategoryName(m_SelectSalonCategory);
		// The category bars exist only now, so the dropdown focus built empty in SetFocus is
		// refilled here.
		m_CatFocus.SetParts(GetFocusCatList(), true);
	}

	private void CategorySort(CategoryBar bar)
	{
		// Each category pick closes the dropdown; only a different category triggers a switch.
		CategoryOpen();
		if ((int)m_SelectSalonCategory != bar.CategoryNo)
		{
			ChangeSalonCategory((SalonCategory)bar.CategoryNo);
		}
	}

	public void CategoryOpen()
	{
		CommonUtilBase.SetActiveRecursively(m_SalonCategoryTweenScale.gameObject, true);
		m_SalonCategoryTweenScale.Toggle();
		// The collider's enabled state serves as the open flag, and the dropdown focus follows it.
		m_SalonCategoryCollider.enabled = !m_SalonCategoryCollider.enabled;
		m_CatFocus.gameObject.SetActive(m_SalonCategoryCollider.enabled);
	}

	public void CategoryTweenEnd()
	{
		// Runs at tween end; when the list has just closed (collider off), the category bars are
		// hidden.
		if (m_SalonCategoryCollider.enabled)
		{
			return;
		}
		CategoryBar[] array = m_SalonCategoryBarArray;
		for (int i = 0; i < array.Length; i++)
		{
			CategoryBar categoryBar = array[i];
			CommonUtilBase.SetActiveRecursively(categoryBar.gameObject, false);
		}
	}

	private string GetSalonCategoryName(SalonCategory salonKind)
	{
		switch (salonKind)
		{
		case SalonCategory.HairType:
			return StringTable.GetStringTable(StringTable.TableData.HAIR_MENU_HAIR_TYPE_BUTTON_LABEL);
		case SalonCategory.HairColor:
			return StringTable.GetStringTable(StringTable.TableData.HAIR_MENU_HAIR_COLOR_BUTTON_LABEL);
		case SalonCategory.FaceType:
			return StringTable.GetStringTable(StringTable.TableData.HAIR_MENU_FACE_TYPE_BUTTON_LABEL);
		case SalonCategory.SkinColor:
			return StringTable.GetStringTable(StringTable.TableData.HAIR_MENU_SKIN_COLOR_BUTTON_LABEL);
		// ENUM_COUNT and any other value give an empty name.
		default:
			return string.Empty;
		}
	}

	public static CharactorPartsInfo GetHairTypeInfo(int id)
	{
		// List.Find returns the default of the element type when no entry has the id.
		return GlobalResources.GLOBAL_RESOURCES.charaHairTypeList.Find((CharactorPartsInfo info) => info.id == id);
	}

	public static CharactorColorInfo GetHairColorInfo(int id)
	{
		CharactorColorInfo result = default(CharactorColorInfo);
		result = GlobalResources.GLOBAL_RESOURCES.charaHairColorList.Find((CharactorColorInfo info) => info.id == id);
		return result;
	}

	public static CharactorPartsInfo GetFaceTypeInfo(int id)
	{
		return GlobalResources.GLOBAL_RESOURCES.charaFaceTypeList.Find((CharactorPartsInfo info) => info.id == id);
	}

	public static CharactorColorInfo GetSkinColorInfo(int id)
	{
		CharactorColorInfo result = default(CharactorColorInfo);
		result = GlobalResources.GLOBAL_RESOURCES.charaSkinColorList.Find((CharactorColorInfo info) => info.id == id);
		return result;
	}

	private void SetFocus()
	{
		// The main list navigates vertically; submitting on one named object opens the category
		// focus.
		m_FocusCom = UIFocusableComponent.CreateAndSetFocus(GetFocusObjList().ToArray(), UIFocusableComponent.OperationMode.VERTICAL, base.gameObject);
		m_FocusCom.onSubmitKeyAction = delegate(GameObject obj)
		{
			if (obj != null && obj.name == Module.gxo<string>(3867767780u))
			{
				m_CatFocus.gameObject.SetActive(true);
			}
		};
		m_CatFocus = UIFocusableComponent.CreateAndSetFocus(GetFocusCatList().ToArray(), UIFocusableComponent.OperationMode.VERTICAL, base.gameObject);
		m_CatFocus.onSubmitKeyAction = delegate
		{
			m_CatFocus.gameObject.SetActive(false);
		};
		// Built in Awake before the category bars exist, so GetFocusCatList yields nothing until
		// CreateCategoryBar refills it.
		m_CatFocus.gameObject.SetActive(false);
	}

	/// <summary>
	/// Order is the vertical navigation order: head, reset and category buttons, the page's bars,
	/// page controls, price bars, then cancel, stone buy and OK.
	/// </summary>
	private List<GameObject> GetFocusObjList()
	{
		List<GameObject> list = new List<GameObject>();
		list.Add(m_HeadOnOffLabel.transform.parent.gameObject);
		list.Add(m_ResetButtonLabel.transform.parent.gameObject);
		list.Add(m_SalonCategoryButtonLabel.transform.parent.gameObject);
		foreach (HairSalonBar hairSalonBar in m_HairSalonBarList)
		{
			list.Add(hairSalonBar.gameObject);
		}
		list.AddRange(m_BarPageCtrl.GetFocusObjList());
		foreach (HairSalonPriceBar hairSalonPriceBar in m_HairSalonPriceBarList)
		{
			list.Add(hairSalonPriceBar.gameObject);
		}
		list.Add(m_CancelLabel.transform.parent.gameObject);
		list.Add(m_StoneBuyButtonLabel.transform.parent.gameObject);
		list.Add(m_OKButtonLabel.transform.parent.gameObject);
		return list;
	}

	private List<GameObject> GetFocusCatList()
	{
		List<GameObject> list = new List<GameObject>();
		CategoryBar[] array = m_SalonCategoryBarArray;
		foreach (CategoryBar categoryBar in array)
		{
			// Skips slots not yet filled by CreateCategoryBar.
			if (categoryBar != null)
			{
				list.Add(categoryBar.gameObject);
			}
		}
		return list;
	}
}
