/*
 * Builds and drives the collection book's main menu: one scroll bar per category, plus register,
 * bookmark, search, visibility-setting, help and close buttons. Awake fills labels, hides bookmark
 * and search, and builds a first focus list. Init then rebuilds the bars, reads the visibility
 * setting from the server for the user's own book, refreshes the buttons and refocuses. Clicks are
 * routed by GameObject name, mostly into CollectBookMenuManager. The visibility setting changes
 * only locally until ClickClose sends it to the server before the manager closes.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class CollectBookMainMenu : UiPanelControl
{
	[SerializeField] GameObject m_BookMarkButton;
	[SerializeField] GameObject m_SearchButton;
	[SerializeField] GameObject m_RegistButton;
	[SerializeField] GameObject m_OpenSettingButton;
	[SerializeField] UILabel m_TitleLabel;
	[SerializeField] UILabel m_RegistButtonLabel;
	[SerializeField] UILabel m_BookMarkButtonLabel;
	[SerializeField] UILabel m_SearchButtonLabel;
	[SerializeField] UILabel m_OpenSettingButtonLabel;
	[SerializeField] UILabel m_CloseButtonLabel;
	[SerializeField] UILabel m_CatLabel;
	[SerializeField] UILabel m_TotalRegistLabel;
	[SerializeField] UILabel m_TotalRegistValLabel;
	[SerializeField] UILabel m_OpenSettingLabel;
	[SerializeField] UISprite m_RegistButtonSprite;
	[SerializeField] UISprite m_OpenSettingButtonSprite;
	[SerializeField] ScrollBarPanel_lambda m_ScrollBarPanel;

	public enum CollectOpenSetting {
		OPEN = 0,
		FRIEND,
		HIDE,

		MAX,
	}

	/// <summary>
	/// Cycles OPEN, FRIEND, HIDE on click; OPEN from Awake until Init's server read overwrites it
	/// for the user's own book.
	/// </summary>
	private CollectOpenSetting m_OpenSetting;

	public CollectOpenSetting OpenSetting {
		get { return m_OpenSetting; }
	}

	/// <summary>
	/// Holds one bar per key of AssortItemDic, in key order; UpdateBar reads it by index.
	/// </summary>
	List<NameBar> m_BarList;
	CollectBookMenuManager m_Mane;
	/// <summary>
	/// Gates the back key; false while Init or ClickClose is mid-request so the menu cannot close
	/// twice or mid-load.
	/// </summary>
	bool m_IsBackKey = false;

	/// <summary>
	/// PlayerPrefs flags; a nonzero stored value shows the matching button for the user's own book.
	/// </summary>
	public const string BOOKMARK_OPEN_FLAG_KEY = "CollectBookFlagBookMark";
	public const string SEARCH_OPEN_FLAG_KEY = "CollectBookFlagSearchMark";

	public string TotalRegistValLabelText {
		set { m_TotalRegistValLabel.text = value; }
	}
	[SerializeField] GameObject m_helpBookButton;

	HelpBookElement helpBookElement;

	UIFocusableComponent m_FocusCom;

	public static CollectBookMainMenu Create()
	{
		// Registers the instance for deletion so it is torn down with the other UI objects.
		CollectBookMainMenu menu = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "COLLECT_BOOK_MAIN_MENU_PREFAB").GetComponent<CollectBookMainMenu>();
		CommonApiBase.AddDeleteUIObject(menu.gameObject);
		return menu;
	}

	protected override void Awake()
	{
		base.Awake();
		SetText();
		m_BarList = new List<NameBar>();
		m_Mane = CollectBookMenuManager.Inst;
		// ここで直接呼び出すとメニューの開いた時の引数の設定が上書きされてしまうのでコルーチンの終端に動かす

		m_OpenSetting = CollectOpenSetting.OPEN;

		// These start hidden, so the focus list built by SetFocus below leaves them out until Init
		// refreshes it.
		m_SearchButton.SetActive(false);
		m_BookMarkButton.SetActive(false);

		var helpBookEnable = GlobalResources.GLOBAL_RESOURCES.contentInviteData.Find(UiWindowNameEnum.CollectBookMenu);
		// The help button stays visible only when the content entry exists, is enabled and its
		// help book id resolves.
		if (helpBookEnable != null) {
			var c = helpBookEnable.Value;
			if (c.isEnable) {
				helpBookElement = GlobalResources.GLOBAL_RESOURCES.helpBookData.find(c.help_book_id);
			}
		}

		if (helpBookElement == null) {
			m_helpBookButton.SetActive(false);
		}

		m_IsBackKey = true;

		SetFocus();
	}

	void SetText()
	{
		m_TitleLabel.text = StringTable.GetStringTable(StringTable.TableData.ST_COMMON_DATA, 3672);
		m_RegistButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.ST_COMMON_DATA, 3667);
		m_BookMarkButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.ST_COMMON_DATA, 3666);
		m_SearchButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.ST_COMMON_DATA, 1886);
		m_CloseButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.ST_SYSTEM, 0);

		m_CatLabel.text = StringTable.GetStringTable(StringTable.TableData.ST_MENU, 199);
		m_OpenSettingLabel.text = StringTable.GetStringTable(StringTable.TableData.ST_COMMON_DATA, 3673);
		m_TotalRegistLabel.text = StringTable.GetStringTable(StringTable.TableData.ST_COMMON_DATA, 3671);

		m_OpenSettingButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.ST_COMMON_DATA, 3668);
	}

	public IEnumerator Init()
	{
		m_IsBackKey = false;

		CreateBar();

		CommonUtilBase.CreateConnectDialog();
		// Only the owner's setting is fetched; a response outside the three handled values leaves
		// m_OpenSetting unchanged.
		if (m_Mane.IsOwn) {
			yield return CommonApi.CollectBookPermissionGet((arg1, arg2) => {
				if (arg2 == CollectBookPermissionGetResponse.AccessPermission.ACCESS_PUBLIC) {
					m_OpenSetting = CollectOpenSetting.OPEN;
				} else if (arg2 == CollectBookPermissionGetResponse.AccessPermission.ACCESS_FRIENDONLY) {
					m_OpenSetting = CollectOpenSetting.FRIEND;
				} else if (arg2 == CollectBookPermissionGetResponse.AccessPermission.ACCESS_PRIVATE) {
					m_OpenSetting = CollectOpenSetting.HIDE;
				}
			}, m_Mane.OpenCharaNo);
		}
		CommonUtilBase.DeleteConnectDialog();

		TotalRegistValLabelText = m_Mane.TotalCompItemNum.ToString();
		// ボタンの更新はここで行う
		ButtonUpdate();

		m_IsBackKey = true;

		// Focus parts are rebuilt after ButtonUpdate because the bookmark and search buttons may
		// have just become visible.
		m_FocusCom.SetParts(GetFocusObjList(), true);
	}

	void CreateBar()
	{
		// ボタンは消していないが毎回解放して作り直すのでバーのリストに新規挿入で大丈夫なはず
		m_ScrollBarPanel.AllBarDestroy();

		m_BarList.Clear();

		// カテゴリーボタン追加
		m_ScrollBarPanel.CreateAndSetBar<NameBar>(
			(bar, idx) => {
				// Bar indices are one-based.
				bar.BarIdx = idx + 1;
			},
			list => m_BarList = list,
			m_Mane.AssortItemDic.Count,
			NameBar.ResPath,
			this
			);
		UpdateBar();
	}

	/// <summary>
	/// Needs m_BarList to have at least as many bars as AssortItemDic has keys, which CreateBar
	/// sets up.
	/// </summary>
	public void UpdateBar()
	{
		int n = 0;
		foreach (var name in m_Mane.AssortItemDic.Keys) {
			var nameBar = m_BarList[n];
			nameBar.NameText = name;
			// Registered entries against every entry that the master data files under this category.
			int total = 0;
			foreach (var element in GlobalResources.GLOBAL_RESOURCES.collectBookItemData.elements) {
				if (element.cat1_name == name) {
					total++;
				}
			}
			// Label becomes the category name plus registered/total in full-width brackets, e.g. 3
			// of 12 gives "（3/12）".
			nameBar.NameText += "（" + m_Mane.GetRegistItemNum(name, string.Empty) + "/" + total + "）";
			// ExAttr1 carries the category key that ClickBar passes to the manager.
			nameBar.ExAttr1 = name;
			n++;
		}

		// カテゴリボタンが増減したときのためにリセットしておく
		m_ScrollBarPanel.ScrollReset(false);
	}

	void ButtonUpdate()
	{
		if (m_Mane.IsOwn) {
			// 登録ボタン
			if (m_Mane.IsHaveRegistItem && !m_Mane.IsUsePaperMode) {
				m_RegistButtonLabel.color = Color.white;
				m_RegistButtonSprite.color = Color.white;
				m_RegistButton.GetComponent<Collider>().enabled = true;
			}
			else {
				m_RegistButtonLabel.color = Color.gray;
				m_RegistButtonSprite.color = Color.gray;
				m_RegistButton.GetComponent<Collider>().enabled = false;
			}

			// ブックマークボタン
			if (PlayerPrefs.GetInt(BOOKMARK_OPEN_FLAG_KEY, 0) != 0) {
				int itemNo = PlayerPrefs.GetInt(Module.gxp<string>(3763386313u), 0);
				// Bookmark shows only when its flag is set and the stored item number is nonzero
				// and already registered.
				if (itemNo != 0 && m_Mane.IsRegistItem(itemNo)) {
					m_BookMarkButton.SetActive(true);
				}
				else {
					m_BookMarkButton.SetActive(false);
				}
			}
			else {
				m_BookMarkButton.SetActive(false);
			}

			// 検索ボタン
			if (PlayerPrefs.GetInt(SEARCH_OPEN_FLAG_KEY, 0) != 0) {
				m_SearchButton.SetActive(true);
			}
			else {
				m_SearchButton.SetActive(false);
			}

			var open = m_OpenSetting;

			// 公開設定
			switch (open) {
				case CollectOpenSetting.OPEN:
					m_OpenSettingButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.ST_COMMON_DATA, 3668);
					break;
				case CollectOpenSetting.FRIEND:
					m_OpenSettingButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.ST_COMMON_DATA, 3669);
					break;
				case CollectOpenSetting.HIDE:
					m_OpenSettingButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.ST_COMMON_DATA, 3670);
					break;
			}

			// Paper mode greys and disables the visibility button, matching ClickClose, which
			// skips the save in that mode.
			if (m_Mane.IsUsePaperMode) {
				m_OpenSettingButtonSprite.color = Color.gray;
				m_OpenSettingButtonLabel.color = Color.gray;
				m_OpenSettingButtonLabel.transform.parent.GetComponent<Collider>().enabled = false;
				m_OpenSettingLabel.color = Color.gray;
			}
		}
		else {
			// On another player's book, registering and changing visibility are disabled, bookmark
			// is hidden and search is always shown.
			m_RegistButtonLabel.color = Color.gray;
			m_RegistButtonSprite.color = Color.gray;
			m_RegistButton.GetComponent<Collider>().enabled = false;
			m_OpenSettingButtonSprite.color = Color.gray;
			m_OpenSettingButtonLabel.color = Color.gray;
			m_OpenSettingButtonLabel.transform.parent.GetComponent<Collider>().enabled = false;
			m_OpenSettingLabel.color = Color.gray;

			var open = m_OpenSetting;

			// 公開設定
			switch (open) {
				case CollectOpenSetting.OPEN:
					m_OpenSettingButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.ST_COMMON_DATA, 3668);
					break;
				case CollectOpenSetting.FRIEND:
					m_OpenSettingButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.ST_COMMON_DATA, 3669);
					break;
				case CollectOpenSetting.HIDE:
					m_OpenSettingButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.ST_COMMON_DATA, 3670);
					break;
			}

			m_BookMarkButton.SetActive(false);
			m_SearchButton.SetActive(true);
		}
	}

	public override void OnChildClick(GameObject component)
	{
		string name = component.name;
		// Dispatch is by the clicked object's name; unknown names are ignored.
		switch (name) {
			case "ClickBar": // カテゴリーリスト項目
				ClickBar(component);
				break;
			case "ClickClose": // 終了ボタン
				StartCoroutine(ClickClose());
				break;
			case "ClickOpenSetting": // 公開設定ボタン
				ClickOpenSetting();
				break;
			case "ClickSearch": // アイテム名検索ボタン
				ClickSearch();
				break;
			case "ClickRegist": // 登録ボタン
				ClickRegist();
				break;
			// This name opens the bookmarked item's list.
			case "ClickCategoryList":
				ClickBookMark();
				break;
			case "OnClickHelpBook": // ヘルプブック
				OnClickHelpBook();
				break;
		}
	}

	public override void OnBackKey()
	{
		if (m_IsBackKey) {
			StartCoroutine(ClickClose());
		}
	}

	void OnClickHelpBook()
	{

		if (helpBookElement == null) {
			return;
		}

		// Hiding the button while help is open stops it from being opened twice; the close
		// callback shows it again.
		m_helpBookButton.SetActive(false);
		HelpContentExec.Create((res) =>
		{
			m_helpBookButton.SetActive(true);
		}, helpBookElement);
	}

	void ClickBar(GameObject obj)
	{
		var nameBar = obj.GetComponent<NameBar>();

		m_Mane.ChangeCatSelectMenu(nameBar.ExAttr1);

		m_Mane.GetRegistItemNum(nameBar.ExAttr1, string.Empty);
	}

	void ClickOpenSetting()
	{
		// Wraps with MAX, which is 3: HIDE (2) + 1 gives 0, back to OPEN.
		m_OpenSetting = (CollectOpenSetting)(((int)m_OpenSetting + 1) % (int)CollectOpenSetting.MAX);

		//ボタンラベルテキストの変更
		switch (m_OpenSetting) {
			case CollectOpenSetting.OPEN:
				m_OpenSettingButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.ST_COMMON_DATA, 3668);
				break;

			case CollectOpenSetting.FRIEND:
				m_OpenSettingButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.ST_COMMON_DATA, 3669);
				break;

			case CollectOpenSetting.HIDE:
				m_OpenSettingButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.ST_COMMON_DATA, 3670);
				break;
		}
	}

	void ClickSearch()
	{
		m_Mane.ChangeSearchMenu();
	}

	void ClickRegist()
	{
		m_Mane.StartCoroutine(m_Mane.ItemRegistTaskLoop());
	}

	void ClickBookMark()
	{
		// Zero means no bookmark is stored.
		int catNo = PlayerPrefs.GetInt(Module.gxp<string>(3763386313u), 0);
		if (catNo == 0) {
			return;
		}

		int pageNo = 0;
		int backPageNo = 0;

		var item = GlobalResources.GLOBAL_RESOURCES.collectBookItemData.find(catNo);
		List<CollectBookUI.CollectBookItemInfo> list = m_Mane.AssortItemDic[item.cat1_name][item.cat2_name];
		// Finds the item's index in its subcategory and converts it to a page of 10 and an offset:
		// index 12 gives page 2, offset 2; index 10 gives page 1, offset 10.
		for (int n = 0; n < list.Count; n++) {
			if (catNo == list[n].itemNo) {
				pageNo = n / 10 + 1;
				if (n != 0 && n % 10 == 0) {
					pageNo--;
				}
				backPageNo = n - (pageNo - 1) * 10;
				break;
			}
		}

		// Page and offset stay 0 when the item is not in the list.
		m_Mane.ChangeRegistListMenu(list, this.gameObject, item.cat2_name, pageNo, backPageNo);
	}

	IEnumerator ClickClose()
	{
		CommonUtilBase.CreateConnectDialog();

		m_IsBackKey = false;

		// The chosen setting is sent only for the owner's book outside paper mode; the response is
		// ignored.
		if (m_Mane.IsOwn && !m_Mane.IsUsePaperMode) {
			// 公開設定変更APIを使う
			CollectBookPermissionGetResponse.AccessPermission permission = CollectBookPermissionGetResponse.AccessPermission.ACCESS_PUBLIC;
			if (m_OpenSetting == CollectOpenSetting.OPEN) {
				permission = CollectBookPermissionGetResponse.AccessPermission.ACCESS_PUBLIC;
			}
			else if (m_OpenSetting == CollectOpenSetting.FRIEND) {
				permission = CollectBookPermissionGetResponse.AccessPermission.ACCESS_FRIENDONLY;
			}
			else if (m_OpenSetting == CollectOpenSetting.HIDE) {
				permission = CollectBookPermissionGetResponse.AccessPermission.ACCESS_PRIVATE;
			}

			yield return CommonApi.CollectBookPermissionSet((arg) => { }, permission);
		}

		CommonUtilBase.DeleteConnectDialog();
		// Closing through the manager comes after the connect dialog is removed.
		m_Mane.Close();
	}

	void SetFocus()
	{
		// Called from Awake, before Init, so the bars and hidden buttons are not in this first
		// list.
		m_FocusCom = UIFocusableComponent.CreateAndSetFocus(GetFocusObjList().ToArray(), UIFocusableComponent.OperationMode.NORMAL, this.gameObject);
	}

	List<GameObject> GetFocusObjList()
	{
		// Order sets focus order: optional bookmark and search, then register, visibility, close
		// (the label's parent), then the bars.
		List<GameObject> objList = new List<GameObject>();
		if (m_BookMarkButton.activeSelf) {
			objList.Add(m_BookMarkButton);
		}
		if (m_SearchButton.activeSelf) {
			objList.Add(m_SearchButton);
		}
		objList.Add(m_RegistButton);
		objList.Add(m_OpenSettingButton);
		objList.Add(m_CloseButtonLabel.transform.parent.gameObject);
		foreach (var bar in m_BarList) {
			objList.Add(bar.gameObject);
		}
		return objList;
	}
}
