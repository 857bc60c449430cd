/*
 * Confirms use of a purchased item and carries it out through three server calls. Init fills the
 * labels, icon and frame from the item data found by product_item_id. Pressing the button runs
 * JudgeItemUseTask while a connect dialog is shown. That task finds a system mail carrying the
 * item, claims it, finds the item in the bag, and calls the use API. m_Result reports OK only when
 * that API succeeds. The window is destroyed after the player dismisses the result dialog.
 * isExecuting stops a new run from starting while one is in progress.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


public class ChallengeDungeonJudgeItemBuyEnterWindow : UiPanelControl {

	[SerializeField]
	private UILabel	m_TitleLabel;			// タイトル文字
	[SerializeField]
	private UILabel	m_EnterButtonLabel;		// 購入ボタン文字
	[SerializeField]
	private UILabel	m_TextLabel;			// 確認テキスト
	[SerializeField]
	private UILabel	m_BuyItemNameLabel;		// 購入アイテム名
	[SerializeField]
	private UISprite	m_BuyItemIconTexture;	// 購入アイテム情報、アイコン
	[SerializeField]
	private UISprite	m_BuyItemFrameTexture;	// 購入アイテム情報、アイテムのフレーム情報

	// 現在選択中の購入対象情報
	private ItemElement m_Element;
	private int m_ProductId;
	private int m_FloorNo;

	public System.Action<GameConstants.WindowResult> m_Result;

	/// <summary>
	/// True while OnClickTask is running, so a second click or back key during the server calls
	/// does nothing.
	/// </summary>
	private bool isExecuting { get; set; }

	/// <summary>
	/// 作成
	/// </summary>
	public static ChallengeDungeonJudgeItemBuyEnterWindow Create(System.Action<GameConstants.WindowResult> res, int product_id, int product_item_id, int in_FloorNo)
	{
		var window = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "ChallengeDungeonJudgeItemBuyEnterWindow").GetComponent<ChallengeDungeonJudgeItemBuyEnterWindow>();
		window.Init(res, product_id, product_item_id, in_FloorNo);

		return window;
	}

	protected override void Awake()
	{
		base.Awake();
		// Uses only the serialized button reference, so it does not depend on values set later by
		// Init.
		this.SetFocus();
	}

	private void Init(System.Action<GameConstants.WindowResult> res, int product_id, int product_item_id, int in_FloorNo)
	{
		m_Result = res;

		m_FloorNo = in_FloorNo;

		// テキスト情報の表示
		m_TitleLabel.text = StringTable.GetStringTable(StringTable.TableData.CHALLENGE_DUNGEON_UI_KEY_025_04);
		m_EnterButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.MENU_BUTTON_ENTER_TEXT);

		m_ProductId = product_id;
		// The element found here gives the name and icon, and its itemNo is later used to match
		// both the mail and the bag entry.
		m_Element = GlobalResources.GLOBAL_RESOURCES.itemData.find(product_item_id);
		// The quantity is always 1, so the label reads the item name, then "×", then the
		// DEFAULT_N_HAVE text formatted with 1.
		m_BuyItemNameLabel.text = m_Element.jpName + "×" + string.Format(StringTable.GetStringTable(StringTable.TableData.DEFAULT_N_HAVE), 1);

		AtlasResources.inst.SetItemSpriteAtlas(m_BuyItemIconTexture, m_Element.iconPath);
		m_BuyItemFrameTexture.atlas = m_BuyItemIconTexture.atlas;

		// Weapons and armor get the Set2 frame; every other kind gets Set1.
		if (m_Element.itemKind == (int)ItemElementBase.NewItemKind.WEAPON || m_Element.itemKind == (int)ItemElementBase.NewItemKind.ARMOR)
		{
			m_BuyItemFrameTexture.spriteName = "ItemIconFrame_Set2";
		}
		else
		{
			m_BuyItemFrameTexture.spriteName = "ItemIconFrame_Set1";
		}

		m_TextLabel.text = StringTable.GetStringTable(StringTable.TableData.CHALLENGE_DUNGEON_UI_KEY_026_04);

		this.transform.localPosition = new Vector3(0.0f, 0.0f, -5.0f);
	}

	/// <summary>
	/// タスク ジャッジ使用タスク実行中
	/// </summary>
	IEnumerator JudgeItemUseTask()
	{
		CommonUtilBase.CreateConnectDialog();

		System.Nullable<MailInfo> mailInfo = null;
		System.Nullable<InventoryListResponsePacket.Bag> item = null;

		ServerApiResult result;

		// メール内の購入アイテム確認
		{
			// Keeps the first system mail that has at least one attached item with a matching item
			// number; break stops at that first match.
			yield return CommonApi.MailLoadListStart(
				dst =>
				{
					foreach(var one in dst)
					{
						if(one.appended_item_count > 0 && (one.appended_item_no == m_Element.itemNo))
						{
							mailInfo = one;
							break;
						}
					}
				},
				MailGroup.SYSTEM);

			// If no mail matches, the connect dialog is closed and an error is shown. Cancel is
			// reported only after the player dismisses it.
			if(!mailInfo.HasValue)
			{
				CommonUtilBase.DeleteConnectDialog();

				OkWindowExec.Create(res =>
				{
					m_Result(GameConstants.WindowResult.Cancel);
					GameObject.Destroy(this.gameObject);
				},
				StringTable.GetStringTable(StringTable.TableData.CHALLENGE_DUNGEON_UI_KEY_025_08),
				StringTable.GetStringTable(StringTable.TableData.CHALLENGE_DUNGEON_UI_KEY_025_09),
				true, false);

				yield break;
			}
		}

		// メール受け取り
		yield return CommonApi.MailGainItemStart(res =>
			{
				// 結果受け取る必要なし
			}, MailGroup.SYSTEM, mailInfo.Value.mail_no, 1);

		// アイテム情報取得チェック
		{
			// Takes the first bag entry with the same item number; its itemUniqueNo identifies the
			// item for the use API.
			yield return CommonApi.GetInventoryItemListStart(obj =>
			{
				foreach(var one in obj.inBag)
				{
					if (one.itemNo == m_Element.itemNo)
					{
						item = one;
						break;
					}
				}
			});

			if (!item.HasValue)
			{
				CommonUtilBase.DeleteConnectDialog();

				OkWindowExec.Create(res =>
				{
					m_Result(GameConstants.WindowResult.Cancel);
					GameObject.Destroy(this.gameObject);
				},
				StringTable.GetStringTable(StringTable.TableData.CHALLENGE_DUNGEON_UI_KEY_025_08),
				StringTable.GetStringTable(StringTable.TableData.CHALLENGE_DUNGEON_UI_KEY_025_09),
				true, false);

				yield break;
			}
		}

		// API:アイテム使用
		result = ServerApiResult.None;

		yield return CommonApi.ChallengeItemExpertStart(arg1 => result = arg1, item.Value.itemUniqueNo);

		CommonUtilBase.DeleteConnectDialog();

		// The window is hidden behind the result dialog; it is destroyed only in that dialog's
		// callback.
		this.gameObject.SetActive(false);

		if (result == ServerApiResult.GAMEAPIRESULT_OK)
		{
			OkWindowExec.Create(res =>
			{
				m_Result(GameConstants.WindowResult.OK);
				GameObject.Destroy(this.gameObject);
			},
				StringTable.GetStringTable(StringTable.TableData.CHALLENGE_DUNGEON_UI_KEY_025_06),
				StringTable.GetStringTable(StringTable.TableData.CHALLENGE_DUNGEON_UI_KEY_025_07));
		}
		else
		{
			OkWindowExec.Create(res =>
			{
				m_Result(GameConstants.WindowResult.Cancel);
				GameObject.Destroy(this.gameObject);
			},
				StringTable.GetStringTable(StringTable.TableData.CHALLENGE_DUNGEON_UI_KEY_025_08),
				StringTable.GetStringTable(StringTable.TableData.CHALLENGE_DUNGEON_UI_KEY_025_09));
		}
	}

	public override void OnChildClick(GameObject component)
	{
		this.StartCoroutine(this.OnClickTask(component));
	}

	protected virtual IEnumerator OnClickTask(GameObject component)
	{
		// 通信中でなければボタン操作が効く
		if (!this.isExecuting)
		{
			this.isExecuting = true;

			// ジャッジアイテム使用
			if (component.name == "BtnJudgeItem")
			{
				// Yielding the nested coroutine waits for the whole sequence to finish, so
				// isExecuting stays true until then.
				yield return this.JudgeItemUseTask();
			}

			this.isExecuting = false;
		}
	}

	public override void OnBackKey()
	{
		// Passes the button two levels above the enter label, the same object SetFocus registers.
		// OnClickTask acts on it only if that object is named BtnJudgeItem.
		this.StartCoroutine(this.OnClickTask(m_EnterButtonLabel.transform.parent.parent.gameObject));
	}

	/// <summary>
	/// フォーカスを設定する
	/// </summary>
	private void SetFocus()
	{
		List<GameObject> focusList = new List<GameObject>();

		// OKボタン
		focusList.Add(m_EnterButtonLabel.transform.parent.parent.gameObject);

		// 画面に配置されているコンポーネントをフォーカスとして設定する
		UIFocusableComponent.CreateAndSetFocus(focusList.ToArray(), UIFocusableComponent.OperationMode.VERTICAL, this.gameObject);
	}
}
