/*
 * Runs a pop-up panel where the player picks which item kinds to show, a sort order, or a name
 * search, and builds a SortFilterSettings from those choices. A static Create variant loads the
 * panel, stores the result callback, the starting settings and the save key, and can remove filter
 * buttons that a given screen does not use. Start copies the starting settings into the buttons
 * and pulldowns and wires up focus navigation. Closing by the close button or the back key saves
 * the new settings, passes them to the callback and destroys the panel. SortFilterSettings also
 * holds the test that decides whether one ItemElement passes the filter.
 */
using System.Collections.Generic;
using UnityEngine;

public class ItemSortFilterWindow : UiPanelControl
{
	/// <summary>
	/// Holds the choices made in the window and tests items against them. A new instance has every
	/// kind flag on and SortMode None.
	/// </summary>
	public class SortFilterSettings
	{
		public enum SortKind
		{
			None,

			Alphabet_Asc = 1,

			Alphabet_Desc = 2,

			Category = 3,

			Older = 4,

			FixElement_Asc = 5
		}

		public enum SearchType
		{
			KeyWord = 0,

			Match = 1
		}

		public bool WeaponFilterFlg { get; set; }

		public bool AvaWeaponFilterFlg { get; set; }

		public bool ClothFilterFlg { get; set; }

		public bool AvaClothFilterFlg { get; set; }

		public bool UseFilterFlg { get; set; }

		public bool CollectFilterFlg { get; set; }

		public SortKind SortMode { get; set; }

		public SearchType searchType { get; set; }

		public string searchWord { get; set; }

		/// <summary>
		/// True only when all six kind flags are on; the search word plays no part.
		/// </summary>
		public bool FilterAllON
		{
			get
			{
				if (WeaponFilterFlg && AvaWeaponFilterFlg && AvaClothFilterFlg && UseFilterFlg && ClothFilterFlg)
				{
					return CollectFilterFlg;
				}
				return false;
			}
		}

		public SortFilterSettings()
		{
			SetFilterAllON();
			SortMode = SortKind.None;
		}

		/// <summary>
		/// Turns all six kind flags on but leaves searchWord and searchType unchanged, unlike
		/// SetFilterAllOFF, which also clears them.
		/// </summary>
		public void SetFilterAllON()
		{
			WeaponFilterFlg = true;
			AvaWeaponFilterFlg = true;
			AvaClothFilterFlg = true;
			UseFilterFlg = true;
			ClothFilterFlg = true;
			CollectFilterFlg = true;
		}

		public void SetFilterAllOFF()
		{
			WeaponFilterFlg = false;
			AvaWeaponFilterFlg = false;
			AvaClothFilterFlg = false;
			UseFilterFlg = false;
			ClothFilterFlg = false;
			CollectFilterFlg = false;
			searchWord = string.Empty;
			searchType = SearchType.KeyWord;
		}

		/// <summary>
		/// Checks the kind flags in a fixed order: weapon, armor, avatar weapon, avatar armor, use
		/// item, collect item. The first kind the element has decides the result, so an element
		/// with several kind flags is judged by the earliest one. If its flag is off the element
		/// fails; otherwise only the keyword test remains. An element with none of these kinds
		/// passes or fails on the keyword test alone.
		/// </summary>
		public bool isEnableItemKindFilter(ItemElement ele)
		{
			if (ele.isWeapon)
			{
				if (WeaponFilterFlg)
				{
					return CheckKeyWord(ele);
				}
				return false;
			}
			if (ele.isArmor)
			{
				if (ClothFilterFlg)
				{
					return CheckKeyWord(ele);
				}
				return false;
			}
			if (ele.isAvatarWeapon)
			{
				if (AvaWeaponFilterFlg)
				{
					return CheckKeyWord(ele);
				}
				return false;
			}
			if (ele.isAvatarArmor)
			{
				if (AvaClothFilterFlg)
				{
					return CheckKeyWord(ele);
				}
				return false;
			}
			if (ele.isUseItem)
			{
				if (UseFilterFlg)
				{
					return CheckKeyWord(ele);
				}
				return false;
			}
			if (ele.isCollectItem)
			{
				if (CollectFilterFlg)
				{
					return CheckKeyWord(ele);
				}
				return false;
			}
			return CheckKeyWord(ele);
		}

