/*
 * Shows a short notice banner with a 1.0 fade and a 2.0 display time, and on click opens the
 * screen that matches its TYPE. SetMessage stores the type and starts display. The click coroutine
 * checks IsPermit, closes all UI, waits a frame, then acts on the type and destroys the banner.
 */
using UnityEngine;
using System.Collections;


public class ApplyMessage : TweenMessageBase
{
	[SerializeField] private UnityEngine.UI.Text messageText;

	// メッセージの種類
	public enum TYPE {
		NONE = 0,
		APPLY	,	// 参加申請.
		HELP	,	// ヘルプ.
		MAIL	,	// メール.
		QUEST	,	// クエスト.
		GM_MAIL	,	// GM.
		WvW		,	// WvW.
	}

	public struct Info {
		public string message;
		public TYPE type;

		public Info( string _message, TYPE _type ) {
			message = _message;
			type = _type;
		}
	}

	private const float FADE_TIME = 1.0f;
	private const float DISP_TIME = 2.0f;
	private TYPE type = TYPE.NONE;

	//=====================================================
	// public
	//=====================================================
	public ApplyMessage() {}

	protected override void Awake()
	{
		base.Awake();
	}

	public void SetMessage( Info info )
	{
		messageText.text	= UGUI.UIUtil.GetModifiedMessage( info.message );
		type = info.type;
		SetTimes( FADE_TIME, DISP_TIME );
		Display();
	}

	protected override IEnumerator OnClickTask()
	{
		// A refused click leaves the banner in place; unlike the other messages, this IsPermit
		// does not check UIManager.MainUIVisible.
		if ( !IsPermit() ) yield break;

		// ウィンドウが開いていたら閉じる.
		if ( UIManager.inst ) UIManager.inst.AllUIDelete();

		// In a Unity coroutine this waits one frame, so the new window is created a frame after
		// AllUIDelete runs.
		yield return null;

		// QUEST, WvW and NONE open nothing, but the banner is still destroyed below.
		switch ( type ) {
		case TYPE.APPLY	:		// 参加申請.
			ApplyCheckExec.Create();
			break;
		case TYPE.HELP	:		// ヘルプ.
			if ( HelpBookManager.m_inst ) HelpBookManager.m_inst.Create();
			break;
		case TYPE.MAIL	:		// メール.
			// 表示.
			MailMenuWindow.Create( ( res ) => {} );
			MailNotifyWindow.SetNotifyFlag( MailNotifyWindow.NotifyType.Friend, false );
			// The mail icon is removed only when no notify flag is still set; for example, a
			// pending GM flag keeps the icon after the Friend flag is cleared.
			if( MailNotifyWindow.GetNotifyTrueCount() <= 0 ) MenuIconExec.DeleteIcon( MenuIconDatas.IconKind.Mail );// 左メニューの通知の種類.
			break;
		case TYPE.QUEST :		// クエスト.
			break;
		case TYPE.GM_MAIL :		// 運営メール.
			// 表示.
			NoticeMailMenuWindow.Create( ( res ) => {} );
			MailNotifyWindow.SetNotifyFlag( MailNotifyWindow.NotifyType.GM, false );
			if( MailNotifyWindow.GetNotifyTrueCount() <= 0 ) MenuIconExec.DeleteIcon( MenuIconDatas.IconKind.Mail );// 左メニューの通知の種類.
			break;
		}

		DestroyImmediate( gameObject );
	}

	//==============================================================
	//	静的関数
	//==============================================================

	public static bool IsPermit()
	{
		if ( TutorialPagedMessageWindow.IsCreate() )			return false;				// チュートリアル時は表示しない.
		if ( UGUI.PagedMessageWindow.IsCreated() )				return false;				// 全体メッセージウィンドウが開いている時(バイタリティ不足).

		if ( PlayerController.inst && PlayerController.inst.isDead )			return false;		// プレイヤーが死んでいるとき(倒れている).
		if ( PvController.m_inst && PvController.m_inst.GetPvState() == 0 )	return false;
		if ( PlayerController.inst && PlayerController.inst.IsBoarding )		return false;
		return true;
	}
}
