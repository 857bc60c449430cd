/*
 * Lists the gift pets named in a comma-separated constant, lets the player pick one, confirms the
 * choice in a second status window and asks the server to grant it. Init builds one bar per valid
 * pet number and selects the first. Clicking a bar refreshes the embedded status window, and its
 * OK opens a confirmation copy while this window hides. Confirming runs the grant request on the
 * parent's coroutine runner, and the result callback then gets OK or Cancel before the window
 * destroys itself. m_isClickTask and isCanClose gate bar clicks and closing.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;



public class PetGiftWindow : UiPanelControl {

	[SerializeField]	
	UILabel
		m_TitleLabel;

	[SerializeField]	
	UILabel
		m_TextLabel;

	[SerializeField]	
	UILabel
		m_CancelButtonLabel;

	/// <summary>
	/// スクロールバーパネル.
	/// </summary>
	[SerializeField]	
	ScrollBarPanel_lambda
		m_ScrollBarPanel;

	/// <summary>
	/// ステータス表示ウィンドウ.
	/// </summary>
	[SerializeField]	
	PetStatusWindow
		m_StatusWindow;

	/// <summary>
	/// Bars in creation order; GetFocusObjList uses the same order for focus navigation.
	/// </summary>
	List<PetBar>
		m_PetBarList;

	GameObject
		m_BarPrefab;

	PetBar
		m_SelectBar;

	MonoBehaviour
		m_ParentMono;

	System.Action<GameConstants.WindowResult>
		m_Result;

	UIFocusableComponent
		m_FocusCom;

	/// <summary>
	/// Set on a bar click and cleared only by the status window's InitAction, so further bar clicks
	/// are dropped until then.
	/// </summary>
	bool
		m_isClickTask = false;


	//ウィンドウを閉じれるかどうか.
	bool
		isCanClose = true;


	/// <summary>
	/// 生成.
	/// </summary>
	/// <param name="result"></param>
	/// <param name="parent_mono"></param>
	/// <returns></returns>
	public static PetGiftWindow Create( System.Action<GameConstants.WindowResult> result, MonoBehaviour parent_mono ){

		PetGiftWindow obj =
			CommonApiBase.CreateUi( "PetGiftWindow", "PetGiftWindow" ).GetComponent<PetGiftWindow>();

		// Every closing path invokes m_Result, so callers must pass a callback.
		obj.m_Result = result;
		// The grant coroutine runs on this parent because this window is deactivated before the
		// request starts, and an inactive object cannot start coroutines.
		obj.m_ParentMono = parent_mono;

		CommonApiBase.AddDeleteUIObject( obj.gameObject );

		return obj;
	}



	protected override void Awake()
	{
		base.Awake();


		m_PetBarList = new List<PetBar>();

		m_BarPrefab = Resources.Load<GameObject>("PetBar_Prefab");


		//バークリック時のアクションを設定する.
		m_ScrollBarPanel.BarClickFunc = ( GameObject bar )=>{
			if( m_isClickTask == true ){
				return;
			}

			m_isClickTask = true;
			ClickBar( bar );
		};

		m_StatusWindow.Action = ( string action )=>{
			if( action == PetStatusWindow.ACTION_OK ) {
				EntarTask();
			} else if( action == PetStatusWindow.ACTION_CANCEL ){
				CloseWindow();
			}
		};


		//ラベルの設定.
		m_TitleLabel.text = StringTable.GetStringTable( StringTable.TableData.PET_GIFT_TITLE );
		m_TextLabel.text = StringTable.GetStringTable( StringTable.TableData.PET_GIFT_TEXT );
		m_StatusWindow.TextLabel.text = StringTable.GetStringTable( StringTable.TableData.PET_GIFT_STATUS_TEXT );
		m_StatusWindow.OkButtonLabel.text = StringTable.GetStringTable( StringTable.TableData.GO_ON);
		m_CancelButtonLabel.text = StringTable.GetStringTable( StringTable.TableData.NO );
		m_CancelButtonLabel.transform.parent.gameObject.AddComponent<UiComponentControl>().panelControll = this;

		//UI制御を解除する.
		m_StatusWindow.InitAction = ()=>{
			m_isClickTask = false;
		};

	}


	void Start(){
		Init();
	}


	/// <summary>
	/// データを読み込む.
	/// </summary>
	void Init(){
		ConstElement petno = GlobalResources.GLOBAL_RESOURCES.constData.Find(GameConstants.FIRST_GIFT_PET_NO);

		if( petno != null ){
			// Only the first value string is read. Entries that fail to parse or have no pet data
			// are skipped, so "3,x,7" yields bars for 3 and 7 only if both pets exist.
			string[] result = petno.value[0].Split(',');
			
			foreach(string element in result){
				
				int pop;
				if (int.TryParse(element, out pop)){
					
					
					PetsElement e = GlobalResources.GLOBAL_RESOURCES.petsData.find(pop);
					
					if (e != null){
						
						PetBar per = CommonApiBase.CreatePreUI(m_BarPrefab, m_ScrollBarPanel.BarRoot.transform).GetComponent<PetBar>();
						
						var uid = per.gameObject.AddComponent<UIDragPanelContents>();
						
						uid.draggablePanel = m_ScrollBarPanel.draggablePanel;

						// The bar shows a level-1 pet built from the number alone, not a pet the
						// player owns.
						var data = new PetData();
						data.pet_no = pop;
						//基礎ステータスで固定にする為レベルを１に設定する.
						data.st_lv = 1;
						per.PetData = data;

						per.TakingLabel.enabled = false;
						per.LvLabel.enabled = false;
						per.KeySprite.enabled = false;

						m_ScrollBarPanel.AddBar(per.gameObject);


						m_PetBarList.Add(per);

						//選択バーを設定する.
						if( m_SelectBar == null ){
							// Only the first bar added is selected automatically, because
							// m_SelectBar is non-null afterwards.
							ClickBar( per.gameObject );
						}
						
					}
					
				}
				
			}

			//スクロールを一番上に設定する.
			m_ScrollBarPanel.ScrollReset();
		}
		else{
			// Without the constant no bars are built and no focus is set.
			return;
		}


		SetFocus();
	}


	/// <summary>
	/// バーがクリックされた時の処理.
	/// </summary>
	/// <param name="obj"></param>
	void ClickBar( GameObject obj ){
		if( obj == null ){
			return;
		}

		PetBar bar = obj.GetComponent<PetBar>();

		if( bar == null ){
			return;
		}

		//選別されているバーノ選別を解除する.
		if( m_SelectBar != null ){
			m_SelectBar.ChangeColor( false );
		}

		//新規選択バーに選択処理.
		bar.ChangeColor( true );

		//選別を更新する.
		m_SelectBar = bar;

		m_StatusWindow.Init( bar.PetData );
	}


	void EntarTask( ){

		PetStatusWindow status = null;
		// Needs m_SelectBar, which is set only if Init added at least one bar.
		status = PetStatusWindow.Create(
			( string action) => {

				// The confirmation window is destroyed before its choice is acted on; on any
				// action but OK this window is shown again.
				Destroy( status.gameObject );

				if ( action == PetStatusWindow.ACTION_OK ){

					m_ParentMono.StartCoroutine( PetGainTask() );
				}
				else{
					gameObject.SetActive( true );
				}
			
			},
			m_SelectBar.PetData,
			m_SelectBar.Element );




		status.OkButtonLabel.text = StringTable.GetStringTable( StringTable.TableData.GO_ON );
		status.CancelButtonLabel.text = StringTable.GetStringTable( StringTable.TableData.CANCEL);
		status.TextLabel.text = StringTable.GetStringTable( StringTable.TableData.PET_GIFT_STATUS_TEXT );
		// The confirmation copy hides the feed button, which this flow does not use.
		status.ToFeedButtonObj.SetActive( false );
		status.TitleLabel.text = StringTable.GetStringTable( StringTable.TableData.PET_GIFT_CONFIRM_TITLE );


		status.SetFocus();


		//親を非表示にする.
		this.gameObject.SetActive( false );

	}


    /// ペットを貰う
    IEnumerator PetGainTask()
    {
	    CommonUtilBase.CreateConnectDialog();

	    // While false, the back key and the Cancel button do nothing, so the window stays until
	    // the server result is handled.
	    isCanClose = false;

	    // The request sends the selected bar's Element pet number. Each result dialog's callback
	    // reports to m_Result and destroys this window.
	    yield return CommonApi.PetDrawFromSpecialEventStart ( ( ServerApiResult arg1 ) => {

		    CommonUtilBase.DeleteConnectDialog();
		    //ニックネーム未登録エラー
			    if (arg1 == ServerApiResult.GAMEAPIRESULT_NICK_NAME_NOT_EXISTS)
		    {
				    OkWindowExec.Create(
					    (bool res ) => {
						    m_Result(GameConstants.WindowResult.OK);
				    
						    Destroy(gameObject);
					    },
					    StringTable.GetStringTable(StringTable.TableData.PET_GIFT_RESULT_TITLE),
					    StringTable.GetStringTable(StringTable.TableData.NICK_NAME_IS_NOT_EXISTS));
		    }
			    else if (arg1 == ServerApiResult.GAMEAPIRESULT_OK)
		    {

				    OkWindowExec.Create(
					    (bool res ) => {
						    m_Result(GameConstants.WindowResult.OK);

						    Destroy(gameObject);
					    },
					    StringTable.GetStringTable(StringTable.TableData.PET_GIFT_RESULT_TITLE),
					    StringTable.GetStringTable(StringTable.TableData.PET_GIFT_RECEIVED));
		    }
			    else
		    {
				    // No pet was granted: the error is told and the caller gets Cancel.
				    OkWindowExec.Create(
					    (bool res ) => {
						    m_Result(GameConstants.WindowResult.Cancel);

						    Destroy(gameObject);
					    },
					    StringTable.GetStringTable(StringTable.TableData.PET_GIFT_RESULT_TITLE),
					    StringTable.GetStringTable(StringTable.TableData.COMMON_NORMAL_ERROR));
		    }
	    }, m_SelectBar.Element.pet_no);

	    // Reached after the request coroutine finishes, by which time a result dialog may already
	    // be open.
	    isCanClose = true;
    }


	/// <summary>
	/// 子オブジェクトがクリックされた時に呼ばれる.
	/// </summary>
	/// <param name="component"></param>
	public override void OnChildClick( GameObject component ){
		string objName = component.name;

		// Child clicks are matched by object name against the status window's cancel action
		// string.
		if( objName != null && objName == PetStatusWindow.ACTION_CANCEL ){
			CloseWindow();
		}
	}


	/// <summary>
	/// 閉じる.
	/// </summary>
	void CloseWindow(){
		if (isCanClose) {
			// The caller gets CANCEL on this path and on a failed request; a received gift or a
			// missing nickname reports OK.
			this.m_Result(GameConstants.WindowResult.Cancel);
			Destroy(this.gameObject);
		}
	}

	/// <summary>
	/// バックキーが押された時に呼ばれる
	/// </summary>
	public override void OnBackKey()
	{
		CloseWindow();
	}

	/// <summary>
	/// フォーカスを設定する.
	/// </summary>
	void SetFocus(){
		m_FocusCom = UIFocusableComponent.CreateAndSetFocus(GetFocusObjList().ToArray(), UIFocusableComponent.OperationMode.NORMAL, gameObject );
	}

	/// <summary>
	/// フォーカスオブジェクトを取得する.
	/// </summary>
	/// <returns></returns>
	List<GameObject> GetFocusObjList(){

		List<GameObject> ret = new List<GameObject>();

		//ペットの並びを反映する.
		foreach(PetBar per in m_PetBarList){
			ret.Add( per.gameObject );
		}

		// The Cancel button's parent follows the bars, and the status window's focus objects come
		// last.
		ret.Add( m_CancelButtonLabel.transform.parent.gameObject );

		//ステータス表示部分のフォーカスを追加する.
		ret.AddRange( m_StatusWindow.GetFocusObjList() );


		return ret;
	}
	
}
