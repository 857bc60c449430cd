/*
 * Runs the dialog for taking one item out of the warehouse. Init caps the quantity selector by the
 * item's stack limit and by any matching stack already in the bag. The dialog can lock or unlock
 * the item through a server call, and OK passes the chosen count to the manager's DrawerTask. Init
 * and a manager (SetManeger or Manager) must be supplied before use, because Start reads the
 * manager's text dictionary and the click handlers read m_Item. Lock and OK hide the panel and run
 * their coroutines on GameSystem.inst, because Unity stops coroutines owned by an inactive
 * GameObject.
 */
using System.Collections;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;

public class WarehouseDrawerCountWindow : UiPanelControl
{
    /// <summary>
    /// NGUI colour tag placed before the second lock-warning string, so that part of the message is
    /// drawn in this colour.
    /// </summary>
    private const string BLUE_COLOR = "[4CCCFF]";
	#region SERIALIZE
    [SerializeField]
    private CountInput m_CountInput;
    [SerializeField]
    private UISprite m_KeySprite;

    [SerializeField]
    private DispItemBarBase m_DispBar;
    [SerializeField]
    private UILabel m_LockButtonLabel;
    [SerializeField]
    private UILabel m_OKButtonLabel;
    [SerializeField]
    private UISprite m_OKButtonSprite;

    [SerializeField]
    private ItemDescPanel m_ItemDescPanel;


    /// <summary>
    /// アイテム数加減カウント間隔(秒
    /// </summary>
    public const float COUNT_INTERVAL_TIME_NORMAL = 0.25f; // 通常
    public const float COUNT_INTERVAL_TIME_FAST = 0.05f; // 早送り

    

    private enum BUTTON_KIND
    {
        UP,
        DOWN
    }
	#endregion SERIALIZE

    /// <summary>
    /// Owning manager that supplies m_TextDict, DrawerTask and ChangeToMain; it is null until
    /// SetManeger or the Manager setter runs.
    /// </summary>
    private WarehouseWindowManager m_Mane;

    private ItemElement m_ItemInfo;
    private InventoryListResponsePacket.Bag m_Item;
    private string m_Description;

    private bool m_isThumbPush;

    private int m_WeightMax;    //所持品の重量限界
    private int m_NowWeight;    //所持品の重量現在

    private int m_BagNowFrame;

    /// <summary>
    /// Gates OnBackKey: ButtonOnOff(false) clears it when OK starts the transfer, so the back key
    /// cannot cancel mid-transfer, and OnEnable sets it again.
    /// </summary>
    private bool m_isBackKey;

    private ItemDescription.ItemDescInfo m_ItemDescInfo;

    private float m_attDeltaTime;

    #region プロパティ


    public WarehouseWindowManager Manager { get { return m_Mane; } set { m_Mane = value; } }

    protected override void Awake()
    {
        base.Awake();

        // Placeholder bounds of 1..1 until Init supplies the real counts.
        m_CountInput.NowCnt = 1;
        m_CountInput.MinCnt = 1;
        m_CountInput.MaxCnt = 1;
        m_isBackKey = true;
    }
    #endregion プロパティ


    /// <summary>
    /// The order of this list is the vertical focus order: description panel, count controls, lock
    /// button (the lock label's parent), Button1, then Button2.
    /// </summary>
    private List<GameObject> GetFocusObjList()
    {
        List<GameObject> focus_obj_list = new List<GameObject>();
        focus_obj_list.AddRange(m_ItemDescPanel.GetFocusObjList());
        focus_obj_list.AddRange(m_CountInput.GetFocusObjList());
        focus_obj_list.Add(m_LockButtonLabel.transform.parent.gameObject);
        focus_obj_list.Add(transform.Find("Button1").gameObject);
        focus_obj_list.Add(transform.Find("Button2").gameObject);
        
        return focus_obj_list;
    }


