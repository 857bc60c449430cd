/*
 * Shows a paged list of friends as mail recipients and reports the chosen friend, or a cancel,
 * through a callback given at creation. Awake builds a fixed pool of ten bars and the sort-name
 * table; SetInfo fetches the friend list in a coroutine and then fills the first page. Sorting
 * never reorders the fetched array: it rebuilds a position-to-index map that UpdateBar reads for
 * each page. Choosing a bar, pressing close or the back key each call the callback once and
 * destroy the window.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 宛先アドレス選択ウィンドウ(新規メール)
/// </summary>
public class MailAddressSelectWindow : UiPanelControl
{
	[SerializeField] private UILabel m_TitleLabel;				// モード名ラベル
	[SerializeField] private UILabel m_CloseButtonLabel;		// 戻るラベル
	[SerializeField] private UILabel m_SortTextLabel;			// ソートラベル
	[SerializeField] private PullDownListButton m_PullDownButton;	// プルダウンメニュー

	[SerializeField] private ScrollBarPanel_lambda m_ScrollBarPanel;	// 複数のアドレスバーを格納するスクロールパネル
	[SerializeField] private BarPageControl m_BarPageCtrl;		// ページング用ボタンパターン

	private FriendInfo[] m_FriendInfoArray;		// フレンド情報配列

	/// <summary>
	/// Maps display position to an index in m_FriendInfoArray; starts as the identity and is
	/// rebuilt by SortExec.
	/// </summary>
	private int[]				m_SortIndex;	// ソート用インデックス配列
	private List<FriendAddressBar> m_BarList;	// アドレスパー
	private GameObject			m_BarPrefab;	// アドレスバー用プレハブ
	private FriendAddressBar	m_SelectBar;	// 選択中のアドレスバー
	private Category			m_SelectCategory;	// フレンド一覧のソート条件
	private int					m_NowSelectNo;	// 現在選択中のキャラNO
	/// <summary>
	/// Set only by the three-argument Create, before SetInfo runs, so both the initial sort and the
	/// level check in UpdateBar see it.
	/// </summary>
	private bool				m_IsLimit;		// Lv制限制限

	private System.Action<bool,FriendInfo?> m_Result;	// 結果用コールバック
	private readonly Color32 SELECT_COLOR = new Color32(84, 255, 0, 80);	// 選択バー用カラー
	private readonly Color32 NON_SELECT_COLOR = new Color32(121, 121, 121, 255);   // 選択バー用非選択カラー
	/// <summary>
	/// Also the size of the bar pool, so one page never needs more bars than CreateBar made.
	/// </summary>
	private readonly int MAX_BAR_COUNT = 10;	// アドレスバー生成&1ページあたりの表示数

	private const string BAR_PREFAB_PATH = "FriendAddressBarPrefabPath";	// アドレスバー用プレハブのパス

	private CompactDictionary<Category, string> m_CatNameDic;
	private enum Category
	{
		Entry,
		LastLogin,
		Name,
		Descend,
		Ascend,
		Job,
	}

	private UIFocusableComponent m_FocusCom;

	private NoneBar m_noneBar;

	/// <summary>
	/// ウィンドウの生成
	/// </summary>
	/// <param name="res">結果通知</param>
	public static MailAddressSelectWindow Create( System.Action<bool,FriendInfo?> res , int now_select_no )
	{
		var button_window_prefab = CommonApiBase.CreateUi("UI/Button/Prefab/MailAddressSelectWindow", "MailAddressSelectWindow");
		var button_window = button_window_prefab.GetComponent<MailAddressSelectWindow>();

		button_window.SetInfo( res , now_select_no );

		return button_window;
	}

	// 参照制限付きメール先選択ウィンドウ作成
	public static MailAddressSelectWindow Create(System.Action<bool, FriendInfo?> res, int now_select_no, bool limit)
	{
		// Same as the two-argument Create, except that the limit flag is stored before the
		// coroutine starts.
		var button_window_prefab = CommonApiBase.CreateUi("UI/Button/Prefab/MailAddressSelectWindow", "MailAddressSelectWindow");
		var button_window = button_window_prefab.GetComponent<MailAddressSelectWindow>();

		button_window.m_IsLimit = limit;
		button_window.SetInfo(res, now_select_no);

		return button_window;
	}

	/// <summary>
	/// 生成時の初期化処理
	/// </summary>
	protected override void Awake()
	{
		base.Awake();

		m_BarList = new List<FriendAddressBar>();
		m_BarPrefab = (GameObject)Resources.Load(BAR_PREFAB_PATH);

		m_TitleLabel.text = StringTable.GetStringTable((StringTable.TableData)60);
		m_CloseButtonLabel.text = StringTable.GetStringTable((StringTable.TableData)2494);

		m_SortTextLabel.text = StringTable.GetStringTable((StringTable.TableData)404);

		// The display texts stored here must match the pull-down entries built in Start, because
		// the pull-down callback maps a chosen text back to a Category by comparing strings.
		m_CatNameDic = new CompactDictionary<Category, string>();
		GenericDictionaryExtention.Add(m_CatNameDic, Category.Entry, StringTable.GetStringTable((StringTable.TableData)409));
		GenericDictionaryExtention.Add(m_CatNameDic, Category.LastLogin, StringTable.GetStringTable((StringTable.TableData)410));
		GenericDictionaryExtention.Add(m_CatNameDic, Category.Name, StringTable.GetStringTable((StringTable.TableData)405));
		GenericDictionaryExtention.Add(m_CatNameDic, Category.Ascend, StringTable.GetStringTable((StringTable.TableData)2437));
		GenericDictionaryExtention.Add(m_CatNameDic, Category.Descend, StringTable.GetStringTable((StringTable.TableData)2438));
		GenericDictionaryExtention.Add(m_CatNameDic, Category.Job, StringTable.GetStringTable((StringTable.TableData)406));

		CreateBar();

		// ページ変更時処理を登録
		m_BarPageCtrl.UpdateFunc = (int page) =>
		{
			UpdateBar( page );
		};

		// バー押下時処理を登録
		m_ScrollBarPanel.BarClickFunc = ( GameObject bar ) =>
		{
			ClickBar(bar);
		};

		// フレンドがいない場合の説明文
		UIGrid grid = m_ScrollBarPanel.BarRoot;
		// Placed in the same grid as the friend bars and sized to one cell; UpdateBar shows it
		// only when the fetched list is empty.
		m_noneBar = NoneBar.Create(m_ScrollBarPanel.BarRoot.transform, grid.cellWidth, grid.cellHeight, StringTable.GetStringTable((StringTable.TableData)98));
		m_noneBar.gameObject.SetActive(false);
	}

	private void Start()
	{
		List<string> list = new List<string>();

		list.Add(StringTable.GetStringTable((StringTable.TableData)409));
		list.Add(StringTable.GetStringTable((StringTable.TableData)410));
		list.Add(StringTable.GetStringTable((StringTable.TableData)405));
		list.Add(StringTable.GetStringTable((StringTable.TableData)2437));
		list.Add(StringTable.GetStringTable((StringTable.TableData)2438));
		list.Add(StringTable.GetStringTable((StringTable.TableData)406));
		m_PullDownButton.Init(list, (string name) =>
		{
			Category selectCategory = Category.Name;
			// If no text matches, Name is used; if two categories had the same text, the last one
			// enumerated would win.
			foreach (var category in GenericDictionaryExtention.GetEnumerable<Category, string>(m_CatNameDic))
			{
				if (category.Value == name)
				{
					selectCategory = category.Key;
				}
			}
			SortExec(selectCategory);
		});

		SetFocus();
	}

	/// <summary>
	/// 初期化処理
	/// </summary>
	private Coroutine SetInfo(System.Action<bool,FriendInfo?> res , int now_select_no)
	{
		return StartCoroutine(setInfo(res,now_select_no));
	}
	private IEnumerator setInfo(System.Action<bool, FriendInfo?> res, int now_select_no)
	{
		if (res != null)
		{
			// A null callback leaves any earlier one in place.
			m_Result = res;
		}

		m_NowSelectNo = now_select_no;

		CommonUtilBase.CreateConnectDialog();

		// Waits for the friend fetch to finish; the array is taken from the callback, and the
		// connect dialog stays up until then.
		yield return CommonApi.ListingFriend((FriendInfo[] infos) =>
		{
			m_FriendInfoArray = infos;
		},
		true);

		// Identity map: display position i shows friend i, which is also the order Entry gives.
		m_SortIndex = new int[m_FriendInfoArray.Length];
		for(int i = 0; i < m_FriendInfoArray.Length; i++)
		{
			m_SortIndex[i] = i;
		}

		CommonUtilBase.DeleteConnectDialog();

		// メールBOXの参照制限つきで生成されていた場合、登録順に並べる
		if(m_IsLimit)
			SortExec(Category.Entry);

		// BarPageControlの設定
		m_BarPageCtrl.CalcMaxPage(m_FriendInfoArray.Length, MAX_BAR_COUNT);
		// Paging is computed for pages of ten, and the first page is drawn after any initial sort.
		m_BarPageCtrl.NowPage = 1;
		UpdateBar(m_BarPageCtrl.NowPage);
	}

	private void CreateBar()
	{
		for(int i = 0; i < MAX_BAR_COUNT; i++)
		{
			// The bars are made once and reused for every page; only their data and visibility
			// change later.
			FriendAddressBar friendAddressBar = CommonApiBase.CreatePreUI(m_BarPrefab,m_ScrollBarPanel.BarRoot.transform).GetComponent<FriendAddressBar>();

			m_ScrollBarPanel.AddBar(friendAddressBar.gameObject);

			friendAddressBar.gameObject.SetActive(false);

			m_BarList.Add(friendAddressBar);
		}

		m_ScrollBarPanel.BarRoot.Reposition();
	}

	/// <summary>
	/// 各アドレスバー更新処理
	/// </summary>
	private void UpdateBar(int nowPage)
	{
		// Page numbers start at 1, so page 3 starts at display position 20; with 23 friends, bars
		// 0 to 2 show positions 20 to 22 and bars 3 to 9 are hidden.
		int startIdx = (nowPage - 1) * MAX_BAR_COUNT;

		for( int i = 0; i < MAX_BAR_COUNT; i++ )
		{
			if ( (startIdx + i) >= m_FriendInfoArray.Length)
			{
				m_BarList[i].gameObject.SetActive(false);
				continue;
			}

			m_BarList[i].gameObject.SetActive(true);
			m_BarList[i]._FriendInfo = m_FriendInfoArray[m_SortIndex[startIdx + i]];
			// A pooled bar starts selectable and in white, whatever friend it showed before.
			m_BarList[i].IsNotSelect = false;
			m_BarList[i].SetLabelColor(Color.white);

			// The friend whose character number equals the one passed at creation gets the
			// selected colour.
			if (m_FriendInfoArray[m_SortIndex[startIdx+i]].inCharaNo == m_NowSelectNo)
			{
				// 選択カラーに変更する
				if (m_SelectBar != null)
				{
					m_SelectBar.ChangeColor(false);
				}
				m_BarList[i].ChangeColor(true);
			}
			else
			{
				// Lv制限あり
				if (m_IsLimit)
				{
					// Lv10未満で制限
					if (m_FriendInfoArray[m_SortIndex[startIdx + i]].inLevel < 10)
					{
						m_BarList[i].IsNotSelect = true;
						m_BarList[i].SetLabelColor(NON_SELECT_COLOR);
					}
				}
				m_BarList[i].ChangeColor(false);
			}
		}

		// 説明文の表示設定
		m_noneBar.gameObject.SetActive(!(m_FriendInfoArray.Length > 0));

		// Scrolling is reset so that each new page starts at the top.
		m_ScrollBarPanel.ScrollReset();
	}

	/// <summary>
	/// 選択されたバーの情報をコールバックで返す
	/// </summary>
	private void ClickBar(GameObject obj)
	{
		FriendAddressBar friendAddressBar = obj.GetComponent<FriendAddressBar>();

		FriendInfo friendInfo = friendAddressBar._FriendInfo;

		// Reports the friend stored on the clicked bar, and the window then destroys itself.
		m_Result(true,friendInfo);

		GameObject.Destroy(gameObject);
	}

	/// <summary>
	/// ソート条件が更新された時、ソートを行う
	/// </summary>
	private void SortExec(Category cat)
	{
		m_SelectCategory = cat;

		// A copy is sorted so that m_FriendInfoArray keeps its fetch order, which Entry relies on
		// by leaving the copy unsorted.
		List<FriendInfo> friendInfoAry = new List<FriendInfo>(m_FriendInfoArray);
		switch (m_SelectCategory)
		{
			case Category.Entry:
				break;
			case Category.LastLogin:
				friendInfoAry.Sort((FriendInfo a, FriendInfo b) =>
				{
					// Descending by inLogined first, then most recent login_date first when
					// inLogined is equal.
					return b.inLogined.CompareTo(a.inLogined) != 0 ? b.inLogined.CompareTo(a.inLogined) : b.login_date.CompareTo(a.login_date);
				});
				break;
			case Category.Name:
				friendInfoAry.Sort((FriendInfo a,FriendInfo b)=>
				{
					// Ordinal comparison, so ordering follows character codes rather than any
					// culture's rules.
					return string.CompareOrdinal(a.inCharaName,b.inCharaName);
				});
				break;
			case Category.Descend:
				friendInfoAry.Sort((FriendInfo a, FriendInfo b) =>
				{
					// Highest level first; List.Sort is not stable, so friends with equal levels
					// may come out in any order.
					return b.inLevel - a.inLevel;
				});
				break;
			case Category.Ascend:
				friendInfoAry.Sort((FriendInfo a, FriendInfo b) =>
				{
					return a.inLevel - b.inLevel;
				});
				break;
			case Category.Job:
				friendInfoAry.Sort((FriendInfo a, FriendInfo b) =>
				{
					return a.inJobNo - b.inJobNo;
				});
				break;
		}

		for (int i = 0; i < m_FriendInfoArray.Length; i++)
		{
			// Inverts the sort: if friend 4 of the fetched array sorts to position 0,
			// m_SortIndex[0] becomes 4.
			m_SortIndex[friendInfoAry.IndexOf(m_FriendInfoArray[i])] = i;
		}

		// A new sort always returns to page 1.
		m_BarPageCtrl.NowPage = 1;
		UpdateBar(m_BarPageCtrl.NowPage);
	}

	//----------------ここから下は戻る処理---------------------
	/// <summary>
	/// ボタン押下処理
	/// </summary>
	public override void OnChildClick(GameObject component)
	{
		string buttonName = component.name;
		switch(buttonName)
		{
			case "CloseButton":
				// Closing reports no selection, then destroys the window.
				m_Result(false, null);
				GameObject.Destroy( gameObject );
				break;
		}
	}

	/// <summary>
	/// アンドロイド版などの戻るボタンで戻った場合
	/// </summary>
	public override void OnBackKey()
	{
		m_Result(false, null);
		GameObject.Destroy( gameObject );
	}
	//----------------ここまで戻る処理---------------------

	/// <summary>
	/// フォーカス処理の設定
	/// </summary>
	private void SetFocus()
	{
		// Focus order is the pull-down, then the ten bars, then the paging buttons, then the close
		// button.
		m_FocusCom = UIFocusableComponent.CreateAndSetFocus(GetFocusObjList().ToArray(), UIFocusableComponent.OperationMode.NORMAL, gameObject);
		m_FocusCom.onCancelKeyAction = () =>
		{
			// The cancel key only moves focus to the close button (the label's parent); it does
			// not close the window.
			m_FocusCom.SelectObject((m_CloseButtonLabel.transform.parent.gameObject), false);
		};
	}

	/// <summary>
	/// フォーカスリストの取得
	/// </summary>
	/// <returns>リストを返却</returns>
	private List<GameObject> GetFocusObjList()
	{
		List<GameObject> objList = new List<GameObject>();
		objList.AddRange(m_PullDownButton.GetFocusObjList());

		foreach (var bar in m_BarList)
		{
			objList.Add(bar.gameObject);
		}
		objList.AddRange(m_BarPageCtrl.GetFocusObjList());
		objList.Add(m_CloseButtonLabel.transform.parent.gameObject);
		return objList;
	}
}
