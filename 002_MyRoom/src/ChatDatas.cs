/*
 * Keeps the chat log and its display filter. Each incoming message is stored in one combined list
 * in arrival order, and also in one of two capped lists, system or chat, so overflowing one
 * category evicts only that category's oldest entry. A bit mask decides which messages are shown.
 * Every change to the mask re-marks all stored messages and publishes the shown subset through a
 * UnityEvent, while additions and evictions raise their own events. It also holds the current
 * remark type, which SetRemarkType and CheckRemarkType keep within what the checker allows.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
///  ChatBoard.cs - Stack する場合を考えてここで数下しか保持しない.
/// </summary>
public class ChatDatas
{
    /// <summary>
    /// Sets the low 16 bits, so SetDispMask(ChatType.ALL) turns on every type whose maslBit lies
    /// within them.
    /// </summary>
    public const int AllDispMask = 65535;
	/// <summary>
	/// Per-category caps enforced in AddLog; the combined list therefore holds at most 150 entries.
	/// </summary>
	public const int ChatLogMax = 100;
    public const int SystemLogMax = 50;

	/// <summary>
	/// Every retained message in arrival order; the two lists below decide which entry to evict,
	/// and that same object is then removed from here.
	/// </summary>
	private List<ChatElement> allLogList;
	private List<ChatElement> chatLogList;
	private List<ChatElement> systemLogList;

	public class RemarkTypeChangeEvent   : UnityEvent <ChatType>{}
	public class DispTypeChangeEvent     : UnityEvent <ChatType, bool>{}
	public class DispTypeSetEvent        : UnityEvent <int>   {}
	public class ChatAddEvent            : UnityEvent <ChatElement> {}
	public class DispLogChangeEvent      : UnityEvent <ChatElement[]>{}

	private RemarkTypeChangeEvent _onChatRemarkTypeChanged = new RemarkTypeChangeEvent();
	private DispTypeChangeEvent   _onChatDispTypeChanged   = new DispTypeChangeEvent();
	private DispTypeSetEvent      _onChatDispTypeSet       = new DispTypeSetEvent();
	private ChatAddEvent          _onLogAdded              = new ChatAddEvent();
	/// <summary>
	/// Reuses ChatAddEvent; raised with the evicted entry just before onLogAdded fires for the new
	/// one.
	/// </summary>
	private ChatAddEvent          _onLogRemoved            = new ChatAddEvent();
	private DispLogChangeEvent    _onDispLogChanged        = new DispLogChangeEvent();
	
	// ---------------------------------------
	// コンストラクタ
	public ChatDatas()
	{
		allLogList    = new List<ChatElement>(SystemLogMax+ChatLogMax); // System と Chatと 最後に入る
		systemLogList = new List<ChatElement>(ChatLogMax);
		chatLogList   = new List<ChatElement>(SystemLogMax);
		
        // Both go through the normal setters, so change events can fire here before anyone can
        // subscribe; the remark setter does not use the checker, which is why the checker can be
        // created afterwards.
        RemarkTypeClear();
        DispTypeClear();
		
		// 発言タイプによっては、選択中に権限がなくなる可能性がある
		remarkTypeDisableChecker = new RemarkTypeDisableChecker();
	}
	
	// ---------------------------------------
	// プロパティ
	// chat remark type change event
	public RemarkTypeChangeEvent onChatRemarkTypeChanged{
		get{
			return _onChatRemarkTypeChanged;
		}
	}
	
	// disp type change event
	public DispTypeChangeEvent onChatDispTypeChanged{
		get{
			return _onChatDispTypeChanged;
		}
	}
	
	public DispTypeSetEvent onChatDispTypeSet
	{
		get { return _onChatDispTypeSet; }
	}
	
	public ChatAddEvent onLogAdded{
		get{
			return _onLogAdded;
		}
	}
	
	public ChatAddEvent onLogRemoved{
		get{
			return _onLogRemoved;
		}
	}
	
	public DispLogChangeEvent onDispLogChanged{
		get{
			return _onDispLogChanged;
		}
	}
	
	/// <summary>
	/// Returns a new array copy on every read, so callers can keep it while the lists change.
	/// </summary>
	public ChatElement[] allLogDatas {
		get { return allLogList.ToArray() ; }
	}
	
	public ChatElement[] displayDatas
	{
		// Snapshot of entries whose isDisp flag was set by AddLog or by the last mask change.
		get { return allLogList.FindAll(log => log.isDisp).ToArray(); }
    }

	/// <summary>
	/// One bit per chat type via ChatTypeInfo.maslBit; a message is shown when its bit is set here.
	/// </summary>
	public int displayBitMask {
		get;
		private set;
	}
	
	public int lastSentWhisperCharaNo {
		get;
		set;
	}

	public RemarkTypeDisableChecker remarkTypeDisableChecker {
		get;
		private set;
	}

	/// <summary>
	/// 現在のチャット発言モード取得・設定
	/// </summary>
	public ChatType remarkType
	{
		get { return _remarkType; }
		set
		{
			// The event fires only on an actual change, so assigning the current type is silent.
			if (_remarkType != value)
			{
				_remarkType = value;
				onChatRemarkTypeChanged.Invoke(_remarkType);
			}
		}
	}

	/// <summary>
	/// Does nothing while logged out or while login is still working; otherwise, if the checker
	/// rejects the current type, it falls back to SAY, which raises onChatRemarkTypeChanged.
	/// </summary>
	public void CheckRemarkType()
	{
		// ログイン中ならば、チャットモード選択肢チェック
		if (NetManager.inst.isLogin)
		{
			if (!NetManager.inst.isLoginWorking && !remarkTypeDisableChecker.Check(remarkType))
			{
				// この通信の間に不許可になってしまったら、セーフティでChatTypeをSAYにする
				remarkType = ChatType.SAY;
			}
		}
	}

	/// <summary>
	/// チャットログの追加.
	/// </summary>
	public void AddTextMessage(string in_name, string in_message, ChatType in_chatType, int in_charNo, bool in_isGm=false, int in_TargetCharNo=0)
	{
		ChatTypeInfo chatTypeInfo = ChatTypeInfo.GetChatTypeInfo(in_chatType);

		// An unknown chat type yields no info, so the message is dropped without being stored or
		// raising any event.
		if (chatTypeInfo!=null)
		{
		ChatElement newLog = new ChatElement(chatTypeInfo, in_name, in_message, in_charNo, in_TargetCharNo);
		this.AddLog(newLog);
	}
	}

	public void AddLog(ChatElement newMessage)
	{
		ChatElement removeData = null;

		// 表示判定.
		newMessage.isDisp = (displayBitMask & newMessage.chat_type.maslBit) > 0;

		// system_log と chat_logのリスト内数値保持判定.
		if( newMessage.chat_type.isSystem == true)
		{
			this.systemLogList.Add(newMessage);

			// Adding the 51st system message makes the count 51, so the oldest system entry is
			// evicted; chat messages are untouched.
			if( this.systemLogList.Count > SystemLogMax)
			{
				removeData = systemLogList[0];
				systemLogList.RemoveAt(0);
			}
		}
		else
		{
			this.chatLogList.Add(newMessage);

			// Maxの場合は、古いものを削除する
			if( this.chatLogList.Count > ChatLogMax)
			{
				removeData = chatLogList[0];
				chatLogList.RemoveAt(0);
			}
		}

		// The evicted entry leaves the combined list and is announced before the new message is
		// added and announced, so listeners see the removal first.
		if (removeData != null)
		{
			this.allLogList.Remove(removeData);
			this.onLogRemoved.Invoke(removeData);
		}
		
		// 全部のログに追加
		this.allLogList.Add(newMessage);
		this.onLogAdded.Invoke(newMessage);
	}

	/// <summary>
	/// チャットログのフィルタ表示切り替え.
	/// </summary>
	public void DispChange(ChatType type, bool visible)
	{
		if (visible == true)
		{
			AddDispMask(type);
		}
		else
		{
			RemoveDispMask(type);
		}
	}

	// dispMask の 指定ビットをオン.
	public void AddDispMask(ChatType type)
	{
		ChatTypeInfo chatTypeInfo = ChatTypeInfo.GetChatTypeInfo(type);
		if (chatTypeInfo != null)
		{
			// Compares with the old mask so re-enabling a type that is already shown neither
			// re-marks the logs nor fires an event.
			int oldbit = this.displayBitMask;
			this.displayBitMask |= chatTypeInfo.maslBit;

			if (oldbit != this.displayBitMask)
			{
				// ディスプレイログ更新.
				this.UpdatedisplayDataList();

				onChatDispTypeChanged.Invoke(type, true);
		}
	}
	}

	// dispMask の 指定ビットをオフ.
	public void RemoveDispMask(ChatType type)
	{
		ChatTypeInfo chatTypeInfo = ChatTypeInfo.GetChatTypeInfo(type);

		if (chatTypeInfo != null)
		{
			int oldbit = this.displayBitMask;
			// Clears only this type's bit; other types keep their visibility.
			this.displayBitMask &= ~chatTypeInfo.maslBit;

			if (oldbit != this.displayBitMask)
			{
				// ディスプレイログ更新.
				this.UpdatedisplayDataList();

				onChatDispTypeChanged.Invoke(type, false);
			}
		}
	}
	
	public void SetDispMask(ChatType type)
	{
		// -1 marks an unresolved type; it fails the >= 0 test below, so an unknown type leaves the
		// mask unchanged.
		int category_bit = -1;
		
		// ChatType.ALL指定の場合は、全てON
		if( type == ChatType.ALL )
			category_bit = AllDispMask;
		else
		{
			ChatTypeInfo chatInfo = ChatTypeInfo.GetChatTypeInfo(type);
			if( chatInfo != null )
				category_bit = chatInfo.maslBit;
		}

		// Unlike AddDispMask, this replaces the whole mask, so only the given type (or all types)
		// stays visible, and it reports through onChatDispTypeSet rather than
		// onChatDispTypeChanged.
		if( category_bit >= 0 && displayBitMask != category_bit)
		{
			displayBitMask = category_bit;
			UpdatedisplayDataList();
			onChatDispTypeSet.Invoke(displayBitMask);
		}
    }
    
    /// <summary>
    /// 指定タイプの表示有無確認
    /// </summary>
    /// <param name="category_bit"></param>
    /// <returns></returns>
    public bool TypeEnabled(int category_bit)
    {
        // Takes a raw bit mask rather than a ChatType and is true when any of its bits is shown.
        return ((displayBitMask & category_bit) > 0);
	}

    private void UpdatedisplayDataList()
	{
		for (int i = 0; i < allLogList.Count; i++)
		{
			ChatElement log = allLogList[i];

			// 表示判定再設定.
			log.isDisp = (displayBitMask & log.chat_type.maslBit) > 0;
		}

		// Sends only the shown entries, taken from a fresh copy of the combined list.
		onDispLogChanged.Invoke(Array.FindAll(allLogDatas, log => log.isDisp));
	}

	public void SetRemarkType(ChatType type)
	{
		// 選べる状態の時のみ更新する
		if (remarkTypeDisableChecker.Check(type))
		{
			remarkType = type;
		}
	}

	/// <summary>
	/// 全てのログを消去する
	/// </summary>
	public void LogClear()
	{
		// All three lists are emptied together so the caps and the combined list stay in step; no
		// onLogRemoved fires for cleared entries, only onDispLogChanged with an empty array.
		allLogList.Clear();
		systemLogList.Clear();
		chatLogList.Clear();
		onDispLogChanged.Invoke(allLogDatas);

		lastSentWhisperCharaNo = 0;
	}

	// デフォルトのチャットタイプ指定.
	private ChatType _remarkType;

	public void RemarkTypeClear()
	{
		remarkType = ChatType.SAY;
	}

	public void DispTypeClear()
	{
		// Leaves every bit of AllDispMask except SYSTEM's, so system messages start hidden; the
		// next call also raises onChatDispTypeChanged(SYSTEM, false) when that bit was set.
		SetDispMask(ChatType.ALL);

		// システムは消せない
		RemoveDispMask(ChatType.SYSTEM);
	}
}