    private void SetText()
    {
        transform.Find("TipLabel/Label").GetComponent<UILabel>().text = m_Mane.m_TextDict[32];
        transform.Find("Button2/ButtonLabel").GetComponent<UILabel>().text = m_Mane.m_TextDict[34];
        transform.Find("Button1/ButtonLabel").GetComponent<UILabel>().text = m_Mane.m_TextDict[33];
        transform.Find("TopLabel/Label").GetComponent<UILabel>().text = m_Mane.m_TextDict[41];
	}


    void Start()
    {
        SetText();

        // The links added below give specific neighbours. Each of the three count controls links
        // to the description panel and the lock button, the lock button links to the input field,
        // and Button2 links to the lock button.
        var operation_info = UIFocusableComponent.CreateAndSetFocus(GetFocusObjList().ToArray(), UIFocusableComponent.OperationMode.VERTICAL, gameObject);

        GameObject btn2 = transform.Find("Button2").gameObject;

        operation_info.AddItemLinkElem(new UIFocusableItemLinkElem(m_CountInput.DownArrowObj, m_ItemDescPanel.ColObj, m_LockButtonLabel.transform.parent.gameObject));
        operation_info.AddItemLinkElem(new UIFocusableItemLinkElem(m_CountInput.InputObj, m_ItemDescPanel.ColObj, m_LockButtonLabel.transform.parent.gameObject));
        operation_info.AddItemLinkElem(new UIFocusableItemLinkElem(m_CountInput.UpArrowObj, m_ItemDescPanel.ColObj, m_LockButtonLabel.transform.parent.gameObject));

        operation_info.AddItemLinkElem(new UIFocusableItemLinkElem(m_LockButtonLabel.transform.parent.gameObject, m_CountInput.InputObj, null));
        operation_info.AddItemLinkElem(new UIFocusableItemLinkElem(btn2, m_LockButtonLabel.transform.parent.gameObject, null));
    }


    /// <summary>
    /// アイテムの情報を渡す
    /// </summary>
    /// <param name="in_Element"></param>
    public void SetItemElement(ItemElement in_Element)
    {
        m_ItemInfo = in_Element;
    }


    /// <summary>
    /// Dispatches on the clicked object's name. Lock and OK hide this panel at once; ClickLock
    /// shows it again only if the user answers No.
    /// </summary>
    public override void OnChildClick(GameObject component)
    {
        string name = component.name;

        if (name == "LeftButton")
        {
            GameSystem.inst.StartCoroutine(ClickLock());
            gameObject.SetActive(false);
        }
        else if (name == "Button2")
        {
            GameSystem.inst.StartCoroutine(PushOK());
            gameObject.SetActive(false);
        }
        else if (name == "Button1")
        {
            PushCancel();
        }
    }


    /// <summary>
    /// While the transfer runs, m_isBackKey is false and the back key is ignored.
    /// </summary>
    public override void OnBackKey()
    {
        if (m_isBackKey)
        {
            PushCancel();
        }
    }
    

