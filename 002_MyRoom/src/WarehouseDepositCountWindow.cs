/*
 * Runs a panel where the player picks how many units of one bag item to deposit into storage. Init
 * takes the bag entry, looks up its item data, sets the count input to the whole stack and starts
 * a coroutine that fills the description panel and item bar. Start fills the labels from the
 * manager's text dictionary and links the focusable objects for directional navigation. Pressing
 * OK hands the item and the chosen count to the manager's deposit task and hides the panel.
 * Pressing the close button or the back key returns to the main view through the manager.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 預かり所アイテム預かりウィンドウ
/// </summary>
public class WarehouseDepositCountWindow : UiPanelControl
{
	/// <summary>
	/// Set through the Manager property or SetManeger. It must be set before Start and Init run,
	/// because both the labels and the button handlers read from it.
	/// </summary>
	private WarehouseWindowManager m_Mane;

    private ItemElement m_ItemInfo;
    private InventoryListResponsePacket.Bag m_Item;
    private string m_Description;
    /// <summary>
    /// Stays false until Init runs, so the back key does nothing before an item has been set.
    /// </summary>
    private bool m_isBackKey;
    private int m_CompareItemNo;

    public WarehouseWindowManager Manager
    {
        set { m_Mane = value; }
        get { return m_Mane; }
    }

    private int m_WeightMax;                    // 最大重量
    private int m_NowWeight;                    // 現在の重量

    [SerializeField]
    private DispItemBarBase m_DispItemBar;       // アイテムバーの更新

    private const string BLUE_COLOR = "[4CCCFF]";

    [SerializeField]
    private CountInput m_CountInput;

    private ItemDescription.ItemDescInfo m_ItemDescInfo;

    private float m_attDeltaTime;

    [SerializeField]
    private ItemDescPanel m_ItemDescPanel;

    [SerializeField]
    private UISprite m_KeyIcon;

    /// <summary>
    /// テキスト登録
    /// </summary>
    private void SetText()
    {
        // Label texts come from fixed keys in the manager's dictionary, so every key used here
        // must exist in it.
        transform.Find("Title").GetComponent<UILabel>().text = m_Mane.m_TextDict[25];
        transform.Find("WeightText").GetComponent<UILabel>().text = m_Mane.m_TextDict[27];
        transform.Find("WeightTitle").GetComponent<UILabel>().text = m_Mane.m_TextDict[41];
        transform.Find("PushOK/Label").GetComponent<UILabel>().text = m_Mane.m_TextDict[26];
    }

    void Start ()
    {
        SetText();
        // The focus order follows GetFocusObjList: the description panel's objects, then the count
        // input's objects, then the close and OK buttons.
        UIFocusableComponent focus = UIFocusableComponent.CreateAndSetFocus(GetFocusObjList().ToArray(), UIFocusableComponent.OperationMode.VERTICAL, gameObject);

        GameObject itemBox = transform.Find("ItemBox/BarBase").gameObject;

        GameObject closeObj = transform.Find("Cross").gameObject;
        // Each link pairs a focusable object with its neighbours. Here the down arrow is linked to
        // the description panel's collider object and to the close button.
        focus.AddItemLinkElem(new UIFocusableItemLinkElem(m_CountInput.DownArrowObj, m_ItemDescPanel.ColObj, closeObj, null, null));

        focus.AddItemLinkElem(
            new UIFocusableItemLinkElem(
                m_CountInput.InputObj,
                m_ItemDescPanel.ColObj,
                itemBox,
                null,
                null));

        focus.AddItemLinkElem(
         new UIFocusableItemLinkElem(
             m_CountInput.UpArrowObj,
             m_ItemDescPanel.ColObj,
             itemBox,
             null,
             null));

        focus.AddItemLinkElem(
            new UIFocusableItemLinkElem(
                transform.Find("Num/Un").gameObject,
                m_CountInput.InputObj,
                null,
                null,
                null));

        // The item box links back to the count input field.
        focus.AddItemLinkElem(new UIFocusableItemLinkElem(itemBox, m_CountInput.InputObj, null, null, null));
    }

    private List<GameObject> GetFocusObjList()
    {
        List<GameObject> list = new List<GameObject>();
        list.AddRange(m_ItemDescPanel.GetFocusObjList());
        list.AddRange(m_CountInput.GetFocusObjList());
        list.Add(transform.Find("Cross").gameObject);
        list.Add(transform.Find("PushOK").gameObject);
        return list;
    }

    public void SetItemElement(ItemElement in_Element)
    {
        m_ItemInfo = in_Element;
    }

    /// <summary>
    /// 子ボタン押下時の振り分け
    /// </summary>
    /// <param name="component">押されたボタン</param>
    public override void OnChildClick(GameObject component)
    {
        var componentName = component.name;

        // The handler only checks the button name. Buttons with any other name are ignored.
        if (componentName != null)
        {
            if (componentName == "PushOK")
            {
                //発送
                GameSystem.inst.StartCoroutine(PushOK());
                gameObject.SetActive(false);
            }
            else if (componentName == "Cross")
            {
                //もどる
                PushCancel();
            }
        }
    }

    public override void OnBackKey()
    {
        if (m_isBackKey)
        {
            PushCancel();
        }
    }

    private IEnumerator PushOK()
    {
        m_isBackKey = false;
        // The deposit task is started but not waited for. The back-key flag is therefore turned
        // back on in the same step.
        GameSystem.inst.StartCoroutine(m_Mane.DepositTask(m_Item, m_ItemInfo, m_CountInput.NowCnt));
        m_isBackKey = true;
        yield break;
    }

    private string GetFailText()
    {
        string text = string.Empty;
        // When isDeposit is 0, the box-full text is returned. Any other value returns the second
        // message.
        if (m_ItemInfo.isDeposit == 0) // 表示対象の場合
        {
            //これ以上ボックスにアイテムを預ける事は出来ません。
            text = StringTable.GetStringTable(StringTable.TableData.WarehouseBoxFull);
        }
        else
        {
            // アイテムが満杯の為預けられない
            text = StringTable.GetStringTable(StringTable.TableData.WarehouseSepositWaitDataSta0);
        }

        return text;
    }

    /// <summary>
    /// ウィンドウ非表示
    /// </summary>
    private void PushCancel()
    {
        // Closing does not deposit anything. It only asks the manager to switch back to the main
        // view.
        GameSystem.inst.StartCoroutine(m_Mane.ChangeToMain(false));
    }

	public void SetManeger (WarehouseWindowManager in_Mane)
	{
		m_Mane = in_Mane;
	}

    /// <summary>
    /// 初期化設定
    /// </summary>
    /// <param name="in_item"></param>
    public void Init(InventoryListResponsePacket.Bag in_item)
	{
        // 表示位置を一番上に設定
        m_ItemDescPanel.ScrollReset();

		m_Item = in_item;
        // The item data is looked up by the bag entry's item number in the global item table.
        m_ItemInfo = GlobalResources.GLOBAL_RESOURCES.itemData.find(in_item.itemNo);
        int itemCount = in_item.itemCount;
        m_CountInput.MaxCnt = itemCount;
        // With a stack of 12, both the maximum and the current count are 12. The default choice is
        // therefore to deposit the whole stack.
        m_CountInput.NowCnt = itemCount;
        // The key icon is shown only for locked items.
        m_KeyIcon.enabled = in_item.locked;

        DescSet();

        // 戻るキー有効
        m_isBackKey = true;
    }

    /// <summary>
    /// 説明文登録
    /// </summary>
    private void DescSet()
    {
        // This coroutine runs on this panel, so deactivating the panel stops it. When it finishes,
        // the callback stores the description info, sets the text, updates the item bar and resets
        // m_attDeltaTime.
        StartCoroutine(ItemDescription.SetDescription(m_Item,0,
             (arg1) =>
             {
                 m_ItemDescInfo = arg1;

                // 説明文
                m_ItemDescPanel.DescText = arg1.desc;

                m_DispItemBar.SetItemDescInfo(arg1, m_ItemInfo);

                m_attDeltaTime = 0.0f;
             }, false, false, false));
    }

    /// <summary>
    /// 位置設定
    /// </summary>
    public void SetPos(Vector3 in_Pos)
    {
        // Each component of the given position is copied into the local position.
        transform.localPosition = new Vector3(in_Pos.x,in_Pos.y,in_Pos.z);
    }
}
