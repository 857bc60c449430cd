/*
 * Handles travel to a quest's map, the switch for automatic quest progress, and a check of
 * participant numbers before transport. QuestMoveF asks for yes/no confirmation before it requests
 * a map change. OnClickProgressQuest either stops progress or registers this quest through the
 * progress manager. The two share isYesNoSelect with the rest of the class.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

//-----------------------------------------------------------------------------
/**
 *	クエスト詳細.
 */
public partial class QuestDetailMenu : UiPanelControl
{
	#region public funcs

	public void QuestMoveF( int destinationMapId )
	{
		FieldElement destination = GlobalResources.GLOBAL_RESOURCES.fieldData.find( destinationMapId );
		// The map's Japanese name sits between two table strings, and it becomes empty when
		// destinationMapId has no field entry.
		string message = StringTable.GetStringTable( StringTable.TableData.S2810 ) + "\n" + ( destination != null ? destination.field_jname : string.Empty ) + StringTable.GetStringTable( StringTable.TableData.S2811 );
		
		isYesNoSelect = true;

		OpenYesNoDialog( string.Empty, message , (isYes) => { 
			if ( isYes )
			{
				// NPC-accepted orders skip saving the transfer-used flag.
				if ( m_category != QuestUtilInfo.OrderCategory.NPC_ACCEPT_ORDER )
				{
					SaveTransferUsedFlag();
				}

				// When entrance 0 of the map exists, the command carries its field number, spawn
				// position and angle, and otherwise it carries only the map ID.
				FieldEntranceElement entranceInfo						= GlobalResources.GLOBAL_RESOURCES.fieldEntranceData.find( destinationMapId , 0 );
				if ( entranceInfo != null )
				{
					GameCommandApi.RequestCommand(
						GameCommandApi.COMMAND_CHANGE_MAP ,					//コマンドの種類
						entranceInfo.field_no ,						//フィールドＮｏ
						entranceInfo.position_x ,					//出現座標Ｘ
						entranceInfo.position_y ,					//出現座標Ｙ
						entranceInfo.position_z ,					//出現座標Ｚ
						entranceInfo.angle							//出現角度
					);
				}
				else
				{
					GameCommandApi.RequestCommand(
						GameCommandApi.COMMAND_CHANGE_MAP ,					//コマンドの種類
						destinationMapId							//マップID
					);
				}
			}
			else
			{
				// Choosing No shows this window and the quest list again.
				WindowON();
				QuestListMenu.instance.WindowON();
			}
		});
	}

	/// <summary>
	/// 進行ボタン押下処理
	/// </summary>
	public IEnumerator OnClickProgressQuest() {
		
		// 既に進行するクエストがセットされている場合
		if ( SceneManager.questProgressManager.progressQuestId == m_questElement.quest_id ||
			(PlayerController.inst.autoGuideController.IsRunning &&
			PlayerController.inst.autoGuideController.CurrentAutoType == Torrelix.AutoGuide.AutoGuidePlayerController.AutoType.GuideAndQuest)) {
			
			// 自動進行の停止
			ChangeViewProgressButtonState( false );
			
			// This runs when the quest is already the progress quest or the auto guide runs in
			// GuideAndQuest mode.
			SceneManager.questProgressManager.SuspendQuest( -1 );
			PlayerController.inst.autoGuideController.StopNode();
		}
		else {
			isYesNoSelect = true;
			
			yield return SceneManager.questProgressManager.SetQuestData( (isStored) => {
				if ( isStored ) {
					// The button switches to its running state only when the callback reports the
					// quest as stored.
					ChangeViewProgressButtonState( true );
				}
			}, m_questElement , m_acceptQuestInfo , Bag , EqInfo);
			
			isYesNoSelect = false;
		}
	}

	#endregion

	/// <summary>
	/// [指定人数クエスト] 人数が達している時、クエストの開始したい地点までの移動を開始する(開始後に本クエストが遂行出来ない状態になる)可能性がある。以下の２パターンが考えられる
	///	[１] 急激なワープ後のコメント無しの移動
	///	[２] ワープの瞬間を目視していないが道案内で向かおうとすると、開始UI を閉じ、移動しようとしている状態
	/// </summary>
	private IEnumerator CheckParticipantsNum()
	{
		bool isRoomCapacityOk = false;
		CommonUtilBase.CreateConnectDialog();
		
		yield return CheckParticipantsNum( (res) => {
			isRoomCapacityOk = res;
		});
		// Party info is refreshed after the capacity result, then a 0.5 second wait passes before
		// the connect dialog closes.
		yield return CommonUtilBase.StartCoroutine( PartyManager.inst.GetPartyInfoExecCor() );
		yield return new WaitForSeconds( 0.5f );
		
		CommonUtilBase.DeleteConnectDialog();
		
		if ( PartyManager.inst.IsPartyAffiliation() && isRoomCapacityOk )
		{
			StartCoroutine( TransportStart() );
		}
		else
		{
			// 指定人数クエスト達成不可
			string title = StringTable.GetStringTable( StringTable.TableData.S2806 );
			// With capacity OK, failure means no party affiliation, so S2808 shows, and otherwise
			// S2807.
			string message = StringTable.GetStringTable( isRoomCapacityOk ? StringTable.TableData.S2808 : StringTable.TableData.S2807 );
			OpenOkDialog(title, message, () => {
				WindowClose();
			});
		}
	}

}