    /// <summary>
    /// The confirmation text depends on the current lock state. Locking appends the coloured second
    /// warning; unlocking uses a single formatted string. Both include the displayed item name.
    /// </summary>
    private IEnumerator ClickLock()
    {
        string text;
        if (!m_Item.locked)
            text = string.Format(StringTable.GetStringTable(StringTable.TableData.LOCK_COUNT_TEXT), m_DispBar.NameLabel.text) + BLUE_COLOR + StringTable.GetStringTable(StringTable.TableData.LOCK_COUNT_TEXT2);
        else
            text = string.Format(StringTable.GetStringTable(StringTable.TableData.UNLOCK_COUNT_TEXT), m_DispBar.NameLabel.text);

        GameObject yesnoObj = CommonApi.CreateUi("Window", "DialogBoxTwo");
        YesNoWindow yesno = yesnoObj.AddComponent<YesNoWindow>();
        yesno.SetModal();
        yesno.SetText(StringTable.GetStringTable(StringTable.TableData.LOCK), text);
        yesno.SetButtonText(StringTable.GetStringTable(StringTable.TableData.YES), StringTable.GetStringTable(StringTable.TableData.NO));

        // Polls once per frame until the dialog's object is no longer active, then reads its
        // m_result before destroying it.
        while (yesnoObj.activeSelf)
        {
            yield return null;
        }

        bool isYes = yesno.m_result;

        Destroy(yesnoObj);

        if (isYes)
        {
            // ロック/ロック解除 処理
            ServerApiResult res = ServerApiResult.None;
            // The callback stores the server result. res starts as None, so any outcome other than
            // GAMEAPIRESULT_OK, including no callback, shows the network error text. The flag sent
            // is the inverse of the current lock state.
            yield return CommonApi.ItemLockStart(
                (arg1) =>
                {
                    res = arg1;
                },
                m_Item.itemUniqueNo,
                !m_Item.locked
            );

            GameObject okObj = CommonApi.CreateUi("Window", "DialogBoxOne");
            OKWindow ok = okObj.AddComponent<OKWindow>();
            if (res == ServerApiResult.GAMEAPIRESULT_OK)
            {
                // The completion text follows m_Item.locked: false gives the lock-complete
                // message, true the unlock-complete message.
                if (!m_Item.locked)
                    ok.SetText(StringTable.GetStringTable(StringTable.TableData.LOCK), string.Format(StringTable.GetStringTable(StringTable.TableData.LOCK_COUNT_END_TEXT), m_DispBar.NameLabel.text));
                else
                    ok.SetText(StringTable.GetStringTable(StringTable.TableData.LOCK), string.Format(StringTable.GetStringTable(StringTable.TableData.UNLOCK_COUNT_END_TEXT), m_DispBar.NameLabel.text));
            }
            else
            {
                ok.SetText(StringTable.GetStringTable(StringTable.TableData.LOCK), StringTable.GetStringTable(StringTable.TableData.COMMON_NETWORK_ERROR_TEXT2));
            }
            ok.SetModal();

            while (okObj.activeSelf)
            {
                yield return null;
            }

            Destroy(ok.gameObject);

            // Both the success and the error paths return to the main warehouse screen with true;
            // cancel passes false.
            GameSystem.inst.StartCoroutine(m_Mane.ChangeToMain(true));
        }
        else
        {
            // The user answered No, so the panel hidden in OnChildClick is shown again.
            gameObject.SetActive(true);
        }
    }


    private IEnumerator PushOK()
    {
        // Locked items skip the transfer. Init greys out the OK button and disables its collider
        // for them, so this branch is normally unreachable.
        if (!m_Item.locked)
        {
            ButtonOnOff(false);
            // Waits for the manager's drawer task, which receives the bag entry, its item data and
            // the currently selected count.
            yield return GameSystem.inst.StartCoroutine(m_Mane.DrawerTask(m_Item, m_ItemInfo, m_CountInput.NowCnt));
        }
    }
    


    private void PushCancel()
    {
        // 倉庫全体の画面に戻る
        GameSystem.inst.StartCoroutine(m_Mane.ChangeToMain(false));
    }


    public void SetManeger(WarehouseWindowManager in_Mane)
    {
        m_Mane = in_Mane;
    }


