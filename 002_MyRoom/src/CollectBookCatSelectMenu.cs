/*
 * Shows the entries of one item category as a vertical list of scroll bars, each labelled with its
 * name and count, and opens the manager's registered-item list for the chosen entry. Create
 * instantiates the prefab. Awake sets the fixed texts, takes the CollectBookMenuManager instance
 * and registers focus. Init must follow with the category name: it fills the title, builds the
 * bars and refreshes focus. Clicks and the back key go through OnChildClick and OnBackKey, which
 * either return to the main menu or hand a filtered or full item list to the manager.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary> 
/// 所持アイテムと説明一覧 カテゴリ選択画面(No.37)
/// 仕様書参照
/// </summary>
public class CollectBookCatSelectMenu : UiPanelControl
{
	#region 変数
	[SerializeField]
	private UILabel m_TitleLabel;					// 画面タイトル
	[SerializeField]
	private UILabel m_BackButtonLabel;				// 戻るボタンのテキスト

	[SerializeField]
	private ScrollBarPanel_lambda m_ScrollBarPanel;		// スクロールバークラス

	private string m_SelectCat;						// 選択したアイテムカテゴリ名
	private CollectBookMenuManager m_Mane;			// 使用する変数取得用の
	private List<NameBar> m_BarList;                // バー情報リスト
	private bool m_IsBackKey;						// バックキー使用フラグ
	#endregion

	/// <summary> フォーカスクラス </summary>
	private UIFocusableComponent m_FocusCom;

	#region 関数
	/// <summary> インスタンス取得関数 </summary>
	public static CollectBookCatSelectMenu Create() {

		// The instantiated prefab is registered with AddDeleteUIObject before the component is
		// returned.
		var window = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "CollectBookUI/prefabs/CollectBookCatSelectMenu")
			.GetComponent<CollectBookCatSelectMenu>();
		CommonApiBase.AddDeleteUIObject(window.gameObject);
		return window;
	}

	// Use this for initialization
	protected override void Awake() {
		base.Awake();

		SetText();
		m_Mane = CollectBookMenuManager.Inst;
		m_BarList = new List<NameBar>();

		// m_BarList is still empty here, so the first focus list holds only the back button; Init
		// replaces the parts once bars exist.
		SetFocus();
	}

	/// <summary> 画面文字列情報登録 </summary>
	private void SetText() {
		// タイトル文字設定
		m_TitleLabel.text = string.Empty;

		// 戻ると文字設定
		m_BackButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.BACK);
	}
	#endregion

	#region 公開関数
	/// <summary> 初期化関数 </summary>
	/// <param name="SelectCat"></param>
	public void Init(string SelectCat) {
		// Only Init sets this flag, so before Init the field is false and OnBackKey ignores the
		// back key.
		m_IsBackKey = true;
		m_SelectCat = SelectCat;

		// 画面タイトル文字設定
		m_TitleLabel.text = m_SelectCat +
			StringTable.GetStringTable(StringTable.TableData.SHIYURO_NUM_1) +
			m_Mane.GetRegistItemNum(m_SelectCat, string.Empty).ToString() +
			StringTable.GetStringTable(StringTable.TableData.SHIYURO_NUM_2);

		// バーリスト初期化
		CreateBarList();

		// フォーカス情報更新
		m_FocusCom.SetParts(GetFocusObjList(),true);
	}
	#endregion

	#region プライベート関数
	/// <summary> バーリスト初期化関数 </summary>
	private void CreateBarList() {
		// バー初期化
		m_ScrollBarPanel.AllBarDestroy();
		// バー生成
		m_ScrollBarPanel.CreateAndSetBar<NameBar>(
			// バー初期化処理
			(NameBar bar, int idx) => {
				// The per-bar callback does nothing, because the loop after creation sets each
				// bar's text.
				return;
			},
			// 作成したバーをリストで取得する処理
			(List<NameBar> list) => {
				// The loop below indexes m_BarList by key position, so the list must hold one bar
				// for each key of the category, the count passed next.
				m_BarList = list;
			},
			m_Mane.AssortItemDic[m_SelectCat].Count,
			NameBar.ResPath,
			this
		);
		int idx = 0;

		// Bars follow the dictionary's key order. ExAttr1 keeps the bare item name because
		// ClickBar uses it as the lookup key.
		foreach (var itemName in m_Mane.AssortItemDic[m_SelectCat].Keys) {
			m_BarList[idx].NameText = itemName + StringTable.GetStringTable(StringTable.TableData.SHIYURO_NUM_1) +
									  m_Mane.GetRegistItemNum(m_SelectCat, itemName) + StringTable.GetStringTable(StringTable.TableData.HONN);
			m_BarList[idx].ExAttr1 = itemName;
			idx++;
		}
	}

	/// <summary> 子クリック判定 </summary>
	public override void OnChildClick(GameObject component) {
		// Any child not named "Back" counts as a bar, so ClickBar expects a NameBar component on
		// it.
		if (component.name == "Back")
			ClickBack();
		else
			ClickBar(component);
	}

	/// <summary> バックキー押下処理 </summary>
	public override void OnBackKey() {
		if (m_IsBackKey)
			ClickBack();
	}

	/// <summary> 戻るボタン処理 </summary>
	private void ClickBack() {
		// The coroutine runs on the manager's object, not on this panel.
		CollectBookMenuManager.Inst.StartCoroutine(m_Mane.ChangeMainMenu());
	}

	/// <summary>
	/// バータッチ後処理
	/// </summary>
	/// <param name="obj">バーオブジェクト</param>
	private void ClickBar(GameObject obj) {
		// クラス取得用のローカル変数
		NameBar nameBar = obj.GetComponent<NameBar>();

		// 該当アイテム数が0だった場合、処理終了
		if (m_Mane.GetRegistItemNum(m_SelectCat, nameBar.ExAttr1) == 0)
			return;

		// 使用モード変更判定
        if (m_Mane.IsUsePaperMode) {

			// 確認ウィンドウの該当アイテムのみを取得
			List<CollectBookUI.CollectBookItemInfo> tmpUseConfirmList = new List<CollectBookUI.CollectBookItemInfo>();
			// In paper-use mode only items with analysisVal of 100 or more are passed on; for
			// values 80 and 120 the list holds one item. The header also uses BACK_SLASH instead
			// of SLASH.
			foreach (var item in m_Mane.AssortItemDic[m_SelectCat][nameBar.ExAttr1]) {
				if (100 <= item.analysisVal) {
					tmpUseConfirmList.Add(item);
				}
			}

			// 確認ウィンドウのみを表示
			m_Mane.ChangeRegistListMenu(
				tmpUseConfirmList,
				this.gameObject,
				m_SelectCat + StringTable.GetStringTable(StringTable.TableData.BACK_SLASH) + nameBar.ExAttr1);
            // Without this return the full, unfiltered list would also be opened.
            return;
        }

		// 通常モードの場合は一覧を表示
		m_Mane.ChangeRegistListMenu(
			m_Mane.AssortItemDic[m_SelectCat][nameBar.ExAttr1],
			this.gameObject,
			m_SelectCat + StringTable.GetStringTable(StringTable.TableData.SLASH) + nameBar.ExAttr1);
	}

	/// <summary> フォーカスセット関数 </summary>
	private void SetFocus() {
		m_FocusCom = UIFocusableComponent.CreateAndSetFocus(
			GetFocusObjList().ToArray(),
			UIFocusableComponent.OperationMode.VERTICAL,
			this.gameObject
		);
	}

	/// <summary> フォーカス取得関数 </summary>
	/// <returns>設定したフォーカスオブジェクトリスト</returns>
	private List<GameObject> GetFocusObjList() {
		List<GameObject> tmpFocusList = new List<GameObject>();

		// バー
		foreach (var bar in m_BarList) {
			// Bars come first in display order, so vertical focus moves down the list and ends on
			// the back button.
			tmpFocusList.Add(bar.gameObject);
		}

		// バックボタン
		tmpFocusList.Add(m_BackButtonLabel.transform.parent.gameObject);

		return tmpFocusList;
	}

    #endregion
}
