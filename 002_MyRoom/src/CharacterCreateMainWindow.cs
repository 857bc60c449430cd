/*
 * Runs the character-creation panel: on Start it fills its labels from the string table and, when
 * CharacterSelectWindow has no cached character list, authenticates and fetches one to learn
 * whether the account already owns a character. Button clicks and the back key come in through
 * OnChildClick and OnBackKey, both gated by CanDoProcess, and start coroutines that open modal
 * windows and poll their activeSelf until they close. The decide flow hides this panel, asks for a
 * name, confirms it and sends the create request; a first character logs in at once, otherwise
 * control returns to character selection. Gender switches edit the manager's CharacterSetting and
 * rebuild the avatar, so SetMane must be called before any input arrives.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class CharacterCreateMainWindow : UiPanelControl
{
	enum SELECT_CATEGORY
	{
		GENDER,
		SKIN,
		HAIR
	}
	
	[SerializeField]
    private UILabel m_titleLabel;
	[SerializeField]
    private UILabel m_completeButtonLabel;
	[SerializeField]
    private GameObject m_cancelButton;
	[SerializeField]
    private UILabel m_cancelButtonLabel;
	[SerializeField]
    private UILabel m_maleLabel;
	[SerializeField]
    private GameObject m_maleButtonObj;
	
	[SerializeField]
    private UILabel m_femaleLabel;
	[SerializeField]
    private GameObject m_femaleButtonObj;
	
	/// <summary>
	/// Avatar rebuilt by UpdateCreateCharaData; it is set only through TargetPlayer and must be
	/// assigned before a gender switch.
	/// </summary>
	CharacterSelectPlayer m_targetPlayr	;
	
	[SerializeField]
    private UISprite m_selectGenderSprite;
	/// <summary>
	/// Its UILabel component receives the now-setting-name text in SetLabel.
	/// </summary>
	public GameObject m_NowLoadingLabel;
	/// <summary>
	/// Created once in Awake and reused for every prompt. Its activeSelf is both the input lock in
	/// CanDoProcess and the wait condition in ShowNameInputWindow.
	/// </summary>
	private NameInputWindow m_nameInputWindow;
	private CharacterCreateWindowManager m_Mane;
	/// <summary>
	/// Taken from the manager in SetMane; supplies the per-gender hair and face lists and the color
	/// lists used to turn setting indices into IDs.
	/// </summary>
	private CharacterCreateSelectionData selDat;
	
	/// <summary>
	/// Set when the character list reports zero characters. Cancel then leads to the title, and a
	/// successful creation logs in directly instead of returning to character selection.
	/// </summary>
	private bool m_isNotExistCharacter		= false;
	/// <summary>
	/// Cleared while the cancel or decide flow runs so the back key cannot start a second flow, and
	/// set again on every path that returns to this panel.
	/// </summary>
	private bool m_isBackKey				= true;
	
	public CharacterCreateMainWindow() {}
	public CharacterSelectPlayer TargetPlayer
	{
		set{ m_targetPlayr = value; }
	}
	public bool IsBackKey
	{
		set{ m_isBackKey = value; }
	}
	
	// 터치불가능 상태.
	bool CanDoProcess
	{
		get
		{
			if( m_Mane.IsAvatarUpdating ) return false;
			if( m_Mane.IsCameraMoving ) return false;
			
			// 이름 입력창이 열려 있을 때는 터치금지.
			if( m_nameInputWindow.gameObject.activeSelf )	return false;
			
			return true;
		}
	}
	
	/// <summary>
	/// Caches the manager and its selection data; every input handler reads both, so this must run
	/// before the panel receives input.
	/// </summary>
	public void SetMane( CharacterCreateWindowManager in_Mane )
	{
		m_Mane = in_Mane;
		selDat = m_Mane.selDat;
	}

	protected override void Awake()
	{
		base.Awake();

		// 버튼등에 컴포넌트 추가.
		m_cancelButtonLabel.transform.parent.gameObject.AddComponent<UiComponentControl>().panelControll = this;
		m_completeButtonLabel.transform.parent.gameObject.AddComponent<UiComponentControl>().panelControll = this;
		m_maleButtonObj.AddComponent<UiComponentControl>().panelControll = this;
		m_femaleButtonObj.AddComponent<UiComponentControl>().panelControll = this;

		// The window is created hidden here; SetLabel later fills its texts, which is why SetLabel
		// runs from Start, after Awake.
		m_nameInputWindow = NameInputWindow.Create( true );
		m_nameInputWindow.SetModal();
		m_nameInputWindow.gameObject.SetActive(false);
		
		// 소지한 캐릭터가 없으면 돌아갈 곳이 없으므로 취소 버튼 비활성화.
		int chrNum = 0;
		if( CharacterSelectWindow.m_ChrListResPacket != null )
		{
			chrNum = CharacterSelectWindow.m_ChrListResPacket.inChrNum;
		}
		if( chrNum <= 0 )
		{
			m_cancelButton.SetActive( false );
		}
	}
	
	void SetLabel()
	{
		m_titleLabel.text = StringTable.GetStringTable( StringTable.TableData.ST_CHARACTERCREATEMAINWINDOW_TITLE );
		m_completeButtonLabel.text = StringTable.GetStringTable( StringTable.TableData.ST_WINDOW_DECIDE );
		m_cancelButtonLabel.text = StringTable.GetStringTable( StringTable.TableData.ST_WINDOW_CANCEL );
		m_maleLabel.text = StringTable.GetStringTable( StringTable.TableData.ST_CHARACTERCREATEMAINWINDOW_MALE );
		m_femaleLabel.text = StringTable.GetStringTable( StringTable.TableData.ST_CHARACTERCREATEMAINWINDOW_FEMALE );
		
		UILabel nowLoadLabel = m_NowLoadingLabel.GetComponent<UILabel>();
		nowLoadLabel.text = StringTable.GetStringTable( StringTable.TableData.ST_CHARACTERCREATEMAINWINDOW_NOWNAMESETTING );
		
		m_nameInputWindow.SetText( StringTable.GetStringTable( StringTable.TableData.ST_CHARACTERCREATEMAINWINDOW_INPUTTITLE ),
		                           StringTable.GetStringTable( StringTable.TableData.ST_CHARACTERCREATEMAINWINDOW_ALERT_NONAME ),
		                           StringTable.GetStringTable( StringTable.TableData.ST_WINDOW_DECIDE ),  // 결정
		                           StringTable.GetStringTable( StringTable.TableData.ST_WINDOW_BACK ) );  // 뒤로
		
		m_nameInputWindow.DefaultText = StringTable.GetStringTable( StringTable.TableData.ST_CHARACTERCREATEMAINWINDOW_INPUT_SAMPLE );
	}
	
	/// <summary>
	/// Unity runs Start as a coroutine: labels are set in the first frame, then the panel waits for
	/// the server check.
	/// </summary>
	IEnumerator Start()
	{
		SetLabel();
		
		yield return CheckCharacterExist();
	}
	
	// 서버 접속하여 이미 소지한 캐릭터가 있는지 체크.
	IEnumerator CheckCharacterExist()
	{
		// The server is asked only when nothing is cached. The fetched packet is stored in the
		// shared static so later windows reuse it, and StartAuth and EndAuth bracket the exchange.
		if( CharacterSelectWindow.m_ChrListResPacket == null )
		{
			// 인증.
			yield return NetManager.inst.StartAuth();
			
			// 캐릭터 체크 처리.
			yield return NetManager.inst.ExchangePacket<ChrListResponsePacket>( delegate (ChrListResponsePacket obj) {
				
				CharacterSelectWindow.m_ChrListResPacket = obj;
				
				if( obj.inChrNum == 0 )
				{
					m_isNotExistCharacter = true;
				}
			}, new ChrListRequestPacket() );
			
			NetManager.inst.EndAuth();
		}
		else if( CharacterSelectWindow.m_ChrListResPacket.inChrNum == 0 )
		{
			m_isNotExistCharacter = true;
		}
	}
	
	/// <summary>
	/// For each sprite i, finds the entry in colorList whose id equals defaultColorIndexArray[i]
	/// and falls back to the first entry when none matches. It stops at the shorter array. Example:
	/// defaults {3, 7} with ids {1, 3, 5} give sprite 0 the id-3 color and sprite 1 the id-1 color.
	/// </summary>
	void ReflectColorOnSprite( UISprite[] sprites, int[] defaultColorIndexArray, List<CharactorColorInfo> colorList )
	{
		for( int i = 0; i < sprites.Length; i++ )
		{
			if( i >= defaultColorIndexArray.Length ) return;
			
			int defaultIndex = defaultColorIndexArray[i];
			int colorIndex = colorList.FindIndex( delegate (CharactorColorInfo obj) {
				return obj.id == defaultIndex;
			} );
			
			CharactorColorInfo colorInfo = colorList[ colorIndex >= 0 ? colorIndex : 0 ];
			Color reflectColor = colorInfo.color;
			sprites[i].color = reflectColor;
		}
	}

	/// <summary>
	/// Dispatch goes by GameObject name, so these strings must match the scene's button names.
	/// Gender 0 is male and 1 is female.
	/// </summary>
	public override void OnChildClick( GameObject component )
	{
		if( CanDoProcess == false ) return;
		
		string buttonName = component.name;
		if( buttonName == null ) return;

        if (buttonName == "CommonButtonCancel")
        {
			StartCoroutine( ClickCancelButton() );
			return;
		}
		else if( buttonName == "CommonButtonDecide" )
		{
			// ClickCompleteButton deactivates this GameObject, which in Unity stops coroutines
			// started by its own components, so starting the flow with this component's
			// StartCoroutine would end it at that point.
			CommonUtilBase.StartCoroutine( ClickCompleteButton() );
			return;
		}
		else if( buttonName == "MaleButton" )
		{
			StartCoroutine( SwitchingGender( 0 ) );
			return;
		}
		else if( buttonName == "FemaleButton" )
		{
			StartCoroutine( SwitchingGender( 1 ) );
			return;
		}
	}
	
	/// <summary>
	/// Besides the shared gate, m_isBackKey blocks the back key while a cancel or decide flow is
	/// already running.
	/// </summary>
	public override void OnBackKey()
	{
		if( CanDoProcess == false ) return;
		if( m_isBackKey == false ) return;
		
        StartCoroutine( ClickCancelButton() );
	}
	
	/// <summary>
	/// Back key and avatar rotation stay disabled while the confirmation is up. Both are restored
	/// at the end even after a scene change, because that change runs inside this coroutine.
	/// </summary>
	IEnumerator ClickCancelButton()
	{
		m_isBackKey = false;
		m_Mane.IsRotatable = false;
		
		// 돌아갈지 묻는 Yes No 창 띄우기.
		GameObject yesNoWindow;
		yesNoWindow = CommonApiBase.CreateUi( "YesNoWindow", "YesNoWindow" );
		
		YesNoWindow DeathYesWindowButtonYesNo = yesNoWindow.AddComponent<YesNoWindow>();
		DeathYesWindowButtonYesNo.SetText( StringTable.GetStringTable( StringTable.TableData.ST_CHARACTERCREATEMAINWINDOW_RETURN_TITLE ),
		                                  StringTable.GetStringTable( StringTable.TableData.ST_CHARACTERCREATEMAINWINDOW_RETURN_COMMENT ) );
		DeathYesWindowButtonYesNo.SetButtonText( StringTable.GetStringTable( StringTable.TableData.ST_WINDOW_YES ), StringTable.GetStringTable( StringTable.TableData.ST_WINDOW_NO ) );
		DeathYesWindowButtonYesNo.SetModal();

		while( yesNoWindow.activeSelf )
		{
			yield return null;
		}

		// The answer is read before the window is destroyed.
		bool isYes = DeathYesWindowButtonYesNo.m_result;
		Destroy( yesNoWindow );
		
		if( isYes )
		{
			if( m_isNotExistCharacter )
			{
				// 캐릭터가 없으면 타이틀로.
				yield return m_Mane.ChangeTitle();
			}
			else
			{
				// 캐릭터 선택창으로.
				yield return m_Mane.ChangeCharaSelect();
			}
		}
		
		// 백 키 가능 여부를 돌려준다.
		m_isBackKey = true;
		m_Mane.IsRotatable = true;
	}
	
	/// <summary>
	/// Runs in order: name prompt, name confirmation, create request, then login or a return to
	/// character selection. Each refusal or failure shows the panel again and restores the back key
	/// and rotation.
	/// </summary>
	IEnumerator ClickCompleteButton()
	{
		m_Mane.IsRotatable = false;
		m_isBackKey = false;
		
		bool canContinueProcess = false;
		// The panel is hidden while the dialogs and the network request run.
		gameObject.SetActive( false );
		
		// 이름 입력.
		yield return CommonUtilBase.StartCoroutine( ShowNameInputWindow( delegate( bool res ) { canContinueProcess = res; } ) );
		
		if( canContinueProcess == false )
		{
			gameObject.SetActive( true );
			m_isBackKey = true;
			m_Mane.IsRotatable = true;
			yield break;
		}
		
		// 입력한 이름으로 생성할지 확인.
		bool isCreate = false;
		yield return CommonUtilBase.StartCoroutine( ShowConfirmInputName( delegate( bool res ) { isCreate = res; }, m_nameInputWindow.InputName ) );
		
		if( isCreate == false )
		{
			gameObject.SetActive( true );
			m_isBackKey = true;
			m_Mane.IsRotatable = true;
			yield break;
		}
		
		// 캐릭터 설정 저장해놓고.
		m_Mane.m_CharaSetting.name = m_nameInputWindow.InputName;
		ChrAddResponsePacket charaRes = null;
		
		// 캐릭터 생성.
		yield return CommonUtilBase.StartCoroutine( MakeCharaTask( delegate( ChrAddResponsePacket result ) { charaRes = result; } ) );
		
		// The server reports success as result code 16; any other code goes to AlertNameWindow,
		// which treats NAME_EXIST as a duplicate name and everything else as an unusable name.
		if( charaRes.inResult == 16 )	// 생성 성공.
		{
			// PlayerPrefs keys are built by appending the new character number to the constant
			// prefix. The login-notify flag is written only for a nonzero number, and the chosen
			// voice is saved under one global key.
			PlayerPrefs.SetInt( GameConstants.FIRST_LOGIN_PLEASE_TOUCH + charaRes.CharacterNo, 1 );
			if( charaRes.CharacterNo != 0 )
			{
				PlayerPrefs.SetInt( GameConstants.LOGIN_NOTIFY_DISABLE + charaRes.CharacterNo, 1 );
			}
			PlayerPrefs.SetInt( "CharaVoice", m_Mane.m_CharaSetting.curVoice );
			
			if( m_isNotExistCharacter )
			{
				// 첫 캐릭터라면 바로 로그인.
				yield return CommonUtilBase.StartCoroutine( StartLoginTask() );
			}
			else
			{
				// 캐릭터 선택창으로 이동.
				yield return CommonUtilBase.StartCoroutine( m_Mane.ChangeCharaSelect() );
			}
		}
		else
		{
			yield return CommonUtilBase.StartCoroutine( AlertNameWindow( charaRes.inResult ) );
			
			gameObject.SetActive( true );
			m_isBackKey = true;
			m_Mane.IsRotatable = true;
		}
	}

	// 캐릭터 목록을 받아 첫 캐릭터로 로그인.
	IEnumerator StartLoginTask()
	{
		NetManager netManager = NetManager.inst;
		PlayerInfo playerInfo = default(PlayerInfo);
		
		// 인증.
		yield return netManager.StartAuth();
		
		bool bAvatarLoad = false;
		PacketRecieveHandler avatarHandler = delegate( PacketType paketType, ResponsePacket packet ) {
			if( paketType == PacketType.PACKET_TYPE_CHRAVATAR2 )
			{
				ChrAvatar2ResponsePacket avatarRes = (ChrAvatar2ResponsePacket) packet;
				playerInfo.SetInfo( avatarRes );
				bAvatarLoad = true;
			}
		};
		
		netManager.packetRecieveEvent += avatarHandler;
		yield return netManager.ExchangePacket<ChrListResponsePacket>( delegate (ChrListResponsePacket obj) {
			if( obj != null )
			{
				playerInfo.SetInfo( obj.inCharaInfo[0] );
			}
		}, new ChrListRequestPacket(), 15f, 3 );
		
		// 아바타 정보가 올 때까지 대기.
		while( bAvatarLoad == false )
		{
			yield return null;
		}
		
		netManager.packetRecieveEvent -= avatarHandler;
		netManager.EndAuth();
		
		yield return netManager.StartLogin( playerInfo, true, 0, 0 );
	}
	
	// 이름 입력창을 생성하여 기다린다.
	private IEnumerator ShowNameInputWindow( System.Action<bool> result )
	{
		while( true )
		{
			bool canContinueProcess = false;
			
			// The callback is reassigned each round so it writes to that round's flag.
			m_nameInputWindow.OnPushButtonFunc = delegate ( bool res, string inputName ) {
				canContinueProcess = res;
			};
			
			m_nameInputWindow.SetActive( true );
			
			while( m_nameInputWindow.gameObject.activeSelf )
			{
				yield return null;
			}
			
			if( canContinueProcess == false )
			{
				result( canContinueProcess );
				yield break;
			}
			
			if( string.IsNullOrEmpty( m_nameInputWindow.InputName ) == false )
			{
				result( canContinueProcess );
				yield break;
			}
			
			// 이름이 비어 있으면 알림 후 다시 입력.
			GameObject confirmChangeName = CommonApiBase.CreateUi( "OKWindow", "OKWindow" );
			OKWindow nameInputContinueWindow = confirmChangeName.AddComponent<OKWindow>();
			nameInputContinueWindow.SetModal();
			nameInputContinueWindow.SetText( StringTable.GetStringTable( StringTable.TableData.ST_CHARACTERCREATEMAINWINDOW_ALERT_TITLE ),
			                                 StringTable.GetStringTable( StringTable.TableData.ST_CHARACTERCREATEMAINWINDOW_ALERT_NONAME ) );
			nameInputContinueWindow.SetButtonText( StringTable.GetStringTable( StringTable.TableData.ST_WINDOW_BACK ) );
			
			while( confirmChangeName.activeSelf )
			{
				yield return null;
			}
			
			Destroy( confirmChangeName );
		}
	}
	
	// 캐릭터 생성시, 입력한 이름으로 진행할 것인지 확인하는 창.
	private IEnumerator ShowConfirmInputName( System.Action<bool> result, string inputName )
	{
		GameObject confirmChangeName = CommonApiBase.CreateUi( "YesNoWindow", "YesNoWindow" );

		YesNoWindow confirmChangeNameWindow = confirmChangeName.AddComponent<YesNoWindow>();
		confirmChangeNameWindow.SetText( StringTable.GetStringTable( StringTable.TableData.ST_CHARACTERCREATEMAINWINDOW_ALERT_CHANGE_NAME_TITLE ),
		                                 string.Format( StringTable.GetStringTable( StringTable.TableData.ST_CHARACTERCREATEMAINWINDOW_ALERT_CHANGE_NAME_COMMENT ), inputName ) );
		confirmChangeNameWindow.SetButtonText( StringTable.GetStringTable( StringTable.TableData.ST_WINDOW_DECIDE ), StringTable.GetStringTable( StringTable.TableData.ST_WINDOW_BACK ) );  // 결정, 돌아가기
		confirmChangeNameWindow.SetModal();

		while( confirmChangeName.activeSelf )
		{
			yield return null;
		}

		result( confirmChangeNameWindow.m_result );
			
		Destroy( confirmChangeName );
	}
	
	// 캐릭터 생성.
	private IEnumerator MakeCharaTask( System.Action<ChrAddResponsePacket> dst )
	{
		CharacterCreateWindowManager.CharacterSetting setting = m_Mane.m_CharaSetting;

		int curHair = selDat.GetHairIdBySex( setting.curGender, setting.curHairStyle ); // 남,녀 구분하여 알맞는 헤어값을 넘겨준다.
		int curFace = selDat.GetFaceIdBySex( setting.curGender, setting.curFace ); // 남,녀 구분하여 알맞는 페이스값을 넘겨준다.
		int curHairColor = selDat.playerHairColorList[ setting.curHairColor ];
		int curSkin = selDat.playerBodyColorList[ setting.curSkin ];

		ConstElement consItemInfo = GlobalResources.GLOBAL_RESOURCES.constData.Find( GameConstants.DEFAULT_ITEMS_SET_NO ); // 여러개의 상수 이름이 있는데 원하는 이름의 데이터를 가져옴
		int curItem = 0;
		if( consItemInfo != null ){ 
			curItem = int.Parse( consItemInfo.value[ 0 ] ); } // 여러개의 스트링 배열 값에서 원하는 값을 가져옴

		// A connection dialog covers the request; the result is handed to dst one frame after the
		// request finishes, before the dialog is removed.
		CommonUtilBase.CreateConnectDialog();
		ChrAddResponsePacket charaRes = null;
		yield return CommonApi.MakePlayerStart( delegate(ChrAddResponsePacket result) { charaRes = result; }, 
		                                                     setting.name, 
		                                                     setting.curGender,
		                                                     curFace, 
		                                                     curHair, 
		                                                     curHairColor, 
		                                                     curSkin,
		                                                     setting.job,
		                                                     curItem  );
		
		yield return null;

		dst.Invoke( charaRes );
		CommonUtilBase.DeleteConnectDialog();
	}

	/// <summary>
	/// Only the name-exists code gets the duplicate-name text; every other failure code gets the
	/// unusable-name text.
	/// </summary>
	private IEnumerator AlertNameWindow( byte in_Result )
	{
		GameObject okLayer = CommonApiBase.CreateUi( "OKWindow", "OKWindow" );

		OKWindow okWindow = okLayer.AddComponent<OKWindow>();
		okWindow.SetModal();
		
		if( in_Result == (byte)ChrAddResponsePacket.ChrAddResult.NAME_EXIST )
		{
			okWindow.SetText( StringTable.GetStringTable( StringTable.TableData.ST_CHARACTERCREATEMAINWINDOW_ALERT_TITLE ),
							  StringTable.GetStringTable( StringTable.TableData.ST_CHARACTERCREATEMAINWINDOW_ALERT_OVERLAPNAME ) ); // 중복된 필명입니다.
		}
		else
		{
			okWindow.SetText( StringTable.GetStringTable( StringTable.TableData.ST_CHARACTERCREATEMAINWINDOW_ALERT_TITLE ),
							  StringTable.GetStringTable( StringTable.TableData.ST_CHARACTERCREATEMAINWINDOW_ALERT_NOTUSENAME ) ); // 사용 불가능한 필명입니다.
		}
		
		while( okLayer.activeSelf )
		{
			yield return null;
		}
		
		Destroy( okLayer );
	}
	
	// 남성/여성 전환.
	IEnumerator SwitchingGender( int genderType )
	{
		CharacterCreateWindowManager.CharacterSetting setting = m_Mane.m_CharaSetting;
		
		// 같은 성별이면 변경하지 않는다.
		if( setting.curGender == genderType ) yield break;
		
		setting.curGender = genderType;
		
		List<int> hairTypeList = null;
		List<int> faceTypeList = null;
		
		// 성별에 따라서 머리 모양, 얼굴 타입을 적용 시킨다.
		if( genderType == 0 )
		{
			hairTypeList = selDat.playerManHairTypeList;
			faceTypeList = selDat.playerManFaceTypeList;
			m_selectGenderSprite.transform.localPosition = m_maleButtonObj.transform.localPosition; // 표시되는 성별 표시
		}
		else if( genderType == 1 )
		{
			hairTypeList = selDat.playerWomanHairTypeList;
			faceTypeList = selDat.playerWomanFaceTypeList;
			m_selectGenderSprite.transform.localPosition = m_femaleButtonObj.transform.localPosition; // 표시되는 성별 표시
		}
		
		// 변경하고자 하는 성별에 맞는 얼굴.헤어 리스트 구간을 넘어 있다면, 0번째로 대체 시킨다.
		if( setting.curHairStyle >= hairTypeList.Count )
		{
			setting.curHairStyle = 0;
		}
		
		if( setting.curFace >= faceTypeList.Count )
		{
			setting.curFace = 0;
		}

		yield return UpdateCreateCharaData( setting );
	}
	
	/// <summary>
	/// Rebuilds the avatar, recomputes tangents on the body mesh found under the player root, then
	/// saves the setting as current.
	/// </summary>
	IEnumerator UpdateCreateCharaData( CharacterCreateWindowManager.CharacterSetting setting )
	{
		yield return m_Mane.UpdateAvatar( m_targetPlayr, setting );
		
		SkinnedMeshRenderer BodySkin = m_targetPlayr.transform.Find( GameDefine.Gobj.PLAYER_ROOT ).Find( GameDefine.Gobj.PLAYER_BODY ).GetComponent<SkinnedMeshRenderer>();
		TangentSolver.calculateMeshTangents( BodySkin.sharedMesh );
		
		m_Mane.m_CharaSetting = setting;
	}

	/// <summary>
	/// A new list is built on each call, always in the order male, female, decide, cancel.
	/// </summary>
	public List<UnityEngine.GameObject> GetLeftFocusObjList()
	{
		List<GameObject> leftFocusObjList = new List<GameObject>();
		
		leftFocusObjList.Add( m_maleButtonObj ); // 남성
		leftFocusObjList.Add( m_femaleButtonObj ); // 여성
		leftFocusObjList.Add( m_completeButtonLabel.transform.parent.gameObject ); // 결정
		leftFocusObjList.Add( m_cancelButtonLabel.transform.parent.gameObject ); // 취소
		
		return leftFocusObjList;
	}
}