    /// <summary>
    /// Sets the selectable range for drawing in_item into the bag. bag is searched only for the
    /// first entry with the same itemNo.
    /// </summary>
    public void Init(InventoryListResponsePacket.Bag in_item, ref InventoryListResponsePacket.Bag[] bag)
    {
        int bagcount;//所持数を合算した場合のをカウントするために使う

        m_Item = in_item;
        m_ItemInfo = GlobalResources.GLOBAL_RESOURCES.itemData.find(in_item.itemNo);

        m_CountInput.MaxCnt = in_item.itemCount;
        m_CountInput.NowCnt = in_item.itemCount;

        m_CountInput.MinCnt = 1;
        int maxstack = (m_ItemInfo.maxStack);
        int bagcountadd = 0;
        // The course bonus applies only to items whose base stack is 99 or more. Example: maxStack
        // 99 plus a bonus of 50 gives bagcount 149.
        if (m_ItemInfo.maxStack >= 99)
        {
            bagcountadd = MyPageCourseInfo.GetBagItemStackAddValue(AccountInfo.inst.user_course_types);
        }
        bagcount = maxstack + bagcountadd;

        int cnt;
        for (cnt = 0;cnt < bag.Length;cnt++)
        {
            if (m_Item.itemNo== bag[cnt].itemNo)
            {
                // Example: with bagcount 149, 120 in storage and 40 already in the bag, 120+40=160
                // exceeds 149, so the max and the current count both become 149-40=109. If the sum
                // fits, the full stored count stays selectable.
                if (bagcount < m_CountInput.NowCnt + bag[cnt].itemCount)
                {
                    m_CountInput.MaxCnt = (bagcount- bag[cnt].itemCount);
                    m_CountInput.NowCnt = (bagcount - bag[cnt].itemCount);
                }
                break;
            }
        }
        // cnt reaches bag.Length only when no matching entry was found. The cap is then just the
        // stack limit, for example 200 stored becomes 149.
        if (cnt >= bag.Length)
        {
            // 所持数が引き出しのスタック数にいかないので、最大数をMaxStackにする
            if (bagcount < m_CountInput.MaxCnt)
            {
                m_CountInput.MaxCnt = bagcount;
                m_CountInput.NowCnt = bagcount;
            }
        }

        m_LockButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.LOCK);
        // For a locked item the lock button offers Unlock, and the OK button is greyed out and
        // made unclickable by disabling its parent's collider.
        if (in_item.locked)
        {
            // ロック中のアイテム
            m_LockButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.UNLOCK);

            m_OKButtonLabel.color = Color.gray;
            m_OKButtonSprite.color = Color.gray;
            m_OKButtonSprite.transform.parent.GetComponent<Collider>().enabled = false;
        }
        else
        {
            // ノーマルのアイテム
            m_OKButtonLabel.color = Color.white;
            m_OKButtonSprite.color = Color.white;
            m_OKButtonSprite.transform.parent.GetComponent<Collider>().enabled = true;
        }

        // The key sprite is shown only for non-stacking items, those with maxStack 1.
        if (m_ItemInfo.maxStack ==1)
        {
            m_KeySprite.enabled = true;
        }
        else
        {
            m_KeySprite.enabled = false;
        }

        DescSet();
    }


    /// <summary>
    /// Loads the description asynchronously on this object. The callback refreshes the item bar and
    /// the description text and resets m_attDeltaTime.
    /// </summary>
    private void DescSet()
    {
        StartCoroutine(ItemDescription.SetDescription(m_Item, 0, (ItemDescription.ItemDescInfo info) =>
        {
            m_ItemDescInfo = info;

            ItemElement item = GlobalResources.GLOBAL_RESOURCES.itemData.find(m_Item.itemNo);

            m_DispBar.SetItemDescInfo(info,item);

            m_ItemDescPanel.DescText = info.desc;
            m_attDeltaTime = 0;
        }));
    }


    /// <summary>
    /// Each time the panel is shown again, the back key is re-enabled.
    /// </summary>
    void OnEnable()
    {
        ButtonOnOff(true);
    }


    void ButtonOnOff(bool isFlag)
    {
        m_isBackKey = isFlag;
    }

    /// <summary>
    /// Copies the given position into localPosition, so it is relative to the parent.
    /// </summary>
    public void SetPos(Vector3 in_Pos)
    {
        transform.transform.localPosition = new Vector3(in_Pos.x, in_Pos.y, in_Pos.z);
    }
}
