/*
 * A chat input popup: Create fills the input field, stores a message sender and a text callback,
 * and restores the chat type remembered in the shared chat data. On Start a coroutine queries
 * guild, alliance and party state, records the chat types the player cannot use in a bitmask, and
 * falls back to Say if the remembered type is one of them. It then builds the chat type bars and
 * focus navigation. The Speech button sends the input text through the sender. Close and the back
 * key pass an empty string to the callback, and all three destroy the window. The chat type button
 * toggles a scale-tweened list whose bars update the label and the remembered type.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


public class MessageCheckWindow : UiPanelControl
{
	[SerializeField] private InputCheck m_Input;


	/// <summary>
	/// Only the close and back key paths invoke this in the class, always with an empty string;
	/// sending does not call it.
	/// </summary>
	public Action<string> inputText;
	//テキスト 文章
	[SerializeField] private UILabel m_Speech_Label;
	[SerializeField] private UILabel m_Close_Label;
	[SerializeField] private UILabel m_ChatType_Label;
	[SerializeField] private UILabel m_Title_Label;
	

	[SerializeField] private GameObject m_SpeechButton;
	[SerializeField] private GameObject m_ChatTypeButton;
	[SerializeField] private GameObject m_CloseButton;

	[SerializeField] private UIGrid m_ChatTypeGrid;
	[SerializeField] private TweenScale m_TweenScale;
	private CategoryBar[] m_ChatTypeBar;
	/// <summary>
	/// True while the chat type list is open; ChatTypeOpen flips it and ClickChatType ignores bar
	/// clicks while it is false.
	/// </summary>
	private bool		m_sayPopingFlag = false;
	private string EVENT_METHOD_NAME = "ClickChatType";

	//使用権がないため、選択できないチャットのタイプをビットで示す
	private int			m_UnUSE_Mask = 0;
	/// <summary>
	/// Bit positions match the order of m_ChatTypeBarName (Say 0, Guild 1, Party 2, Shout 3,
	/// Alliance 4), so bar index i tests bit 1 &lt;&lt; i in CreateChatTypeBar; keep both orders in
	/// step.
	/// </summary>
	enum chatType
	{
		Say = 1 << 0,
		Guild = 1 << 1,
		Party = 1 << 2,
		Shout = 1 << 3,
		Alliance = 1 << 4
	}

	chatType m_NowChatType = chatType.Say;
	/// <summary>
	/// Index here becomes each bar's CategoryNo, which ClickChatType switches on.
	/// </summary>
	string[] m_ChatTypeBarName = new string[] {
		StringTable.GetStringTable (StringTable.TableData.CHAT_INPUT_SAY), 
		StringTable.GetStringTable (StringTable.TableData.CHAT_INPUT_GUILD), 
		StringTable.GetStringTable (StringTable.TableData.CHAT_INPUT_PARTY), 
		StringTable.GetStringTable (StringTable.TableData.CHAT_INPUT_SHOUT), 
		StringTable.GetStringTable (StringTable.TableData.CHAT_INPUT_ALLIANCE),
};

	IChatMessageSender m_message_sender;
	UIFocusableComponent m_FocusCom;
	//チャットタイプ選択時のフォーカスオブジェクト
	UIFocusableComponent m_ChatTypeFocusCom;

	/// <summary>
	/// SetChatType runs here before Start, so the unavailable mask is still 0; the coroutine later
	/// falls back to Say if this type turns out unusable.
	/// </summary>
	public static MessageCheckWindow Create(Action<string> text, string message , IChatMessageSender message_sender , int maxText )
	{
		var window =
			CommonApiBase.CreateUi( "3DUI/MessageCheckWindow" , "UI/3DUI/MessageCheckWindow" ).GetComponent<MessageCheckWindow>() ;
		
		window.m_Input.maxChars = maxText;

		window.SetMessage(message);
		window.m_message_sender = message_sender ;
		window.inputText = text;
		window.transform.SetLocalPosZ(-30f );
		//記録されているチャットタイプをセットする
		window.SetChatType(GameSystem.inst.chatDatas.remarkType);

		return window;
	}
	private ChatDatas chatDatas
	{
		get {
			return GameSystem.inst.chatDatas ;
		}
	}
	protected override void Awake()
	{
		base.Awake();

		m_Speech_Label.text = StringTable.GetStringTable(StringTable.TableData.CHAT_INPUT_SPEECH);
		m_Close_Label.text = StringTable.GetStringTable(StringTable.TableData.CHAT_INPUT_CLOSE);
		m_ChatType_Label.text = string.Empty;
		// Only sized here; CreateChatTypeBar fills it after the mask is known.
		m_ChatTypeBar = new CategoryBar[m_ChatTypeBarName.Length];

		m_Title_Label.text = StringTable.GetStringTable(StringTable.TableData.CHAT_INPUT_TITLE);
		//入力エリアの初期値
		m_Input.m_placeholderText = StringTable.GetStringTable(StringTable.TableData.CHAT_INPUT_PLACEHOLDER);
	}

	// Use this for initialization
	void Start()
	{
		Init();
		// The tween object starts hidden and reset; ChatTypeOpen reactivates it and toggles the
		// tween.
		m_TweenScale.Reset(false);
		m_TweenScale.enabled = false;
		m_TweenScale.gameObject.SetActive(false);

	}

	Coroutine Init()
	{
		return StartCoroutine(this.SetAffiliationInfo());
	}
	public IEnumerator SetAffiliationInfo()
	{

		//ギルト情報取得
		int guild_No = 0;
		// guild_No stays 0 unless the callback sets it, and a value of 0 or less marks guild chat
		// unavailable.
		object api_start_guild_info
		= CommonApi.GetGuildInfoStart(
			(GuildInfo arg1, GuildMemberInfo[] arg2)=>
			{
				guild_No = arg1.guild_no;
			},
			0,
			true
		);

		yield return api_start_guild_info;


		//アライアンス情報取得
		int alliance_No = 0;
		// Same pattern as guild: alliance_No of 0 or less marks alliance chat unavailable.
		object api_allianceget_info
			= CommonApi.SiegeGetAllianceInfo( ( AllianceData arg1 ) =>
		{
			alliance_No = arg1.alli_no;
		}, 0 );

		yield return api_allianceget_info;

		// Party chat is unusable when there is no party manager or it lists no members.
		if (PartyManager.inst == null || PartyManager.inst.memberInfoS.Length <= 0)
		{
			m_UnUSE_Mask |= (int)chatType.Party ;
			// Falling back also records SAY so the next window does not restore an unusable type.
			if (m_NowChatType == chatType.Party)
			{
				SetChatType(ChatType.SAY);
				//チャットタイプも記録しておく
				chatDatas.remarkType = ChatType.SAY;
			}
		}
		if (guild_No <= 0)
		{
			m_UnUSE_Mask |= (int)chatType.Guild ;
			if (m_NowChatType == chatType.Guild)
			{
				SetChatType(ChatType.SAY);
				//チャットタイプも記録しておく
				chatDatas.remarkType = ChatType.SAY;
			}
		}
		if (alliance_No <= 0)
		{
			m_UnUSE_Mask |= (int)chatType.Alliance ;
			if (m_NowChatType == chatType.Alliance)
			{
				SetChatType(ChatType.SAY);
				//チャットタイプも記録しておく
				chatDatas.remarkType = ChatType.SAY;
			}
		}
		// Bars are built after the mask so their grey colouring reflects it; focus is set last,
		// once the bars exist.
		CreateChatTypeBar();
		SetFocus();
	}


	/// <summary>
	/// Buttons are told apart by GameObject name; any other name is ignored.
	/// </summary>
	public override void OnChildClick(GameObject component)
	{
		string name = component.name;

		if(name != null)
		{
			if (name == "SpeechButton")
			{

				ClickSpeechButton();

			}
			else if (name == "CloseButton")
			{
				ClickCloseButton();
			}
			else if (name == "ChatTypeButton")
			{
				ClickChatTypeButton();
			}
		}
		
	}
	private void ClickSpeechButton()
	{
		// Sends whatever is in the input; the inputText callback is not invoked on this path.
		m_message_sender.ChatMessageSend( m_Input.text );
		Destroy(gameObject);

	}
	private void ClickCloseButton()
	{
		if( m_Input != null  )
		{
			if( inputText != null )
			{
				inputText(string.Empty);
			}
		}
		Destroy(gameObject);
	}
	private void ClickChatTypeButton()
	{
		ChatTypeOpen();
	}

	public void SetMessage(string inputMessage)
	{
		m_Input.text = string.Empty;
		m_Input.text = inputMessage;
	}
	//言葉を贈る相手を表す タイプをセットする 送信ラベルも更新される
	public void SetChatType(ChatType SetType)
	{
		switch (SetType)
		{
			case ChatType.SAY:
				m_NowChatType = chatType.Say;
				SelectChatType(m_NowChatType);
				break;
			case ChatType.SHOUT:
				m_NowChatType = chatType.Shout;
				SelectChatType(m_NowChatType);
				break;
			case ChatType.PARTY:
				m_NowChatType = chatType.Party;
				SelectChatType(m_NowChatType);
				break;
			// Whisper and game master types keep the current type and only refresh the label.
			case ChatType.WHIS:
			case ChatType.GAME_MASTER:
				SelectChatType(m_NowChatType);
				break;
			case ChatType.GUILD:
				m_NowChatType = chatType.Guild;
				SelectChatType(m_NowChatType);
				break;
			
			case ChatType.ALLIANCE:
				m_NowChatType = chatType.Alliance;
				SelectChatType(m_NowChatType);
				break;
		}

	}

	private void SelectChatType( chatType SelectType )
	{

		switch (SelectType)
		{
			case chatType.Say:
				m_ChatType_Label.text = StringTable.GetStringTable(StringTable.TableData.CHAT_INPUT_SAY);
				break;
			case chatType.Guild:
				m_ChatType_Label.text = StringTable.GetStringTable(StringTable.TableData.CHAT_INPUT_GUILD);
				break;
			case chatType.Alliance:
				m_ChatType_Label.text = StringTable.GetStringTable(StringTable.TableData.CHAT_INPUT_ALLIANCE);
				break;
			case chatType.Party:
				m_ChatType_Label.text = StringTable.GetStringTable(StringTable.TableData.CHAT_INPUT_PARTY);
				break;
			case chatType.Shout:
				m_ChatType_Label.text = StringTable.GetStringTable(StringTable.TableData.CHAT_INPUT_SHOUT);
				break;
			default:
				m_ChatType_Label.text = StringTable.GetStringTable(StringTable.TableData.CHAT_INPUT_SAY);
				break;
		}

	}

	private void CreateChatTypeBar()
	{
		GameObject uiPrefab = Resources.Load("UI/3DUI/CategoryBar") as GameObject;
		int numBar = m_ChatTypeBar.Length;
		// Shifted left once per bar, so index 2 tests 4, the Party bit.
		int useMask = 1;
		List<GameObject> obj_list = new List<GameObject>();
		for (int index = 0; index < numBar; ++index)
		{
			CategoryBar bar = m_ChatTypeBar[index] = CommonApiBase.CreateUi(m_ChatTypeGrid.gameObject, uiPrefab, true).GetComponent<CategoryBar>();

			bar.CategoryName = m_ChatTypeBarName[index];
			bar.CategoryNo = index;
			bar.eventReceiver = gameObject;
			bar.callWhenSelected = EVENT_METHOD_NAME;
			// The bar's UIButton is disabled; selection arrives through callWhenSelected, which
			// names ClickChatType.
			bar.gameObject.GetComponent<UIButton>().enabled = false;

			
			Vector3 baseScale = bar.BackGround.transform.localScale;
			Vector3 localPosition = bar.transform.localPosition;
			bar.transform.localPosition = new Vector3(localPosition.x, localPosition.y, 0f) ;
			bar.BackGround.transform.localScale = new Vector3(
			180f,
			baseScale.y,
			baseScale.y);

			bar.UILableColor = Color.black;
			bar.BackGround.color = Color.white;
			//変更不可になっていたら背景カラーグレーにしておく
			bar.BackGround.color = (0 < (m_UnUSE_Mask & useMask)) ? Color.gray: Color.white;

			obj_list.Add(bar.gameObject);
			useMask <<= 1;
		}
		obj_list.Reverse();

		m_ChatTypeFocusCom = UIFocusableComponent.CreateAndSetFocus(obj_list.ToArray(), UIFocusableComponent.OperationMode.NORMAL, gameObject);
		// Focus starts on the first bar, Say.
		m_ChatTypeFocusCom.SelectObject(m_ChatTypeBar[0].gameObject , false );

		m_ChatTypeGrid.Reposition();

	}
	//チャット言葉を贈る相手を選択する画面を開く際の処理
	private void ChatTypeOpen()
	{
		if (m_ChatTypeFocusCom == null)
		{
			return;
		}
		// Opening shows the bar list and moves focus to it; closing only hides it.
		if (!m_sayPopingFlag)
		{
			m_ChatTypeFocusCom.gameObject.SetActive(true);
			UIFocusManager.RequestFocus(m_ChatTypeFocusCom);

		}
		else
		{
			m_ChatTypeFocusCom.gameObject.SetActive(false);
		}
		//表示非表示は逆なので反転させる
		m_Input.enabled = m_sayPopingFlag;
		m_sayPopingFlag = !m_sayPopingFlag;
		m_TweenScale.gameObject.SetActive(true);
		m_TweenScale.Toggle();
	}

	void ClickChatType(CategoryBar bar)
	{
		// Clicks on bars while the list is closed are ignored.
		if (!m_sayPopingFlag)
		{
			return;
		}

		//選択したチャットタイプを参照する
		bool isSelect = true;
		// Cases 0 and 3 (Say, Shout) are never masked. A rejected pick leaves isSelect false, so
		// the list stays open.
		switch (bar.CategoryNo)
		{
			case 0:
				chatDatas.remarkType = ChatType.SAY;
				SelectChatType(chatType.Say);
				break;
			case 1:
				if ((m_UnUSE_Mask & (int)chatType.Guild) != 0 )
				{
					isSelect = false;
					break;
				}
				chatDatas.remarkType = ChatType.GUILD;
				SelectChatType(chatType.Guild);
				break;
			case 2:
				if ((m_UnUSE_Mask & (int)chatType.Party) != 0)
				{
					isSelect = false;
					break;
				}
				chatDatas.remarkType = ChatType.PARTY;
				SelectChatType(chatType.Party);
				break;
			case 3:
				chatDatas.remarkType = ChatType.SHOUT;
				SelectChatType(chatType.Shout);
				break;
			case 4:
				if( (m_UnUSE_Mask & (int)chatType.Alliance) != 0)
				{
					isSelect = false;
					break;
				}
				chatDatas.remarkType = ChatType.ALLIANCE;
				SelectChatType(chatType.Alliance);
				break;
			// An unknown category number returns without closing the list.
			default:				
				return;
		}
		if (isSelect)
		{
			ChatTypeOpen();
		}
		
	}

	//フォーカスを合わせる
	void SetFocus()
	{
		// Focus covers the input and three buttons, with Close acting as the cancel button.
		m_FocusCom = UIFocusableComponent.CreateAndSetFocus(
			GetFocusObjList().ToArray() ,
			UIFocusableComponent.OperationMode.NORMAL,
			gameObject
		) ;

		// Each element ties a focusable item to the other items named after it for focus movement;
		// the input links only to the speech button.
		m_FocusCom.AddItemLinkElem(
			new UIFocusableItemLinkElem(
				m_Input.gameObject ,
				m_SpeechButton ,
				m_SpeechButton ,null,null
			)
		);

		m_FocusCom.AddItemLinkElem(
			new UIFocusableItemLinkElem(
				m_SpeechButton,
				m_Input.gameObject,
				m_Input.gameObject,
				m_ChatTypeButton,
				m_CloseButton
			)
		) ;

		
		m_FocusCom.AddItemLinkElem(
			new UIFocusableItemLinkElem(
				m_ChatTypeButton,
				m_Input.gameObject,
				m_Input.gameObject,
				m_CloseButton,
				m_SpeechButton
			)
		);

		m_FocusCom.AddItemLinkElem(
			new UIFocusableItemLinkElem(
				m_CloseButton ,
				m_Input.gameObject ,
				m_Input.gameObject ,
				m_SpeechButton,
				m_ChatTypeButton
			)
		);

		m_FocusCom.SetCancelButtonChange(m_CloseButton);
		m_FocusCom.gameObject.SetActive(true);

		UIFocusManager.RequestFocus(m_FocusCom);

	}

	List<GameObject> GetFocusObjList()
	{
		List<GameObject> list = new List<GameObject>();
		list.Add(m_Input.gameObject);
		list.Add(m_SpeechButton);
		list.Add(m_ChatTypeButton);
		list.Add(m_CloseButton);
		return list;
	}

	//Override to Close this Dialog when Backkey push in Android (Android BackKey)
	public override void OnBackKey()
	{
		if (m_Input != null)
		{
			if (inputText != null)
			{
				inputText(string.Empty);
			}
		}
		Destroy(gameObject);
	}
}
