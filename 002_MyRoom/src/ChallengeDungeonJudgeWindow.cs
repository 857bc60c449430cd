/*
 * Shows the challenge dungeon's expert judgement confirmation window and reports the player's
 * choice through a WindowResult callback. Create instantiates the prefab and calls Init, which
 * stores the callback, item UID and floor, and sets the texts by whether the judge item is held. A
 * button press runs OnClickTask. With the item held, it starts the judgement on the server using
 * the item UID. Without it, it opens a purchase dialog with the item number and floor. Every path
 * that closes the window calls the stored callback and then destroys the object.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// 挑戦ダンジョンのエキスパート判定ウィンドウ.
/// </summary>
public class ChallengeDungeonJudgeWindow : UiPanelControl
{
	[SerializeField]
	private UILabel m_TitleLabel = null;

	[SerializeField]
	private UILabel m_MessageLabel = null;

	[SerializeField]
	private UILabel m_ConfirmationLabel = null;

	[SerializeField]
	private UILabel m_JudgeButtonLabel = null;

	[SerializeField]
	private UILabel m_CancelButtonLabel = null;

	[SerializeField]
	private GameObject m_JudgeButtonObject = null;

	/// <summary>特報アイテムの所持可否</summary>
	private bool m_IsJudgeItemPossession = false;

	/// <summary>判定アイテム基本情報</summary>
	private ItemElement m_JudgeItemEle = null;

	/// <summary>判定アイテムUID</summary>
	private long m_JudgeItemUID;

	/// <summary>遷移する階層番号</summary>
	private int	m_ToFloorNo;

	/// <summary>ウィンドウのコールバック</summary>
	private Action<GameConstants.WindowResult> m_Result;

	/// <summary>
	/// Create this instance.
	/// </summary>
	/// <returns>ウィンドウのゲームオブジェクト</returns>
	/// <param name="in_result">ウィンドウの結果.</param>
	/// <param name="in_jItemPossession">判定アイテムの所持可否.</param>
	/// <param name="in_judgeEle">判定アイテム基本情報.</param>
	/// <param name="in_jItemUID">判定アイテムUID.</param>
	/// <param name="in_floor_id">挑戦ダンジョンの階層.</param>
	public static ChallengeDungeonJudgeWindow Create(
		Action<GameConstants.WindowResult> in_result,
		bool in_jItemPossession,
		ItemElement in_judgeEle,
		long in_jItemUID,
		int in_floor_id
	)
	{
		// Unity runs Awake during instantiation when the prefab is active, so focus is set up
		// before Init fills in the labels.
		GameObject panel = CommonApiBase.CreateUi(
			GameConstants.UI_ROOT_PATH,
			"challenge_dungeon_judge_window"
		);
		ChallengeDungeonJudgeWindow window = panel.GetComponent<ChallengeDungeonJudgeWindow>();
		// Init must follow creation at once, because the callback it stores is what every closing
		// path calls.
		window.Init(
			in_result,
			in_jItemPossession,
			in_judgeEle,
			in_jItemUID,
			in_floor_id
		);
		return window;
	}

	/// <summary>初期化.</summary>
	protected override void Awake()
	{
		base.Awake();
		// Focus needs only the button label references wired in the prefab, so it can be set
		// before Init runs.
		this.SetFocus();
	}

	/// <summary>
	/// 初期化.
	/// </summary>
	/// <param name="_in_result">ウィンドウの結果.</param>
	/// <param name="_in_jItemPossession">判定アイテムの所持可否.</param>
	/// <param name="_in_judgeEle">判定アイテム基本情報.</param>
	/// <param name="_in_jItemUID">判定アイテムUID.</param>
	/// <param name="_in_floor_id">遷移する階層番号.</param>
	private void Init(
		Action<GameConstants.WindowResult> _in_result,
		bool _in_jItemPossession,
		ItemElement _in_judgeEle,
		long _in_jItemUID,
		int _in_floor_id
	)
	{
		// The callback is stored first so that the error branch below can already report through
		// it.
		this.m_Result = _in_result;

		// 特報アイテムの所持.
		this.m_IsJudgeItemPossession = _in_jItemPossession;

		// テキスト.
		this.m_TitleLabel.text = StringTable.GetStringTable(StringTable.TableData.DUNGEON071);
		this.m_MessageLabel.text = StringTable.GetStringTable(StringTable.TableData.DUNGEON075);

		// ボタン文言.
		this.m_CancelButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.WORD0002);

		// 判定アイテム情報.
		this.m_JudgeItemEle = _in_judgeEle;
		this.m_JudgeItemUID = _in_jItemUID;

		// 遷移する階層番号
		this.m_ToFloorNo = _in_floor_id;

		// エラー
		if ( this.m_JudgeItemEle == null )
		{
			// With no item element, an error message is shown instead. When it closes, the window
			// reports OK and destroys itself. The confirmation and judge button labels are left
			// unset.
			OkWindowExec.Create(
				(bool res) =>
				{
					this.m_Result(GameConstants.WindowResult.OK);
					GameObject.Destroy(gameObject);
				},
				StringTable.ErrorUI1,
				StringTable.ErrorUI2
			);
			return;
		}

		// A held item gets judgement-start wording on the judge button. Otherwise the button and
		// confirmation text point toward getting the item.
		if (this.m_IsJudgeItemPossession)
		{
			// テキスト.
			this.m_ConfirmationLabel.text = string.Format(
				StringTable.GetStringTable(StringTable.TableData.DUNGEON076),
				this.m_JudgeItemEle.jpName
				);
			this.m_JudgeButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.DUNGEON071);
		}
		else
		{
			// テキスト.
			this.m_ConfirmationLabel.text = string.Format(
				StringTable.GetStringTable(StringTable.TableData.DUNGEON077),
				this.m_JudgeItemEle.jpName
				);
			this.m_JudgeButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.DUNGEON074);
		}
	}

	/// <summary>タッチ直後に呼ばれるイベント.</summary>
	/// <param name="component">押したボタンオブジェクト.</param>
	public override void OnChildClick(GameObject component)
	{
		// A coroutine is used so the server call in OnClickTask can be awaited across frames
		// without blocking input handling.
		this.StartCoroutine(this.OnClickTask(component));
	}

	private IEnumerator OnClickTask(GameObject component)
	{
		// Buttons are told apart only by GameObject name. A name other than OKButton or
		// CancelButton does nothing.
		string buttonName = component.name;

		// 決定ボタン.
		if ( buttonName == "OKButton" )
		{
			// 特報アイテムを所持している.
			if ( this.m_IsJudgeItemPossession )
			{
				// Starts as None so that if the callback never runs, the failure branch is taken.
				ServerApiResult result = ServerApiResult.None;
				// エキスパート判定を開始.
				yield return CommonApi.ChallengeItemExpertStart(
					(arg1) => { result = arg1; },
					this.m_JudgeItemUID
				);

				// The window is hidden rather than destroyed, because the result message's
				// callback still needs this object to call m_Result and destroy it.
				this.gameObject.SetActive(false);

				// A judge the server accepted (OK) is told and reports YES to the caller once the
				// message closes; every other result is told as a failure and reports CANCEL.
				if ( result == ServerApiResult.GAMEAPIRESULT_OK )
				{
					OkWindowExec.Create(
						(bool res) =>
						{
							this.m_Result(GameConstants.WindowResult.YES);
							GameObject.Destroy(gameObject);
						},
						StringTable.GetStringTable(StringTable.TableData.DUNGEON089),
						StringTable.GetStringTable(StringTable.TableData.DUNGEON090)
					);
				}
				else
				{
					OkWindowExec.Create(
						(bool res) =>
						{
							this.m_Result(GameConstants.WindowResult.Cancel);
							GameObject.Destroy(gameObject);
						},
						StringTable.GetStringTable(StringTable.TableData.DUNGEON091),
						StringTable.GetStringTable(StringTable.TableData.DUNGEON092)
					);
				}
			}
			// 特報アイテムを所持していない.
			else
			{
				// Hiding keeps the window alive so a cancelled purchase can bring it back.
				this.gameObject.SetActive(false);
				ChallengeDungeonJudgeItemBuyDialog.Create(
					(GameConstants.WindowResult res) =>
					{
						// YES from the purchase dialog is passed on as YES. Cancel re-shows this
						// window so the player can choose again. Any other result closes it and
						// reports OK.
						switch ( res )
						{
						case GameConstants.WindowResult.YES:
							this.m_Result(GameConstants.WindowResult.YES);
							GameObject.Destroy(gameObject);
							break;
						case GameConstants.WindowResult.Cancel:
							this.gameObject.SetActive(true);
							break;
						default:
							this.m_Result(GameConstants.WindowResult.OK);
							GameObject.Destroy(gameObject);
							break;
						}
				},
					this.m_JudgeItemEle.itemNo,
					this.m_ToFloorNo
				);
			}

			yield break;
		}

		// キャンセルボタン.
		if ( buttonName == "CancelButton" )
		{
			// Cancel reports at once with no server call.
			this.m_Result(GameConstants.WindowResult.Cancel);
			GameObject.Destroy(gameObject);
			
			yield break;
		}
	}

	/// <summary>
	/// Backキー処理.
	/// </summary>
	public override void OnBackKey()
	{
		// 他のダイアログが表示中は処理を行わない
		if (OverlayUiPanelControl.isExist)
		{
			// While another overlay dialog exists, the back key is ignored, so this window is not
			// closed behind it.
			return;
		}

		this.m_Result(GameConstants.WindowResult.Cancel);
		GameObject.Destroy(gameObject);
	}

	/// <summary>PAD操作用フォーカスを設定する.</summary>
	private void SetFocus()
	{
		// Horizontal mode lets a pad move between the two buttons in list order.
		UIFocusableComponent.CreateAndSetFocus(
			this.GetFocusObjList().ToArray(),
			UIFocusableComponent.OperationMode.HORIZONTAL,
			this.gameObject
		);
	}

	/// <summary>フォーカスオブジェクトリストを返す.</summary>
	/// <returns>フォーカスオブジェクトリスト</returns>
	private List<GameObject> GetFocusObjList()
	{
		// フォーカスオブジェクトリストを作る.
		List<GameObject> list = new List<GameObject>();
		// Each button is the parent of its label. Adding the judge button before the cancel button
		// fixes their left-to-right focus order.
		list.Add(this.m_JudgeButtonLabel.transform.parent.gameObject);
		list.Add(this.m_CancelButtonLabel.transform.parent.gameObject);

		return list;
	}
}
