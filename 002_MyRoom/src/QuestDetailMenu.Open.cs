/*
 * Opens and refreshes the quest detail window for one quest. Open stores the quest, category,
 * accept info, room and campaign, fills the labels, and for guerrilla raid quests first waits on
 * FetchDpStatus behind a connect dialog. Only then does it show and place the window and call the
 * finish callback. Limited guerrilla raid quests arm a join-sync timer, and InfoJoinUpdate
 * refreshes the join count and re-arms it. DeleteTransferReturnUsedFlags reads m_questElement, so
 * it needs a quest set by Open.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public partial class QuestDetailMenu : UiPanelControl {
	/// <summary>
	/// QuestDetail画面から出たり遷移したフラグを削除
	/// </summary>
	void DeleteTransferReturnUsedFlags()
	{
		if( PlayerPrefs.HasKey( TransferPrefsKey ) ) {
			PlayerPrefs.DeleteKey( TransferPrefsKey );
		}
		if( PlayerPrefs.HasKey( ReturnPrefsKey ) ) {
			PlayerPrefs.DeleteKey( ReturnPrefsKey );
		}
		// The key joins the player number and the quest id, so only this player's entry for the
		// current quest is removed.
		if( PlayerPrefs.HasKey( GameConstants.PrefsKey_ExitQuestNo + NetManager.inst.mainPlayer.playerNo + GameConstants.PrefsKey_ExitQuestId + m_questElement.quest_id ) ) {
			PlayerPrefs.DeleteKey( GameConstants.PrefsKey_ExitQuestNo + NetManager.inst.mainPlayer.playerNo + GameConstants.PrefsKey_ExitQuestId + m_questElement.quest_id );
		}
		if( PlayerPrefs.HasKey( GameConstants.GetPrefsKey_ReportableQuest( NetManager.inst.mainPlayer.playerNo, m_questElement.quest_id ) ) ) {
			PlayerPrefs.DeleteKey( GameConstants.GetPrefsKey_ReportableQuest( NetManager.inst.mainPlayer.playerNo, m_questElement.quest_id ) );
		}
		if( MenuIconExec.IsExistsIcon( MenuIconDatas.IconKind.Quest ) ) {
			MenuIconExec.DeleteIcon( MenuIconDatas.IconKind.Quest );
			// With the quest icon gone, the stored field and quest numbers are reset to zero.
			GameSystem.inst.menuIconDatas.fieldNo = 0;
			GameSystem.inst.menuIconDatas.questNo = 0;
		}
	}

	#region OpenProcess
	/// <summary>
	/// 開く
	/// </summary>
	/// <param name="_questElement">_quest element.</param>
	/// <param name="_category">_category.</param>
	/// <param name="_acceptQuestInfo">_accept quest info.</param>
	public System.Collections.IEnumerator Open( QuestElement _questElement, QuestUtilInfo.OrderCategory _category, QuestAcceptInfo? _acceptQuestInfo, PvpRoomInfo? _roomInfo, RoutineCampaignElement _campaignElement, Action _finishProc )
	{
		// The window stays hidden while labels are built and any fetch runs; WindowON comes only
		// afterwards.
		WindowOFF();

		m_questElement = _questElement;
		m_category = _category;
		m_acceptQuestInfo = _acceptQuestInfo;
		m_roomInfo = _roomInfo;
		campaignElement = _campaignElement;

		// The title label is written only when there is no select bar.
		if( m_select_bar == null ) {
			m_titleLabel.text = QuestUtil.ConvertQuestSimpleString( m_questElement, m_category, m_acceptQuestInfo, Bag, EqInfo, m_roomInfo, achieve );
		}
		m_questDetailLabel.text = QuestUtil.ConvertQuestDetailString( m_questElement, m_category, m_acceptQuestInfo, Bag, EqInfo, m_roomInfo, campaignElement );

		if( m_questElement.isGuerrillaRaidQuest ) {
			CommonUtilBase.CreateConnectDialog();
			yield return FetchDpStatus();
			CommonUtilBase.DeleteConnectDialog();
		}

		WindowON();
		m_questDetailPanel.ResetPosition();
		if( _category == QuestUtilInfo.OrderCategory.MAP_QUEST_JOIN ) {
			transform.localPosition = MapJoinPos;
			// フォーカスさせるオブジェクトを追加
			m_FocusCom.SetParts( GetFocusObjList(), true );
		}
		else {
			transform.localPosition = QuestDetailPos;
		}

		// Called without a null check, so callers must pass a callback; it runs after the window
		// is shown and positioned.
		_finishProc();

		if( m_questElement != null && m_questElement.isGuerrillaRaidLimitQuest ) {
			m_JoinUpdate = true;
			m_JoinUpdateInterval = JOIN_SYNC_TIME;
		}

		isQuestFinish = false;
		yield return null;
	}

	/// <summary>
	/// dp状態を取得し、統合
	/// </summary>
	/// <returns>The dp status.</returns>
	IEnumerator FetchDpStatus()
	{
		isFetchingDpStatus				= true;

		var chrStat = new ChrStatRequestPacket();
		yield return NetManager.inst.ExchangePacket<ChrStatResponsePacket>( ( response ) =>
		{
			QuestOrderCategoryMenu.instance.ChrStatus = response;
			// Example: maxDp 5 and 2 points held give 5-2-1 = 2 turns, so with 30 minutes per
			// point 60 minutes are added to the heal time.
			int fullDpTurn	= maxDp - response.inAdventurePoint - 1;
			int minutes		= fullDpTurn * regenerationMinutesPerDp;
			// At full DP the count goes negative, so it is clamped and the result equals the heal
			// time.
			if( minutes < 0 ) {
				minutes = 0;
			}
			timeToFullDp	= response.inAdventureHealTime + TimeSpan.FromMinutes( minutes );
			dpStatusFetchedTime = Time.unscaledTime;
			isFetchingDpStatus = false;
		}, chrStat );
	}
	#endregion

	/// <summary>共闘イベント情報を更新.</summary>
	private IEnumerator InfoJoinUpdate()
	{
		yield return CommonApi.QuestAcceptListStart(_obj => {
			// インデックスを検索し、募集人数を更新
			int index = Array.FindIndex(_obj.wld_server_infoS, (_svr_info) => { return _svr_info.quest_id == m_questElement.quest_id; });
			if (index >= 0 && m_acceptQuestInfo != null)
			{
				// Value is a copy of the struct, so the edited copy must be written back to the
				// field.
				var accept = m_acceptQuestInfo.Value;
				accept.world_server_info.graid_join_num = _obj.wld_server_infoS[index].graid_join_num;
				m_acceptQuestInfo = accept;
			}
		});

		// The label is rebuilt after the request whether or not a match was found.
		m_questDetailLabel.text = QuestUtil.ConvertQuestDetailString(m_questElement, m_category, m_acceptQuestInfo, Bag, EqInfo, m_roomInfo, campaignElement);

		m_JoinUpdate = true;
		m_JoinUpdateInterval = JOIN_SYNC_TIME;
	}
}
