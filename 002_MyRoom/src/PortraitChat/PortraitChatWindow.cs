/*
 * Drives a two-page chat panel: page 0 shows the friend list and page 1 shows a chat log, either
 * of all displayed messages or of whispers with one selected friend. windowType records which of
 * Top, AllLog or WhisperLog is current. The friend bar or the all-log button moves from Top to a
 * log page and scrolls the snap rect to page 1; the back button, the back key or a snap from page
 * 1 to page 0 return to Top. Awake binds the fixed-message cells and remark-type buttons, Start
 * subscribes to ChatDatas and control events, and OnDestroy removes the ChatDatas and fixed chat
 * manager listeners. New logs and outgoing remarks are routed by windowType and the selected
 * friend's online state.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using uTools;
using UnityEngine.Events;
using UGUI;
using PortraitChat;

namespace PortraitChat
{
	/// <summary>
	/// All scene references come in through the serialized fields below and are read only through
	/// the accessors that follow.
	/// </summary>
	public class PortraitChatWindow : UGUI.UIPanel
	{
#region SerializeField
	/// <summary>
	/// Page 0 content; its onClickFriendBar event opens the whisper log for the clicked friend.
	/// </summary>
	[SerializeField]
	private PortraitChatFriendList _friendListWindow;

	/// <summary>
	/// Page 1 log view; OnLogChanged replaces its whole contents and OnAddLog appends one entry.
	/// </summary>
	[SerializeField]
	private PortraitChatLog _chatLogTextWindow;

	/// <summary>
	/// OnBackKey acts only while this object is active in the hierarchy.
	/// </summary>
	[SerializeField]
	private GameObject _visibleRoot;

	/// <summary>
	/// The code shows one of these two titles at a time: the friend list title on Top and the log
	/// title on a log page.
	/// </summary>
	[SerializeField]
	private GameObject _friendListTitle;

	[SerializeField]
	private GameObject _logWindowTitle;
	[SerializeField]
	private UnityEngine.UI.Text _sayListLabel;

	[SerializeField]
	private UnityEngine.UI.Text _remarkLabel;

	/// <summary>
	/// Shows CHAT_BT_98 whenever the fixed-message pages are closed (page index -1), otherwise the
	/// title chosen by OnClickFixedListButton.
	/// </summary>
	[SerializeField]
	private UnityEngine.UI.Text _fixedListLabel;

	[SerializeField]
	private UnityEngine.UI.Text _dispListLabel;

	[SerializeField]
	private UnityEngine.UI.Text _friendListTitleLabel;

	[SerializeField]
	private UnityEngine.UI.Text _logWindowTitleLabel;

	[SerializeField]
	private UnityEngine.UI.Text _allTypeLogButtonLabel;
	[SerializeField]
	private UnityEngine.UI.Button _remarkButton;
	[SerializeField]
	private UnityEngine.UI.Button _closeButton;
	[SerializeField]
	private UnityEngine.UI.Button _allLogButton;
	[SerializeField]
	private UnityEngine.UI.Button _backButton;

	/// <summary>
	/// Drawer of speech types; it is hidden in the whisper log and shown in the all log.
	/// </summary>
	[SerializeField]
	private DrawerControl _sayListButton;

	[SerializeField]
	private DrawerControl _dispListButton;

	/// <summary>
	/// Paged fixed-message panel; PageChangeStart(-1) closes it, and its page change event passes
	/// the current page with -1 meaning closed.
	/// </summary>
	[SerializeField]
	private PagePanelControl _fixedListButton;
	/// <summary>
	/// Horizontal snap pager where page 0 is the friend list and page 1 the log.
	/// </summary>
	[SerializeField]
	private SnapScrollRect _pageSnapScrollRect;
	/// <summary>
	/// Must have at least data1 + data2 + data3 cells, because RegistFixedMessage fills them by
	/// consecutive index.
	/// </summary>
	[SerializeField]
	private FixedChatCell[] _fixedChatCells;
	/// <summary>
	/// Slides in on log pages; ButtonPanelActive needs a Tweener component on it.
	/// </summary>
	[SerializeField]
	private GameObject _buttonPanel;
	/// <summary>
	/// A button's click changes chatDatas.remarkType only while that button is enabled.
	/// </summary>
	[SerializeField]
	private ChatRemarkTypeButton[] _remarkTypeButtons;
	[SerializeField]
	private ChatFilter _chatFilter;
#endregion SerializeField

		//--------------------------------------------------------------------------------------------
		// アクセサ
		//--------------------------------------------------------------------------------------------
		ChatDatas chatDatas { get { return GameSystem.inst.chatDatas; } }

		protected virtual PortraitChatFriendList friendListWindow{ get{ return _friendListWindow; } }
		protected virtual PortraitChatLog chatLogTextWindow{ get{ return _chatLogTextWindow; } }
		public GameObject visibleRoot{ get{ return _visibleRoot; } }
		protected GameObject friendListTitle{ get{ return _friendListTitle; } }
		protected GameObject logWindowTitle{ get{ return _logWindowTitle; } }
		protected UnityEngine.UI.Text sayListLabel{ get{ return _sayListLabel; } }
		protected UnityEngine.UI.Text remarkLabel{ get{ return _remarkLabel; } }
		protected UnityEngine.UI.Text fixedListLabel{ get{ return _fixedListLabel; } }
		protected UnityEngine.UI.Text dispListLabel{ get{ return _dispListLabel; } }
		protected UnityEngine.UI.Text friendListTitleLabel{ get{ return _friendListTitleLabel; } }
		protected UnityEngine.UI.Text logWindowTitleLabel{ get{ return _logWindowTitleLabel; } }
		protected UnityEngine.UI.Text allTypeLogButtonLabel{ get{ return _allTypeLogButtonLabel; } }
		UnityEngine.UI.Button remarkButton{ get{ return _remarkButton; } }
		UnityEngine.UI.Button closeButton{ get{ return _closeButton; } }
		UnityEngine.UI.Button allLogButton{ get{ return _allLogButton; } }
		UnityEngine.UI.Button backButton{ get{ return _backButton; } }
		protected DrawerControl sayListButton{ get{ return _sayListButton; } }
		protected DrawerControl dispListButton{ get{ return _dispListButton; } }
		protected PagePanelControl fixedListButton{ get{ return _fixedListButton; } }
		SnapScrollRect pageSnapScrollRect{ get{ return _pageSnapScrollRect; } }
		GameObject buttonPanel{ get{ return _buttonPanel; } }
		FixedChatCell[] fixedChatCells{ get{ return _fixedChatCells; } }
		ChatRemarkTypeButton[] remarkTypeButtons{ get{ return _remarkTypeButtons; } }
		ChatFilter chatFilter{ get{ return _chatFilter; } }
		//--------------------------------------------------------------------------------------------
		protected WindowType windowType{ get; set; }= WindowType.Top;
		protected RemarkWindow remarkWindow{ get{ return GameSystem.inst.remark_window; } }
		protected FixedChatManager fixedChatManager{ get{ return GameSystem.inst.fixedChatManager; } }
		/// <summary>
		/// Set only in the whisper log and cleared on Top and AllLog; DispWhisperCheck and the send
		/// methods read it.
		/// </summary>
		protected FriendInfo? selectFriendInfo{ get; set; } = null;
		/// <summary>
		/// Kept so DispFriendOfflineDialog can wait on it and OnDestroy can remove it if still
		/// open.
		/// </summary>
		protected GameObject friendNoExistDialog{ get; set; } = null;

		//--------------------------------------------------------------------------------------------
		// 関数定義
		//--------------------------------------------------------------------------------------------
		//----------------------------------------------------
		// 初期化処理
		void Awake()
		{
			// The remark window belongs to GameSystem rather than this panel, so it is closed here
			// and again in OnDestroy.
			remarkWindow.Close();

			FixedChatMessageList data = GameSystem.inst.fixedChatMessageList;

			//発言タイプの発言不可関数登録
			for(int i=0; i<remarkTypeButtons.Length; i++)
			{
				// Buttons ask the disable checker whether they are usable; the click handler
				// checks buttonEnable again so a disabled button's click changes nothing.
				remarkTypeButtons[i].remarkEnableCheckFunc = chatDatas.remarkTypeDisableChecker.Check;
				remarkTypeButtons[i].onClick.AddListener(
					(ChatRemarkTypeButton button) =>
					{
						if(button.buttonEnable)
							chatDatas.remarkType = button.type;
					}
				);
			}

			// The three lists fill one flat cell array back to back: with lengths 5, 4 and 3,
			// data1 takes cells 0-4, data2 cells 5-8 and data3 cells 9-11.
			RegistFixedMessage(data.data1, 0);
			RegistFixedMessage(data.data2, data.data1.Length);
			RegistFixedMessage(data.data3, data.data1.Length + data.data2.Length);
			// The cells are enabled or greyed whenever the manager reports its remark availability
			// changed.
			fixedChatManager.onRemarkChanged.AddListener(SetFixedMessageColor);
			fixedChatManager.ResetRemarkEnabledStartTime();

			remarkLabel.text = StringTable.GetStringTable(StringTable.TableData.CHAT_BT_78);
			dispListLabel.text = StringTable.GetStringTable(StringTable.TableData.CHAT_BT_79);
			fixedListLabel.text = StringTable.GetStringTable(StringTable.TableData.CHAT_BT_98);

			friendListTitleLabel.text = StringTable.GetStringTable(StringTable.TableData.CHAT_BT_101);
			allTypeLogButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.CHAT_LIST_A8);

			friendListTitle.SetActive(true);
			logWindowTitle.SetActive(false);

			// The panel starts hidden and ignoring raycasts; ButtonPanelActive enables raycasts
			// only after its tween finishes.
			buttonPanel.CanvasGroup().blocksRaycasts = false;
			buttonPanel.SetActive(false);

			//縦スクロールのみ可能
			pageSnapScrollRect.isBlockSnapLeft = true;
			// OnSnapPageChanged treats a snap from page 1 to page 0 as pressing back.
			pageSnapScrollRect.onPageChangedH.AddListener(OnSnapPageChanged);
		}

		//----------------------------------------------------
		protected virtual void Start()
		{
			//発言タイプを更新
			UpdateChatSayType(chatDatas.remarkType);

			// Opening one drawer or turning a fixed-message page closes the other popups, so only
			// one is open at a time.
			sayListButton.onOpenStarted.AddListener(OnClickSayListButton);
			dispListButton.onOpenStarted.AddListener(OnClickDispListButton);
			fixedListButton.onPageChangeStarted.AddListener(OnClickFixedListButton);
			remarkButton.onClick.AddListener(OnClickRemarkButton);
			closeButton.onClick.AddListener(OnClickCloseButton);
			allLogButton.onClick.AddListener(OnClickAllLogButton);
			backButton.onClick.AddListener(OnClickBackButton);

			chatDatas.onChatRemarkTypeChanged.AddListener(UpdateChatSayType);
			chatDatas.onDispLogChanged.AddListener(ChangeChatLog);
			friendListWindow.onClickFriendBar.AddListener(OnClickFriendBar);

			// The filter follows later display-type changes and is seeded once with the current
			// bitmask so it starts in step with ChatDatas.
			chatDatas.onChatDispTypeChanged.AddListener(chatFilter.OnFilterChanged);
			chatDatas.onChatDispTypeSet.AddListener(chatFilter.OnFliterSetted);
			chatFilter.OnFliterSetted(chatDatas.displayBitMask);

			// Both handlers receive every new log entry; each acts only in its own window type.
			chatDatas.onLogAdded.AddListener(AddChatLog);
			chatDatas.onLogAdded.AddListener(AddDispChatLog);

			// LINE, TWITTER and WHIS are not kept as the remark type when the panel opens; they
			// fall back to SAY.
			if(chatDatas.remarkType == ChatType.LINE || chatDatas.remarkType == ChatType.TWITTER || chatDatas.remarkType == ChatType.WHIS)
				chatDatas.remarkType = ChatType.SAY;
		}

		//----------------------------------------------------
		protected virtual void OnDestroy()
		{
			remarkWindow.Close();
			// ChatDatas and the fixed chat manager live in GameSystem, not in this panel, so the
			// listeners added in Awake and Start are removed here.
			chatDatas.onDispLogChanged.RemoveListener(ChangeChatLog);
			chatDatas.onLogAdded.RemoveListener(AddChatLog);
			chatDatas.onLogAdded.RemoveListener(AddDispChatLog);
			chatDatas.onChatRemarkTypeChanged.RemoveListener(UpdateChatSayType);
			chatDatas.onChatDispTypeChanged.RemoveListener(chatFilter.OnFilterChanged);
			chatDatas.onChatDispTypeSet.RemoveListener(chatFilter.OnFliterSetted);

			fixedChatManager.onRemarkChanged.RemoveListener(SetFixedMessageColor);

			// The leftover offline dialog is destroyed only while GameSystem.inst still exists.
			if(GameSystem.inst)
			{
				if(friendNoExistDialog)
				{
					Destroy(friendNoExistDialog);
				}
			}
		}

		/// <summary>
		/// Always returns true, so the key counts as handled whatever happens below.
		/// </summary>
		public override bool OnBackKey()
		{
			if( visibleRoot.activeInHierarchy )
			{
				// The key is ignored while the pager is still animating between pages.
				if( pageSnapScrollRect.animationing )
					return true;

				// On Top the key closes the whole panel; on a log page it acts as the back button.
				if(windowType == WindowType.Top)
				{
					Destroy(this.gameObject);
				}
				else
				{
					OnClickBackButton();
				}
			}
			return true;
		}

		//----------------------------------------------------
		// 送信ボタンクリック時の処理
		protected virtual void SendMessage()
		{
			// Sending works only from a log page; the fixed pages and both drawers are closed
			// first.
			if(windowType == WindowType.Top)
				return;

			fixedListLabel.text = StringTable.GetStringTable(StringTable.TableData.CHAT_BT_98);

			//固定メッセージを閉じる
			fixedListButton.PageChangeStart(-1);

			ChatType type = chatDatas.remarkType;
			sayListButton.CloseStart();
			dispListButton.CloseStart();

			// In the whisper log the remark window opens addressed to the friend's character
			// number only if that friend is logged in; with no friend selected or an offline
			// friend, the offline dialog shows instead.
			if(windowType == WindowType.WhisperLog)
			{
				if(selectFriendInfo != null)
				{
					FriendInfo info = selectFriendInfo.Value;

					if(info.inLogined)
					{
						remarkWindow.StartWindow(null, selectFriendInfo.Value.inCharaNo);
						return;
					}
				}

				StartCoroutine(DispFriendOfflineDialog());
				return;
			}

			// In the all log only SAY, SHOUT, PARTY, GUILD and ALLIANCE open the remark window;
			// any other type does nothing.
			switch(type)
			{
			case ChatType.SAY:
			case ChatType.SHOUT:
			case ChatType.PARTY:
			case ChatType.GUILD:
			case ChatType.ALLIANCE:
				remarkWindow.StartWindow();
				break;
			default:
				break;
			}
		}

		//----------------------------------------------------
		// 固定発言クリック時の処理
		protected virtual void SendFixedMessage(string message)
		{
			if(windowType == WindowType.Top)
				return;

			// Fixed remarks are refused while the manager reports remarking disabled.
			if(fixedChatManager.remarkEnable == false) return;

			if(windowType == WindowType.WhisperLog)
			{
				if(selectFriendInfo == null)
				{
					StartCoroutine(DispFriendOfflineDialog());
					return;
				}

				FriendInfo info = selectFriendInfo.Value;

				if(info.inLogined == false)
				{
					StartCoroutine(DispFriendOfflineDialog());
					return;
				}

				//成功or失敗するかわからないけど発言処理を呼びだしてみる
				fixedChatManager.Remark(message, selectFriendInfo.Value.inCharaNo);
			}
			else
			{
				// Outside the whisper log the fixed message is sent without a target character.
				fixedChatManager.Remark(message);
			}

			//固定メッセージを閉じる
			fixedListButton.PageChangeStart(-1);
			// After a fixed message is handed to the manager, the pages close and the label
			// returns to CHAT_BT_98.
			fixedListLabel.text = StringTable.GetStringTable(StringTable.TableData.CHAT_BT_98);
		}

		//----------------------------------------------------
		// フレンドがオフラインだったら相談窓出す
		protected virtual IEnumerator DispFriendOfflineDialog()
		{
			// Title and body come from the string table, with the body formatted with the selected
			// friend's name or an empty string when none is selected.
			friendNoExistDialog = OkDialog.Create(null, StringTable.GetStringTable(StringTable.TableData.CHAT_BT_106), string.Format(StringTable.GetStringTable(StringTable.TableData.CHAT_BT_107), selectFriendInfo.HasValue ? selectFriendInfo.Value.inCharaName : string.Empty)).gameObject;
			// The coroutine ends only once the dialog object has been destroyed.
			while(friendNoExistDialog)
				yield return null;
		}

		//----------------------------------------------------
		// ログ更新
		void ChangeChatLog(ChatElement[] data)
		{
			// A full log replacement matters only in the all log; the whisper view keeps its own
			// filtered list.
			if(windowType == WindowType.AllLog)
			{
				chatLogTextWindow.OnLogChanged(data);
			}
		}

		//----------------------------------------------------
		// ログ追加
		protected virtual void AddChatLog(ChatElement data)
		{
			// A new entry is appended to the whisper view only if DispWhisperCheck ties it to the
			// selected friend.
			if(windowType == WindowType.WhisperLog)
			{
				if(DispWhisperCheck(data))
				{
					chatLogTextWindow.OnAddLog(data);
				}
			}
		}

		//----------------------------------------------------
		protected virtual void AddDispChatLog(ChatElement data)
		{
			// Only entries marked for display reach the log window, and only in the all log.
			if(data.isDisp)
				if((windowType == WindowType.AllLog) || (windowType == WindowType.AllLog))
					chatLogTextWindow.OnAddLog(data);
		}

		//----------------------------------------------------
		// ウィスパー表示するかチェック
		bool DispWhisperCheck(ChatElement data)
		{
			// Returns false for non-whispers and when no friend is selected. Otherwise the sender
			// decides: if the player sent it, its target must be the friend; if not, its sender
			// must be the friend. With player 10 and friend 20: 10 to 20 passes, 20 to 10 passes,
			// 30 to 10 fails.
			if(data.chat_type.type == ChatType.WHIS)
			{
				if( selectFriendInfo != null )
				{
					if( data.character_id == PlayerController.inst.playerStatus.charaNo )
						return data.target_char_id == selectFriendInfo.Value.inCharaNo;
					else
						return data.character_id == selectFriendInfo.Value.inCharaNo;
				}
			}
			return false;
		}

		//----------------------------------------------------
		// リマークボタンクリック時の処置
		void OnClickRemarkButton()
		{
			SendMessage();
		}

		//----------------------------------------------------
		// 閉じるボタンクリック時の処置
		void OnClickCloseButton()
		{
			// Destroying the panel runs OnDestroy, which removes its listeners.
			Destroy(this.gameObject);
		}

		//----------------------------------------------------
		// TOPの発言リストボタンクリック時の処置
		void OnClickSayListButton()
		{
			fixedListLabel.text = StringTable.GetStringTable(StringTable.TableData.CHAT_BT_98);
			fixedListButton.PageChangeStart(-1);
			dispListButton.CloseStart();
		}

		//----------------------------------------------------
		// TOPの表示リストボタンクリック時の処置
		void OnClickDispListButton()
		{
			fixedListLabel.text = StringTable.GetStringTable(StringTable.TableData.CHAT_BT_98);
			fixedListButton.PageChangeStart(-1);
			sayListButton.CloseStart();
		}

		//----------------------------------------------------
		// TOPの全ログボタンクリック時の処置
		protected virtual void OnClickAllLogButton()
		{
			// Works only from Top: both drawers are shown, the log is filled from displayDatas,
			// and the selected friend is cleared so whisper filtering stops.
			if(windowType == WindowType.Top)
			{
				sayListButton.gameObject.SetActive(true);
				dispListButton.gameObject.SetActive(true);
				ButtonPanelActive(true);

				friendListTitle.SetActive(false);
				logWindowTitle.SetActive(true);

				chatLogTextWindow.OnLogChanged(chatDatas.displayDatas);
				logWindowTitleLabel.text = StringTable.GetStringTable(StringTable.TableData.CHAT_LIST_A8);

				selectFriendInfo = null;
				windowType = WindowType.AllLog;

				pageSnapScrollRect.ScrollTo(1, 0);
			}
		}

		//----------------------------------------------------
		// フレンドバークリック時の処置
		protected virtual void OnClickFriendBar(FriendInfo friendInfo)
		{
			if(windowType == WindowType.Top)
			{
				// Drawers are hidden here because the whisper log always sends to the selected
				// friend.
				sayListButton.gameObject.SetActive(false);
				dispListButton.gameObject.SetActive(false);
				ButtonPanelActive(true);

				friendListTitle.SetActive(false);
				logWindowTitle.SetActive(true);

				logWindowTitleLabel.text = friendInfo.inCharaName;
				selectFriendInfo = friendInfo;
				// selectFriendInfo is set on the line above first because DispWhisperCheck reads
				// it while filtering every stored log.
				chatLogTextWindow.OnLogChanged(System.Array.FindAll(chatDatas.allLogDatas, DispWhisperCheck));

				windowType = WindowType.WhisperLog;

				pageSnapScrollRect.ScrollTo(1, 0);
			}
		}

		//----------------------------------------------------
		// _backボタンクリック時の処置
		protected virtual void OnClickBackButton()
		{
			// Already on Top, so there is nothing to undo; this also makes repeat calls harmless.
			if(windowType == WindowType.Top)
				return;

			selectFriendInfo = null;
			ButtonPanelActive(false);

			friendListTitle.SetActive(true);
			logWindowTitle.SetActive(false);
			windowType = WindowType.Top;
			sayListButton.CloseStart();
			dispListButton.CloseStart();
			// The shared remark window is closed so it does not stay open over the friend list.
			remarkWindow.Close();

			fixedListButton.PageChangeStart(-1);
			fixedListLabel.text = StringTable.GetStringTable(StringTable.TableData.CHAT_BT_98);

			// If this scroll raises the page change event again, the Top check at the start makes
			// the repeat call return at once.
			pageSnapScrollRect.ScrollTo(0, 0);
		}

		//---------------------------------------------------------
		//固定メッセージをクリックした
		protected virtual void OnClickFixedChatBar(FixedChatCell barCom)
		{
			SendFixedMessage(barCom.message);
		}

		//---------------------------------------------------------
		//ページスナップ中
		protected virtual void OnSnapPageChanged(int prev, int index)
		{
			// Only a move from page 1 back to page 0 counts as back; other moves are ignored.
			if(prev == 1)
			{
				if(index == 0)
				{
					OnClickBackButton();
				}
			}
		}

		//----------------------------------------------------
		//発言ボタンを発言タイプに応じて更新
		protected virtual void UpdateChatSayType(ChatType type)
		{
			// Only buttons whose type matches are marked selected, the others are cleared, and the
			// drawer label is set to that type's name.
			ChatRemarkTypeButton typeButton;
			for(int i=0; i<remarkTypeButtons.Length; i++)
			{
				typeButton = remarkTypeButtons[i];
				typeButton.buttonSelected = typeButton.type == type;
			}

			sayListLabel.text = GetChatTypeLabel(type);
			sayListButton.CloseStart();
		}

		/// <summary>
		/// Each cell gets its global index (startIndex + i) and text, and sends clicks to
		/// OnClickFixedChatBar.
		/// </summary>
		protected virtual void RegistFixedMessage(string[] sourceList, int startIndex)
		{
			FixedChatCell barCom;
			for(int i=0; i<sourceList.Length; i++)
			{
				barCom = fixedChatCells[startIndex + i];
				barCom.SetData(startIndex + i, sourceList[i]);
				barCom.onClick.AddListener(OnClickFixedChatBar);
			}
		}

		//---------------------------------------------------------
		//ページが切り替わった
		protected virtual void OnClickFixedListButton(int currentIndex)
		{
			// -1 means the pages closed; 0, 1 and 2 choose the title of the open page; any other
			// index leaves the label as it was.
			switch(currentIndex)
			{
			case -1:
				fixedListLabel.text = StringTable.GetStringTable(StringTable.TableData.CHAT_BT_98);
				break;
			case 0:
				fixedListLabel.text = StringTable.GetStringTable(StringTable.TableData.CHAT_BT_97);
				break;
			case 1:
				fixedListLabel.text = StringTable.GetStringTable(StringTable.TableData.CHAT_BT_96);
				break;
			case 2:
				fixedListLabel.text = StringTable.GetStringTable(StringTable.TableData.CHAT_BT_99);
				break;
			default:
				break;
			}

			// Opening the first page also closes both drawers.
			if(currentIndex == 0)
			{
				sayListButton.CloseStart();
				dispListButton.CloseStart();
			}
		}

		//---------------------------------------------------------
		// 固定メッセージの色変更
		protected virtual void SetFixedMessageColor(bool isEnableColor)
		{
			// Applies the manager's flag to every fixed cell at once.
			SetFixedMessageColor(fixedChatCells, isEnableColor);
		}

		//---------------------------------------------------------
		protected virtual void SetFixedMessageColor(FixedChatCell[] barList, bool isEnableColor)
		{
			for(int i=0; i<barList.Length; i++)
				barList[i].buttonEnable = isEnableColor;
		}

		//---------------------------------------------------------
		public static string GetChatTypeLabel(ChatType type)
		{
			switch(type)
			{
			case ChatType.SAY:
				return StringTable.GetStringTable(StringTable.TableData.CHAT_BT_72);
			case ChatType.SHOUT:
				return StringTable.GetStringTable(StringTable.TableData.CHAT_BT_82);
			case ChatType.GUILD:
				return StringTable.GetStringTable(StringTable.TableData.CHAT_BT_76);
			case ChatType.ALLIANCE:
				return StringTable.GetStringTable(StringTable.TableData.CHAT_BT_81);
			case ChatType.WHIS:
				return StringTable.GetStringTable(StringTable.TableData.CHAT_BT_74);
			case ChatType.LINE:
				return StringTable.GetStringTable(StringTable.TableData.CHAT_BT_75);
			case ChatType.PARTY:
				return StringTable.GetStringTable(StringTable.TableData.CHAT_BT_73);
			case ChatType.TWITTER:
				return StringTable.GetStringTable(StringTable.TableData.CHAT_BT_88);
			case ChatType.SYSTEM:
				return StringTable.GetStringTable(StringTable.TableData.CHAT_BT_80);
			}
			// Reached by any type not listed above, which gives a null label.
			return null;
		}

		//--------------------------------------------------------------------------------------------
		protected enum WindowType
		{
			Top,
			WhisperLog,
			AllLog,
		}

		//---------------------------------------------------------
		private void ButtonPanelActive(bool active)
		{
			// Raycasts stay off for the whole tween and are turned back on when it finishes, so
			// the panel cannot be tapped mid-animation.
			buttonPanel.CanvasGroup().blocksRaycasts = false;
			if(active)
			{
				// The panel is activated before showing so the tween is visible, and deactivated
				// only after a hide tween ends.
				buttonPanel.SetActive(true);
			}

			Tweener tweener = buttonPanel.GetComponent<Tweener>();
			// Old finish handlers are cleared first, so a hide handler from an earlier call cannot
			// deactivate a panel that is now being shown.
			tweener.onFinished.RemoveAllListeners();
			if(active == false)
				tweener.onFinished.AddListener(()=>{
					buttonPanel.SetActive(false);
				});
			tweener.onFinished.AddListener(()=>{
				buttonPanel.CanvasGroup().blocksRaycasts = true;
			});

			tweener.Play(active);
		}
	}
}
