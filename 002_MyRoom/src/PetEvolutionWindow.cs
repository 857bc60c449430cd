/*
 * Shows a pet's evolution screen and sends the evolve request. Create builds the UI and calls
 * Init, which stores the pet and its element, then starts a coroutine that loads bag items, garage
 * items and money in sequence and prepares the status window. It then lists each required item
 * next to the combined held count. The evolve button is enabled only when the pet is at max level
 * and no required item is short. A successful evolve hides this window and opens a status window
 * whose confirmation reports OK to the caller and destroys both windows; Back, by button or key,
 * reports Back and destroys this one.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// ペット進化ウィンドウ
/// </summary>
public class PetEvolutionWindow : UiPanelControl
{
	//--------------------------------------
	// ローカル変数
	//--------------------------------------
	/// <summary>タイトルラベル</summary>
	[SerializeField]
	private UILabel m_TitleLabel;
	/// <summary>戻るボタンのラベル</summary>
	[SerializeField]
	private UILabel m_BackButtonLabel;
	/// <summary>進化ペットテキストラベル</summary>
	[SerializeField]
	private UILabel m_EvoPetTextLabel;
	/// <summary>必要アイテム確認テキストラベル</summary>
	[SerializeField]
	private UILabel m_NeedItemTextLabel;
	/// <summary>金額テキストラベル</summary>
	[SerializeField]
	private UILabel m_CostTextLabel;
	/// <summary>金額ラベル</summary>
	[SerializeField]
	private UILabel m_CostLabel;
	/// <summary>所持金テキストラベル</summary>
	[SerializeField]
	private UILabel m_MoneyTextLabel;
	/// <summary>所持金額ラベル</summary>
	[SerializeField]
	private UILabel m_MoneyLabel;
	/// <summary>所持数ラベル</summary>
	[SerializeField]
	private UILabel m_ItemNumLabel;
	/// <summary>進化ボタンオブジェクト</summary>
	[SerializeField]
	private GameObject m_EvoButtonObj;
	/// <summary>進化ボタン背景</summary>
	[SerializeField]
	private UISprite m_EvoButtonBack;
	/// <summary>進化ペットバー</summary>
	[SerializeField]
	private PetBar m_EvoPetBar;
	/// <summary>ペットステータスウィンドウ</summary>
	[SerializeField]
	private PetStatusWindow m_StatusWindow;
	/// <summary>必要アイテム説明付きアイテムボタン</summary>
	[SerializeField]
	private ItemDescPanel m_NeedItemDescPanel;
	/// <summary>
	/// Grey tint put on the evolve button background and OK label while evolving is not allowed;
	/// Color.white restores them.
	/// </summary>
	private readonly Color32 BUTTON_OFF_COLOR = new Color32(121, 121, 121, 255);

	/// <summary>選択ペットデータ</summary>
	private PetData m_SelectPetData;
	/// <summary>選択ペット要素</summary>
	private PetsElement m_SelectPetEle;
	/// <summary>サーバーよりもらったアイテム</summary>
	private InventoryListResponsePacket.Bag[] m_ItemBags;
	/// <summary>ガレージのアイテム</summary>
	private InventoryListResponsePacket.Bag[] m_GarageItems;

	/// <summary>コールバック用参照</summary>
	private Action<GameConstants.WindowResult> m_Result;
	/// <summary>移動コンポーネント参照</summary>
	private UIFocusableComponent m_FocusCom;
	/// <summary>
	/// True while an evolve request is in flight, so further evolve clicks exit at once until
	/// PetEvolveStart has been yielded.
	/// </summary>
	private bool m_IsClick;

	
	/// <summary>
	/// 作成
	/// </summary>
	/// <param name="result">戻るコールバック</param>
	/// <param name="data">ペットデータ</param>
	/// <param name="ele">ペット要素データ</param>
	/// <returns>成功</returns>
	public static PetEvolutionWindow Create(Action<GameConstants.WindowResult> result, PetData data, PetsElement ele)
	{
		// Init runs right after the component is fetched, so the caller gets a window whose data
		// loading has already started.
		PetEvolutionWindow inst = (CommonApiBase.CreateUi
		(Module.gxl<string>(3341118687u), Module.gxl<string>(3084083820u))).GetComponent<PetEvolutionWindow>();
		inst.Init(result, data, ele);
		return inst;
	}

	/// <summary>
	/// 初期化
	/// </summary>
	/// <param name="result">戻るコールバック</param>
	/// <param name="data">ペットデータ</param>
	/// <param name="ele">ペット要素データ</param>
	private void Init(Action<GameConstants.WindowResult> result, PetData data, PetsElement ele)
	{
		m_Result = result;
		m_SelectPetData = data;                  // ペットデータ保存
		m_SelectPetEle = ele;
		// The cost comes from the pet element alone, so it is shown before any server data
		// arrives.
		m_CostLabel.text = string.Format(Module.gxp<string>(289629651u), m_SelectPetEle.evo_cost);
		m_EvoPetBar.PetData = data;
		// Starts the coroutine overload of Init; everything after this fills in asynchronously
		// after Create has returned.
		StartCoroutine(Init());
	}

	/// <summary>
	/// 内部初期化
	/// </summary>
	/// <returns>コルーチン</returns>
	IEnumerator Init()
	{
		// One connect dialog covers all three requests and the status window setup; it is removed
		// only after each of them has been yielded.
		CommonUtilBase.CreateConnectDialog();
		// データ取得通信
		yield return CommonApi.GetInventoryItemListStart((InventoryListResponsePacket obj) =>
		{
			// Only the bag part of the response is kept; GetPossessionNum reads both this and
			// m_GarageItems, so both requests must complete before the item loop.
			m_ItemBags = obj.inBag;
		});

		yield return CommonApi.ListupGarageStart((InventoryListResponsePacket.Bag[] arg1, int arg2) =>
		{
			m_GarageItems = arg1;
		});

		// 所持金更新
		yield return CommonApi.GetCharaStatusStart((ChrStatResponsePacket resPacket) =>
		{
			m_MoneyLabel.text = string.Format(Module.gxo<string>(2565488214u), resPacket.inHaveMoney);
		});

		// Set when any listed item is held in smaller numbers than needed; together with the level
		// check it decides the button state.
		bool isShortage = false;
		yield return m_StatusWindow.Init((string arg1) => { }, m_SelectPetData, m_SelectPetEle);
		CommonUtilBase.DeleteConnectDialog();

		// 必要アイテムの表示
		foreach (PetsElement.PetEvoItemInfo info in m_SelectPetEle.evo_items)
		{
			// Entries with a non-positive item number or need count are neither shown nor able to
			// cause a shortage.
			if (info.evo_item_no <= 0 || info.need_cnt <= 0)
			{
				continue;
			}
			// Items missing from the item master data are skipped the same way.
			ItemElement itemEle = GlobalResources.GLOBAL_RESOURCES.itemData.find(info.evo_item_no);
			if (itemEle == null)
			{
				continue;
			}
			int possession = GetPossessionNum(itemEle.itemNo);
			// The description's line count before appending, read from relativeSize.y, so the
			// growth caused by this entry can be measured.
			int prevLines = Mathf.FloorToInt(m_NeedItemDescPanel.Desc.relativeSize.y);
			// Both branches append entries of the same shape with different surrounding strings;
			// only the short branch sets isShortage. For example, need 3 while holding 1 in the
			// bag and 1 in the garage gives 2 < 3, a shortage.
			if (possession >= info.need_cnt)
			{
				m_NeedItemDescPanel.Desc.text = m_NeedItemDescPanel.Desc.text + Module.gxo<string>(420139218u) + itemEle.jpName + Module.gxo<string>(2204322407u) + info.need_cnt + Module.gxl<string>(636078490u);
				m_ItemNumLabel.text = m_ItemNumLabel.text + Module.gxp<string>(4097301031u) + possession + Module.gxn<string>(4258195577u);
			}
			else
			{
				m_NeedItemDescPanel.Desc.text = m_NeedItemDescPanel.Desc.text + Module.gxn<string>(3448141265u) + itemEle.jpName + Module.gxl<string>(18416406u) + info.need_cnt + Module.gxp<string>(4064885436u);
				m_ItemNumLabel.text = m_ItemNumLabel.text + Module.gxo<string>(1027774635u) + possession + Module.gxo<string>(913527427u);
				isShortage = true;
			}
			// 説明が複数行になった分、個数表示の行を揃える
			int addLines = Mathf.FloorToInt(m_NeedItemDescPanel.Desc.relativeSize.y) - prevLines;
			// Pads the count label with addLines − 1 copies of the string that ends each
			// description entry. If the entry added 1 line there is no padding; if it added 3
			// lines, two copies are appended.
			for (int j = 0; j < addLines - 1; j++)
			{
				m_ItemNumLabel.text = m_ItemNumLabel.text + Module.gxl<string>(636078490u);
			}
		}

		// 進化ボタンの状態更新
		if (m_SelectPetData.st_lv >= m_SelectPetEle.max_lv)
		{
			if (!isShortage)
			{
				m_StatusWindow.TextLabel.text = StringTable.GetStringTable(StringTable.TableData.PET_EVO_10);
				m_EvoButtonObj.GetComponent<Collider>().enabled = true;
				m_EvoButtonBack.color = Color.white;
				m_StatusWindow.OkButtonLabel.color = Color.white;
			}
			else
			{
				m_StatusWindow.TextLabel.text = Module.gxo<string>(1027774635u) + StringTable.GetStringTable(StringTable.TableData.PET_EVO_11);
				m_EvoButtonObj.GetComponent<Collider>().enabled = false;
				m_EvoButtonBack.color = BUTTON_OFF_COLOR;
				m_StatusWindow.OkButtonLabel.color = BUTTON_OFF_COLOR;
			}
		}
		else
		{
			m_StatusWindow.TextLabel.text = Module.gxn<string>(3448141265u) + StringTable.GetStringTable(StringTable.TableData.PET_EVO_12);
			m_EvoButtonObj.GetComponent<Collider>().enabled = false;
			m_EvoButtonBack.color = BUTTON_OFF_COLOR;
			m_StatusWindow.OkButtonLabel.color = BUTTON_OFF_COLOR;
		}
	}

	protected override void Awake()
	{
		m_TitleLabel.text = StringTable.GetStringTable(StringTable.TableData.PET_EVO_02);
		// The panel's input event is routed to BackEvent.
		inputEvent += () =>
		{
			BackEvent();
		};
		m_BackButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.BACK);
		// Only direct children are passed to AddRedirectComponentToChild; deeper descendants are
		// not visited here.
		for (int i = 0; i < transform.childCount; i++)
		{
			AddRedirectComponentToChild(transform.GetChild(i).gameObject);
		}
		m_NeedItemTextLabel.text = StringTable.GetStringTable(StringTable.TableData.PET_EVO_05);
		m_EvoPetTextLabel.text = StringTable.GetStringTable(StringTable.TableData.PET_EVO_04);
		m_CostTextLabel.text = StringTable.GetStringTable(StringTable.TableData.PET_EVO_06);
		m_MoneyTextLabel.text = StringTable.GetStringTable(StringTable.TableData.PET_EVO_08);
		m_StatusWindow.TitleLabel.text = StringTable.GetStringTable(StringTable.TableData.PET_EVO_09);
		m_StatusWindow.OkButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.PET_EVO_29);

		m_IsClick = false;
		// Builds focus navigation from the item panel, back button and status window objects.
		SetFocus();
	}

	/// <summary>
	/// 所持アイテム数の取得
	/// </summary>
	/// <param name="item_no">取得したいアイテム番号</param>
	/// <returns>数</returns>
	private int GetPossessionNum(int item_no)
	{
		// Adds up every matching stack in the bag and then in the garage, so an item split over
		// several stacks counts in full. Both arrays must already be set by the Init coroutine.
		int ret = 0;
		for (int i = 0; i < m_ItemBags.Length; ++i)
		{
			InventoryListResponsePacket.Bag bag = m_ItemBags[i];
			if (item_no == bag.itemNo)
			{
				ret += bag.itemCount;
			}
		}
		for (int i = 0; i < m_GarageItems.Length; ++i)
		{
			InventoryListResponsePacket.Bag bag = m_GarageItems[i];
			if (item_no == bag.itemNo)
			{
				ret += bag.itemCount;
			}
		}
		return ret;
	}

	/// <summary>
	/// 子のクリックイベント
	/// </summary>
	/// <param name="component">クリックされたコンポーネント</param>
	public override void OnChildClick(GameObject component)
	{
		// Click handling runs as a coroutine because the evolve request is yielded.
		StartCoroutine(OnClickTask(component));
	}

	IEnumerator OnClickTask(GameObject component)
	{
		string _click_name = component.name;

		// Buttons are told apart by the clicked GameObject's name.
		if (_click_name == Module.gxo<string>(2154264422u))   // 進化ボタン
		{
			if (m_IsClick)
			{
				yield break;
			}
			m_IsClick = true;
			CommonUtilBase.CreateConnectDialog();
			// The result callback runs inside this yield, with the pet's uid sent as the request
			// argument.
			yield return CommonApi.PetEvolveStart((ServerApiResult res) => {

				CommonUtilBase.DeleteConnectDialog();
				if (res == ServerApiResult.GAMEAPIRESULT_OK)    // 成功
				{
					// ステータスウィンドウに切り替え
					PetStatusWindow state = null;
					// state is declared before assignment so the callback can destroy the window
					// that Create returns.
					state = PetStatusWindow.Create((action) =>
					{
						// Only this action string finishes the flow; any other action from the
						// status window is ignored.
						if (action == Module.gxp<string>(2065372837u))
						{
                            m_Result.Invoke(GameConstants.WindowResult.OK);
                            Destroy(state.gameObject);
                            // The player's pet controller is rebuilt with the evolved element only
                            // when the status window loaded it, the pet is in taking mode 0 and it
                            // belongs to the current field player.
                            if (m_SelectPetData.taking_mode == 0)
                            {
                                if (state.SelectPetEle != null && m_SelectPetData.taking_character_no == PlayerController.inst.fieldPlayer.playerNo)
                                {
                                    PlayerController.inst.PetCtrl.Init(PlayerController.inst, state.SelectPetEle);
                                }
                            }
                            Destroy(gameObject);

							// Runs after this window's Destroy call; the taking request is sent
							// only if the status window loaded the element, and its result is
							// ignored.
							if (state.SelectPetEle != null)
							{
								CommonApi.PetChangeTakingStart((ServerApiResult result) => { }, m_SelectPetData.pet_uid, true);		// 選択したペットを連れ歩きに設定
							}
						}
					});
					state.OkButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.COMMON_OK);
					state.TextLabel.text = StringTable.GetStringTable(StringTable.TableData.PET_EVO_31);
					// Centres OK at x 0 and hides cancel and feed, leaving a single confirmation
					// button.
					UIExtension.SetLocalPosX(state.OkButtonLabel.transform.parent, 0f);
					state.CancelButtonLabel.transform.parent.gameObject.SetActive(false);
					state.ToFeedButtonObj.SetActive(false);
					state.SetFocus();
					// Loads the evolved pet by uid; the SelectPetEle checks in the callback depend
					// on what this loads.
					state.GetPetInfo(m_SelectPetData.pet_uid);
					EffectManager.inst.StartEvolvedEffect();
					// Hidden rather than destroyed, so this window stays until the status window's
					// callback destroys it.
					gameObject.SetActive(false);
				}
				else
				{
					// FAIL shows the common error text; any other non-OK result shows PET_EVO_28.
					if (res == ServerApiResult.GAMEAPIRESULT_FAIL)
					{
						OkWindowExec.Create(
							(isOk) => { }, StringTable.GetStringTable(StringTable.TableData.PET_EVO_07),
							StringTable.GetStringTable(StringTable.TableData.COMMON_NORMAL_ERROR)
						);
					}
					else
					{
						OkWindowExec.Create(
							(isOk) => { }, StringTable.GetStringTable(StringTable.TableData.PET_EVO_07),
							StringTable.GetStringTable(StringTable.TableData.PET_EVO_28)
						);
					}
				}
			}, m_SelectPetData.pet_uid);
			// Cleared after the request whatever the outcome, so evolve can be clicked again after
			// a failure.
			m_IsClick = false;
		}
		else if (_click_name == Module.gxn<string>(2399364235u))  // 戻るボタン
		{
			// Back from the button does the same as the back key but without the overlay check.
			m_Result(GameConstants.WindowResult.Back);
			Destroy(gameObject);
		}
	}

	/// <summary>
	/// 戻るボタンの処理
	/// </summary>
	public override void OnBackKey()
	{
		if (OverlayUiPanelControl.isExist)
		{
			// The back key is ignored while an overlay dialog exists.
			return;                 // ダイアログが開いている場合は処理を行わない
		}
		m_Result(GameConstants.WindowResult.Back);
		Destroy(gameObject);
	}

	/// <summary>
	/// 移動コンポーネントのフォーカス状態を作成して移動をセットする
	/// </summary>
	private void SetFocus()
	{
		m_FocusCom = UIFocusableComponent.CreateAndSetFocus(GetFocusObjList().ToArray(), UIFocusableComponent.OperationMode.NORMAL, this.gameObject);
		// The cancel key moves focus to the back button instead of closing the window.
		m_FocusCom.onCancelKeyAction = () =>
		{
			m_FocusCom.SelectObject(m_BackButtonLabel.transform.parent.gameObject, false);
		};
	}

	/// <summary>
	/// 移動に対応したゲームオブジェクトをリストに保存して返す
	/// </summary>
	/// <returns>ゲームオブジェクトリスト</returns>
	private List<GameObject> GetFocusObjList()
	{
		// Focus order is item panel objects, then the back button, then the status window's
		// objects.
		List<GameObject> ret = new List<GameObject>();
		ret.AddRange(m_NeedItemDescPanel.GetFocusObjList());
		ret.Add(m_BackButtonLabel.transform.parent.gameObject);
		ret.AddRange(m_StatusWindow.GetFocusObjList());
		return ret;
	}
}
