/*
 * Shows the derived skills of one skill as a list of selectable bars, with a SkillLevelUpWindow
 * beside it for the chosen one. Create instantiates the prefab, and Awake runs before Init. Awake
 * builds the empty bar list, the detail window and the focus component. Init then adds one bar per
 * derived skill and resets focus to include them. Clicking a bar marks it and pushes its skill to
 * the detail window. The detail window's result callback reports that result and the selected
 * skill to the caller, then destroys this window.
 */
using System.Collections.Generic;
using UnityEngine;

public class SkillBranchWindow : UiPanelControl
{
	[SerializeField]
	private ScrollBarPanel_lambda          m_ScrollBarPanel;       //  ソートごとのボタン配置場所
	[SerializeField]
	private UILabel                        m_TitleLabel;         //  タイトルラベル
	[SerializeField]
	private UILabel                        m_BackButtonLabel;    //  戻るボタンのラベル
	[SerializeField]
	private UILabel                        m_TextLabel;    //  注意テキスト

	private List<SkillItemBar>             m_BarList;              //  データから作成したアイテムバーのList
	private GameObject                     m_BarPrefab;            //  駒情報のボタンバー

	private SkillItemElement               m_TargetSkill;          //  戦術リスト
	private SkillItemElement               m_SelectSkill;          //  戦術リスト
	private SkillItemElement[]             m_NextSkills;           //  派生先
	private SkillItemBar                   m_SelectSkillBar;       //  選んだ派生

	private SkillLevelUpWindow             m_SkillDetailWindow;    //  派生先の詳細
	private System.Action<GameConstants.WindowResult,SkillItemElement> m_Result;  //  戦術リストでのウィンドウクローズ結果通知
	private UIFocusableComponent           m_FocusCom;             // フォーカスオブジェクト


	///////////////////////////////////////////////////
	//アクセスメソッド

	//インスタンスメソッド
	//ウィンドウ生成
	public static SkillBranchWindow Create(               //  インスタンスの作成
		System.Action<GameConstants.WindowResult,SkillItemElement>    result,    //  コールバック
		SkillItemElement               tgtSkill,     //  戦術情報
		SkillItemElement[]             nextSkills    //  派生戦術
		)
	{
		SkillBranchWindow class_instance = CommonApiBase.CreateUi("Common/UI/Windows/SkillPathWindow" ,"SkillPathWindow").GetComponent<SkillBranchWindow>();

		// Init relies on m_BarList, m_SkillDetailWindow and m_FocusCom already being set up by
		// Awake during CreateUi.
		class_instance.Init( result,tgtSkill,nextSkills );  //  初期化
		return class_instance;    
	}
	
	///////////////////////////////////////////////////
	//初期化メソッド
	protected override void Awake()
	{
		base.Awake();

		m_BarList          =  new List<SkillItemBar>();
		m_BarPrefab        =  (GameObject)Resources.Load("Common/UI/Prefabs/SkillPathTableParts");
		m_TitleLabel.text = StringTable.GetStringTable(StringTable.TableData.SKILL_BRANCH_TITLE);
		m_BackButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.BACK);
		m_TextLabel.text = StringTable.GetStringTable(StringTable.TableData.SKILL_BRANCH_CAUTION);

		//スキル詳細ウィンドウの作成
		m_SkillDetailWindow = SkillLevelUpWindow.Create((res)=> { CloseEvent(res); });
		// Shifts the detail window 300 units right so it sits beside the bar list.
		m_SkillDetailWindow.transform.SetLocalPosX(300);
		// Showing or hiding the detail window shows or hides this window with it.
		m_SkillDetailWindow.OnOffEvent += (value) => { SetActive(value); };
		m_SkillDetailWindow.BranchWindow = this;

		//  バークリック時に処理を実行するデリゲートを登録する
		m_ScrollBarPanel.BarClickFunc = (bar)=>{ ClickBar(bar); };

