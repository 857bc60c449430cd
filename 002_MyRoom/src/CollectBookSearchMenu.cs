/*
 * Search screen for the collection book: Awake fills the labels, restores the last saved query
 * from PlayerPrefs and sets vertical focus over the input, search and back buttons. Tapping search
 * saves the query, scans every item list held by CollectBookMenuManager for items whose jpName
 * contains it, and hands the matches to the manager's result list screen. The back button and the
 * back key both return to the main menu through the manager's coroutine.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 捜索画面
/// </summary>
public class CollectBookSearchMenu : UiPanelControl
{
	/// <summary>
	/// PlayerPrefs key under which the last query is kept between sessions.
	/// </summary>
	private const string COLLECT_BOOK_SEARCH_WORD_LOG = "CollectBookSearchWordLog";

	[SerializeField] private UILabel m_TitleLabel;
	[SerializeField] private UILabel m_MsgLabel;
	[SerializeField] private UILabel m_BackButtonLabel;
	[SerializeField] private UILabel m_SearchButtonLabel;
	[SerializeField] private UIInput m_Input;
    [SerializeField] private UISprite m_SearchButtonSprite;

	private CollectBookMenuManager m_Mane;
	/// <summary>
	/// Gate for OnBackKey; Awake sets it to true and nothing in this class clears it.
	/// </summary>
	private bool m_IsBackKey;
	private UIFocusableComponent m_FocusCom;


	public static CollectBookSearchMenu Create()
	{
		CollectBookSearchMenu menu = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "CollectBookSearchMenu").GetComponent<CollectBookSearchMenu>();
		CommonApiBase.AddDeleteUIObject(menu.gameObject);
		return menu;
	}

	/// <summary>
	/// m_Mane is set here so that it is ready before any click, since ClickBack and ClickSearch
	/// both use it.
	/// </summary>
	protected override void Awake()
	{
		base.Awake();
		// テキストの初期化
		SetText();

		m_Mane = CollectBookMenuManager.Inst;

		SetFocus();
		m_IsBackKey = true;
	}

	/// <summary>
	/// テキスト情報のセット
	/// </summary>
	private void SetText()
	{
		m_BackButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.Back);           //戻る
		m_SearchButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.Search);           //検索
		m_Input.label.text = StringTable.GetStringTable(StringTable.TableData.CollectBookSearch);  //カード図鑑検索
        SearchButtonVisible(false);

        // A saved query is put back into the input and enables the search button; with no saved
        // query, the button stays greyed out from the line above.
        string searchWord = PlayerPrefs.GetString(COLLECT_BOOK_SEARCH_WORD_LOG, string.Empty);
        if (searchWord != string.Empty)
        {
            m_Input.text = searchWord;
            SearchButtonVisible(true);
        }

        m_MsgLabel.text = StringTable.GetStringTable(StringTable.TableData.CollectAssortMsg); //検索したい文字を入力してください

		m_TitleLabel.text = StringTable.GetStringTable(StringTable.TableData.Search);                       //検索
	}

	/// <summary>
	/// オブジェクト.クリック時に実行する
	/// </summary>
	/// <param name="component">クリック破のGameObjectコンポーネント</param>
	public override void OnChildClick(GameObject component)
	{
		// Clicks are routed by GameObject name, so renaming BackButton or EditableWidget in the
		// prefab stops them from being handled.
		string name = component.name;

		// 戻る
		if (name == "BackButton")
		{
			ClickBack();
		}
		// 検索
		else if (name == "EditableWidget")
		{
			ClickSearch();
		}
	}

	/// <summary>
	/// バックキー押下時
	/// </summary>
	public override void OnBackKey()
	{
		if (m_IsBackKey)
		{
			ClickBack();
		}
	}

	/// <summary>
	/// 戻るボタンが押されたときの処理
	/// </summary>
	private void ClickBack()
	{
		//メインメニューに遷移
		m_Mane.StartCoroutine(m_Mane.ChangeMainMenu());
	}


	/// <summary>
	/// 検索ボタンを押した時の処理
	/// </summary>
    private void ClickSearch()
	{
		// The query is saved before searching, so reopening the screen restores it even when the
		// search finds nothing.
		PlayerPrefs.SetString(COLLECT_BOOK_SEARCH_WORD_LOG, m_Input.text);
		List<CollectBookUI.CollectBookItemInfo> list = new List<CollectBookUI.CollectBookItemInfo>();
		foreach(var items in m_Mane.AssortItemDic.Values)
		{
			foreach(List<CollectBookUI.CollectBookItemInfo> itemList in items.Values)
			{
				foreach(CollectBookUI.CollectBookItemInfo itemInfo in itemList)
				{
					// Entries whose item number has no record in the global item data are skipped.
					ItemElement item = GlobalResources.GLOBAL_RESOURCES.itemData.find(itemInfo.itemNo);
					if (item == null)
					{
					    //アイテム情報なし
						continue;
					}
					
					// Plain substring match on jpName; an empty query would match every name.
					if (item.jpName.Contains(m_Input.text))
					{
                        //対象
                        if (!m_Mane.IsUsePaperMode)
                        {
                            list.Add(itemInfo);
                        }
                        else if (100 <= itemInfo.analysisVal)
                        {
                            list.Add(itemInfo);
                        }
					}
				}
			}
		}

		// Caption passed to the result screen, built from the Material string followed by ") : ",
		// the query and "]".
		string logName = StringTable.GetStringTable(StringTable.TableData.Material) + ") : " + m_Input.text + "]";
		//検索結果一覧の生成・画面遷移
		m_Mane.ChangeRegistListMenu(list, gameObject, logName);
	}

	/// <summary>
	/// 検索中に文字が入力されたとき
	/// </summary>
	void OnSubmit()
	{
		// Enables the search button only while the input holds text.
		if(m_Input.text != string.Empty)
		{
			SearchButtonVisible(true);
		}
		else
		{
			SearchButtonVisible(false);
		}
	}


	/// <summary>
	/// 検索ボタンの表示の変更
	/// </summary>
	/// <param name="isVisible"></param>
	private void SearchButtonVisible(bool isVisible)
	{
		if(isVisible)
		{
			m_SearchButtonLabel.color = Color.white;
			m_SearchButtonSprite.color = Color.white;
			//文字入力欄のEditableWidgetをタップ時に、
			//検索文字列なしならボタン無効、あるならボタン有効
			m_SearchButtonLabel.transform.parent.GetComponent<Collider>().enabled = true;
		}
		else
		{
			m_SearchButtonLabel.color = Color.gray;
            m_SearchButtonSprite.color = Color.gray;
            // Disabling the parent's collider is what blocks taps; the grey colour only changes
            // the look.
            m_SearchButtonLabel.transform.parent.GetComponent<Collider>().enabled = false;
		}
	}

	/// <summary>
	/// フォーカスの設定
	/// </summary>
	private void SetFocus()
	{
		m_FocusCom = UIFocusableComponent.CreateAndSetFocus(GetFocusObjList().ToArray(), UIFocusableComponent.OperationMode.VERTICAL, gameObject);
	}

	/// <summary>
	/// フォーカスオブジェクトの情報を取得
	/// </summary>
	private List<GameObject> GetFocusObjList()
	{
		// The order of this list sets the vertical focus order: input, then search, then back.
		List<GameObject> objList = new List<GameObject>();
        // 入力欄
        objList.Add(m_Input.gameObject);
        // 検索
        objList.Add(m_SearchButtonLabel.transform.parent.gameObject);
        //  戻る
        objList.Add(m_BackButtonLabel.transform.parent.gameObject);

		return objList;
	}
}