		/// <summary>
		/// Compares the six flags and SortMode only; searchType and searchWord are not part of the
		/// comparison.
		/// </summary>
		public bool Equals(SortFilterSettings p)
		{
			if (p == null)
			{
				return false;
			}
			if (WeaponFilterFlg == p.WeaponFilterFlg && AvaWeaponFilterFlg == p.AvaWeaponFilterFlg && ClothFilterFlg == p.ClothFilterFlg && AvaClothFilterFlg == p.AvaClothFilterFlg && UseFilterFlg == p.UseFilterFlg && CollectFilterFlg == p.CollectFilterFlg)
			{
				return SortMode == p.SortMode;
			}
			return false;
		}
		/// <summary>
		/// Debug text of the flags and sort mode, with labels in Japanese. The search fields are
		/// left out.
		/// </summary>
		public override string ToString()
		{
			string text = string.Empty;
			text += string.Format("武器:{0}", WeaponFilterFlg);
			text += string.Format("Ava武器:{0}", AvaWeaponFilterFlg);
			text += string.Format("収集品:{0}", CollectFilterFlg);
			text += string.Format("AvaＳ防具:{0}", AvaClothFilterFlg);
			text += string.Format("使用品:{0}", UseFilterFlg);
			text += string.Format("防具:{0}", ClothFilterFlg);
			return text + string.Format("ソート順:{0}", SortMode);
		}
		/// <summary>
		/// An empty or null search word lets every item through. KeyWord mode needs jpName to
		/// contain the word as a case-sensitive, ordinal substring. Match mode needs the two
		/// strings to be exactly equal. Example: with the word "Sword", the name "Iron Sword"
		/// passes in KeyWord mode but fails in Match mode.
		/// </summary>
		private bool CheckKeyWord(ItemElement ele)
		{
			if (string.IsNullOrEmpty(searchWord))
			{
				return true;
			}
			if (searchType == SearchType.KeyWord)
			{
				return ele.jpName.Contains(searchWord);
			}
			return ele.jpName == searchWord;
		}
	}

	[SerializeField]
	private UILabel m_titleLabel;

	[SerializeField]
	private UILabel m_filterTitleLabel;

	[SerializeField]
	private UILabel m_sortTitleLabel;

	[SerializeField]
	private UILabel m_closeButtonLabel;

	[SerializeField]
	private UILabel m_searchTitleLable;

	[SerializeField]
	private UILabel m_searchTypeLabel;

	/// <summary>
	/// Filter buttons may be destroyed and set to null by SetCrystalCaseUI or
	/// SetWvWPrepareItemSelectUI, so every later use checks them for null.
	/// </summary>
	[SerializeField]
	private FilterButton m_weaponFilterButton;

	[SerializeField]
	private FilterButton m_avaWeaponFilterButton;

	[SerializeField]
	private FilterButton m_clothFilterButton;

	[SerializeField]
	private FilterButton m_avaClothFilterButton;

	[SerializeField]
	private FilterButton m_useFilterButton;

	[SerializeField]
	private FilterButton m_collectFilterButton;

	[SerializeField]
	private PullDownListButton m_sortPullDownButton;

	/// <summary>
	/// Used instead of m_sortPullDownButton when isNameSerchMode is set.
	/// </summary>
	[SerializeField]
	private PullDownListButton searchTypePullDownButton;

	[SerializeField]
	private UIInput nameInputCom;

	[SerializeField]
	private UILabel keyWordMessageLabel;

	/// <summary>
	/// True while InitInfo is copying settings into the controls; OnBackKey ignores the back key
	/// during that time.
	/// </summary>
	private bool m_backEventSkip;

