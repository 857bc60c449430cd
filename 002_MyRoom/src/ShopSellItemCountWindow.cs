/*
 * Shows a count picker for an item in the shop flow. Boot opens it with the held count as both the
 * starting value and the maximum, and the player changes the count with up/down taps, long presses
 * or typed digits until OK, Cancel or the back key sets the result read through IsEnd, SelectKind
 * and ItemCount. Click and press callbacks only raise flags, and Update turns them into the
 * clamped count, the arrow visibility and the label each frame before clearing the one-frame
 * flags. At the same time Boot starts GetItemInfo, which loads equipment, bag and warehouse lists,
 * requests weapon or clothing details per item over the network, waits for every reply, then fills
 * either the description or the parameter bar. SetManager must be called before Start and Boot,
 * since both read the manager.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

//==========================================================================================
//購入時個数選択コンポーネント用クラス
//==========================================================================================
public class ShopSellItemCountWindow : UiPanelControl
{
    //==========================================================
    //enum定義
    //==========================================================

	//選択状態
	public enum eSelect
	{
		/// <summary>
		/// Value set by Boot; IsEnd stays false while the selection is in this state.
		/// </summary>
		Invalid, // 選択不正
		Ok, // 決定
		Cancel // キャンセル
	}

    //==========================================================
    //定数定義
    //==========================================================
    const int TYPE_WEAK = 1;

    /// <summary>
    /// Sprite name put on the item icon frame at each Boot.
    /// </summary>
    readonly string WAKU_WHITE = "Icon_Com_79";
    readonly string WAKU_BLUE = "Icon_Com_78";
    /// <summary>
    /// Put in front of the item name in BarParamSet and closed with "[-]" when the item has a
    /// release character name or is an enhanced stack.
    /// </summary>
    const string BLUE_COLOR = "[4CCCFF]";

    //==========================================================
    //Inspecter設定項目
    //==========================================================
    [SerializeField] GameObject m_UpButton;
    [SerializeField] GameObject m_DownButton;
    [SerializeField] GameObject m_OkButton;
    [SerializeField] GameObject m_CancelButton;
    [SerializeField] UILabel m_TitleLabel;
    [SerializeField] UILabel m_OkButtonLabel;
    [SerializeField] UILabel m_CancelButtonLabel;
    [SerializeField] UILabel m_ItemCountNameLabel;
    [SerializeField] UILabel m_ItemCountLabel;
    [SerializeField] BoxCollider m_IgnoreButtonCollision;                   //無効化ボタンの当たり判定
    //説明文表示フラグ
    [SerializeField] bool m_IsDetail;
    //アイテム詳細 説明
    [SerializeField] UILabel m_DescLabel;
    //アイテム詳細 スクロールバー 
    [SerializeField] UIScrollBar m_ScrollBar;
    /// <summary>
    /// Optional; when set, its object joins the focus order between the count buttons and OK.
    /// </summary>
    [SerializeField] BoxCollider m_ScrollCol;
    [SerializeField] DispItemBarBase m_DispItemBar;

    //==========================================================
    //メンバ変数
    //==========================================================
    ShopWindowManager m_Manager;                                      //画面マネージャ
    /// <summary>
    /// Reset to Invalid by Boot and set by Update from the OK or cancel flag.
    /// </summary>
    eSelect m_Select;                                           //選択結果
    int m_ItemNo;
    long m_ItemUniqueNo;
    /// <summary>
    /// Kept within 1..m_CountMax by Update, the click handler and keyboard input; if m_CountMax is
    /// 0 the clamps in Update end at 0.
    /// </summary>
    int m_Count;                                                //選択個数
    /// <summary>
    /// Set to the held count at Boot, so the count starts at the maximum.
    /// </summary>
    int m_CountMax;
    int m_ReleaseCharaNo;
    /// <summary>
    /// Compared with TYPE_WEAK in BarParamSet and copied into uneven_reduce in DescriptionSet.
    /// </summary>
    int m_ItemType;

    /// <summary>
    /// One-frame flags: raised by callbacks and cleared at the end of every Update.
    /// </summary>
    bool m_IsButtonOk;                                          //OKボタン押された状態
    bool m_IsButtonCancel;                                      //キャンセルボタン押された状態
    bool m_IsButtonUp;                                          //UPボタン押された状態
    bool m_IsButtonDown;                                        //DOWNボタン押された状態
    /// <summary>
    /// Hold flags: stay set until release, OK, cancel, back key, End, or the matching button being
    /// hidden.
    /// </summary>
    bool m_IsPressUp;                                           //UPボタン長押し状態
    bool m_IsPressDown;                                         //DOWNボタン長押し状態


    /// <summary>
    /// Example: holding UP from 3 with a max of 10 gives 4 at 0.25s, 5 at 0.5s and so on; after 5s
    /// held the step drops to every 0.05s.
    /// </summary>
    const float COUNT_INTERVAL_TIME_NORMAL = 0.25f;             //ノーマル時のカウント処理が行われるまでの間隔
    const float COUNT_INTERVAL_TIME_FAST = 0.05f;               //高速時のカウント処理が行われるまでの間隔
    const float COUNT_CHANGE_SPEED_UP_TIME = 5.0f;              //カウントアップの速度変更までにかかる時間
    /// <summary>
    /// Time held since the press began; compared with COUNT_CHANGE_SPEED_UP_TIME to pick the
    /// interval.
    /// </summary>
    float m_ChangeSpeedUpTime = 0.0f;
    /// <summary>
    /// Reset to 0 on each step rather than reduced by the interval, so at most one step happens per
    /// frame.
    /// </summary>
    float m_PressTime = 0.0f;                                    //カウント値加算間隔用変数

    /// <summary>
    /// Optional bag entry passed to Boot; used for the enhanced check and as the base of the
    /// description item.
    /// </summary>
    InventoryListResponsePacket.Bag? m_ItemStack;

    /// <summary>
    /// The equipment list is taken from the manager in GetItemInfo; the bag and warehouse packets
    /// are filled by API callbacks there.
    /// </summary>
    public EquipListResponsePacket m_EquipPacket = null;
    public InventoryListResponsePacket m_BagPacket = null;
    public GarageListResponsePacket m_WarehousePacket = null;
    /// <summary>
    /// Five entries in slot order, one per equipment slot; a slot with no matching bag item holds a
    /// default Bag.
    /// </summary>
    public List<InventoryListResponsePacket.Bag> m_EquipUpgradeItemInfo;//装備中のアイテム
    /// <summary>
    /// Bag items whose unique number appears in the equipped or avatar lists; an item is added once
    /// per matching entry.
    /// </summary>
    public List<InventoryListResponsePacket.Bag> m_EquipAllItemList;

    /// <summary>
    /// Set only when a weapon detail reply belongs to one of the five slot items.
    /// </summary>
    public ItemInfoWeaponResponsePacket m_EQWeaponInfo;                //装備している武器の情報
    /// <summary>
    /// Three slots created in Awake, filled by ArmorInfoGet for clothing sub kinds 1 to 3.
    /// </summary>
    public List<ItemInfoClothingResponsePacket> m_EQClothInfoList;     //装備している衣装の情報

    /// <summary>
    /// Detail replies keyed by unique number; their combined count is what GetItemInfo waits on.
    /// </summary>
    public CompactDictionary<long, ItemInfoWeaponResponsePacket> m_WeaponUniqueDict = new CompactDictionary<long, ItemInfoWeaponResponsePacket>();
    public CompactDictionary<long, ItemInfoClothingResponsePacket> m_ClothUniqueDict = new CompactDictionary<long, ItemInfoClothingResponsePacket>();

    /// <summary>
    /// Created in Awake by SetFocus; the up/down click handlers change the count only when it
    /// exists.
    /// </summary>
    UIFocusableComponent m_FocusCom;
    //==========================================================
    //プロパティ
    //==========================================================
    public bool IsEnd { get { return m_Select != eSelect.Invalid; } }
    public eSelect SelectKind { get { return m_Select; } }
    public int ItemCount { get { return m_Count; } }

    //==========================================================
    //関数
    //==========================================================

    protected override void Awake()
    {
        base.Awake();

        m_EquipPacket = null;
        m_BagPacket = null;
        m_EquipUpgradeItemInfo = new List<InventoryListResponsePacket.Bag>();
       
        m_EQWeaponInfo = null;
        m_EQClothInfoList = new List<ItemInfoClothingResponsePacket>();
        // Adds three nulls so indices 0 to 2 exist before ArmorInfoGet writes to them.
        for (int i = 2; i < 5; i++)
        {
            m_EQClothInfoList.Add(null);
        }

        m_WeaponUniqueDict = new CompactDictionary<long, ItemInfoWeaponResponsePacket>();
        m_ClothUniqueDict = new CompactDictionary<long, ItemInfoClothingResponsePacket>();

        m_EquipAllItemList = new List<InventoryListResponsePacket.Bag>();
        // Built here so m_FocusCom exists before Boot requests focus for it.
        SetFocus();
    }

    void Start()
    {
       // Reads m_Manager, so SetManager must run before this object's first frame; in the guild
       // point case the title set here is replaced below.
       m_TitleLabel.text = m_Manager.m_TextDict[4];
       m_OkButtonLabel.text = m_Manager.m_TextDict[15];
       m_CancelButtonLabel.text = m_Manager.m_TextDict[14];
       m_ItemCountNameLabel.text = m_Manager.m_TextDict[72];
       if (m_Manager.IsGuildPointGet)
       {
           m_TitleLabel.text = m_Manager.m_TextDict[88];
       }
    }

    /// <summary>
    /// 更新処理
    /// </summary>
    void Update()
    {
        // Works on a copy so the long-press step and both clamps apply before the field is written
        // once.
        int tempItemCount = m_Count;

        //決定・キャンセル
        if (m_IsButtonOk)
        {
            // OK wins when both flags are set in the same frame; once a result is set, no
            // long-press step runs.
            m_Select = eSelect.Ok;
        }
        else if (m_IsButtonCancel)
        {
            m_Select = eSelect.Cancel;
        }

        if (IsEnd == false)
        {
            //カウントアップ、カウントダウンの長押し
            if (m_IsPressUp || m_IsPressDown)
            {
                float intervalTime = COUNT_INTERVAL_TIME_NORMAL;
                // Keeps growing while the button is held; reset only by a new press.
                m_ChangeSpeedUpTime += Time.deltaTime;  //カウントアップの速度を変更するまでの時間計測

                //一定時間押し続けたら高速な長押し
                if (m_ChangeSpeedUpTime >= COUNT_CHANGE_SPEED_UP_TIME)
                {
                    intervalTime = COUNT_INTERVAL_TIME_FAST;
                }

                m_PressTime += Time.deltaTime;
                if (m_PressTime >= intervalTime)
                {
                    m_PressTime = 0;    //長押しの時間リセット
                    if (m_IsPressUp)
                    {
                        tempItemCount++;
                    }
                    else if (m_IsPressDown)
                    {
                        tempItemCount--;
                    }
                }
            }
        }

        //最小数チェック
        if (tempItemCount < 1)
        {
            // Clamps run every frame, even without input, so a count written elsewhere is pulled
            // back into 1..m_CountMax.
            tempItemCount = 1;
        }

        //上限チェック
        if (tempItemCount > m_CountMax)
        {
            // Applied after the lower clamp, so a maximum of 0 yields 0.
            tempItemCount = m_CountMax;
        }

        //本値を反映
        m_Count = tempItemCount;

        // With a maximum of 1 there is nothing to change, so both arrows are hidden; otherwise
        // DOWN hides at 1 and UP hides at the maximum.
        if (m_CountMax != 1)
        {
            if (m_Count <= 1)
            {
                CommonUtilBase.SetActiveRecursively(m_DownButton, false);
            }
            else
            {
                CommonUtilBase.SetActiveRecursively(m_DownButton, true);
            }


            if (m_Count < m_CountMax)
            {
                CommonUtilBase.SetActiveRecursively(m_UpButton, true);
            }
            else
            {
                CommonUtilBase.SetActiveRecursively(m_UpButton, false);
            }
        }
        else
        {
            CommonUtilBase.SetActiveRecursively(m_UpButton, false);
            CommonUtilBase.SetActiveRecursively(m_DownButton, false);
        }

        //非表示になったボタンの長押しを解除
        if (!m_UpButton.activeSelf)
        {
            // Ends the hold of an arrow that was just hidden at a limit, so the flag does not stay
            // set while the button is gone.
            m_IsPressUp = false;
        }
        if (!m_DownButton.activeSelf)
        {
            m_IsPressDown = false;
        }

        //表示を反映
        m_ItemCountLabel.text = m_Count.ToString();

        //ボタンイベントの無効化
        m_IsButtonOk = false;
        // Cleared last so each click flag is acted on by one Update only.
        m_IsButtonCancel = false;
        m_IsButtonUp = false;
        m_IsButtonDown = false;
    }

    /// <summary>
    /// ボタンイベント
    /// </summary>
    /// <param name="_component">イベントを起こしたUIパーツ</param>
    public override void OnChildClick(GameObject _component)
    {
        // After OK or Cancel all clicks are ignored until the next Boot resets the selection.
        if (IsEnd == true)
        {
            return;
        }

        //名前でイベントコントロールを制御する（見づらい）
        string name = _component.name;

        if (name == null)
        {
            return;
        }

        switch (name)
        {
            case "UpButton":    //UPボタンを操作した
                // A tap changes m_Count at once with its own clamp; Update clamps again and
                // refreshes the label on its next run.
                if (m_FocusCom != null)
                {
                    int upCount = m_Count;
                    upCount++;
                    if (upCount > m_CountMax)
                    {
                        upCount = m_CountMax;
                    }
                    m_Count = upCount;
                }
                break;
            case "DownButton":  //DOWNボタンを操作した
                if (m_FocusCom != null)
                {
                    int downCount = m_Count;
                    downCount--;
                    if (downCount < 1)
                    {
                        downCount = 1;
                    }
                    m_Count = downCount;
                }
                break;
            case "OkButton":
                // Only raises the flag, which Update turns into the result; any hold is ended at
                // the same time.
                m_IsButtonOk = true;
                m_IsPressUp = false;
                m_IsPressDown = false;
                break;
            case "CancelButton":
                m_IsButtonCancel = true;
                m_IsPressUp = false;
                m_IsPressDown = false;
                break;
        }
    }

    /// <summary>
    /// 長押しイベント
    /// </summary>
    public override void OnChildPress(GameObject _component, bool _isPressed)
    {
        if (IsEnd == true)
        {
            return;
        }

        String name = _component.name;
        if (name == null)
        {
            return;
        }

        switch (name)
        {
            case "UpButton":    //UPボタンを操作した
                // A press on one arrow is ignored while the other is held, so only one direction
                // repeats at a time; a release sets the flag back to false.
                if (m_IsPressDown == false)
                {
                    m_IsPressUp = _isPressed;
                    if (_isPressed)
                    {
                        m_IsButtonUp = true;
                        // Each new press restarts both timers, so the first repeat comes one
                        // normal interval later and fast mode needs another full 5 seconds.
                        m_PressTime = 0;
                        m_ChangeSpeedUpTime = 0;
                    }
                }
                break;
            case "DownButton":  //DOWNボタンを操作した
                if (m_IsPressUp == false)
                {
                    m_IsPressDown = _isPressed;
                    if (_isPressed)
                    {
                        m_IsButtonDown = true;
                        m_PressTime = 0;
                        m_ChangeSpeedUpTime = 0;
                    }
                }
                break;
        }

    }

    /// <summary>
    /// バックキー選択時の処理
    /// </summary>

    public override void OnBackKey()
    {
        // Same effect as the Cancel button, but without the check for a result already being set.
        m_IsButtonCancel = true;
        m_IsPressUp = false;
        m_IsPressDown = false;
    }

    /// <summary>
    /// マネージャ格納
    /// </summary>
    /// <param name="_manager"></param>
    public void SetManager(ShopWindowManager _manager)
    {
        m_Manager = _manager;
    }

    /// <summary>
    /// 起動
    /// </summary>
    /// <param name="_itemNo">アイテム番号</param>
    /// <param name="_itemCount">アイテム個数</param>
    /// <param name="_releaseCharaNo">解放キャラ</param>
    public void Boot(int _itemNo,long _itemUniqueNo, int _itemCount,int _releaseCharaNo,int ItemType,InventoryListResponsePacket.Bag? itemStack)
    {
        CommonUtilBase.SetActiveRecursively(this.gameObject,true);

        m_Select = eSelect.Invalid;

        m_ItemStack = itemStack;
        // The count starts at the held amount, e.g. Boot with 7 shows 7 with UP hidden and DOWN
        // shown.
        m_Count = m_CountMax = _itemCount;
        m_ItemNo = _itemNo;
        m_ItemUniqueNo = _itemUniqueNo;
        m_ReleaseCharaNo = _releaseCharaNo;

        m_ItemType = ItemType;

        // Labels are blanked so nothing from a previous item shows while the info loads.
        if (m_DispItemBar.NameLabel != null)
        {
            m_DispItemBar.NameLabel.text = ""; 
        }
        if (m_DescLabel != null)
        {
            m_DescLabel.text = ""; 
        }
        if (m_DispItemBar.ParamLabel != null) 
        {
            m_DispItemBar.ParamLabel.text = "";
        }
        //サイズ変更
        m_IgnoreButtonCollision.size = new Vector3(GameSystemBase.UIRootWidth * 1.5f, GameSystemBase.UIRootHeight * 1.5f,1);
        // The collider was sized just above to 1.5 times the UI root on each side, so it covers
        // the area behind the window even at the edges.
        m_IgnoreButtonCollision.enabled = true;

        m_DispItemBar.IconWaku.spriteName = WAKU_WHITE;

        // Runs alongside input, so the count can be changed while details load.
        StartCoroutine(GetItemInfo());

        UIFocusManager.RequestFocus(m_FocusCom);
    }

    /// <summary>
    /// 終了
    /// </summary>
    public void End()
    {
        // Press flags are cleared so a reopened window does not start repeating; the selection
        // result stays readable.
        CommonUtilBase.SetActiveRecursively(this.gameObject, false);

        m_IsPressUp = false;
        m_IsPressDown = false;
    }

    /// <summary>
    /// キーボードイベント
    /// </summary>
    void OnInputItemCount(string _message)
    {
        // Accepts only digit strings; any other character turns the whole input into "9" before
        // parsing.
        char[] _message_c = _message.ToCharArray();
        if (_message_c.Length == 0)
        {
            return;
        }

        //数字以外が含まれていたら置き換える
        for (int i = 0; i < _message_c.Length; i++)
        {
            if (_message_c[i] < '0' || '9' < _message_c[i])
            {
                _message = "9";
                break;
            }
        }

        //文字列を数値に変換
        int _inputItemCount;
        // Digits too long for int fail to parse and become int.MaxValue, then fall to m_CountMax
        // below; e.g. with a max of 20, "12a" gives 9, "0" gives 1 and "99999999999" gives 20.
        if (!int.TryParse(_message, out _inputItemCount))
        {
            _inputItemCount = int.MaxValue;
        }

        if (_inputItemCount <= 0)
        {
            _inputItemCount = 1;
        }
        if (_inputItemCount > m_CountMax)
        {
            _inputItemCount = m_CountMax;
        }
        m_Count = _inputItemCount;
        // Label set at once; Update also refreshes it on its next run.
        m_ItemCountLabel.text = m_Count.ToString();

        //押されて無いときは初期化
        m_IsPressUp = false;
        m_IsPressDown = false;
    }


    public IEnumerator GetItemInfo()
    {
        // Caches are cleared on each run so data from an earlier Boot is not matched.
        m_EQWeaponInfo = null;
        m_EquipUpgradeItemInfo.Clear();
        m_WeaponUniqueDict.Clear();
        m_ClothUniqueDict.Clear();

        // Opened here and closed only at the end of this coroutine.
        CommonUtilBase.CreateConnectDialog();

        //装備・バッグ・倉庫の情報を取得
        m_EquipPacket = m_Manager.EquipListPacket;
        // Each API call is awaited in turn, so m_BagPacket and m_WarehousePacket are set by their
        // callbacks before the loops below read them.
        yield return CommonApi.GetInventoryItemListStart(delegate (InventoryListResponsePacket obj)
        {
            m_BagPacket = obj;
        });
        yield return CommonApi.ListupGarageStart(delegate (GarageListResponsePacket res)
        {
            m_WarehousePacket = res;
        });

        //装備枠ごとの装備中アイテム
        for (int slot = 0; slot < 5; slot++)
        {
            // The slot list is built before any detail request starts, since the weapon and armor
            // coroutines compare their unique number against it.
            InventoryListResponsePacket.Bag equipItem = new InventoryListResponsePacket.Bag();
            for (int a = 0; a < m_BagPacket.inBagItemCount; a++)
            {
                if (m_BagPacket.inBag[a].itemUniqueNo == m_EquipPacket.inEquipItemList[slot])
                {
                    equipItem = m_BagPacket.inBag[a];
                    break;
                }
            }
            m_EquipUpgradeItemInfo.Add(equipItem);
        }

        //装備中・アバター装備中のアイテム一覧
        m_EquipAllItemList.Clear();
        // An item found in both the regular and avatar lists, or listed twice, is added once per
        // match.
        foreach (InventoryListResponsePacket.Bag tempItem in m_BagPacket.inBag)
        {
            for (int d = 0; d < m_EquipPacket.inEquipItemList.Length; d++)
            {
                if (tempItem.itemUniqueNo == m_EquipPacket.inEquipItemList[d])
                {
                    m_EquipAllItemList.Add(tempItem);
                }
            }
            for (int d = 0; d < m_EquipPacket.avatarItemList.Length; d++)
            {
                if (tempItem.itemUniqueNo == m_EquipPacket.avatarItemList[d])
                {
                    m_EquipAllItemList.Add(tempItem);
                }
            }
        }

        //武器・防具の詳細情報を要求
        int requestCount = 0;
        // Bag and warehouse items of kind 2 get a weapon info request, kind 3 a clothing request;
        // other kinds are not requested or counted.
        foreach (InventoryListResponsePacket.Bag bagInfo in m_BagPacket.inBag)
        {
            ItemElement bagItemElement = GlobalResources.GLOBAL_RESOURCES.itemData.find(bagInfo.itemNo);
            if (bagItemElement.itemKind == 2)
            {
                StartCoroutine(WepoanInfoGet(bagInfo.itemUniqueNo));
                requestCount++;
            }
            else if (bagItemElement.itemKind == 3)
            {
                StartCoroutine(ArmorInfoGet(bagInfo.itemUniqueNo));
                requestCount++;
            }
        }

        foreach (InventoryListResponsePacket.Bag warehouseInfo in m_WarehousePacket.dataS)
        {
            ItemElement warehouseItemElement = GlobalResources.GLOBAL_RESOURCES.itemData.find(warehouseInfo.itemNo);
            if (warehouseItemElement.itemKind == 2)
            {
                StartCoroutine(WepoanInfoGet(warehouseInfo.itemUniqueNo));
                requestCount++;
            }
            else if (warehouseItemElement.itemKind == 3)
            {
                StartCoroutine(ArmorInfoGet(warehouseInfo.itemUniqueNo));
                requestCount++;
            }
        }

        //全ての情報が揃うまで待つ
        while (requestCount != m_WeaponUniqueDict.Count + m_ClothUniqueDict.Count)
        {
            // Each finished request adds one dictionary entry, so the loop ends when every started
            // request has replied.
            yield return null;
        }

        // The Inspector detail flag decides which display is filled; the dialog closes only after
        // that coroutine returns.
        if (m_IsDetail)
        {
            yield return DescriptionSet();
        }
        else
        {
            yield return BarParamSet();
        }

        CommonUtilBase.DeleteConnectDialog();
    }

    /// <summary>
    /// 装備チェック(武器)
    /// </summary>
    /// <param name="UniqueNo"></param>
    /// <returns></returns>
    private IEnumerator WepoanInfoGet(long UniqueNo)
    {
        ItemInfoWeaponResponsePacket weaponRes = null;
        NetManager.inst.SendPacket(new ItemInfoRequestPacket(UniqueNo), true);

        // Replies are matched by packet type and unique number, so replies for other items
        // requested at the same time are ignored.
        PacketRecieveHandler packetRecieveHandler = new PacketRecieveHandler(delegate (PacketType packetType, ResponsePacket packet)
        {
            if (packet is ItemInfoWeaponResponsePacket)
            {
                if (((ItemInfoWeaponResponsePacket)packet).inUniqueNo == UniqueNo)
                {
                    weaponRes = (ItemInfoWeaponResponsePacket)packet;
                }
            }

        });
        NetManager.inst.packetRecieveEvent += packetRecieveHandler;

        //レスポンスが届くまで待つ
        while (weaponRes == null)
        {
            // Waits, with no timeout, until the matching reply is received.
            yield return null;
        }

        // The handler is removed before the entry is added so later packets no longer reach this
        // closure.
        NetManager.inst.packetRecieveEvent -= packetRecieveHandler;
        m_WeaponUniqueDict.Add(UniqueNo, weaponRes);

        foreach (InventoryListResponsePacket.Bag equipItem in m_EquipUpgradeItemInfo)
        {
            // Any slot holding this item makes this reply the equipped weapon info.
            if (equipItem.itemUniqueNo == UniqueNo)
            {
                m_EQWeaponInfo = weaponRes;
            }
        }
    }

    /// <summary>
    /// 装備チェック(防具)
    /// </summary>
    /// <param name="UniqueNo"></param>
    /// <returns></returns>
    private IEnumerator ArmorInfoGet(long UniqueNo)
    {
        ItemInfoClothingResponsePacket clothRes = null;
        NetManager.inst.SendPacket(new ItemInfoRequestPacket(UniqueNo), true);

        PacketRecieveHandler packetRecieveHandler = new PacketRecieveHandler(delegate (PacketType packetType, ResponsePacket packet)
        {
            if (packet is ItemInfoClothingResponsePacket)
            {
                if (((ItemInfoClothingResponsePacket)packet).inUniqueNo == UniqueNo)
                {
                    clothRes = (ItemInfoClothingResponsePacket)packet;
                }
            }

        });
        NetManager.inst.packetRecieveEvent += packetRecieveHandler;

        //レスポンスが届くまで待つ
        while (clothRes == null)
        {
            yield return null;
        }

        NetManager.inst.packetRecieveEvent -= packetRecieveHandler;
        m_ClothUniqueDict.Add(UniqueNo, clothRes);

        foreach (InventoryListResponsePacket.Bag equipItem in m_EquipUpgradeItemInfo)
        {
            if (equipItem.itemUniqueNo == UniqueNo)
            {
                ItemElement info = GlobalResources.GLOBAL_RESOURCES.itemData.find(equipItem.itemNo);
                int subKind = info.itemsubKind;
                // Clothing sub kinds 1, 2 and 3 go to slots 0, 1 and 2; other sub kinds are not
                // stored there.
                if (subKind == 1)
                {
                    m_EQClothInfoList[0] = clothRes;
                }
                else if (subKind == 2)
                {
                    m_EQClothInfoList[1] = clothRes;
                }
                else if (subKind == 3)
                {
                    m_EQClothInfoList[2] = clothRes;
                }
            }
        }
    }

    /// <summary>
    /// アイテムのステータス情報をセットする
    /// </summary>
    /// <returns></returns>
    IEnumerator BarParamSet()
    {
        // The name starts from jpName; type name, upgrade suffix and the color wrap are added on
        // top, in that order.
        ItemElement info = GlobalResources.GLOBAL_RESOURCES.itemData.find(m_ItemNo);
        m_DispItemBar.NameLabel.text = info.jpName;
        m_DispItemBar.ParamLabel.text = string.Empty;

        if (info.itemKind == 2)
        {
            // Reads the reply cached by GetItemInfo for the unique number given to Boot.
            ItemInfoWeaponResponsePacket weaponRes = m_WeaponUniqueDict[m_ItemUniqueNo];

            // For any type other than TYPE_WEAK, the weapon type name is appended.
            if (m_ItemType != TYPE_WEAK)
            {
                WeaponTypeElement weaponTypeInfo = GlobalResources.GLOBAL_RESOURCES.wepTypeData.find(m_ItemType);
                m_DispItemBar.NameLabel.text += weaponTypeInfo.name;
            }

            if (weaponRes.inUpgradeCount != 0)
            {
                // Example: upgrade count 3 with upgMaxLv 10 appends " +3/10"; nothing is added at
                // 0.
                m_DispItemBar.NameLabel.text += string.Format(" +{0}/{1}", weaponRes.inUpgradeCount, info.upgMaxLv);
            }

            string IgnoreLabel_1 = CommonUtil.GetUnlockEquipLvItemCharaNameFromCharaNo(m_ReleaseCharaNo);
            // Wraps the whole name built so far, suffixes included.
            if (IgnoreLabel_1 != string.Empty || (m_ItemStack.HasValue && CommonUtil.GetItemTypeEnhanced(m_ItemStack.Value)))
            {
                m_DispItemBar.NameLabel.text = BLUE_COLOR + m_DispItemBar.NameLabel.text + "[-]";
            }

            m_DispItemBar.ParamLabel.text += CommonUtil.GetWeaponParamText(weaponRes, null, null);
        }
        else if (info.itemKind == 3)
        {
            // Clothing of sub kind 4 gets only the name and icon, with no parameter text.
            if (info.itemsubKind != 4)
            {
                ItemInfoClothingResponsePacket clothRes = m_ClothUniqueDict[m_ItemUniqueNo];

                if (clothRes.inUpgradeCount != 0)
                {
                    m_DispItemBar.NameLabel.text += string.Format(" +{0}/{1}", clothRes.inUpgradeCount, info.upgMaxLv);
                }

                string IgnoreLabel_1 = CommonUtil.GetUnlockEquipLvItemCharaNameFromCharaNo(m_ReleaseCharaNo);
                if (IgnoreLabel_1 != string.Empty || (m_ItemStack.HasValue && CommonUtil.GetItemTypeEnhanced(m_ItemStack.Value)))
                {
                    m_DispItemBar.NameLabel.text = BLUE_COLOR + m_DispItemBar.NameLabel.text + "[-]";
                }

                m_DispItemBar.ParamLabel.text += CommonUtil.GetClothParamText(clothRes, null);
            }
        }

        // The icon is set for every kind, including those with no parameters.
        m_DispItemBar.SetItemIcon(info);
        yield break;
    }

    //アイテムの詳細説明をセットする
    IEnumerator DescriptionSet()
    {
        m_DescLabel.text = string.Empty;
        m_DispItemBar.NameLabel.text = string.Empty;
        m_DispItemBar.ParamLabel.text = string.Empty;
        // Starts from the given stack when present so its other fields reach the description, then
        // overrides the identity, count and type with this window's values.
        InventoryListResponsePacket.Bag itemInfo = new InventoryListResponsePacket.Bag();

        if (m_ItemStack.HasValue)
        {
            itemInfo = m_ItemStack.Value;
        }

        itemInfo.itemUniqueNo = m_ItemUniqueNo;
        itemInfo.itemNo = m_ItemNo;
        // Uses the count at the time loading finished, not later changes.
        itemInfo.itemCount = m_Count;
        itemInfo.uneven_reduce = m_ItemType;
        
        // The description fills in later through the callback; the scroll bar is reset right away,
        // before the callback runs.
        StartCoroutine(ItemDescription.SetDescription(itemInfo, 0, delegate (ItemDescription.ItemDescInfo arg1)
        {
            m_DescLabel.text = arg1.desc;
            ItemElement info = GlobalResources.GLOBAL_RESOURCES.itemData.find(itemInfo.itemNo);
            m_DispItemBar.SetItemDescInfo(arg1, info);
        }, false, false, false));
        m_ScrollBar.scrollValue = 0;
        yield break;
    }

    void SetFocus()
    {
        // Focus order follows the list built below: DOWN, UP, the optional scroll area, OK,
        // Cancel.
        m_FocusCom = UIFocusableComponent.CreateAndSetFocus(GetFocusObjList().ToArray(), UIFocusableComponent.OperationMode.NORMAL, this.gameObject);
    }

    private List<GameObject> GetFocusObjList()
    {
        List<GameObject> FocusObjList = new List<GameObject>();
        FocusObjList.Add(m_DownButton);
        FocusObjList.Add(m_UpButton);

        if (m_ScrollCol != null)
        {
            FocusObjList.Add(m_ScrollCol.gameObject);
        }

        FocusObjList.Add(m_OkButton);
        FocusObjList.Add(m_CancelButton);
        return FocusObjList;
    }
}
