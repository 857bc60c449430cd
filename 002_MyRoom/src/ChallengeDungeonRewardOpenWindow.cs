/*
 * A confirmation window that asks the player whether to pay to open a challenge dungeon reward
 * bag. Create builds the window from its prefab and stores the result callback and target floor.
 * Awake fills the labels and sets focus. The Start coroutine then fetches the player's money and
 * the reward box list, prices the opening and enables or greys out the open button. Pressing open
 * sends the pay request, hides the window and shows a message; on success it goes on to the reward
 * bag window, and the callback finally receives OK or Cancel before the window destroys itself.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;

public class ChallengeDungeonRewardOpenWindow : UiPanelControl
{
	//==============================================================================
	// 変数(readonly)
    //==============================================================================
	private readonly Color32 OFF_BUTTON_COLOR = new Color32( 81, 81, 81, 255 );

	//==============================================================================
	// 変数(SerializeField)
	//==============================================================================
	[SerializeField]		private UILabel			m_TitleLabel;				// タイトルラベル
	[SerializeField]		private UILabel			m_OpenButtonLabel;			// ボタンラベル
	[SerializeField]		private UILabel			m_CancelButtonLabel;		// キャンセルラベル
	[SerializeField]		private UILabel			m_MessageTextLabel;			// メッセージラベル
	[SerializeField]		private UILabel			m_OpenFeeLabel;				// 開封料ラべル
	[SerializeField]		private UILabel			m_OpenFeeTextLabel;			// 開封料テキストラベル
	[SerializeField]		private UILabel			m_PossessionLabel;			// 所持数
	[SerializeField]		private UILabel			m_PossessionTextLabel;		// 所持数テキストラベル
	[SerializeField]		private UILabel			m_PossessionShortageLabel;	// 所持数不足テキストラベル
	[SerializeField]		private GameObject		m_OpenButtonObj;			// 決定ボタンオブジェクト
	[SerializeField]		private UISlicedSprite	m_OpenButtonBack;			// 決定ボタン背景

	//==============================================================================
	// 変数
    //==============================================================================
	private ChallengeDungeonElement				m_CDElement	= null;
	/// <summary>
	/// Stays 0 until Start finishes, so the open button's state is only set after both server
	/// exchanges have returned.
	/// </summary>
	private int									m_OpenFee	= 0;		// 開封料
	private int									m_HaveMoney = 0;		// 所有金額
	/// <summary>
	/// Passed unchanged to the pay request and to the reward bag window.
	/// </summary>
	private int									m_ToFloorNo = 0;		// 対象挑戦ダンジョン階層

	private System.Action<GameConstants.WindowResult>	m_Result = null;

	/// <summary>
	/// Create.
	/// </summary>
	public static ChallengeDungeonRewardOpenWindow Create(	System.Action<GameConstants.WindowResult>	in_result
														,	int											in_floor_no
														)
	{
		// The prefab's component is returned before Awake has used these fields, so m_Result and
		// m_ToFloorNo are only read later, from click handlers and coroutines.
		ChallengeDungeonRewardOpenWindow ret = CommonApiBase.CreateUi( GameConstants.UI_ROOT_PATH, "Prefabs/Window/ChallengeDungeonRewardOpenWindow" ).GetComponent<ChallengeDungeonRewardOpenWindow>();
		ret.m_Result	 = in_result;
		ret.m_ToFloorNo	 = in_floor_no;

		return ret;
	}

	/// <summary>
	/// Awake.
	/// </summary>
	protected override void Awake()
	{
		base.Awake();

		m_TitleLabel.text				= StringTable.GetStringTable( StringTable.TableData.ST_CHALLENGE_DUNGEON_0068 );			// タイトル
		m_OpenButtonLabel.text			= StringTable.GetStringTable( StringTable.TableData.ST_CHALLENGE_DUNGEON_0069 );			// 開封
		m_CancelButtonLabel.text		= StringTable.GetStringTable( StringTable.TableData.ST_COMMON_0001 );						// キャンセル
		m_MessageTextLabel.text			= StringTable.GetStringTable( StringTable.TableData.ST_CHALLENGE_DUNGEON_0070 );			// 本当に開封しますか？
		m_OpenFeeTextLabel.text			= StringTable.GetStringTable( StringTable.TableData.ST_CHALLENGE_DUNGEON_0071 );			// バック開封料
		m_PossessionTextLabel.text		= StringTable.GetStringTable( StringTable.TableData.ST_CHALLENGE_DUNGEON_0072 );			// 現在の所持数
		m_PossessionShortageLabel.text	= StringTable.GetStringTable( StringTable.TableData.ST_CHALLENGE_DUNGEON_0073 );			// 所持数が足りません

		// Only the open button and the cancel button's parent object are registered as focus
		// targets.
		SetFocus();
	}

	/// <summary>
	/// Coroutine Start
	/// </summary>
	private IEnumerator Start()
	{
		// 持金額を取る
		CommonUtilBase.CreateConnectDialog();

		yield return NetManager.inst.ExchangePacket< ChrStatResponsePacket >
		(
			( ChrStatResponsePacket obj ) =>
			{
				PlayerController.inst.playerStatus.UpdateStatus( obj );
				// Kept so the fee can be compared with it once the reward info has also been
				// refreshed.
				m_HaveMoney = obj.inHaveMoney;
				m_PossessionLabel.text = m_HaveMoney + "cm";
			}
		,	new ChrStatRequestPacket()
		);

		// 挑戦ダンジョン報酬情報を更新
		yield return ChallengeDungeonRewardManager.inst.RewardInfoUpdate();

		// May be null; the loop below treats null as an empty list, which gives a fee of 0.
		ChallengeItemListResponse.BoxInfo[]	temp_info_list = ChallengeDungeonRewardManager.inst.RewardInfos;

		// 挑戦ダンジョンデータを取得
		m_CDElement		   = GlobalResources.GLOBAL_RESOURCES.challeDungeonData.Find( ChallengeDungeonRewardManager.inst.CDungeonNo ); 

		{
			// 開封済みの個数
			int		opened_count = 0;
			// Counts boxes already opened; the count, not the floor number, decides the price.
			foreach ( ChallengeItemListResponse.BoxInfo info in temp_info_list ?? new ChallengeItemListResponse.BoxInfo[ 0 ] )
			{
				// 開封済み
				if ( info.is_opened == true )
				{
					opened_count++;
				}
			}

			// 開封料を計算
			if ( opened_count > 0 )
			{
				// The first opened box costs the base fee. Each further opened box multiplies it
				// by open_fee_scale and floors the result. For example, base 100, scale 1.5 and 3
				// opened boxes gives 100, then 150, then 225.
				m_OpenFee		   = m_CDElement.open_fee;

				for ( int i = 1; i < opened_count; i++ )
				{
					// 開封料スケールを掛ける
					m_OpenFee = ( int )Mathf.Floor( m_OpenFee * m_CDElement.open_fee_scale );
				}
			}
			else
			{
				// With no opened boxes the opening is free, so the button is always enabled.
				m_OpenFee = 0;
			}
		}

		// 所持金額で開封ボタンの状態を設定
		if ( m_OpenFee <= m_HaveMoney )
		{
			m_OpenButtonBack.color				 = Color.white;
			m_OpenButtonLabel.color				 = Color.white;
			m_OpenFeeLabel.text					 = m_OpenFee + "cm";
			// Turning the collider on or off is what makes the button clickable or not; the
			// colours only show that state.
			m_OpenButtonObj.GetComponent< Collider >().enabled  = true;
			m_PossessionShortageLabel.enabled	= false;
		}
		else
		{
			m_OpenButtonBack.color				= OFF_BUTTON_COLOR;
			m_OpenButtonLabel.color				= OFF_BUTTON_COLOR;
			// Uses label colour markup so only the fee text is tinted, then switches back to white
			// for anything after it.
			m_OpenFeeLabel.text					= "[f70008]" + m_OpenFee + "cm[ffffff]";
			m_OpenButtonObj.GetComponent< Collider >().enabled = false;

			m_PossessionShortageLabel.enabled	= true;
		}

		CommonUtilBase.DeleteConnectDialog();
		
		yield break;
	}

	/// <summary>
	/// OpenTask
	/// </summary>
	private IEnumerator RewardOpenTask()
	{
		// Stays None if the callback never runs, which falls into the failure branch below.
		ServerApiResult	result = ServerApiResult.None;

		// サーバー通信開始
		CommonUtilBase.CreateConnectDialog();

		yield return CommonApi.ChallengeItemPayStart
		(
			( ServerApiResult arg1 ) =>
			{
				result = arg1;
			}
		,	m_ToFloorNo
		);

		// サーバー通信ダイアログを削除
		CommonUtilBase.DeleteConnectDialog();

		// 本ウィンドウを非表示
		gameObject.SetActive( false );

		if ( result == ServerApiResult.GAMEAPIRESULT_OK )
		{
			OkWindowExec ok_window = OkWindowExec.Create
			(
				( bool res ) =>
				{
				}
				,	StringTable.GetStringTable( StringTable.TableData.ST_CHALLENGE_DUNGEON_0068 )	// 挑戦ダンジョン報酬アイテムリスト開封
				, 	StringTable.GetStringTable( StringTable.TableData.ST_CHALLENGE_DUNGEON_0084 )
			);

			// OKウィンドウが閉じられるまで待つ
			while ( ok_window != null )
			{
				yield return null;
			}

			// 挑戦ダンジョン報酬リストウィンドウ描画
			ChallengeDungeonRewardBagWindow.Create
			(
				( GameConstants.WindowResult arg1 ) =>
				{
					if ( m_Result != null )
					{
						m_Result( GameConstants.WindowResult.OK );
					}
					Destroy( gameObject );
				}
			,	m_ToFloorNo
			);
		}
		else
		{
			OkWindowExec.Create
			(
				( bool res ) =>
				{
					if ( m_Result != null )
					{
						m_Result( GameConstants.WindowResult.Cancel );
					}
					// On failure the window is destroyed and Cancel is reported once the error
					// message is dismissed.
					Destroy( gameObject );
				}
				,	StringTable.GetStringTable( StringTable.TableData.ST_CHALLENGE_DUNGEON_0068 )	// 挑戦ダンジョン報酬アイテムリスト開封
				, 	StringTable.GetStringTable( StringTable.TableData.ST_CHALLENGE_DUNGEON_0085 )	// アイテムの開封に失敗しました
			);
		}

		yield break;
	}

	/// <summary>
	/// OnClick.
	/// </summary>
	public override void OnChildClick( GameObject component )
	{
		StartCoroutine( OnClickTask( component ) );
	}

	/// <summary>
	/// OnClickTask.
	/// </summary>
	private IEnumerator OnClickTask( GameObject component )
	{
		string nameWk = component.name;

		// キャンセル
		if ( nameWk == "CancelButton" )
		{
			m_Result( GameConstants.WindowResult.Cancel );
			Destroy( gameObject );

			yield break;
		}

		// 開封
		if ( nameWk == "OpenButton" )
		{
			// RewardOpenTask deactivates this window, and Unity halts coroutines owned by an
			// inactive object. That is why it is started through CommonUtilBase rather than this
			// component's own StartCoroutine.
			yield return CommonUtilBase.StartCoroutine( RewardOpenTask() );

			yield break;
		}
	}

	/// <summary>
	/// OnBackKey.
	/// </summary>
    public override void OnBackKey()
	{
		// オーバーレイUIが存在する場合
		if ( OverlayUiPanelControl.isExist )
		{
			return;
		}

		// 処理の振り分け
		m_Result( GameConstants.WindowResult.Cancel );
		Destroy( gameObject );
    }

	/// <summary>
	/// このウィンドウのフォーカスを設定
	/// </summary>
	private void SetFocus()
	{
		UIFocusableComponent.CreateAndSetFocus(	GetFocusObjList().ToArray(), UIFocusableComponent.OperationMode.NORMAL, this.gameObject );
	}

	/// <summary>
	/// このウィンドウのフォーカス対象を取得
	/// </summary>
	private List< GameObject > GetFocusObjList()
	{
		return new List< GameObject >()
		{
			m_OpenButtonObj
		,	m_CancelButtonLabel.transform.parent.gameObject
		};
	}
}