	/// <summary>
	/// Settings shown when the window opens; InitInfo replaces null with defaults.
	/// </summary>
	private SortFilterSettings m_initSettings;

	private UIFocusableComponent m_focusCom;

	/// <summary>
	/// Maps the three sort kinds offered in the pulldown (None and the two alphabetical orders) to
	/// their display text. It is used in both directions: kind to text to preselect an entry, and
	/// text to kind in the pulldown callback.
	/// </summary>
	private CompactDictionary<SortFilterSettings.SortKind, string> m_sortKindDic;

	/// <summary>
	/// Passed to SortFilterUtil.SaveItemSortFilterSettings on close, so the settings are saved
	/// under this UI's entry.
	/// </summary>
	private SortFilterUtil.ItemSortFilterUI m_save_ui;

	private SortFilterSettings.SortKind m_selectSortKind;

	/// <summary>
	/// Called once from WindowClose with the final settings, just before the panel is destroyed.
	/// </summary>
	private System.Action<SortFilterSettings> m_Result;

	/// <summary>
	/// Stays at KeyWord, the enum default, until the search-type pulldown callback changes it.
	/// </summary>
	private SortFilterSettings.SearchType m_searchType;

	/// <summary>
	/// Set on the prefab. It chooses between the sort pulldown and the name-search controls in
	/// Awake, InitInfo, GetFocusObjList, SetFocus and WindowClose.
	/// </summary>
	[SerializeField]
	private bool isNameSerchMode;

