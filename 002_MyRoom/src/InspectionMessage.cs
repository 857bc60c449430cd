/*
 * Shows a banner with an old and a new index, both formatted by CommonUtil.GetTextOfMoneyAmount,
 * for a display time the caller chooses after a 1.0 fade. A click destroys it only when IsPermit
 * allows; otherwise it stays.
 */
using UnityEngine;
using System.Collections;


public class InspectionMessage : TweenMessageBase
{
	[SerializeField] private UnityEngine.UI.Text oldIndexText;
	[SerializeField] private UnityEngine.UI.Text newIndexText;


	public struct Info {
		public int oldIndex;
		public int newIndex;

		public Info( int in_old, int in_new ) {
			oldIndex = in_old;
			newIndex = in_new;
		}
	}

	private const float FADE_TIME = 1.0f;

	//=====================================================
	// public
	//=====================================================
	public InspectionMessage() {}

	protected override void Awake()
	{
		base.Awake();
	}

	/// <summary>
	/// dispTime goes straight to SetTimes, while the other messages use a fixed display time.
	/// </summary>
	public void SetMessage( Info info, float dispTime )
	{
		oldIndexText.text	= CommonUtil.GetTextOfMoneyAmount( info.oldIndex, false );
		newIndexText.text	= CommonUtil.GetTextOfMoneyAmount( info.newIndex, false );
		SetTimes( FADE_TIME, dispTime );
		Display();
	}

	protected override IEnumerator OnClickTask()
	{
		if ( !IsPermit() ) yield break;

		// Destroy defers removal to the end of the frame, whereas the other messages use
		// DestroyImmediate.
		Destroy( gameObject );
	}

	//==============================================================
	//	静的関数
	//==============================================================
	public static bool IsPermit()
	{
		// Same checks as AchieveMessage.IsPermit, in the same order.
		if ( !UIManager.MainUIVisible )				return false;			// メインUIがなければバツ(ゲーム外にいるとき判定).
		if ( UGUI.PagedMessageWindow.IsCreated() ||
			TutorialPagedMessageWindow.IsCreate()	)	return false;				// 全体メッセージウィンドウが開いている時(バイタリティ不足).

		// プレイヤー情報の状態
		if ( PlayerController.inst && PlayerController.inst.isDead )			return false;		// プレイヤーが死んでいるとき(倒れている).
		if ( PvController.m_inst && PvController.m_inst.GetPvState() == 0 )	return false;
		if ( PlayerController.inst && PlayerController.inst.IsBoarding )		return false;

		return true;
	}
}
