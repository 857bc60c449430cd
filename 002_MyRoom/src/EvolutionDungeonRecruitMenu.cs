/*
 * Shows the details of one dungeon room and lets the player join it or back out. Init starts a
 * server fetch, and its result fills the value labels from the global dungeon table and builds one
 * bar per player in the room. After the bars exist, the focus order is rebuilt. Update refreshes
 * two status labels from EvolutionDungeonMenuManager every frame and clears the click guard.
 * Joining runs as a coroutine that checks the key item, then dungeon points, then reserves the
 * room, and it disables the back key while it runs.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 突然変異のダンジョン募集メニュー
/// </summary>
public class EvolutionDungeonRecruitMenu : UiPanelControl
{
    /// <summary>
    /// Kept from Init so JoinRoom can reuse its room_uid for the reservation and map entry.
    /// </summary>
    private PvpRoomInfo m_RoomInfo;
    /// <summary>
    /// Holds the player bars so GetFocusObjList can place them between the Cancel and Join buttons.
    /// </summary>
    private List<EvolutionDungeonMenuBar> m_BarList;
    /// <summary>
    /// Set in SetRoomtInfo; JoinRoom reads use_dp from it and passes it to the key item check, so
    /// it needs the detail fetch to have finished.
    /// </summary>
    private EvolutionDungeonElement m_DungeonEle;

    [SerializeField]
    ScrollBarPanel_lambda m_ScrollBarPanel;
    [SerializeField]
    UILabel m_LeftTitleLabel;
    [SerializeField]
    UILabel m_RightTitleLabel;
    [SerializeField]
    UILabel m_LimitTimeLabel;
    [SerializeField]
    UILabel m_LimitTimeValLabel;
    [SerializeField]
    UILabel m_JoinNumLabel;
    [SerializeField]
    UILabel m_JoinNumValLabel;
    [SerializeField]
    UILabel m_SupInspectionLabel;
    [SerializeField]
    UILabel m_SupInspectionValLabel;
    [SerializeField]
    UILabel m_TryLabel;
    [SerializeField]
    UILabel m_TryRepairLabel;
    [SerializeField]
    UILabel m_CancelButtonLabel;
    [SerializeField]
    UILabel m_JoinButtonLabel;
    [SerializeField]
    UILabel m_UseDPLabel;
    [SerializeField]
    UILabel m_UseDPValLabel;
    [SerializeField]
    UILabel m_KeyItemLabel;
    [SerializeField]
    UILabel m_KeyItemValLabel;

    /// <summary>
    /// Set by the first handled click and cleared at the start of every Update, so at most one
    /// child click is processed per frame.
    /// </summary>
    bool m_isClick;
    /// <summary>
    /// OnBackKey acts only while this is true; JoinRoom clears it and restores it on its early
    /// exits, at its end, and in the shop branch only when the purchase is cancelled.
    /// </summary>
    bool m_isBackKey;
    UIFocusableComponent m_FocusCom;

    /// <summary>
    /// m_BarList must exist before SetFocus, because GetFocusObjList iterates it; at this point the
    /// focus list holds only the two buttons.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();

        m_BarList = new List<EvolutionDungeonMenuBar>();
        SetText();
        m_isClick = false;
        SetFocus();
        m_isBackKey = true;

        return;
    }

    /// <summary>
    /// テキスト設定
    /// </summary>
    private void SetText()
    {
        // Only the static captions are set here; the value labels are filled once the room detail
        // arrives.
        m_RightTitleLabel.text = StringTable.GetStringTable((StringTable.TableData)(2948));
        m_LimitTimeLabel.text = StringTable.GetStringTable((StringTable.TableData)(2944));
        m_JoinNumLabel.text = StringTable.GetStringTable((StringTable.TableData)(2945));
        m_SupInspectionLabel.text = StringTable.GetStringTable((StringTable.TableData)(2924));
        m_CancelButtonLabel.text = StringTable.GetStringTable((StringTable.TableData)(2953));
        m_JoinButtonLabel.text = StringTable.GetStringTable((StringTable.TableData)(2949));
        m_KeyItemLabel.text = StringTable.GetStringTable((StringTable.TableData)(2920));
        m_UseDPLabel.text = StringTable.GetStringTable((StringTable.TableData)(2954));
    }

    // Update is called once per frame
    void Update()
    {
        // The strings start empty and are passed by ref, so the labels go blank if TimeUpdate
        // leaves them unchanged.
        m_isClick = false;
        string info = string.Empty;
        string result = string.Empty;

        EvolutionDungeonMenuManager.Instance.TimeUpdate(ref result, ref info);

        m_TryLabel.text = result;
        m_TryRepairLabel.text = info;

    }

    /// <summary>
    /// 初期化
    /// </summary>
    /// <param name="info"></param>
    public void Init(PvpRoomInfo info)
    {
        m_RoomInfo = info;
        // The value labels and bars stay unfilled until this coroutine receives the detail.
        StartCoroutine(GetRoomDetailInfo(info));
    }

    /// <summary>
    /// ルームの詳細を取得
    /// </summary>
    /// <param name="roomInfo"></param>
    /// <returns></returns>
    private IEnumerator GetRoomDetailInfo(PvpRoomInfo roomInfo)
    {
        // While this dialog exists, OnChildClick ignores clicks; it is removed after the request
        // whether or not a value came back.
        CommonUtilBase.CreateConnectDialog();

        yield return CommonApi.PvpGetRoomDetailStart(ret =>
        {
            if (ret.HasValue)
            {
                SetRoomtInfo(ret.Value, roomInfo);
            }
        }, roomInfo.room_uid);

        CommonUtilBase.DeleteConnectDialog();

        yield break;
    }

    /// <summary>
    /// 詳細情報を設定
    /// </summary>
    /// <param name="detInfo"></param>
    /// <param name="roomInfo"></param>
    private void SetRoomtInfo(PvpRoomDetailInfo detInfo,PvpRoomInfo roomInfo)
    {
        EvolutionDungeonElement thisDungeonEle;

        // The dungeon row is looked up by the room's mission number.
        m_DungeonEle = thisDungeonEle = GlobalResources.GLOBAL_RESOURCES.evoDungeonData.find(roomInfo.mission_no);
        m_LeftTitleLabel.text = thisDungeonEle.dungeon_name;

        //制限時間
        var limitTime = System.TimeSpan.FromSeconds(thisDungeonEle.limit_time);
        // limit_time is in seconds; for example 5400 gives Hours 1, Minutes 30, Seconds 0 for the
        // format string.
        m_LimitTimeValLabel.text = string.Format(StringTable.StringTableGetValue("時間(EvolutionDungeon)"),limitTime.Hours,limitTime.Minutes,limitTime.Seconds);

        //参加人数
        m_JoinNumValLabel.text = string.Format(StringTable.GetStringTable((StringTable.TableData)(2058)), thisDungeonEle.person_num);

        //推察
        m_SupInspectionValLabel.text = string.IsNullOrEmpty(thisDungeonEle.supposition_inspection) ? StringTable.GetStringTable((StringTable.TableData)(2921)) : thisDungeonEle.supposition_inspection;

        //使用DP
        m_UseDPValLabel.text = string.Format(StringTable.StringTableGetValue("使用DPx(EvolutionDungeon)"), thisDungeonEle.use_dp);

        //鍵
        m_KeyItemValLabel.text = StringTable.GetStringTable((StringTable.TableData)(2921));

        // The key label keeps the fallback text unless a key item is set and its consume type is
        // ALL; other consume types show the fallback even with a key item.
        if (thisDungeonEle.key_item_no != 0 && thisDungeonEle.consumeType == EvolutionDungeonElement.ConsumeType.ALL)
        {
            var element = GlobalResources.GLOBAL_RESOURCES.itemData.find(thisDungeonEle.key_item_no);
            m_KeyItemValLabel.text = element.jpName;
        }

        // Bars follow the order of playerInfoS.
        CreateBar(detInfo.playerInfoS);
    }

    /// <summary>
    /// バーを作成
    /// </summary>
    /// <param name="playerInfoAry"></param>
    private void CreateBar(PvpRoomPalyerInfo[] playerInfoAry)
    {
        // Only the list is cleared here; the scroll panel's objects are removed by BarDestroy.
        m_BarList.Clear();

        for (int i = 0; i < playerInfoAry.Length; i++)
        {
            var info = playerInfoAry[i];
            // Each bar is created under the UI root and then handed to the scroll panel.
            var bar = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "EvolutionDungeonMenuBar", true).GetComponent<EvolutionDungeonMenuBar>();
            var jobName = GlobalResources.GLOBAL_RESOURCES.jobData.GetShortName(info.feature_no);

            //名前、Lv、職業
            bar.NameLabel.text = string.Format(StringTable.StringTableGetValue("ダンジョンメニューのキャラネーム(EvolutionDungeon)"), info.name, info.base_lv, jobName);

            bar.SetCategoryTag(EvolutionDungeonElement.Tag.None);

            m_ScrollBarPanel.AddBar(bar.gameObject, null);

            m_BarList.Add(bar);
        }

        // The focus parts are replaced only after all bars are added, giving the order Cancel, the
        // bars in player order, then Join.
        m_ScrollBarPanel.ScrollReset(false);
        m_FocusCom.SetParts(GetFocusObjList(),false);
    }

    /// <summary>
    /// バー削除
    /// </summary>
    private void BarDestroy()
    {
        // Clears both the tracked list and the bar objects held by the scroll panel.
        m_BarList.Clear();
        m_ScrollBarPanel.AllBarDestroy();
    }

    /// <summary>
    /// Child要素がクリックされた
    /// </summary>
    /// <param name="component"></param>
    public override void OnChildClick(GameObject component)
    {
        // A second click in the same frame, or any click while a connecting dialog is open, is
        // dropped.
        if (m_isClick)
        {
            return;
        }

        if (ConnectingDialogBase.Inst != null)
        {
            return;
        }

        m_isClick = true;

        var thisUIButtonName = component.name;

        // The dispatch goes by GameObject name; any other name still sets m_isClick, which blocks
        // clicks until the next Update.
        if (thisUIButtonName == "OKButton")
        {
            ClickOKButton();
        }
        else if (thisUIButtonName == "CancelButton")
        {
            ClickCancel();
        }
    }

    /// <summary>
    /// システムバック
    /// </summary>
    public override void OnBackKey()
    {
        if (m_isBackKey)
        {
            ClickCancel();
        }
    }

    /// <summary>
    /// 加入押された
    /// </summary>
    private void ClickOKButton()
    {
        StartCoroutine(JoinRoom());
    }

    /// <summary>
    /// 加入コルーチン
    /// </summary>
    /// <returns></returns>
    private IEnumerator JoinRoom()
    {
        // Disabled so the back key cannot cancel the screen while a check or request is pending.
        m_isBackKey = false;

        bool isPossibleTry = false;

        // Stops early when the key item check reports that the player may not try.
        yield return EvolutionDungeonMenuManager.Instance.CheckHaveKeyItem(res =>
        {
            isPossibleTry = res;
        }, m_DungeonEle, true);

        if (!isPossibleTry)
        {
            m_isBackKey = true;
            yield break;
        }

        CommonUtilBase.CreateConnectDialog();

        int dungeonPoint = 0;

        // The character status request supplies the current dungeon points as inAdventurePoint.
        yield return NetManager.inst.ExchangePacket<ChrStatResponsePacket>(obj =>
        {
            dungeonPoint = obj.inAdventurePoint;
        }, new ChrStatRequestPacket());

        //ダンジョンポイントが不足する場合
        if (m_DungeonEle.use_dp > dungeonPoint)
        {
            CommonUtilBase.DeleteConnectDialog();

            // If the player holds a repair item, control passes to the manager's try-fail window
            // instead of the shop.
            if (EvolutionDungeonMenuManager.Instance.IsHaveRepairItem())
            {
                m_isBackKey = true;
                BarDestroy();
                EvolutionDungeonMenuManager.Instance.ChangeTryFailWindow(null, gameObject, true);

                yield break;
            }

            // The panel is hidden while the message is shown. On confirm, the purchase menu opens
            // only when neither ignore flag is set. A successful purchase goes to the DP repair
            // window with the returned bag; a cancelled one re-shows the panel and re-enables the
            // back key.
            gameObject.SetActive(false);

            yield return OkWindowExec.Create
                (res =>
                {
                    var isIgnoreCashShop = TorrelixSetting.Instance.GetDataOnPlatform().IgnoreACShop;
                    if (!isIgnoreCashShop)
                    {
                        if (AcShopManager.ignore_ac_shop == false)
                        {
                            AcShopItemBuyMenu.Create((_res, _bag) =>
                             {
                                 if (_res)
                                 {
                                     EvolutionDungeonMenuManager.Instance.ChangeDPRepairUseWindow(_bag);
                                 }
                                 else
                                 {
                                     m_isBackKey = true;
                                     gameObject.SetActive(true);
                                 }
                             }
                            , TorrelixSetting.Instance.GetDataOnPlatform().ACShopItemIdDungeonPoint, IndividualWebItemBuyDialog.ProductSituationCodeType.dp_repair, StringTable.GetStringTable((StringTable.TableData)2935));
                        }
                    }
                }
                , StringTable.GetStringTable((StringTable.TableData)2935),
                    StringTable.GetStringTable((StringTable.TableData)2937));

            BarDestroy();

            yield break;
        }

        PvpReserveResponsePacket response = null;

        yield return CommonApi.PvpReserveStart(res =>
        {
            response = res;
        }, m_RoomInfo.room_uid);

        CommonUtilBase.DeleteConnectDialog();

        // Three outcomes follow: success, a duplicate entry by another character, or any other
        // result.
        ServerApiResult result = response.result;

        //予約成功
        if (result == ServerApiResult.GAMEAPIRESULT_OK)
        {
            // The current channel field is recorded as the last entered field before the map is
            // entered and all menus are closed.
            NetManager.inst.LastEnteredFieldNo = NetManager.inst.channelFieldNo;
            CommonApi.PvpEnterMap(m_RoomInfo.room_uid);
            EvolutionDungeonMenuManager.Instance.AllClose();
        }
        //別キャラがエントリー済みの場合
        else if (result == ServerApiResult.GAMEAPIRESULT_USER_DUPLICATE_ENTRY)
        {
            // The server returns the number of the character that already holds the entry; its
            // name is looked up locally for the message.
            int charaNo = response.deplicateEntryCharacterNo;
            var info = CharacterSelectWindow.FindCharacter(charaNo);

            var okWindowExec = OkWindowExec.Create(res => { },
                StringTable.GetStringTable(StringTable.TableData.OK),
                string.Format(StringTable.GetStringTable(StringTable.TableData.特定のキャラが予約済みです), charaNo, info.inCharaName),
                UIWidget.Pivot.Left);

            // Unity's object-to-bool conversion makes this loop wait until the window has been
            // destroyed.
            while (okWindowExec)
            {
                yield return null;
            }
        }
        else
        {
            var okWindow = OKWindow.Create();
            okWindow.SetModal();
            okWindow.SetText(StringTable.GetStringTable((StringTable.TableData)2952), StringTable.GetStringTable((StringTable.TableData)2103));
            okWindow.SetButtonText(StringTable.GetStringTable((StringTable.TableData)10));

            // This window is polled until it is hidden, then destroyed here.
            while (okWindow.gameObject.activeSelf)
            {
                yield return null;
            }

            Destroy(okWindow.gameObject);
        }

        // Reached after every reservation outcome, success included.
        m_isBackKey = true;
        BarDestroy();
    }

    /// <summary>
    /// キャンセル押された
    /// </summary>
    private void ClickCancel()
    {
        BarDestroy();

        // Bars are cleared before switching, so a later Init starts from an empty list.
        EvolutionDungeonMenuManager.Instance.ChangeMainWindow(true);
    }

    /// <summary>
    /// フォーカス付与
    /// </summary>
    private void SetFocus()
    {
        // Horizontal mode moves focus along the order Cancel, bars, Join given by GetFocusObjList.
        m_FocusCom = UIFocusableComponent.CreateAndSetFocus(GetFocusObjList().ToArray(), UIFocusableComponent.OperationMode.HORIZONTAL, gameObject);
    }

    /// <summary>
    /// フォーカス制御
    /// </summary>
    /// <returns></returns>
    private List<GameObject> GetFocusObjList()
    {
        List<GameObject> ret = new List<GameObject>();

        // The focusable objects are the parents of the button labels, not the labels themselves.
        ret.Add(m_CancelButtonLabel.transform.parent.gameObject);

        foreach (var bar in m_BarList)
        {
            ret.Add(bar.gameObject);
        }

        ret.Add(m_JoinButtonLabel.transform.parent.gameObject);

        return ret;
    }
}