	/// <summary>
	/// Loads the panel and stores the callback, starting settings and save key. These fields must
	/// be set before Start runs, because Start reads m_initSettings.
	/// </summary>
	public static ItemSortFilterWindow Create(System.Action<SortFilterSettings> in_result, SortFilterSettings in_initSettings, SortFilterUtil.ItemSortFilterUI in_save_ui)
	{
		ItemSortFilterWindow component = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "SortFilter/ItemSortFilterWindow").GetComponent<ItemSortFilterWindow>();
		component.m_Result = in_result;
		component.m_initSettings = in_initSettings;
		component.m_save_ui = in_save_ui;
		return component;
	}

	/// <summary>
	/// Same as Create with a different prefab key. It then removes the avatar weapon, use, avatar
	/// armor and collect buttons.
	/// </summary>
	public static ItemSortFilterWindow CreateCrystalCase(System.Action<SortFilterSettings> in_result, SortFilterSettings in_initSettings, SortFilterUtil.ItemSortFilterUI in_save_ui)
	{
		ItemSortFilterWindow component = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, Module.gxp<string>(3182638586u)).GetComponent<ItemSortFilterWindow>();
		component.m_Result = in_result;
		component.m_initSettings = in_initSettings;
		component.m_save_ui = in_save_ui;
		component.SetCrystalCaseUI();
		return component;
	}

	/// <summary>
	/// Same steps as Create, loading the prefab key that CreateWvWPrepareItemSelect also uses.
	/// </summary>
	public static ItemSortFilterWindow CreateNameSearch(System.Action<SortFilterSettings> in_result, SortFilterSettings in_initSettings, SortFilterUtil.ItemSortFilterUI in_save_ui)
	{
		ItemSortFilterWindow component = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, Module.gxo<string>(1266430311u)).GetComponent<ItemSortFilterWindow>();
		component.m_Result = in_result;
		component.m_initSettings = in_initSettings;
		component.m_save_ui = in_save_ui;
		return component;
	}

	/// <summary>
	/// Loads the same prefab key as CreateNameSearch, then removes the use and collect buttons.
	/// </summary>
	public static ItemSortFilterWindow CreateWvWPrepareItemSelect(System.Action<SortFilterSettings> in_result, SortFilterSettings in_initSettings, SortFilterUtil.ItemSortFilterUI in_save_ui)
	{
		ItemSortFilterWindow component = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, Module.gxo<string>(1266430311u)).GetComponent<ItemSortFilterWindow>();
		component.m_Result = in_result;
		component.m_initSettings = in_initSettings;
		component.m_save_ui = in_save_ui;
		component.SetWvWPrepareItemSelectUI();
		return component;
	}

	/// <summary>
	/// Fills labels and sort texts from the string table. Each button gets a UiComponentControl
	/// whose panelControll is this panel. The sort title label is set only outside name-search mode
	/// and only if it is assigned, and the name input gets a control only in name-search mode.
	/// </summary>
	protected override void Awake()
	{
		base.Awake();
		m_sortKindDic = new CompactDictionary<SortFilterSettings.SortKind, string>();
		m_sortKindDic.Add(SortFilterSettings.SortKind.None, StringTable.GetStringTable((StringTable.TableData)4615));
		m_sortKindDic.Add(SortFilterSettings.SortKind.Alphabet_Asc, StringTable.GetStringTable((StringTable.TableData)4616));
		m_sortKindDic.Add(SortFilterSettings.SortKind.Alphabet_Desc, StringTable.GetStringTable((StringTable.TableData)4617));
		m_titleLabel.text = StringTable.GetStringTable((StringTable.TableData)4612);
		m_filterTitleLabel.text = StringTable.GetStringTable((StringTable.TableData)4613);
		if (!isNameSerchMode && m_sortTitleLabel != null)
		{
			m_sortTitleLabel.text = StringTable.GetStringTable((StringTable.TableData)4614);
		}
		m_closeButtonLabel.text = StringTable.GetStringTable((StringTable.TableData)4633);
		m_weaponFilterButton.LabelText = StringTable.GetStringTable((StringTable.TableData)202);
		m_avaWeaponFilterButton.LabelText = StringTable.GetStringTable((StringTable.TableData)204);
		m_clothFilterButton.LabelText = StringTable.GetStringTable((StringTable.TableData)203);
		m_avaClothFilterButton.LabelText = StringTable.GetStringTable((StringTable.TableData)205);
		m_useFilterButton.LabelText = StringTable.GetStringTable((StringTable.TableData)201);
		m_collectFilterButton.LabelText = StringTable.GetStringTable((StringTable.TableData)206);
		m_searchTitleLable.text = StringTable.GetStringTable((StringTable.TableData)4620);
		m_searchTypeLabel.text = StringTable.GetStringTable((StringTable.TableData)4621);
		keyWordMessageLabel.text = StringTable.GetStringTable((StringTable.TableData)4627);
		m_avaWeaponFilterButton.gameObject.AddComponent<UiComponentControl>().panelControll = this;
		m_useFilterButton.gameObject.AddComponent<UiComponentControl>().panelControll = this;
		m_weaponFilterButton.gameObject.AddComponent<UiComponentControl>().panelControll = this;
		m_clothFilterButton.gameObject.AddComponent<UiComponentControl>().panelControll = this;
		m_avaClothFilterButton.gameObject.AddComponent<UiComponentControl>().panelControll = this;
		m_collectFilterButton.gameObject.AddComponent<UiComponentControl>().panelControll = this;
		m_closeButtonLabel.transform.parent.gameObject.AddComponent<UiComponentControl>().panelControll = this;
		if (isNameSerchMode)
		{
			nameInputCom.gameObject.AddComponent<UiComponentControl>().panelControll = this;
		}
	}

	/// <summary>
	/// Applies the starting settings once the Create method has stored them.
	/// </summary>
	private System.Collections.IEnumerator Start()
	{
		yield return InitInfo(m_initSettings);
	}

	private void Update()
	{
	}

	/// <summary>
	/// Called right after CreateUi, before Start. Nulling the fields makes InitInfo,
	/// GetFocusObjList, SetFocus and WindowClose skip these buttons, even though Destroy only
	/// removes the objects later.
	/// </summary>
	private void SetCrystalCaseUI()
	{
		UnityEngine.Object.Destroy(m_avaWeaponFilterButton.gameObject);
		m_avaWeaponFilterButton = null;
		UnityEngine.Object.Destroy(m_useFilterButton.gameObject);
		m_useFilterButton = null;
		UnityEngine.Object.Destroy(m_avaClothFilterButton.gameObject);
		m_avaClothFilterButton = null;
		UnityEngine.Object.Destroy(m_collectFilterButton.gameObject);
		m_collectFilterButton = null;
	}

	private void SetWvWPrepareItemSelectUI()
	{
		UnityEngine.Object.Destroy(m_useFilterButton.gameObject);
		m_useFilterButton = null;
		UnityEngine.Object.Destroy(m_collectFilterButton.gameObject);
		m_collectFilterButton = null;
	}

	/// <summary>
	/// Null settings become defaults: all flags on, SortMode None. Only one pulldown is set up,
	/// chosen by isNameSerchMode.
	/// </summary>
	public System.Collections.IEnumerator InitInfo(SortFilterSettings initSettings)
	{
		if (initSettings == null)
		{
			initSettings = new SortFilterSettings();
		}
		m_backEventSkip = true;
		if (!isNameSerchMode)
		{
			List<string> list = new List<string>();
			foreach (KeyValuePair<SortFilterSettings.SortKind, string> item in m_sortKindDic.GetEnumerable())
			{
				list.Add(item.Value);
			}
			// The callback turns the chosen display text back into a SortKind by a linear search
			// of m_sortKindDic. Text that is not found falls back to None.
			m_sortPullDownButton.Init(list, delegate(string str)
			{
				SortFilterSettings.SortKind sortKind = SortFilterSettings.SortKind.None;
				foreach (KeyValuePair<SortFilterSettings.SortKind, string> kindEntry in m_sortKindDic.GetEnumerable())
				{
					if (kindEntry.Value == str)
					{
						sortKind = kindEntry.Key;
						break;
					}
				}
				m_selectSortKind = sortKind;
			});
		}
		else
		{
			List<string> searchTypeLabels = new List<string>();
			searchTypeLabels.Add(StringTable.GetStringTable((StringTable.TableData)4622));
			searchTypeLabels.Add(StringTable.GetStringTable((StringTable.TableData)4623));
			// Choosing the first label gives KeyWord; any other label gives Match.
			searchTypePullDownButton.Init(searchTypeLabels, delegate(string str)
			{
				m_searchType = ((!(str == StringTable.GetStringTable((StringTable.TableData)4622))) ? SortFilterSettings.SearchType.Match : SortFilterSettings.SearchType.KeyWord);
			});
		}
		// Buttons removed for this screen are null and keep no state.
		if (m_collectFilterButton != null)
		{
			m_collectFilterButton.FilterFlg = initSettings.CollectFilterFlg;
		}
		if (m_avaWeaponFilterButton != null)
		{
			m_avaWeaponFilterButton.FilterFlg = initSettings.AvaWeaponFilterFlg;
		}
		if (m_weaponFilterButton != null)
		{
			m_weaponFilterButton.FilterFlg = initSettings.WeaponFilterFlg;
		}
		if (m_avaClothFilterButton != null)
		{
			m_avaClothFilterButton.FilterFlg = initSettings.AvaClothFilterFlg;
		}
		if (m_useFilterButton != null)
		{
			m_useFilterButton.FilterFlg = initSettings.UseFilterFlg;
		}
		if (m_clothFilterButton != null)
		{
			m_clothFilterButton.FilterFlg = initSettings.ClothFilterFlg;
		}
		m_selectSortKind = initSettings.SortMode;
		m_sortPullDownButton.SelectBar(m_sortKindDic[m_selectSortKind]);
		m_sortPullDownButton.disableDefaultLR = true;
		SetFocus();
		nameInputCom.text = initSettings.searchWord;
		// The hint label shows only while there is no starting search word.
		keyWordMessageLabel.enabled = string.IsNullOrEmpty(initSettings.searchWord);
		m_backEventSkip = false;
		yield break;
	}

	/// <summary>
	/// Builds the result from the controls. A removed (null) button counts as on. For example, in
	/// the crystal case window the avatar weapon, use, avatar armor and collect flags always come
	/// back true, so those items are never hidden by kind. In name-search mode the search fields
	/// are copied and SortMode is forced to None. The settings are saved, then the callback runs,
	/// then the panel is destroyed.
	/// </summary>
	private void WindowClose()
	{
		SortFilterSettings sortFilterSettings = new SortFilterSettings();
		sortFilterSettings.WeaponFilterFlg = m_weaponFilterButton == null || m_weaponFilterButton.FilterFlg;
		sortFilterSettings.AvaWeaponFilterFlg = m_avaWeaponFilterButton == null || m_avaWeaponFilterButton.FilterFlg;
		sortFilterSettings.ClothFilterFlg = m_clothFilterButton == null || m_clothFilterButton.FilterFlg;
		sortFilterSettings.AvaClothFilterFlg = m_avaClothFilterButton == null || m_avaClothFilterButton.FilterFlg;
		sortFilterSettings.UseFilterFlg = m_useFilterButton == null || m_useFilterButton.FilterFlg;
		sortFilterSettings.CollectFilterFlg = m_collectFilterButton == null || m_collectFilterButton.FilterFlg;
		sortFilterSettings.SortMode = m_selectSortKind;
		if (isNameSerchMode)
		{
			sortFilterSettings.searchType = m_searchType;
			sortFilterSettings.searchWord = nameInputCom.text;
			sortFilterSettings.SortMode = SortFilterSettings.SortKind.None;
		}
		SortFilterUtil.SaveItemSortFilterSettings(sortFilterSettings, m_save_ui);
		m_Result(sortFilterSettings);
		UnityEngine.Object.Destroy(base.gameObject);
	}

	public override void OnChildClick(GameObject component)
	{
		StartCoroutine(OnClickTask(component));
	}

	/// <summary>
	/// Dispatches on the clicked object's name: one name closes the window, another hides the
	/// keyword hint label. Any clicked object that carries a FilterButton then flips its flag. This
	/// also runs after WindowClose, so a close click that landed on a FilterButton would still
	/// toggle it.
	/// </summary>
	private System.Collections.IEnumerator OnClickTask(GameObject component)
	{
		string text = component.name;
		if (text != null)
		{
			if (text == Module.gxl<string>(823479523u))
			{
				WindowClose();
			}
			else if (text == Module.gxp<string>(2418307724u))
			{
				keyWordMessageLabel.enabled = false;
			}
		}
		FilterButton filterButton = component.GetComponent<FilterButton>();
		if (filterButton != null)
		{
			filterButton.FilterFlg = !filterButton.FilterFlg;
		}
		yield break;
	}

	/// <summary>
	/// Back closes the window with the current choices, the same way as the close button, unless
	/// InitInfo is still running.
	/// </summary>
	public override void OnBackKey()
	{
		if (!m_backEventSkip)
		{
			WindowClose();
		}
	}

	/// <summary>
	/// Lists the focusable objects in a fixed order: the buttons that still exist, the items of the
	/// active pulldown, the close button, then the name input if it is assigned.
	/// </summary>
	public GameObject[] GetFocusObjList()
	{
		List<GameObject> list = new List<GameObject>();
		if (m_avaWeaponFilterButton != null)
		{
			list.Add(m_avaWeaponFilterButton.gameObject);
		}
		if (m_weaponFilterButton != null)
		{
			list.Add(m_weaponFilterButton.gameObject);
		}
		if (m_avaClothFilterButton != null)
		{
			list.Add(m_avaClothFilterButton.gameObject);
		}
		if (m_clothFilterButton != null)
		{
			list.Add(m_clothFilterButton.gameObject);
		}
		if (m_useFilterButton != null)
		{
			list.Add(m_useFilterButton.gameObject);
		}
		if (m_collectFilterButton != null)
		{
			list.Add(m_collectFilterButton.gameObject);
		}
		if (!isNameSerchMode)
		{
			list.AddRange(m_sortPullDownButton.GetFocusObjList());
		}
		else
		{
			list.AddRange(searchTypePullDownButton.GetFocusObjList());
		}
		list.Add(m_closeButtonLabel.transform.parent.gameObject);
		if (nameInputCom != null)
		{
			list.Add(nameInputCom.gameObject);
		}
		return list.ToArray();
	}

	/// <summary>
	/// Takes each remaining button's GameObject, or null if the button was removed, plus the first
	/// item of the active pulldown. It builds vertical focus over GetFocusObjList, then adds link
	/// elements that tie each button to its neighbouring buttons, the pulldown or the close button.
	/// A link is added only for a button that exists, and removed neighbours are passed as null.
	/// </summary>
	private void SetFocus()
	{
		GameObject avaWeaponObj = ((!(m_avaWeaponFilterButton == null)) ? m_avaWeaponFilterButton.gameObject : null);
		GameObject weaponObj = ((m_weaponFilterButton == null) ? null : m_weaponFilterButton.gameObject);
		GameObject collectObj = ((m_collectFilterButton == null) ? null : m_collectFilterButton.gameObject);
		GameObject useObj = ((!(m_useFilterButton == null)) ? m_useFilterButton.gameObject : null);
		GameObject clothObj = ((!(m_clothFilterButton == null)) ? m_clothFilterButton.gameObject : null);
		GameObject avaClothObj = ((m_avaClothFilterButton == null) ? null : m_avaClothFilterButton.gameObject);
		GameObject pullDownObj = null;
		GameObject closeObj = m_closeButtonLabel.transform.parent.gameObject;
		List<GameObject> list = ((!isNameSerchMode) ? m_sortPullDownButton.GetFocusObjList() : searchTypePullDownButton.GetFocusObjList());
		if (list.Count > 0)
		{
			pullDownObj = list[0];
		}
		m_focusCom = UIFocusableComponent.CreateAndSetFocus(GetFocusObjList(), UIFocusableComponent.OperationMode.VERTICAL, base.gameObject);
		if (clothObj != null)
		{
			m_focusCom.AddItemLinkElem(new UIFocusableItemLinkElem(clothObj, weaponObj, useObj, avaClothObj, null));
		}
		if (useObj != null)
		{
			m_focusCom.AddItemLinkElem(new UIFocusableItemLinkElem(useObj, clothObj, pullDownObj, collectObj, null));
		}
		if (avaWeaponObj != null)
		{
			m_focusCom.AddItemLinkElem(new UIFocusableItemLinkElem(avaWeaponObj, closeObj, avaClothObj, null, weaponObj));
		}
		if (weaponObj != null)
		{
			m_focusCom.AddItemLinkElem(new UIFocusableItemLinkElem(weaponObj, closeObj, clothObj, avaWeaponObj, null));
		}
		if (avaClothObj != null)
		{
			m_focusCom.AddItemLinkElem(new UIFocusableItemLinkElem(avaClothObj, avaWeaponObj, collectObj, null, clothObj));
		}
		if (collectObj != null)
		{
			m_focusCom.AddItemLinkElem(new UIFocusableItemLinkElem(collectObj, avaClothObj, pullDownObj, null, useObj));
		}
	}

	/// <summary>
	/// Removes every instance of two looked-up strings from the typed text. The hint label then
	/// shows only when nothing is left.
	/// </summary>
	public override void OnChildSubmit(GameObject component)
	{
		nameInputCom.text = nameInputCom.text.Replace(Module.gxl<string>(3283741159u), string.Empty);
		nameInputCom.text = nameInputCom.text.Replace(Module.gxm<string>(3147234887u), string.Empty);
		if (nameInputCom.text.Length == 0)
		{
			nameInputCom.text = string.Empty;
			keyWordMessageLabel.enabled = true;
		}
		else
		{
			keyWordMessageLabel.enabled = false;
		}
	}
}
