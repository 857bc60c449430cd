/*
 * Shows one challenge-dungeon reward, lets the player choose how many to take, and sends the claim
 * to the server. Create builds the panel and calls Init, which stores the callback and floor,
 * positions the window and passes the reward to SetInfo. SetInfo fills the labels, icon and button
 * layout, and starts the count at the full reward amount. Taps, holds and typed input all change
 * m_NowCount through NumberChange or CountCheck. These keep the count between 1 and the reward
 * amount and hide the up or down button at each end. A claim button runs AcceptTask, and each exit
 * from the window invokes the result callback and destroys the panel.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ChallengeDungeonRewardAcceptWindow : UiPanelControl
{


    public ChallengeDungeonRewardAcceptWindow() { }


    [SerializeField]
    private UILabel m_TitleLabel;                                           // タイトル

    [SerializeField]
    private UILabel m_AcceptButtonLabel;                                    // 受け取るボタンラベル

    [SerializeField]
    private UILabel m_WarehouseButtonLabel;                                 // 倉庫に送るボタンラベル

    [SerializeField]
    private UILabel m_CancelButtonLabel;                                    // 受け取らないボタンラベル

    [SerializeField]
    private UILabel m_NumberTextLabel;                                      // 個数テキストラベル

    [SerializeField]
    private UILabel m_ItemNameLabel;                                        // アイテム名ラベル

    [SerializeField]
    private UILabel m_ItemDetailLabel;                                      // アイテム詳細ラベル

    [SerializeField]
    private UILabel m_ItemEffectLabel;                                      // アイテム効果ラベル

    [SerializeField]
    private UIGrid m_RankRoot;                                              // SSS+ルートオブジェクト

    [SerializeField]
    private UILabel m_SlashLabel;                                           // SSS+スラッシュラベル

    /// <summary>
    /// Delay in seconds between repeated steps while a count button is held, before acceleration
    /// starts.
    /// </summary>
    private readonly float COUNT_INTERVAL_TIME_NORMAL = 0.25f;              // 押し続け時間（通常）

    /// <summary>
    /// Delay between repeated steps once the hold has lasted COUNT_INTERVAL_CHANGE_TIME. At 0.05 s
    /// this is about twenty steps per second.
    /// </summary>
    private readonly float COUNT_INTERVAL_TIME_FAST = 0.05f;                // 押し続け時間（加速）

    /// <summary>
    /// Seconds of continuous holding after which CountPress switches m_IntervalTime from the normal
    /// delay to the fast one.
    /// </summary>
    private readonly float COUNT_INTERVAL_CHANGE_TIME = 1.5f;               // 加速変更の時間

    [SerializeField]
    private InputCheck m_CountInput;                                        // 個数入力

    [SerializeField]
    private GameObject m_UpButton;                                          // 増やすボタン

    [SerializeField]
    private GameObject m_DownButton;                                        // 減らすボタン

    /// <summary>
    /// Time since the last repeated step during a hold. CountPress sets it back to 0 after each
    /// step.
    /// </summary>
    private float m_CountTime;

    /// <summary>
    /// Total time the current hold has lasted. It is compared with COUNT_INTERVAL_CHANGE_TIME and
    /// is never reset in the middle of a hold.
    /// </summary>
    private float m_SpeadUpTime;

    /// <summary>
    /// Current delay between repeated steps. Every new press or click resets it to the normal
    /// value.
    /// </summary>
    private float m_IntervalTime;

    /// <summary>
    /// True only while an up or down button is held down. Update checks it each frame to drive
    /// CountPress.
    /// </summary>
    private bool m_PressFlag;

    /// <summary>
    /// Direction of the current hold or click: true means increase, false means decrease.
    /// </summary>
    private bool m_UpDownFlag;

    private int m_NowCount;                                                 // 現在の個数指定

    [SerializeField]
    private GameObject m_BarWindow;                                         // バーの大きさ制限

    [SerializeField]
    private Transform m_itemIconRoot;

    [SerializeField]
    private GameObject m_acceptButton;                                      // 受け取るボタン

    [SerializeField]
    private GameObject m_warehouseButton;                                   // 倉庫に送るボタン

    [SerializeField]
    private GameObject m_cancelButton;                                      // 受け取らないボタン

    /// <summary>
    /// Set while a claim request or its result dialog is open. It blocks a second AcceptTask and
    /// the back key until the dialog is closed.
    /// </summary>
    protected bool isExecuting { get; set; }

    private CatalogItemInfo m_RewardItem;

    protected CatalogItemInfo rewardd_item { get { return m_RewardItem; } }

    private ItemElement m_Element;

    protected int now_count { get { return m_NowCount; } }

    private int m_ToFloorNo;                                         // 到達フロア

    /// <summary>
    /// Callback that receives Close when the player declines or presses back, and Back after any
    /// claim attempt.
    /// </summary>
    private Action<GameConstants.WindowResult> m_Result;

    protected System.Action<GameConstants.WindowResult> window_result { get { return m_Result; } }

    /// <summary>
    /// Used in Awake for the rank icons and in SetInfo for item details. It must be assigned before
    /// either of them runs.
    /// </summary>
    protected ItemBarCommonParts CommonParts;
    private ItemIcon itemIcon;


    /// <summary>
    /// Loads the panel prefab, fetches this component and initialises it. SetInfo uses itemIcon,
    /// which Awake creates, so Awake must have run before Init is called here.
    /// </summary>
    public static ChallengeDungeonRewardAcceptWindow Create(Action<GameConstants.WindowResult> in_result, CatalogItemInfo in_item, int in_floor_no)
    {
        ChallengeDungeonRewardAcceptWindow ret = CommonApiBase.CreateUi("ChallengeDungeonResult", "ChallengeDungeonRewardAcceptWindow").GetComponent<ChallengeDungeonRewardAcceptWindow>();
        ret.Init(in_result, in_item, in_floor_no);
        return ret;
    }

    protected void Init(System.Action<GameConstants.WindowResult> in_result, CatalogItemInfo in_item, int in_floor_no)
    {
        m_Result = in_result;

        Vector3 localPos = transform.localPosition;

        m_ToFloorNo = in_floor_no;

        // Pins the window's x to half the UI root width minus 265, and keeps y and sets z to 0.
        // For example, a width of 1280 gives 640 - 265 = 375.
        transform.localPosition = new Vector3((GameSystemBase.UIRootWidth * 0.5f) - 265, localPos.y, 0);

        // SetInfo must come after m_ToFloorNo and m_Result are stored, because the buttons it
        // enables lead to AcceptTask, which uses both.
        SetInfo(in_item);
    }

    protected override void Awake()
    {
        {
            // The base Awake runs first, before any labels or the icon are set up.
            base.Awake();

            m_TitleLabel.text = StringTable.GetStringTable(StringTable.TableData.MESSAGE_CHALLENGEDUNGEON_RESULT_WINDOW_TITLE);
            m_AcceptButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.MESSAGE_CHALLENGEDUNGEON_RESULT_WINDOW_RECIEVE_ITEM_BUTTON_ACCEPT);
            itemIcon = ItemIcon.Create(m_itemIconRoot);
            m_WarehouseButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.MESSAGE_CHALLENGEDUNGEON_RESULT_WINDOW_RECIEVE_ITEM_BUTTON_SEND_ITEM);
            m_CancelButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.MESSAGE_CHALLENGEDUNGEON_RESULT_WINDOW_RECIEVE_ITEM_BUTTON_CANCEL);
            m_NumberTextLabel.text = StringTable.GetStringTable(StringTable.TableData.MESSAGE_CHALLENGEDUNGEON_RESULT_WINDOW_RECIEVE_ITEM_AMOUNT_LABEL);
        }
        // SSSLの作成
        CommonParts.GetRankIcon(m_RankRoot, m_SlashLabel);
        // Focus is built last, after the labels and buttons it lists have been set up.
        SetFocus();
    }

    /// <summary>
    /// 初期化
    /// </summary>
    /// <param name="in_item"></param>
    public void SetInfo(CatalogItemInfo in_item)
    {
        // SetInfo can be called again to show another reward. It resets the count and the button
        // states each time.
        m_RewardItem = in_item;

        CommonParts.SetInfoEx(in_item.ToFullItem());

        // アイテム情報の参照
        m_Element = GlobalResources.GLOBAL_RESOURCES.itemData.find(m_RewardItem.item_no);

        // アイテム名
        m_ItemNameLabel.text = m_Element.jpName;

        // アイテム詳細
        m_ItemDetailLabel.text = m_Element.jpDescription + Module.gxo<string>(913527427u);

        // アイテム効果
        m_ItemEffectLabel.text = string.Empty;

        // A throwaway ItemInfo built from the element's item number, used only to produce the
        // status text appended below.
        var item = new ItemInfo(0, m_Element.itemNo, 1);
        m_ItemDetailLabel.text += Module.gxn<string>(4258195577u) + ItemBagUIManager.ItemStatusText(m_Element, item, null, null, null);

        // アイコン
        itemIcon.SetItemInfo(m_Element);

        // Clears hold timing so that a leftover hold from a previous reward does not trigger a
        // step at once.
        m_CountTime = 0f;
        m_SpeadUpTime = 0f;

        // 個数を指定
        m_NowCount = m_RewardItem.item_amount;
        // The count starts at the maximum, so the up button is hidden and only decreasing is
        // possible at first.
        m_CountInput.text = m_NowCount.ToString();

        // 増やすボタンを非活性
        CommonUtilBase.SetActiveRecursively(m_UpButton, false);

        // 量が1以下の場合
        if (m_NowCount <= 1)
        {
            // 減らすボタンを非活性
            CommonUtilBase.SetActiveRecursively(m_DownButton, false);
        }
        else
        {
            // 減らすボタンを活性
            CommonUtilBase.SetActiveRecursively(m_DownButton, true);
        }

        // The scroll collider is off by default and is turned on only when the detail text is too
        // tall for the bar.
        m_BarWindow.GetComponent<Collider>().enabled = false;

        // The label's rendered height is its relative size times its scale. For example, a height
        // of 300 against a bar scale of 280 gives 300 > 270, so the collider is enabled.
        float convertHeight = m_ItemDetailLabel.relativeSize.y * m_ItemDetailLabel.transform.localScale.y;
        // 親のバーが子より小さかったら、UIが出ない仕様を回避
        if (convertHeight > m_BarWindow.transform.localScale.y - 10f)
        {
            m_BarWindow.GetComponent<Collider>().enabled = true;
        }

        // Pets and items use different button layouts.
        if (m_Element.isPet)
        {
            ChangePetDisp();
        }
        else
        {
            ChangeItemDisp();
        }
    }

    /// <summary>
    /// 所持品以外の場合
    /// </summary>
    private void ChangeItemDisp()
    {
        // Accept and warehouse sit side by side at y -265, and cancel is centred below them at y
        // -345. The accept label is reset because ChangePetDisp replaces it.
        m_AcceptButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.MESSAGE_CHALLENGEDUNGEON_RESULT_WINDOW_RECIEVE_ITEM_BUTTON_ACCEPT);
        m_acceptButton.transform.localPosition = new Vector3(-140.0f, -265.0f, 0.0f);
        m_warehouseButton.transform.localPosition = new Vector3(140.0f, -265.0f, 0.0f);
        m_cancelButton.transform.localPosition = new Vector3(0.0f, -345.0f, 0.0f);
    }

    /// <summary>
    /// ペットの場合
    /// </summary>
    private void ChangePetDisp()
    {
        // The pet layout drops the warehouse button and moves accept and cancel onto one row at y
        // -345. The accept label shows the pet text.
        m_AcceptButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.MESSAGE_MODEL_ACCEPT_PET);
        m_acceptButton.transform.localPosition = new Vector3(-140.0f, -345.0f, 0.0f);
        m_cancelButton.transform.localPosition = new Vector3(140.0f, -345.0f, 0.0f);
        m_warehouseButton.gameObject.SetActive(false);
    }

    /// <summary>
    /// 個数チェック
    /// </summary>
    public void NumberChange(bool in_UpDownFlag)
    {
        // Each step moves the count by one within 1 and the reward amount. Every step re-shows the
        // opposite button and hides the button at the end the count reaches. For example, with an
        // amount of 3 and a count of 3, two decreases give 2 and then 1, and the down button
        // disappears at 1.
        if (in_UpDownFlag)
        {
            if (m_DownButton.activeInHierarchy == false)
            {
                CommonUtilBase.SetActiveRecursively(m_DownButton, true);
            }

            // At the maximum an increase does nothing except make sure the up button is hidden.
            if (m_NowCount < m_RewardItem.item_amount)
            {
                m_NowCount++;
                m_CountInput.text = m_NowCount.ToString();

                if (m_NowCount == m_RewardItem.item_amount)
                {
                    CommonUtilBase.SetActiveRecursively(m_UpButton, false);
                }
            }
            else
            {
                if (m_UpButton.activeInHierarchy == true)
                {
                    CommonUtilBase.SetActiveRecursively(m_UpButton, false);
                }
            }
        }
        else
        {
            if (m_UpButton.activeInHierarchy == false)
            {
                CommonUtilBase.SetActiveRecursively(m_UpButton, true);
            }

            // At 1 a decrease only hides the down button. The count never goes below 1.
            if (m_NowCount <= 1)
            {
                if (m_DownButton.activeInHierarchy == true)
                {
                    CommonUtilBase.SetActiveRecursively(m_DownButton, false);
                }
            }
            else
            {
                m_NowCount--;
                m_CountInput.text = m_NowCount.ToString();

                if (m_NowCount == 1)
                {
                    CommonUtilBase.SetActiveRecursively(m_DownButton, false);
                }
            }
        }
    }

    /// <summary>
    /// 個数
    /// </summary>
    public void CountCheck()
    {
        // Reads the typed text and clamps it to 1 through the reward amount, then writes the
        // clamped value back to the input. Text that is not a number resets the count to 1.
        int in_count;
        if (int.TryParse(m_CountInput.text, out in_count) == false)
        {
            m_NowCount = 1;
            m_CountInput.text = m_NowCount.ToString();

            if (m_DownButton.activeInHierarchy == true)
            {
                CommonUtilBase.SetActiveRecursively(m_DownButton, false);
            }
            if (m_UpButton.activeInHierarchy == false)
            {
                CommonUtilBase.SetActiveRecursively(m_UpButton, true);
            }
            return;
        }

        // For example, with an amount of 5: input 9 becomes 5 with up hidden and down shown, input
        // 0 becomes 1, and input 3 shows both buttons. With an amount of 1, both checks run, so
        // input 1 hides both buttons.
        if (in_count >= m_RewardItem.item_amount || in_count <= 1)
        {
            if (in_count >= m_RewardItem.item_amount)
            {
                in_count = m_RewardItem.item_amount;

                if (m_UpButton.activeInHierarchy == true)
                {
                    CommonUtilBase.SetActiveRecursively(m_UpButton, false);
                }
                if (m_DownButton.activeInHierarchy == false && in_count > 1)
                {
                    CommonUtilBase.SetActiveRecursively(m_DownButton, true);
                }
            }
            if (in_count <= 1)
            {
                in_count = 1;

                if (m_DownButton.activeInHierarchy == true)
                {
                    CommonUtilBase.SetActiveRecursively(m_DownButton, false);
                }
                if (m_UpButton.activeInHierarchy == false && in_count < m_RewardItem.item_amount)
                {
                    CommonUtilBase.SetActiveRecursively(m_UpButton, true);
                }
            }
        }
        else
        {
            if (m_UpButton.activeInHierarchy == false)
            {
                CommonUtilBase.SetActiveRecursively(m_UpButton, true);
            }
            if (m_DownButton.activeInHierarchy == false)
            {
                CommonUtilBase.SetActiveRecursively(m_DownButton, true);
            }
        }

        m_NowCount = in_count;
        m_CountInput.text = m_NowCount.ToString();
    }

    // 受け取りの通信
    protected virtual IEnumerator AcceptTask(bool to_garage)
    {
        // 実行中なら何もしない
        if (isExecuting)
        {
            yield break;
        }

        // 進行中
        isExecuting = true;
        // The connect dialog stays up for the whole request and is removed before any result
        // dialog opens.
        CommonUtilBase.CreateConnectDialog();

        // None stays as the value if the callback never assigns a result, and the switch then
        // falls to the default error message.
        var result = ServerApiResult.None;

        // 受け取りの通信
        yield return CommonApi.ChallengeItemGainStart((in_result) => result = in_result, m_ToFloorNo, to_garage, m_RewardItem, (short)m_NowCount);

        // The cast narrows the count to a short when the request is sent.
        CommonUtilBase.DeleteConnectDialog();

        switch (result)
        {
            // 正常終了
            case ServerApiResult.GAMEAPIRESULT_OK:
                {
                    // The success text includes the name and the count, and the pet text shows the
                    // name only.
                    string message = string.Format(StringTable.GetStringTable(StringTable.TableData.MESSAGE_CHALLENGEDUNGEON_RESULT_WINDOW_RECIEVE_ITEM_CONFIRM_MESSAGE), ((ItemElementBase)m_Element).jpName, m_NowCount);
                    if (m_Element.isPet)
                    {
                        message = string.Format(StringTable.GetStringTable(StringTable.TableData.MESSAGE_CHALLENGEDUNGEON_RESULT_WINDOW_COMMON_RECEIVED_ITEM_MESSAGE_FMT), ((ItemElementBase)m_Element).jpName);
                    }

                    // The claimed item number and count are reported to quest progress before the
                    // confirmation dialog opens.
                    SceneManager.questProgressManager.SetTargetItemInfo(((ItemElementBase)m_Element).itemNo, m_NowCount);

                    // isExecuting stays true until this dialog is closed, so taps and the back key
                    // are ignored while it is shown.
                    OkWindowExec.Create((res) =>
                    {
                        isExecuting = false;
                        m_Result.Invoke(GameConstants.WindowResult.Back);
                        Destroy(this.gameObject);
                    }, StringTable.GetStringTable(StringTable.TableData.MESSAGE_CHALLENGEDUNGEON_RESULT_WINDOW_COMMON_CONFIRM_TITLE), message);
                }
                break;

            // 倉庫に預けてください
            case ServerApiResult.GAMEAPIRESULT_INVENTRY_WEIGHT_OVER:
            // A full warehouse and a full bag share one message choice. With the flag set it shows the
            // send-item text, otherwise the bag-full text. Every branch ends the window with Back,
            // so the caller cannot tell success from failure by the result value.
            case ServerApiResult.GAMEAPIRESULT_INVENTRY_STACK_OVERFLOW:
                {
                    string message = to_garage
                        ? StringTable.GetStringTable(StringTable.TableData.MESSAGE_CHALLENGEDUNGEON_RESULT_WINDOW_SEND_ITEM_CONFIRM_MESSAGE)
                        : StringTable.GetStringTable(StringTable.TableData.MESSAGE_GARAGE_ITEM_LIMIT);

                    OkWindowExec.Create((res) =>
                    {
                        isExecuting = false;
                        m_Result.Invoke(GameConstants.WindowResult.Back);
                        Destroy(this.gameObject);
                    }, StringTable.GetStringTable(StringTable.TableData.MESSAGE_CHALLENGEDUNGEON_RESULT_WINDOW_COMMON_CONFIRM_TITLE), message);
                }
                break;

            // ペットの預かりがいっぱいです
            // The same pattern as above, with the foster-limit retry text when the flag is false.
            case ServerApiResult.GAMEAPIRESULT_TOO_MANY_PET_AMOUNT:
                {
                    string message = to_garage
                        ? StringTable.GetStringTable(StringTable.TableData.MESSAGE_CHALLENGEDUNGEON_RESULT_WINDOW_SEND_ITEM_CONFIRM_MESSAGE)
                        : StringTable.GetStringTable(StringTable.TableData.MESSAGE_FOSTER_LIMIT_RETRY);

                    OkWindowExec.Create((res) =>
                    {
                        isExecuting = false;
                        m_Result.Invoke(GameConstants.WindowResult.Back);
                        Destroy(this.gameObject);
                    }, StringTable.GetStringTable(StringTable.TableData.MESSAGE_CHALLENGEDUNGEON_RESULT_WINDOW_COMMON_CONFIRM_TITLE), message);
                }
                break;

            // 上記以外のエラー
            default:
                OkWindowExec.Create((res) =>
                {
                    isExecuting = false;
                    m_Result.Invoke(GameConstants.WindowResult.Back);
                    Destroy(this.gameObject);
                }, StringTable.GetStringTable(StringTable.TableData.MESSAGE_CHALLENGEDUNGEON_RESULT_WINDOW_COMMON_CONFIRM_TITLE), StringTable.GetStringTable(StringTable.TableData.MESSAGE_CHALLENGEDUNGEON_RESULT_WINDOW_COMMON_ERROR_MESSAGE));
                break;
        }
    }

    // 子オブジェクトのボタンがクリックされてたら
    public override void OnChildClick(GameObject component)
    {
        // The click handling runs as a coroutine so that the claim branches can wait for
        // AcceptTask.
        StartCoroutine(OnClickTask(component));
    }

    /// <summary>
    /// Dispatches on the clicked child's GameObject name, so renaming a button in the prefab
    /// silently stops its branch from running.
    /// </summary>
    private IEnumerator OnClickTask(GameObject component)
    {
        // 受け取るを押したとき
        if (component.name == "OnAccept")
        {
            // 受け取りの通信
            yield return AcceptTask(true);
        }
        // 保存するを押したとき
        else if (component.name == "OnWarehouse")
        {
            // 受け取りの通信
            yield return AcceptTask(false);
        }
        // 捨てるを押したとき
        else if (component.name == "OnCancel")
        {
            // Declining reports Close, not Back, and closes the window without contacting the
            // server.
            m_Result.Invoke(GameConstants.WindowResult.Close);
            Destroy(this.gameObject);
        }
        else if (component.name == "BtnUp")
        {
            // A click ends any hold repeat and performs exactly one step. On a quick tap the press
            // starts a hold, the release clears it, and this click gives the single change.
            m_PressFlag = false;

            m_UpDownFlag = true;

            // 押された時間
            m_CountTime = 0f;
            m_SpeadUpTime = 0f;
            m_IntervalTime = COUNT_INTERVAL_TIME_NORMAL;

            NumberChange(m_UpDownFlag);
        }
        else if (component.name == "BtnDown")
        {
            m_PressFlag = false;

            m_UpDownFlag = false;

            // 押された時間
            m_CountTime = 0f;
            m_SpeadUpTime = 0f;
            m_IntervalTime = COUNT_INTERVAL_TIME_NORMAL;

            NumberChange(m_UpDownFlag);
        }
    }

    private void Update()
    {
        // Hold repeat only advances while m_PressFlag is set by OnPressTask.
        if (m_PressFlag == true)
        {
            CountPress(m_UpDownFlag);
        }
    }

    public override void OnBackKey()
    {
        // The back key is ignored while a claim or its result dialog is pending. Otherwise it acts
        // like declining.
        if (!isExecuting)
        {
            m_Result.Invoke(GameConstants.WindowResult.Close);
            Destroy(this.gameObject);
        }
    }

    public override void OnChildPress(GameObject component, bool isPressed)
    {
        OnPressTask(component, isPressed);
    }

    private void OnPressTask(GameObject component, bool isPressed)
    {
        string s = component.name;
        // Press starts a hold from zero at the normal delay, and release stops it. Buttons other
        // than up and down are ignored.
        if (s != null)
        {
            switch (s)
            {
                case "BtnUp":
                    if (isPressed)
                    {
                        m_PressFlag = true;
                        m_UpDownFlag = true;
                        m_CountTime = 0f;
                        m_SpeadUpTime = 0f;
                        m_IntervalTime = COUNT_INTERVAL_TIME_NORMAL;
                    }
                    else
                    {
                        m_PressFlag = false;
                    }
                    break;

                case "BtnDown":
                    if (isPressed)
                    {
                        m_PressFlag = true;
                        m_UpDownFlag = false;
                        m_CountTime = 0f;
                        m_SpeadUpTime = 0f;
                        m_IntervalTime = COUNT_INTERVAL_TIME_NORMAL;
                    }
                    else
                    {
                        m_PressFlag = false;
                    }
                    break;
            }
        }
    }

    private void CountPress(bool in_UpDownFlag)
    {
        // Both timers add the frame time. Each time m_CountTime reaches the interval, one step
        // runs and that timer restarts at 0, so any overshoot in the frame is dropped. For
        // example, a 2 s hold steps every 0.25 s up to 1.5 s, then every 0.05 s.
        m_CountTime += Time.deltaTime;
        m_SpeadUpTime += Time.deltaTime;

        // 押された時間が時間差になったら
        if (m_CountTime >= m_IntervalTime)
        {
            NumberChange(in_UpDownFlag);

            m_CountTime = 0;
        }

        if (m_SpeadUpTime >= COUNT_INTERVAL_CHANGE_TIME)
        {
            m_IntervalTime = COUNT_INTERVAL_TIME_FAST;
        }
    }

    //===========================================================================
    // フォーカス設定
    //===========================================================================
    // フォーカスの設定
    private void SetFocus()
    {
        // Registers the panel's focusable objects in the order that GetFocusObjList returns them.
        UIFocusableComponent.CreateAndSetFocus(GetFocusObjList().ToArray(), UIFocusableComponent.OperationMode.NORMAL, gameObject);
    }
    // フォーカス対象のオブジェクトリスト取得
    private List<GameObject> GetFocusObjList()
    {
        List<GameObject> ret = new List<GameObject>();

        // The panel needs a child named "view". Find returns null otherwise, and reading
        // gameObject from it throws.
        ret.Add(transform.Find("view").gameObject);

        ret.Add(m_UpButton);
        ret.Add(m_CountInput.gameObject);
        ret.Add(m_DownButton);

        // The accept, warehouse and cancel buttons are reached through their labels' parent
        // objects.
        ret.Add(m_AcceptButtonLabel.transform.parent.gameObject);
        ret.Add(m_WarehouseButtonLabel.transform.parent.gameObject);
        ret.Add(m_CancelButtonLabel.transform.parent.gameObject);

        return ret;
    }
}
