/*
 * Shows the other weapon types the selected weapon can be changed to, lets the player pick one,
 * and hands the original and chosen items to CreateWepTypeManager for confirmation. Awake fills
 * the fixed labels and builds two focus components. Init then stores the item, shows the halved
 * change cost against the player's money, and calls CreateBar, which rebuilds one
 * CreateMaterialBar per allowed type and selects the first. A bar is selected by click or submit
 * key through ClickBar, which updates m_SelType and the right-hand detail through SetDispInfo.
 * SetDispInfo also sets m_isLowCostItem, which ClickOK checks before going on to the confirm
 * screen.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Collections;

/// <summary>
/// 武器タイプ選択画面
/// </summary>
public class CreateWepTypeSelectWindow : UiPanelControl
{
	/// <summary>黒素材ID</summary>
	private const int TYPE_WEAK = 1;

	/// <summary>素材選択名</summary>
	private const string SELECT_METHOD_NAME = "ClickBar";

	/// <summary>ウィンドウサイズの半分</summary>
	private const float WINDOW_HALF_SIZE = 150.0f;

	/// <summary>左ウィンドウタイトルラベル</summary>
	[SerializeField]
	private UILabel m_LeftTitleLabel;

	/// <summary>右ウィンドウタイトルラベル</summary>
	[SerializeField]
	private UILabel m_RightTitleLabel;

	/// <summary>左ウィンドウメッセージラベル</summary>
	[SerializeField]
	private UILabel m_LeftMsgLabel;

	/// <summary>もどるボタンテキストラベル</summary>
	[SerializeField]
	private UILabel m_BackButtonLabel;

	/// <summary>OKボタンテキストラベル</summary>
	[SerializeField]
	private UILabel m_OKButtonLabel;

	/// <summary>強化費用テキストラベル</summary>
	[SerializeField]
	private UILabel m_CostLabel;

	/// <summary>強化費用金額ラベル</summary>
	[SerializeField]
	private UILabel m_CostValLabel;

	/// <summary>武器タイプ変更用アイテムテキストラベル</summary>
	[SerializeField]
	private UILabel m_NeedMatLabel;

	/// <summary>武器タイプ変更用アイテム所持数テキストラベル</summary>
	[SerializeField]
	private UILabel m_HaveCountLabel;

	/// <summary>素材一覧</summary>
	[SerializeField]
	private ScrollBarPanel_lambda m_ScrollBarPanel;

	/// <summary>親パネル</summary>
	[SerializeField]
	private UIDraggablePanel m_ParentPanel;

	/// <summary>素材情報</summary>
	[SerializeField]
	private MatDispPanel m_MatDispPanel;

	/// <summary>表示バー</summary>
	[SerializeField]
	private DispItemBarBase m_DispBar;

	/// <summary>プレイヤーの所持金テキストラベル</summary>
	[SerializeField]
	private UILabel m_playerMoneyTextLabel;

	/// <summary>プレイヤーの所持金ラベル</summary>
	[SerializeField]
	private UILabel m_playerMoneyLabel;

	/// <summary>プレイヤーの所持金の単位ラベル</summary>
	[SerializeField]
	private UILabel m_playerMoneyUnitLabel;

	/// <summary>強化素材バーリスト</summary>
	private List<CreateMaterialBar> m_MatBarList;

	/// <summary>選択中の素材バー</summary>
	private CreateMaterialBar m_SelBar;

	/// <summary>選択素材の種類</summary>
	private int m_SelType;

	/// <summary>武器タイプ変更費用が足りるか</summary>
	private bool m_isLowCostItem;

	/// <summary>選択中のアイテム</summary>
	private InventoryListResponsePacket.Bag m_SelItem;

	/// <summary>フォーカスコンポーネント</summary>
	private UIFocusableComponent m_FocusCom;

	/// <summary>ぶき解説用のフォーカスコンポーネント</summary>
	private UIFocusableComponent m_RightFocusCom;

	/// <summary>強化費用を割る数</summary>
	private readonly float COST_DIVISION_INDEX = 2;

	/// <summary>
	/// Awake.変数初期化.
	/// </summary>
	protected override void Awake()
	{
		base.Awake();

		//各ラベルを設定
		m_LeftTitleLabel.text = StringTable.GetStringTable(2284);
		m_LeftMsgLabel.text = StringTable.GetStringTable(2283);
		m_BackButtonLabel.text = StringTable.GetStringTable(1);
		m_OKButtonLabel.text = StringTable.GetStringTable(2282);
		m_CostLabel.text = StringTable.GetStringTable(2252);
		m_NeedMatLabel.text = StringTable.GetStringTable(2250);
		m_HaveCountLabel.text = StringTable.GetStringTable(2251);
		m_playerMoneyTextLabel.text = StringTable.GetStringTable(2298);

		// The list starts empty here, so the focus component built by SetFocus next holds only the
		// back button until Init passes it the bars through SetParts.
		m_MatBarList = new List<CreateMaterialBar>();

		//フォーカス操作設定
		SetFocus();
	}

	/// <summary>
	/// 初期化.
	/// </summary>
	/// <param name="item">選択アイテムの強化データ</param>
	public void Init(InventoryListResponsePacket.Bag item, bool isUpdate)
	{
		//アイテム名のセット
		if (isUpdate)
		{
			// When isUpdate is false, the item stored by an earlier call is kept and the bars are
			// rebuilt for it.
			m_SelItem = item;
		}

		//マスターデータから武器の情報をセット
		ItemElement item_ele = GlobalResources.GLOBAL_RESOURCES.itemData.find(m_SelItem.itemNo);

		//変更費用の設定
		int cost = Mathf.FloorToInt(item_ele.cost / this.COST_DIVISION_INDEX);
		// The change cost is half the master cost, rounded down: a cost of 1001 gives 1001 / 2 =
		// 500.5, floored to 500.
		m_CostValLabel.text = CommonUtil.GetTextOfMoneyAmount(cost, false);

		//玩具コインが足りているかチェック
		int playerMoney = SceneManager.fieldPlayerManager.GetMyPlayer().GetComponent<PlayerController>().playerStatus.money;
		m_playerMoneyLabel.text = CommonUtil.GetTextOfMoneyAmount(playerMoney, false);
		m_playerMoneyUnitLabel.text = StringTable.GetStringTable(1065);
		// A money shortfall only changes how the amount and its unit are shown. It does not set
		// m_isLowCostItem, which ClickOK checks and which SetDispInfo derives from the change item
		// count instead.
		if (playerMoney < cost)
		{
			m_playerMoneyLabel.text = StringTable.GetStringTable(1057) + CommonUtil.GetTextOfMoneyAmount(playerMoney, false);
			m_playerMoneyUnitLabel.text = StringTable.GetStringTable(672);
		}

		//素材一覧のバー作成
		CreateBar();

		// Re-registers the left focus targets now that the bar list has been rebuilt: the bars
		// first, then the back button.
		m_FocusCom.SetParts(GetFocusObjList(), true);
	}

	/// <summary>
	/// バー作成
	/// </summary>
	private void CreateBar()
	{
		// Old bars are destroyed and the list is cleared, so repeated Init calls do not stack
		// duplicate bars.
		m_ScrollBarPanel.AllBarDestroy();
		m_MatBarList.Clear();

		InventoryListResponsePacket.Bag packet = new InventoryListResponsePacket.Bag();
		//バーの作成、リストへのアイテム情報の追加
		for (int i = 1; i <= 4; ++i)
		{
			//現在のタイプは除外
			if (m_SelItem.uneven_reduce == i - 1)
				continue;

			//弱タイプは除外
			if (i - 1 == TYPE_WEAK)
				continue;

			// Loop index i maps to type value i - 1, so types 0 to 3 are tried, skipping the
			// current type and TYPE_WEAK. For example, with a current type of 2, bars are made for
			// i = 1 and i = 4, that is types 0 and 3.
			packet = m_SelItem;
			// Each bar gets the selected bag with uneven_reduce set to the candidate type, and i
			// is passed as the bar's index.
			packet.uneven_reduce = i - 1;

			ItemElement item_ele = GlobalResources.GLOBAL_RESOURCES.itemData.find(packet.itemNo);

			//バー作成
			this.CreateMaterialBar(item_ele, i, packet);
		}

		//一番上のバーをフォーカスバーとする
		foreach (CreateMaterialBar bar in m_MatBarList)
		{
			// 色調整
			bar.BackColorCheck(m_MatBarList[0].MyNo);
		}

		// The first bar in the list becomes the selection. m_SelType stores its number minus one,
		// the same offset ClickBar and ClickOK use, and SetDispInfo refreshes the right panel and
		// m_isLowCostItem for it.
		m_SelBar = m_MatBarList[0];
		m_SelType = m_MatBarList[0].MyNo - 1;
		SetDispInfo(m_SelBar.BagItem);

		//トップへ移動
		m_ScrollBarPanel.ScrollReset(false);
	}

	/// <summary>
	/// トリガー処理.
	/// </summary>
	/// <param name="go">ボタンのオブジェクト</param>
	public override void OnChildClick(GameObject component)
	{
		// The clicked button's GameObject name picks the action; any other name does nothing.
		string name = component.name;
		// ウェポンタイプ変更で押された場合
		if (name == "OnClickSelectType")
		{
			// 戻る用パネルを削除
			CreateWepTypeManager.inst.ChangeWepSelect();
		}
		else if (name == "OnClickOK")
		{
			// OKボタンを押下した
			StartCoroutine(ClickOK());
		}

	}

	/// <summary>
	/// バック.
	/// </summary>
	public override void OnBackKey()
	{
		// The back key leads to the same weapon selection as the OnClickSelectType button.
		CreateWepTypeManager.inst.ChangeWepSelect();
	}

	/// <summary>
	/// OK押下
	/// </summary>
	private IEnumerator ClickOK()
	{
		//資金・Gポイント不足メッセージ
		if (m_isLowCostItem)
		{
			// With too few change items, a modal notice is shown. The coroutine waits frame by
			// frame until the window deactivates, then destroys it without moving on.
			OKWindow ok = OKWindow.Create();
			ok.SetText(StringTable.GetStringTable(2257), StringTable.GetStringTable(2255));
			ok.SetModal();
			while (ok.gameObject.activeSelf)
			{
				yield return null;
			}
			UnityEngine.Object.Destroy(ok.gameObject);
		}
		else
		{
			//選択したアイテム情報と一致するアイテムデータを取得する
			InventoryListResponsePacket.Bag new_selItem = new InventoryListResponsePacket.Bag();
			// Finds the bar whose number matches m_SelType + 1. If none matches, the freshly made
			// Bag is what gets passed on.
			foreach (CreateMaterialBar bar in m_MatBarList)
			{
				if (bar.MyNo == m_SelType + 1)
				{
					new_selItem = bar.BagItem;
					break;
				}
			}

			//武器タイプ選択確認画面のコンポーネント作成
			CreateWepTypeManager.inst.ChangeConfirm(m_SelItem, new_selItem);
		}
	}
	/// <summary>
	/// 素材バー作成処理.
	/// </summary>
	/// <param name="ele">アイテムエレメント</param>
	/// <param name="index">バーのインデックス</param>
	/// <param name="item">アイテム情報</param>
	private void CreateMaterialBar(ItemElement ele, int index, InventoryListResponsePacket.Bag item)
	{
		//素材バーを作成し、アイテム情報をセット
		ItemInfoWeaponResponsePacket wep_packet = CreateWindowManager.m_inst.GetWeaponUniqueInfo(item.itemUniqueNo);
		CommonUtilBase.WeaponUniqueInfos unique_info = default(CommonUtilBase.WeaponUniqueInfos);
		// Only unlimitLvCharaName from this callback's result is used, to tell SetInfo whether it
		// is non-empty; if the callback has not run, unique_info keeps its default.
		CommonUtil.GetWeaponUniqueInfo(item, wep_packet, (CommonUtilBase.WeaponUniqueInfos arg) =>
		{
			unique_info = arg;
		}, true);

		GameObject bar_go = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "prefab/CreateMaterialBar", true);
		// If the prefab cannot be created, no bar is added for this type.
		if (bar_go == null)
		{
			return;
		}
		// Attaching UIDragPanelContents with m_ParentPanel lets a drag that starts on the bar
		// scroll the list panel.
		UIDragPanelContents contents = bar_go.AddComponent<UIDragPanelContents>();
		contents.draggablePanel = m_ParentPanel;
		CreateMaterialBar bar = bar_go.GetComponent<CreateMaterialBar>();
		// The window's GameObject and SELECT_METHOD_NAME are handed to the bar so that choosing it
		// calls back into ClickBar.
		bar.SetInfo(this.gameObject, SELECT_METHOD_NAME, ele, index, item.itemCount, WINDOW_HALF_SIZE, unique_info.unlimitLvCharaName != string.Empty, item);

		CreateMaterialSelectWindow.WeaponItemInfo info = new CreateMaterialSelectWindow.WeaponItemInfo();
		info.effect = wep_packet;
		info.bag = item;
		bar.SetWeaponInfo(info, ele, item, true);

		m_MatBarList.Add(bar);
		m_ScrollBarPanel.AddBar(bar_go, null);
		// Turning the bar off and on again re-runs its OnDisable and OnEnable handlers after it
		// has been added to the scroll panel.
		bar_go.SetActive(false);
		bar_go.SetActive(true);
	}
	/// <summary>
	/// 素材バー選択時のコールバック.
	/// </summary>
	/// <param name="in_no">選択した素材の種類</param>
	private void ClickBar(int in_no)
	{
		// in_no is a bar number, so subtracting one gives the type value kept in m_SelType. Every
		// bar recolours against in_no, and only the matching bar updates the right panel.
		m_SelType = in_no - 1;

		//タッチしたバーの色を変更し、選択した素材をセットする
		foreach (CreateMaterialBar bar in m_MatBarList)
		{
			bar.BackColorCheck(in_no);
			if (bar.MyNo == m_SelType + 1)
				SetDispInfo(bar.BagItem);
		}
	}

	private void SetDispInfo(InventoryListResponsePacket.Bag item)
	{
		//選択したアイテム情報を表示する
		ItemInfoWeaponResponsePacket wep_packet = CreateWindowManager.m_inst.GetWeaponUniqueInfo(item.itemUniqueNo);
		// The title, name, element icon, parameter text and slot info are all filled inside this
		// callback, using wep_packet for the parameter text and slots.
		CommonUtil.GetWeaponUniqueInfo(item, wep_packet, (CommonUtilBase.WeaponUniqueInfos info) =>
		{
			m_RightTitleLabel.text = info.nameWithType;
			m_DispBar.NameLabel.text = info.name;
			m_DispBar.ElementIconPath = info.ElementIconPath;
			CommonUtil.WepTypeParamCalc(item, wep_packet, (string msg) => m_DispBar.ParamLabel.text = msg);
			m_DispBar.CommonParts.SetInfoEx(item, wep_packet.slot_cap, wep_packet.slot_cnt, wep_packet.slot_item_no);
		}, true);
		ItemElement ele = GlobalResources.GLOBAL_RESOURCES.itemData.find(item.itemNo);
		m_DispBar.SetItemIcon(ele);

		//変更用素材の必要数を取得してUIにセット
		ItemElement elecost = GlobalResources.GLOBAL_RESOURCES.itemData.find(GlobalResources.GLOBAL_RESOURCES.wepTypeData.changeItemNo);

		//変更用素材の所持数
		int myItem = CreateWindowManager.m_inst.GetPossessionNum(GlobalResources.GLOBAL_RESOURCES.wepTypeData.changeItemNo);
		// m_isLowCostItem is true when the held count of the change item is below changecost. For
		// example, holding 2 against a cost of 3 marks it low, which reddens the texts below and
		// makes ClickOK show a notice instead of confirming.
		m_isLowCostItem = myItem < GlobalResources.GLOBAL_RESOURCES.wepTypeData.changecost;
		if (m_isLowCostItem)
		{
			// Rich-text colour tags show the count, the item name and the required number in red.
			m_MatDispPanel.CountLabel.text = "<color=#ff0000>" + myItem + "</color>";
			m_MatDispPanel.DescText = StringTable.GetStringTable(2257) + "\n" + "<color=#ff0000>" + elecost.jpName + "</color>\n" + "<color=#ff0000>" + GlobalResources.GLOBAL_RESOURCES.wepTypeData.changecost + "</color>";
		}
		else
		{
			m_MatDispPanel.CountLabel.text = myItem.ToString();
			m_MatDispPanel.DescText = StringTable.GetStringTable(2255) + "\n" + elecost.jpName + "\n" + GlobalResources.GLOBAL_RESOURCES.wepTypeData.changecost;
		}
	}

	/// <summary>
	/// フォーカス処理.
	/// </summary>
	private void SetFocus()
	{
		// フォーカス可能なものゲームオブジェクトをリストで渡す.
		m_FocusCom = UIFocusableComponent.CreateAndSetFocus(GetFocusObjList().ToArray(),
			UIFocusableComponent.OperationMode.VERTICAL, gameObject);

		// 決定ボタンを押した時に動く動作を登録
		m_FocusCom.onSubmitKeyAction = (GameObject obj) =>
		{
			if (obj != null)
			{
				// Submitting on the back button finds no CreateMaterialBar and stops here.
				// Submitting on a bar selects it and then enables the right window so the OK
				// button can be reached.
				CreateMaterialBar submitBar = obj.GetComponent<CreateMaterialBar>();
				if (submitBar == null)
				{
					return;
				}
				ClickBar(submitBar.MyNo);

				//OKボタンのフォーカスオブジェクトを有効にする
				m_RightFocusCom.enabled = true;
			}
		};

		// 右のウィンドウのフォーカス設定
		m_RightFocusCom = UIFocusableComponent.CreateAndSetFocus(GetRightFocusObjList().ToArray(),
			UIFocusableComponent.OperationMode.VERTICAL, gameObject);
		// キャンセルキー時のアクションを追加します.
		m_RightFocusCom.onCancelKeyAction = () =>
		{
			// Cancelling in the right window only disables it, which hands input back to the left
			// list.
			m_RightFocusCom.enabled = false;
		};
		// The right window starts disabled until a bar is submitted.
		m_RightFocusCom.enabled = false;

		// キャンセルキー時のアクションを追加します.
		m_FocusCom.onCancelKeyAction = () =>
		{
			// Cancelling in the left list moves focus to the back button, which is the parent of
			// its label.
			m_FocusCom.SelectObject(m_BackButtonLabel.transform.parent.gameObject, false);
		};
	}

	/// <summary>
	/// 左ウィンドウのフォーカス候補のオブジェクトリストを取得
	/// </summary>
	/// <returns></returns>
	private List<GameObject> GetFocusObjList()
	{
		// フォーカス可能なものゲームオブジェクトをリストで渡す.
		List<GameObject> objs = new List<GameObject>();

		//素材のバー
		foreach (CreateMaterialBar bar in m_MatBarList)
		{
			// Bars are added in list order, so vertical focus moves through the types from top to
			// bottom before it reaches the back button.
			objs.Add(bar.gameObject);
		}

		// もどるボタン.
		objs.Add(m_BackButtonLabel.transform.parent.gameObject);

		return objs;
	}

	/// <summary>
	/// 右ウィンドウのフォーカス候補のオブジェクトリストを取得
	/// </summary>
	/// <returns></returns>
	private List<GameObject> GetRightFocusObjList()
	{
		// フォーカス可能なものゲームオブジェクトをリストで渡す.
		List<GameObject> objs = new List<GameObject>();

		//ウィンドウを開いているときはボタン非アクティブ
		objs.AddRange(m_MatDispPanel.GetFocusObjList());

		//OKボタン
		objs.Add(m_OKButtonLabel.transform.parent.gameObject);

		// The material panel's own focus targets come before the OK button.
		return objs;
	}
}