		// The bar list is still empty here, so focus first covers only the back button; Init
		// replaces the parts once the bars exist.
		SetFocus();
	}

	private void Init(
		System.Action<GameConstants.WindowResult,SkillItemElement>    result,    //  コールバック
		SkillItemElement               tgtSkill,     //  戦術情報
		SkillItemElement[]             nextSkills    //  派生戦術
		)
	{
		m_Result  =  result;  //  コールバック

		m_NextSkills = nextSkills;
		// A connect dialog stays up while the bars are built and is removed after the loop.
		CommonUtilBase.CreateConnectDialog();


		//  バーの作成
		for (int i = 0; i < m_NextSkills.Length; ++i)
		{
			// The array index doubles as the branch number used for the letter label.
			CreateBar(m_NextSkills[i]  ,i);
		}
		CommonUtilBase.DeleteConnectDialog();

		m_TargetSkill = tgtSkill;
		// Scrolls back to the start after the bars are added.
		m_ScrollBarPanel.ScrollReset();

		//フォーカス
		m_FocusCom.SetParts(GetFocusObjList() ,true);
	}

	private void CreateBar(SkillItemElement ele,int branch_cnt)
	{
		//	ボタン作成
		if ( m_BarPrefab != null )
		{
			// Each bar is instantiated under the scroll panel's bar root and registered with the
			// panel, so panel clicks reach ClickBar.
			GameObject name = CommonApiBase.CreateUi(m_ScrollBarPanel.BarRoot.gameObject, m_BarPrefab, true);
			if (name != null)
			{
				//  バーのデータ記録
				m_ScrollBarPanel.AddBar(name);
				//  シーンオブジェクトと本体のデータを紐付け
				SkillItemBar iba = name.GetComponent<SkillItemBar>();
				iba.Element = ele;
				iba.SetEquipMark(false);
				iba.DesableJexpLabel();
				iba.SetSpLabelText(GetTypeText(ele, branch_cnt));
				m_BarList.Add(iba);

				// The first bar is always selected because m_SelectSkill starts null. A later bar
				// is selected only if the detail window has no selection or already holds this
				// element.
				if ( m_SelectSkill == null || m_SkillDetailWindow.SelectSkill == null || m_SkillDetailWindow.SelectSkill == ele )
				{
					ClickBar(name);
				}
			}
		}
	}

	private string GetTypeText(SkillItemElement ele,int branch_cnt)
	{
		// With no explicit branchType, 'A' is advanced once per branch index, so index 0 gives "A"
		// and index 2 gives "C".
		char tag = 'A';
		int cnt = 0;
		string result = StringTable.GetStringTable(StringTable.TableData.SKILL_BRANCH_TYPE) + "\n";
		if (ele.branchType != 0)
		{
			// A nonzero branchType is appended as is instead of a letter.
			result += ele.branchType;
		}
		else
		{
			while (cnt < branch_cnt)
			{
				tag++;
				cnt++;
			}
			result += tag;
		}
		return result;
	}

	//通常スキルか秘奥義のボタンをクリックした時に実行
	private void ClickBar(GameObject obj)
	{
		SkillItemBar iba = obj.GetComponent<SkillItemBar>();

		//	色変更
		if( m_SelectSkillBar != null )
		{
			// Only one bar stays highlighted: the previous one is unmarked before the new one is
			// marked.
			m_SelectSkillBar.ChangeColor(false);
		}
		iba.ChangeColor(true);
		m_SelectSkillBar = iba;
		m_SelectSkill    = iba.Element;

		// The detail window always shows the bar picked last.
		m_SkillDetailWindow.InfoUpdate(m_SelectSkill);
	}

	//無し時閉じる
	private void CloseEvent(GameConstants.WindowResult result)
	{  
		// The caller gets the detail window's result together with the last selected skill, which
		// may be null if no bar was created.
		m_Result(result ,m_SelectSkill);
		Destroy(gameObject);
	}

	private void SetActive(bool value)
	{
		gameObject.SetActive(value);
	}
	
    public override void OnChildClick(GameObject component)
    {
        if ( component.name != null )
        {
            switch ( component.name )
            {
            // Back is forwarded to the detail window; this window itself is destroyed only in
            // CloseEvent.
            case ( "BackButton"  )  :  //  戻る
				m_SkillDetailWindow.Close();
                break;
            }
        }
    }

	//フォーカス
	private void SetFocus()
	{
		//	フォーカスを指定したスナップして移動するタイプにして設定する。
		m_FocusCom = UIFocusableComponent.CreateAndSetFocus(GetFocusObjList().ToArray(), UIFocusableComponent.OperationMode.NORMAL, gameObject);
		m_FocusCom.onSubmitKeyAction = (obj)=>
			{
				if( obj != null )
				{
					switch( obj.name )
					{
					// Submitting on the object named "DrivingWarAction" hands focus to the detail
					// window.
					case("DrivingWarAction"):
						m_SkillDetailWindow.ReqFocus();
						break;
						
					default:
						break;
					} 
				}
			};
	}

	//フォーカスリストを取得
	private List<GameObject> GetFocusObjList()
	{
		List<GameObject> focusObgList = new List<GameObject>();
		foreach(var bar in m_BarList)
		{
			focusObgList.Add(bar.gameObject);
		}
		// The back button's parent object is the focus target, added after all bars.
		focusObgList.Add(m_BackButtonLabel.transform.parent.gameObject);

		return focusObgList;
	}

	//フォーカス要求
	public void ReqFocus()
	{
		// Returns focus to this window's own focus component.
		UIFocusManager.RequestFocus(m_FocusCom);
	}
}
