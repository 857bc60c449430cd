/*
 * Lets the player type an item name and choose partial or exact matching before starting a
 * street-stall buy search. Awake caches child components and registers the focus order, and Start
 * fills the labels, then sets up the match-type pull-down, whose callback writes the exact-match
 * flag into StreetStallManager. OnEnable and OnChildSubmit enable the search button only when a
 * name is present. The search click stores the name in StreetStallManager and calls
 * ChangeBuySearch(true); the back button and back key both return through ChangeBuySearchSelect.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;

public class StStallNameInputWindow : UiPanelControl
{
	[SerializeField]
	private GameObject m_MessageLabel;
	[SerializeField]
	private GameObject m_NameInput;
	[SerializeField]
	private GameObject m_SearchButton;
	[SerializeField]
	private UILabel m_TitleLabel;
	[SerializeField]
	private UILabel m_BackButtonLabel;
	[SerializeField]
	private UILabel m_SearchItemLabel;
	[SerializeField]
	private UILabel m_SearchTypeLabel;
	[SerializeField]
	private PullDownListButton m_SearchTypePullDownListButton;

	private UILabel m_MessageLabelCom;
	private UIInput m_NameInputCom;
	private UISlicedSprite m_SearchButtonBack;
	private UILabel m_SearchLabel;

	private string SEARCH_TYPE_PARTIAL_MATCH_LABEL;
	private string SEARCH_TYPE_PERFECT_MATCH_LABEL;

	protected override void Awake()
	{
		base.Awake();
		m_NameInputCom = m_NameInput.GetComponent<UIInput> ();
		// Children named "BudgeImage" and "Label" must exist under the search button, or
		// GetComponent is called on a null result here.
		m_SearchButtonBack = m_SearchButton.transform.Find ("BudgeImage").GetComponent<UISlicedSprite> ();
		m_SearchLabel = m_SearchButton.transform.Find ("Label").GetComponent<UILabel> ();

		m_MessageLabelCom = m_MessageLabel.GetComponent<UILabel>();
		// Focus is registered in Awake, so the pull-down's GetFocusObjList is read before Start
		// has called Init on it.
		SetFocus();
	}

	void SetText()
	{
		StreetStallManager ss_mgr = StreetStallManager.inst;
		m_TitleLabel.text = ss_mgr.m_TextDict[(int)StreetStallManager.TEXT_KEY.BN_TITLE];
		m_SearchItemLabel.text = StringTable.GetStringTable((StringTable.TableData)1891);
		m_SearchLabel.text = ss_mgr.m_TextDict[(int)StreetStallManager.TEXT_KEY.BN_SEARCH];
		m_BackButtonLabel.text = ss_mgr.m_TextDict[(int)StreetStallManager.TEXT_KEY.BACK];
		m_SearchTypeLabel.text = StringTable.GetStringTable((StringTable.TableData)1888); // "検索対象"
		// SetText must run before Start builds labelList, because these two fields start null and
		// are also compared in the pull-down callback.
		SEARCH_TYPE_PARTIAL_MATCH_LABEL = StringTable.GetStringTable((StringTable.TableData)1889); // "部分一致"
		SEARCH_TYPE_PERFECT_MATCH_LABEL = StringTable.GetStringTable((StringTable.TableData)1890); // "完全一致"
	}

	IEnumerator Start()
	{
		SetText();

		List<string> labelList = new List<string>();
		labelList.Add( SEARCH_TYPE_PARTIAL_MATCH_LABEL );
		labelList.Add( SEARCH_TYPE_PERFECT_MATCH_LABEL );
		// The flag becomes true only when the chosen text equals the exact-match label; any other
		// choice sets it false.
		m_SearchTypePullDownListButton.Init( labelList, delegate( string selLabelText ) {
			StreetStallManager.inst.m_isPerfectMatchSearchItemName = selLabelText == SEARCH_TYPE_PERFECT_MATCH_LABEL;
		} );
		yield return null;
	}

	private void Update()
	{
		// 今のところ特に処理はなし
	}


	/// ＣＰ実行前時などリセットすべき項目があればリセットするために使用。
	void OnEnable()
	{
		// A stored name is shown again and search is enabled; with an empty name the hint returns
		// and the button's collider is turned off so it cannot be clicked.
		if( StreetStallManager.inst.m_SearchItemName != string.Empty){
			m_NameInputCom.label.text = StreetStallManager.inst.m_SearchItemName;
			m_MessageLabelCom.enabled = false;

			// 検索ボタン表示をOn
			m_SearchLabel.color = Color.white;
			m_SearchButtonBack.color = Color.white;
			m_SearchButton.GetComponent<BoxCollider>().enabled = true;
		}else{
			m_NameInputCom.label.text = string.Empty;
			m_MessageLabelCom.enabled = true;

			// 検索ボタン表示をOff
			m_SearchLabel.color = Color.gray;
			m_SearchButtonBack.color = Color.black;
			m_SearchButton.GetComponent<BoxCollider>().enabled = false;
		}
	}

	// 品名名前入力
	public override void OnChildClick(GameObject component)
	{
		switch (component.name)
		{
			case "NameInput":  
				// Hides the hint as soon as the field is tapped, before any text is submitted.
				m_MessageLabelCom.enabled = false; // 何かしら入力があれば非表示にしておく
				break;
			case "SearchButton":
				StreetStallManager.inst.m_NowBuySearch = StreetStallManager.SerachSelect.ITEM_NAME;
				// The name is read from the input's label text, the same field OnEnable writes
				// when restoring a previous search.
				StreetStallManager.inst.m_SearchItemName = m_NameInputCom.label.text;
				StreetStallManager.inst.ChangeBuySearch(true); 
				break;
			case "BackButton":
				StreetStallManager.inst.ChangeBuySearchSelect();
				break;
		}
	}

	////キャンセルボタンが押された
	public override void OnBackKey()
	{
		StreetStallManager.inst.ChangeBuySearchSelect();
		return;
	}

	public override void OnChildSubmit(GameObject component)
	{
		// 入力欄の不要文字を消す
		m_NameInputCom.text = m_NameInputCom.text.Replace("ＳＴ", "");
		// Both full-width pairs are removed before the length check, so an entry such as "ＳＴｓｔ"
		// becomes empty and leaves the search button disabled.
		m_NameInputCom.text = m_NameInputCom.text.Replace("ｓｔ", "");

		// 文字が一文字以上ある
		if (m_NameInputCom.text.Length > 0)
		{
			m_MessageLabelCom.enabled = false;

			// 検索ボタン表示をOn
			m_SearchLabel.color = Color.white;
			m_SearchButtonBack.color = Color.white;
			m_SearchButton.GetComponent<BoxCollider>().enabled = true;
		}
		else
		{
			m_MessageLabelCom.enabled = true;

			// 検索ボタン表示をOff
			m_SearchLabel.color = Color.gray;
			m_SearchButtonBack.color = Color.black;
			m_SearchButton.GetComponent<BoxCollider>().enabled = false;
		}
	}
	// フォーカスボタンの設定
	private void SetFocus()
	{
        UIFocusableComponent.CreateAndSetFocus( GetFocusObjList().ToArray(), UIFocusableComponent.OperationMode.NORMAL, this.gameObject );
	}

    private List<GameObject> GetFocusObjList()
    {
        var res = new List<GameObject>();
        res.AddRange( m_SearchTypePullDownListButton.GetFocusObjList() );

        res.Add( m_NameInput.gameObject );
        // The back button is reached through its label's parent, so the label must stay a direct
        // child of the button object.
        res.Add( m_BackButtonLabel.transform.parent.gameObject );
        res.Add( m_SearchButton );
        return res;
    }
}
