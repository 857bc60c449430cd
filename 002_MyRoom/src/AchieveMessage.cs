/*
 * Shows an achievement banner: SetMessage passes the text through UGUI.UIUtil.GetModifiedMessage,
 * stores the achievement number and starts display with a 1.0 fade and a 3.5 display time. When
 * the click coroutine runs and IsPermit allows it, all UI is closed, one frame passes, and the
 * achievement window opens for the stored number before the banner is destroyed.
 */
using UnityEngine;
using System.Collections;


public class AchieveMessage : TweenMessageBase
{
	[SerializeField] private UnityEngine.UI.Text messageText;


	public struct Info {
		public string message;
		public int achieveNo;

		public Info( string _message, int _achieveNo ) {
			message = _message;
			achieveNo = _achieveNo;
		}
	}

	private const float FADE_TIME = 1.0f;
	private const float DISP_TIME = 3.5f;
	/// <summary>
	/// Set only by SetMessage, so it stays 0 until then, and it is passed unchanged to
	/// AchiveMessageWindow on click.
	/// </summary>
	private int achieveNo = 0;

	//=====================================================
	// public
	//=====================================================
	public AchieveMessage() {}

	protected override void Awake()
	{
		base.Awake();
	}

	public void SetMessage( Info info )
	{
		messageText.text	= UGUI.UIUtil.GetModifiedMessage( info.message );
		achieveNo = info.achieveNo;
		SetTimes( FADE_TIME, DISP_TIME );
		Display();
	}

	protected override IEnumerator OnClickTask()
	{
		// A refused click ends the coroutine without destroying the banner, so it stays on screen.
		if ( !IsPermit() ) yield break;

		// ウィンドウが開いていたら閉じる.
		if ( UIManager.inst ) UIManager.inst.AllUIDelete();

		yield return null;

		if ( AchievementManager.m_inst) AchievementManager.m_inst.AchiveMessageWindow( achieveNo );

		DestroyImmediate( gameObject );
	}

	//==============================================================
	//	静的関数
	//==============================================================

	public static bool IsPermit()
	{
		if ( !UIManager.MainUIVisible )				return false;			// メインUIがなければバツ(ゲーム外にいるとき判定).
		if ( UGUI.PagedMessageWindow.IsCreated()	||
			TutorialPagedMessageWindow.IsCreate()
			)										return false;				// 全体メッセージウィンドウが開いている時(バイタリティ不足).

		// プレイヤー情報の状態
		if ( PlayerController.inst && PlayerController.inst.isDead )			return false;		// プレイヤーが死んでいるとき(倒れている).
		if ( PvController.m_inst && PvController.m_inst.GetPvState() == 0 )	return false;
		if ( PlayerController.inst && PlayerController.inst.IsBoarding )		return false;

		return true;
	}
}
