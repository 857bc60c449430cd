/*
 * Confirmation panel for an equipment type enhancement. Awake fills the fixed labels, places an
 * item bar and sets focus. InitInfo then shows the item and enhancement type currently selected in
 * EquipTypeEnhanceManager, along with their costs. OK sends the enhancement request, shows the
 * result and refreshes the inventory and equipment lists. Cancel or the back key returns the
 * manager to type selection. m_backEventSkip blocks the back key while InitInfo or an OK request
 * is in progress.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 選択中画面
/// </summary>
public class EquipTypeEnhanceConfirmMenu : UiPanelControl
{
	[SerializeField]
	private UILabel m_leftTitleLabel = null;
	[SerializeField]
	private UILabel m_rightTitleLabel = null;
	[SerializeField]
	private UILabel m_selectTypeDescLabel = null;
	[SerializeField]
	private UILabel m_selectTypeLabel = null;
	[SerializeField]
	private UILabel m_selectTypeTitleLabel = null;
	[SerializeField]
	private UILabel m_costMatetialLabel = null;
	[SerializeField]
	private UILabel m_costMatetialTitleLabel = null;
	[SerializeField]
	private UILabel m_costMoneyLabel = null;
	[SerializeField]
	private UILabel m_costMoneyTitleLabel = null;
	[SerializeField]
	private UILabel m_okButtonLabel = null;
	[SerializeField]
	private UILabel m_closeButtonLabel = null;
	[SerializeField]
	private MatDispPanel m_matDispPanel = null;
	[SerializeField]
	private GameObject m_itemBarBaseCreatePoint = null;

	/// <summary>
	/// While true, OnBackKey does nothing. It is set for the length of InitInfo, and from the start
	/// of ClickOK until the result window's callback runs.
	/// </summary>
	private bool m_backEventSkip = false;

	ItemBarBase m_itemBarBaseObject = null;
	/// <summary>
	/// コンストラクタ
	/// </summary>
	public EquipTypeEnhanceConfirmMenu() : base()
	{
	}

	/// <summary>
	/// シーン作成
	/// </summary>
	public static EquipTypeEnhanceConfirmMenu Create()
	{
		EquipTypeEnhanceConfirmMenu obj =
			CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "Scenes/CraftScene/PF_EquipTypeEnhanceConfirmMenu").GetComponent<EquipTypeEnhanceConfirmMenu>();

		return obj;
	}
	/// <summary>
	/// アウェイク
	/// </summary>
	protected override void Awake()
	{
		base.Awake();

		// The button objects are the labels' parents. OnClickTask tells them apart by the names
		// PageBackButton and OkButton.
		m_closeButtonLabel.transform.parent.gameObject.AddComponent<UiComponentControl>().panelControll = this;

		m_okButtonLabel.transform.parent.gameObject.AddComponent<UiComponentControl>().panelControll = this;


		m_leftTitleLabel.text = StringTable.GetStringTable(StringTable.TableData.TITLE_ENHANCE1_1);
		m_rightTitleLabel.text = StringTable.GetStringTable(StringTable.TableData.TITLE_ENHANCE1_2);
		m_selectTypeDescLabel.text = StringTable.GetStringTable(StringTable.TableData.MSG_ENHANCE_BUTTON_AND_KEY);
		m_selectTypeTitleLabel.text = StringTable.GetStringTable(StringTable.TableData.TITLE_ENHANCE_TYPE_SELECT);
		m_costMatetialLabel.text = StringTable.GetStringTable(StringTable.TableData.LABEL_MATERIAL);
		m_costMatetialTitleLabel.text = StringTable.GetStringTable(StringTable.TableData.LABEL_MATERIAL_SETTING);
		m_costMoneyTitleLabel.text = StringTable.GetStringTable(StringTable.TableData.COST_MONEY);
		m_okButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.DECIDE);
		m_closeButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.CLOSE_S);

		// The item bar is parented under the create point and reset to zero local position and
		// unit scale, so it sits exactly at that anchor.
		m_itemBarBaseObject = ItemBarBase.Create();

		m_itemBarBaseObject.transform.parent = m_itemBarBaseCreatePoint.transform;
		m_itemBarBaseObject.transform.localPosition = UnityEngine.Vector3.zero;
		m_itemBarBaseObject.transform.localScale = new Vector3(1f, 1f, 1f);

		// Focus follows the order given by GetFocusObjList.
		SetFocus();
	}
	/// <summary>
	/// 情報
	/// </summary>
	/// <returns></returns>
	public IEnumerator InitInfo()
	{
		// Everything shown comes from the manager's current selection, so the manager's selection
		// must be set before this runs.
		m_backEventSkip = true;

		// 強化種類
		ItemTypeEnhanceElement typeEnhance = EquipTypeEnhanceManager.inst.SelectTypeEnhanceEle;

		// 選択アイテム
		EquipTypeEnhanceManager.EquipItemInfo selectItem = EquipTypeEnhanceManager.inst.SelectEquipItem;

		m_itemBarBaseObject.SetItem(selectItem.Bag.Value);

		// Weapon and cloth details are both optional. If both are present, both are applied to the
		// bar.
		if (selectItem.WeaponInfo != null)
		{
			m_itemBarBaseObject.SetWeaponUniqueInfo(selectItem.Bag.Value, selectItem.WeaponInfo);
		}
		if (selectItem.ClothInfo != null)
		{
			m_itemBarBaseObject.SetClothUniqueInfo(selectItem.Bag.Value, selectItem.ClothInfo);
		}
		// The enhancement type, cast to byte, is the key into the monster race table. The race
		// name shown here is reused in ClickOK's success message.
		MonsterRaceElement element = GlobalResources.GLOBAL_RESOURCES.monsterRaceData.find((byte)typeEnhance.type);

		m_selectTypeLabel.text = element.name;

		// 必要素材文字列取得
		string costMatMargeKeyText = string.Empty;
		string costMatMargeCountText = string.Empty;
		// The manager fills both strings through ref. If it writes nothing, they stay empty.
		bool retMat = EquipTypeEnhanceManager.inst.GetCostItemString(typeEnhance, ref costMatMargeKeyText, ref costMatMargeCountText);

		m_matDispPanel.CountLabel.text = costMatMargeCountText;
		m_matDispPanel.DescText = costMatMargeKeyText;

		// ゴールド文字列取得
		m_costMoneyLabel.text = EquipTypeEnhanceManager.inst.GetCostMoneyString();

		m_backEventSkip = false;

		// There is no wait, so the whole method runs in a single step once it is started.
		yield break;
	}
	/// <summary>
	/// ちと重複。
	/// </summary>
	/// <returns></returns>
	private IEnumerator ClickOK()
	{
		m_backEventSkip = true;
		// 素材を実際に消費して強化実行します。
		ItemTypeEnhanceElement typeEnhanceEle = EquipTypeEnhanceManager.inst.SelectTypeEnhanceEle;

		EquipTypeEnhanceManager.EquipItemInfo selectItem = EquipTypeEnhanceManager.inst.SelectEquipItem;

		// 選択したアイテムから名前を割り出しウィンドウに表示
		ItemElement itemElement =
			GlobalResources.GLOBAL_RESOURCES.itemData.find(selectItem.Bag.Value.itemNo);
		string message = string.Empty;
		string title = string.Empty;
		ServerApiResult result = ServerApiResult.GAMEAPIRESULT_FAIL;

		// 通信中
		CommonUtilBase.SetChildActiveRecursively(this.gameObject, false);
		CommonUtilBase.CreateConnectDialog();

		// result starts as FAIL and only changes if the callback runs, so a request that never
		// reports back is treated as failed.
		object req = CommonApi.ItemTypeEnhances((ret) => 
		{
			result = ret;
		}, selectItem.Bag.Value.itemUniqueNo, typeEnhanceEle.id);
		
		yield return req;

		CommonUtilBase.DeleteConnectDialog();

		title = StringTable.GetStringTable(StringTable.TableData.TITLE_SYSTEM_UI);

		// Success message example: item jpName plus the type label text set in InitInfo. Any other
		// result shows the generic system message.
		if (result == ServerApiResult.GAMEAPIRESULT_OK)
		{
			message = string.Format(StringTable.GetStringTable(StringTable.TableData.MSG_ENHANCE_OK_FORMAT),
				itemElement.jpName, m_selectTypeLabel.text);
		}
		else
		{
			message = StringTable.SystemUI1;
		}

		// The window is not awaited, so the list refresh below runs while it is open. On success,
		// the children are restored, the panel is hidden and the manager moves to ReInit. On
		// failure, only the children are restored.
		OkWindowExec.Create((_ret) =>
		{
			// 決定ボタンと戻るキーを押せるように戻す
			m_backEventSkip = false;

			if (result != ServerApiResult.GAMEAPIRESULT_OK)
			{
				CommonUtilBase.SetChildActiveRecursively(this.gameObject, true);
			}
			else
			{
				CommonUtilBase.SetChildActiveRecursively(this.gameObject, true);
				this.gameObject.SetActive(false);
				ChangeReInitEquipItemSelectWindow();
			}
		}, title, message);

		// The inventory and equipment lists are fetched again whatever the result was, one after
		// the other.
		InventoryListResponsePacket.Bag[] bags = null;
		EquipListResponsePacket equip = null;
		req = CommonApi.GetInventoryItemListStart((obj) =>
		{
			bags = obj.inBag;
		});
		yield return req;

		req = CommonUtil.GetEquipList((list) => { equip = list; });
		yield return req;

		//装備情報以外でも完全体の確認を行う
		ShortCutManager.m_inst.AllItemUpdate(bags, equip);

		//アイテム情報で完全体になったか判定
		CommonUtilBase.StartCoroutine(SceneManager.questProgressManager.UpdateTargetInfo(equip, bags));

		yield break;
	}
	/// <summary>
	/// 戻る
	/// </summary>
	private void ClickCancel()
	{
		// Goes back to type selection, and the manager changes state.
		EquipTypeEnhanceManager.inst.ChangeState(EquipTypeEnhanceManager.State.EnhanceTypeSelect);
	}

	private void ChangeReInitEquipItemSelectWindow()
	{
		EquipTypeEnhanceManager.inst.ChangeState(EquipTypeEnhanceManager.State.ReInit);
	}
	/// <summary>
	/// Unityのイベント
	/// </summary>
	/// <param name="component"></param>
	public override void OnChildClick(GameObject component)
	{
		// Each click starts its own coroutine, so clicks are not queued behind an OK request.
		StartCoroutine(OnClickTask(component));
	}
	/// <summary>
	/// オンクリックタスク
	/// </summary>
	/// <param name="component"></param>
	/// <returns></returns>
	private IEnumerator OnClickTask(GameObject component)
	{
		string name = component.name;

        if (name == "PageBackButton")
        {
            ClickCancel();
        }
		else if(name == "OkButton")
		{
			// ClickOK runs as a separate coroutine, so OnClickTask ends at once.
			StartCoroutine(ClickOK());
		}

		yield break;
	}

	/// <summary>
	/// 戻るキー
	/// </summary>
	public override void OnBackKey()
	{
		if (m_backEventSkip == true)
		{
			return;
		}

		ClickCancel();
	}
	/// <summary>
	/// フォーカスオブジェクトリストの取得
	/// </summary>
	/// <returns></returns>
	public GameObject[] GetFocusObjList()
	{
		// The list order sets the focus order: close, then the material panel's entries, then OK.
		List<GameObject> ojbs = new List<GameObject>();
		ojbs.Add(m_closeButtonLabel.transform.parent.gameObject);
		ojbs.AddRange(m_matDispPanel.GetFocusObjList());
		ojbs.Add(m_okButtonLabel.transform.parent.gameObject);

		return ojbs.ToArray();
	}

	/// <summary>
	/// フォーカスを設定する
	/// </summary>
	private void SetFocus()
	{
		UIFocusableComponent.CreateAndSetFocus(GetFocusObjList(), UIFocusableComponent.OperationMode.NORMAL, this.gameObject);
	}
}
