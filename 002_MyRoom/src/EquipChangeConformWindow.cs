/*
 * Drives a confirmation panel for putting an item into, or taking it out of, one equipment slot.
 * It needs the controller, the slot (SetPartsName) and the item (SetItem) set before SetKind and
 * Init, because those read the item and the controller. SetItem loads the item description
 * asynchronously while clicks are blocked, and Update keeps a per-frame countdown prefix on that
 * description. Clicks pass a one-task guard and go to the level-unlimit flow, to the equip or
 * remove flow, or to cancel. The equip and remove flows send a server request and show the result
 * in a modal window, and each flow ends by returning the controller to its select or change mode.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public class EquipChangeConformWindow : UiPanelControl
{
    /// <summary>
    /// Backing store for stringBuilder. It is created on first use and then reused, so each user
    /// clears it before appending.
    /// </summary>
    private StringBuilder stringBuilderCache;

    public EquipChangeConformWindow()
    {
    }

    public enum ChangeKind
    {
        Equip,
        Remove
    }

    public enum TEXT_KEY
    {
        EQUIP,
        REMOVE,
        OK,
        EQUIP_CHANGE,
        REM_EQ_MSG,
        EQ_MSG,
        EQ_ERR_MSG,
        EQ_ERR_FAIL,
        EQ_ERR_LV,
        EQ_ERR_JOB,
        EQ_ERR_SEX,
        EQ_EXP,
        EQ_MAX_LV
    }

    /// <summary>
    /// Shared by the countdown text and the description callback. Users empty it before and after
    /// use, because GetElapsedTimeString also writes into it.
    /// </summary>
    private StringBuilder stringBuilder => this.stringBuilderCache ?? (this.stringBuilderCache = new StringBuilder());

    /// <summary>
    /// Write-only. Init, SetItem and the click flows dereference the controller, so it must be
    /// assigned before any of them runs.
    /// </summary>
    public EquipSetPartsController Ctrl
    {
        set
        {
            this.ctrl = value;
        }
    }

    /// <summary>
    /// Both buttons are looked up by child name in Awake and are null until it runs.
    /// </summary>
    public GameObject DecideButton => this.m_OKButton;

    public GameObject CancelButton => this.m_CancelButton;

    /// <summary>
    /// Caches the buttons by child name and records the cancel button's starting x, which SetKind
    /// restores whenever the OK button is shown. The compare item starts at 0 and the back key
    /// starts enabled.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();
        this.m_OKButton = this.gameObject.transform.Find("YesButton").gameObject;
        this.SetText();
        this.m_CompareItemNo = 0;
        this.m_isBackKey = true;
        this.m_CancelButton = this.gameObject.transform.Find("NoButton").gameObject;
        this.m_CancelButtonPosX = this.m_CancelButton.transform.localPosition.x;
    }

    /// <summary>
    /// Fills wordingsDic with integer keys that match TEXT_KEY positions, 0 for EQUIP through 12
    /// for EQ_MAX_LV. The rest of the class indexes it by those numbers, for example 2 for the
    /// result-window button and 3 for message titles.
    /// </summary>
    private void SetText()
    {
        this.m_TitleLabel.text = StringTable.GetStringTable(1355u);
        this.m_CancelLabel.text = StringTable.GetStringTable(1372u);
        this.m_LvUnLimitLabel.text = StringTable.GetStringTable(1373u);
        this.wordingsDic = new CompactDictionary<int, string>();
        this.wordingsDic[0] = StringTable.GetStringTable(1370u);
        this.wordingsDic[1] = StringTable.GetStringTable(1371u);
        this.wordingsDic[2] = StringTable.GetStringTable(10u);
        this.wordingsDic[3] = StringTable.GetStringTable(1355u);
        this.wordingsDic[4] = StringTable.GetStringTable(1356u);
        this.wordingsDic[5] = StringTable.GetStringTable(1357u);
        this.wordingsDic[6] = StringTable.GetStringTable(1359u);
        this.wordingsDic[7] = StringTable.GetStringTable(1358u);
        this.wordingsDic[8] = StringTable.GetStringTable(1360u);
        this.wordingsDic[9] = StringTable.GetStringTable(1361u);
        this.wordingsDic[10] = StringTable.GetStringTable(1362u);
        this.wordingsDic[11] = StringTable.GetStringTable(1633u);
        this.wordingsDic[12] = StringTable.GetStringTable(1634u);
        int num = Enum.GetNames(typeof(TEXT_KEY)).Length;
        for (int i = 0; i < num; i++)
        {
            string str = string.Empty;
            GenericDictionaryExtention.Add(this.wordingsDic, i, str);
        }
    }

    /// <summary>
    /// Needs m_Item and ctrl set. Checks whether any owned level-unlimit item covers this item's
    /// equip level and adjusts the level-unlimit button to match. It also shows the one-time
    /// accessory notice and clears the click guard so the next click is accepted.
    /// </summary>
    public void Init()
    {
        this.m_IsFindLvUnlimitItem = false;
        ItemElement itemElement = GlobalResources.GLOBAL_RESOURCES.itemData.find(this.m_Item.itemNo);
        using (List<InventoryListResponsePacket.Bag>.Enumerator enumerator = this.ctrl.Mane.LvUnlimitItemList.GetEnumerator())
        {
            while (enumerator.MoveNext())
            {
                InventoryListResponsePacket.Bag bag = enumerator.Current;
                ItemElement itemElement2;
                // A bag may already carry its element; otherwise the element is looked up by item
                // number.
                if (bag.itemElement != null)
                {
                    itemElement2 = bag.itemElement;
                }
                else
                {
                    itemElement2 = GlobalResources.GLOBAL_RESOURCES.itemData.find(bag.itemNo);
                }
                // An unlimit item qualifies when its generalValue1 reaches the equip level. With
                // equipLv 50, generalValue1 60 matches and 40 does not, and the first match ends
                // the search.
                if (itemElement.equipLv <= itemElement2.generalValue1)
                {
                    this.m_IsFindLvUnlimitItem = true;
                    break;
                }
            }
        }
        // Only when the AC shop is off, by platform setting or by the static flag, does the button
        // get greyed and its collider disabled for lack of a matching item. Otherwise Init leaves
        // the button unchanged, and a click without a matching item opens the shop in
        // ClickLvUnlimit.
        if (TorrelixSetting.Instance.GetDataOnPlatform().IgnoreACShop || AcShopManager.ignore_ac_shop)
        {
            if (this.m_IsFindLvUnlimitItem)
            {
                this.m_LvUnLimitLabel.color = Color.white;
                this.m_LvUnLimitSprite.color = Color.white;
                this.m_LvUnLimitLabel.transform.parent.GetComponent<Collider>().enabled = true;
            }
            else
            {
                this.m_LvUnLimitLabel.color = Color.gray;
                this.m_LvUnLimitSprite.color = Color.gray;
                this.m_LvUnLimitLabel.transform.parent.GetComponent<Collider>().enabled = false;
            }
        }
        if (EquipSetPartsController.IsAccessoryParts(this.currentSelectParts))
        {
            // Accessory slots also get the one-time notice, which blocks the back key while it can
            // be open.
            this.StartCoroutine(this.CheckFirstJem());
        }
        this.m_isUpdateTask = false;
    }

    /// <summary>
    /// Sets the countdown to the manager's remaining time minus the seconds since the manager's
    /// reference time; a non-positive remaining time gives 0. For example, 3600 remaining with 600
    /// s passed gives 3000, and 100 remaining with 150 s passed gives -50, which the countdown
    /// treats as finished.
    /// </summary>
    private void InitItemSpecialBuffInfo(long itemUid)
    {
        long num = this.ctrl.Mane.GetItemSpecialBuffRemainingTime(itemUid);
        this.elapsedTime = (num <= 0) ? 0f : ((float)num - (float)(DateTime.Now - this.ctrl.Mane.InitEnableItemSpecialBufftime).TotalSeconds);
    }

    /// <summary>
    /// Each frame, a removal advances the attribute timer text through the ref fields, and then the
    /// countdown prefix is refreshed.
    /// </summary>
    private void Update()
    {
        if (this.m_ChangeKind == ChangeKind.Remove)
        {
            ItemDescription.AttributeTimeUpdate(ref this.m_ItemDescInfo, ref this.m_attDeltaTime, this.m_ItemDescPanel.Desc);
        }
        this.UpdateElapsedTime();
    }

    private string GetElapsedTimeString()
    {
        // Hours come from TotalHours, so a time of a day or more counts its days as hours. Fields
        // are not zero-padded, so 1:5:3 can appear.
        if (this.elapsedTime > 0f)
        {
            if (this.stringBuilder.Length > 0)
            {
                this.stringBuilder.Remove(0, this.stringBuilder.Length);
            }
            TimeSpan t = TimeSpan.FromSeconds(this.elapsedTime);
            this.stringBuilder.Append(StringTable.GetStringTable(2883u)).Append((int)t.TotalHours).Append(":").Append(t.Minutes).Append(":").Append(t.Seconds).Append("\n");
            return this.stringBuilder.ToString();
        }
        return string.Empty;
    }

    /// <summary>
    /// Counts elapsedTime down by frame time. On the frame it reaches zero, the plain description
    /// replaces the prefixed text, and later frames do nothing because the value stays at or below
    /// zero.
    /// </summary>
    private void UpdateElapsedTime()
    {
        if (this.elapsedTime > 0f)
        {
            this.elapsedTime -= Time.deltaTime;
            if (this.elapsedTime <= 0f)
            {
                this.m_ItemDescPanel.DescText = this.m_ItemDescInfo.desc;
            }
            else
            {
                // The prefix is taken out as a string before the builder is cleared, because
                // GetElapsedTimeString builds it in the same builder.
                string elapsedTimeString = this.GetElapsedTimeString();
                this.stringBuilder.Remove(0, this.stringBuilder.Length);
                this.m_ItemDescPanel.SetDescText(this.stringBuilder.Append(elapsedTimeString).Append(this.m_ItemDescInfo.desc).ToString());
                this.stringBuilder.Remove(0, this.stringBuilder.Length);
            }
        }
    }

    /// <summary>
    /// Shows a modal notice once per player number, remembered in PlayerPrefs under a key built
    /// from that number, where -1 means it was never shown. The back key is off while the notice
    /// may be open. If the key already exists, the coroutine finishes before any yield, so the back
    /// key is on again at once.
    /// </summary>
    private IEnumerator CheckFirstJem()
    {
        this.m_isBackKey = false;
        int playerNo = PlayerController.inst.fieldPlayer.playerNo;
        string key = "CheckFirstJem" + playerNo;
        int num = PlayerPrefs.GetInt(key, -1);
        if (num == -1)
        {
            OKWindow newWin = OKWindow.Create();
            newWin.SetText(StringTable.GetStringTable(251u), StringTable.GetStringTable(1363u));
            newWin.SetButtonText(StringTable.GetStringTable(10u));
            newWin.SetModal();
            // Waits frame by frame while the notice's object stays active.
            while (newWin.gameObject.activeSelf)
            {
                yield return null;
            }
            UnityEngine.Object.Destroy(newWin.gameObject);
            PlayerPrefs.SetInt(key, 1);
        }
        this.m_isBackKey = true;
    }

    /// <summary>
    /// m_isUpdateTask lets only one click task start at a time. Init and the start of
    /// ClickLvUnlimit clear it.
    /// </summary>
    public override void OnChildClick(GameObject component)
    {
        if (!this.m_isUpdateTask)
        {
            this.m_isUpdateTask = true;
            this.ClickTask(component);
        }
    }

    /// <summary>
    /// Ignored while SetItem's description is loading. Dispatches on the clicked object's name, and
    /// a null component matches no name and does nothing.
    /// </summary>
    private void ClickTask(GameObject component)
    {
        if (this.isLoading)
        {
            return;
        }
        string name = null;
        if (component != null)
        {
            name = component.name;
        }
        if (name == "LvUnlimitButton")
        {
            // Started on GameSystem.inst rather than on this component, so the coroutine does not
            // stop if this window's object is deactivated.
            GameSystem.inst.StartCoroutine(this.ClickLvUnlimit());
            return;
        }
        if (name == "OKButton")
        {
            GameSystem.inst.StartCoroutine(this.PushOK());
            // PushOK has already run up to its first yield when DisableWindow is called.
            this.ctrl.DisableWindow();
            return;
        }
        if (name == "NoButton")
        {
            this.PushCancel();
        }
    }

    /// <summary>
    /// Ignored while a confirm, notice or result window is open, because those flows turn
    /// m_isBackKey off.
    /// </summary>
    public override void OnBackKey()
    {
        if (this.m_isBackKey)
        {
            this.PushCancel();
        }
    }

    /// <summary>
    /// Clears the click guard first. If the AC shop is enabled and no qualifying unlimit item is
    /// owned, it opens the shop on the configured gacha, and on close hides the main UI and reloads
    /// through CloseACShop. Otherwise it hands a snapshot of the shown item to a new
    /// EquipLvUnlimitWindow.
    /// </summary>
    private IEnumerator ClickLvUnlimit()
    {
        this.m_isUpdateTask = false;
        TorrelixSetting.Data settingData = TorrelixSetting.Instance.GetDataOnPlatform();

        if (!settingData.IgnoreACShop && !AcShopManager.ignore_ac_shop && !this.m_IsFindLvUnlimitItem)
        {
            this.ctrl.DisableWindow();
            AcShopManager.Create(delegate (GameConstants.WindowResult res)
            {
                UIManager.MainUIVisible = false;
                this.ctrl.StartCoroutine(this.CloseACShop());
            }, AcShopTopWindow.AcShopCategory.ITEM_GACHA_ID, new int?(settingData.ACShopGachaIdEquipLvUnlimit));
            yield break;
        }

        // Copies the slot data, with slotInfo put into a new array, together with the display
        // bar's current texts, icon and rank. It also passes this object as preWindow.
        EquipLvUnlimitWindow.LvUnlimitInitInfo initInfo = new EquipLvUnlimitWindow.LvUnlimitInitInfo
        {
            slotCap = this.m_ItemDescInfo.slotCap,
            slotCnt = this.m_ItemDescInfo.slotCnt,
            slotInfo = this.m_ItemDescInfo.slotInfo.ToArray(),
            bag = this.m_Item,
            nameLabel = this.m_DispBar.NameLabel.text,
            paramLabel = this.m_DispBar.ParamLabel.text,
            iconPath = this.m_DispBar.IconSprite.spriteName,
            itemRank = this.m_DispBar.CommonParts.ItemRank,
            preWindow = this.gameObject
        };

        EquipLvUnlimitWindow lvUnlimitWindow = EquipLvUnlimitWindow.Create();
        lvUnlimitWindow.Ctrl = this.ctrl;
        // On success, the refresh runs on the controller and the unlimit window is destroyed.
        lvUnlimitWindow.OnLvUnlimitSuccess = delegate
        {
            this.ctrl.StartCoroutine(this.SuccesslvUnlimit());
            UnityEngine.Object.Destroy(lvUnlimitWindow.gameObject);
        };
        this.ctrl.DisableWindow();
        lvUnlimitWindow.Init(initInfo);
    }

    /// <summary>
    /// Reloads the controller in equip-change mode, then finds the same item by unique number in
    /// the refreshed bag list so the panel and controller show its new state. If the item is gone
    /// (index -1), the old item stays. Init then recomputes the unlimit flag and clears the click
    /// guard.
    /// </summary>
    private IEnumerator SuccesslvUnlimit()
    {
        this.ctrl.SwitchEquipChange();
        yield return this.ctrl.Init();

        var index = this.ctrl.Mane.BagItemList.FindIndex(_bag => _bag.itemUniqueNo == this.m_Item.itemUniqueNo);
        if (0 <= index)
        {
            this.SetItem(this.ctrl.Mane.BagItemList[index]);
            this.ctrl.UpdateItemInfo(this.ctrl.Mane.BagItemList[index]);
        }
        this.Init();
    }

    /// <summary>
    /// Same reload as after an unlimit, without re-reading the item; Init recomputes whether an
    /// unlimit item is owned now.
    /// </summary>
    private IEnumerator CloseACShop()
    {
        this.ctrl.SwitchEquipChange();
        yield return this.ctrl.Init();
        this.Init();
    }

    /// <summary>
    /// Runs the equip or remove flow with the back key off and gets the outcome through the
    /// callback. change stays false when the user declines or the server result is not a success.
    /// On success the slot is rebuilt and waited for; otherwise focus returns to the previous
    /// select window.
    /// </summary>
    private IEnumerator PushOK()
    {
        bool change = false;
        this.m_isBackKey = false;
        if (this.m_ChangeKind == ChangeKind.Equip)
        {
            yield return GameSystem.inst.StartCoroutine(this.EquipTask(delegate (bool res)
            {
                change = res;
            }));
        }
        else
        {
            yield return GameSystem.inst.StartCoroutine(this.RemoveEquipment(delegate (bool res)
            {
                change = res;
            }));
        }
        if (change)
        {
            this.ctrl.SwitchEquipSelect();
            yield return this.ctrl.StartCoroutine(this.ctrl.PartReInitialize(this.currentSelectParts));
        }
        else
        {
            this.ctrl.SwitchEquipSelect();
            this.ctrl.SetFocusPrevSelectWindow();
        }
        this.m_isBackKey = true;
    }

    private void PushCancel()
    {
        this.ctrl.SwitchEquipSelect();
    }

    /// <summary>
    /// Translates the EquipParts ordinal to the slot number sent to the server: 0→3, 1→4, 5→1, 6→2,
    /// 8→5, 9→6, and 2, 3, 4, 7 or any other value → 0. For example, parts 8 with uid 77 gives a
    /// packet built from (77, 5, false).
    /// </summary>
    private EquipPutOnRequestPacket CreateEquipPutOnPacket(EquipListResponsePacket.EquipParts parts, long itemUid)
    {
        int inEquipNo = 0;
        switch ((int)parts)
        {
            case 0:
                inEquipNo = 3;
                break;
            case 1:
                inEquipNo = 4;
                break;
            case 2:
                inEquipNo = 0;
                break;
            case 3:
                inEquipNo = 0;
                break;
            case 4:
                inEquipNo = 0;
                break;
            case 5:
                inEquipNo = 1;
                break;
            case 6:
                inEquipNo = 2;
                break;
            case 7:
                inEquipNo = 0;
                break;
            case 8:
                inEquipNo = 5;
                break;
            case 9:
                inEquipNo = 6;
                break;
        }
        return new EquipPutOnRequestPacket(itemUid, inEquipNo, false);
    }

    /// <summary>
    /// Asks for confirmation first, and declining reports false with no request sent. After the
    /// put-on exchange, result code 16 counts as success (sound, EQ_MSG text, result true). Code 0
    /// counts as failure, whose reasons come from GetFailText through m_ErrorMsg. For any other
    /// code the window shows no message and result is never called, so the caller's flag stays
    /// false.
    /// </summary>
    private IEnumerator EquipTask(Action<bool> result)
    {
        bool flag = false;
        YesNoWindow decisionWin = YesNoWindow.Create();
        decisionWin.SetText(StringTable.GetStringTable(1369u), StringTable.GetStringTable(1381u));
        decisionWin.SetButtonText(StringTable.GetStringTable(11u), StringTable.GetStringTable(12u));
        decisionWin.SetModal();
        while (decisionWin.gameObject.activeSelf)
        {
            yield return null;
        }
        flag = decisionWin.m_result;
        UnityEngine.Object.Destroy(decisionWin.gameObject);
        if (!flag)
        {
            result(false);
            yield break;
        }
        CommonUtilBase.CreateConnectDialog();
        EquipPutOnRequestPacket reqPacket = this.CreateEquipPutOnPacket(this.currentSelectParts, this.m_Item.itemUniqueNo);
        EquipPutOnResponsePacket resPacket = null;
        yield return NetManager.inst.ExchangePacket<EquipPutOnResponsePacket>(delegate(EquipPutOnResponsePacket obj)
        {
            resPacket = obj;
        }, reqPacket);
        CommonUtilBase.DeleteConnectDialog();
        if (resPacket.inResult == 16)
        {
            UISoundManager.PlaySound(UISoundManager.SoundType.Equipment);
        }
        GameObject messageWinObj = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "OKWindow");
        OKWindow messageWin = messageWinObj.AddComponent<OKWindow>();
        messageWin.SetButtonText(this.wordingsDic[2]);
        messageWin.SetModal();
        byte resCheck = resPacket.inResult;
        if (resCheck == 16)
        {
            messageWin.SetText(this.wordingsDic[3], this.wordingsDic[5]);
            result(true);
        }
        else if (resCheck == 0)
        {
            // The callback given to GetFailText is empty; the text is read from m_ErrorMsg after
            // that coroutine completes.
            yield return GameSystem.inst.StartCoroutine(this.GetFailText(delegate(string dst)
            {
            }, this.m_Item));
            messageWin.SetText(this.wordingsDic[3], this.m_ErrorMsg, UIWidget.Pivot.TopLeft, new Vector3(-260f, 75f, 0f));
        }
        // Waits for the user to close the result window before freeing it and re-enabling the back
        // key.
        while (messageWinObj.activeSelf)
        {
            yield return null;
        }
        this.m_isBackKey = true;
        UnityEngine.Object.DestroyImmediate(messageWinObj);
    }

    /// <summary>
    /// Slot 0 cannot be emptied here: a notice with EQ_ERR_FAIL text is shown and false is reported
    /// without any request. Otherwise the take-off request is sent by unique number. Code 16
    /// succeeds with REM_EQ_MSG, 0 shows EQ_ERR_FAIL, and other codes show a window with no message
    /// and leave result uncalled.
    /// </summary>
    private IEnumerator RemoveEquipment(Action<bool> result)
    {
        if ((int)this.currentSelectParts == 0)
        {
            GameObject caution = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "OKWindow");
            OKWindow cautionWin = caution.AddComponent<OKWindow>();
            cautionWin.SetText(this.wordingsDic[3], this.wordingsDic[7]);
            cautionWin.SetButtonText(this.wordingsDic[2]);
            cautionWin.SetModal();
            while (caution.activeSelf)
            {
                yield return null;
            }
            UnityEngine.Object.Destroy(caution);
            result(false);
            yield break;
        }
        CommonUtilBase.CreateConnectDialog();
        EquipTakeOffResponsePacket resPacket = null;
        yield return NetManager.inst.ExchangePacket<EquipTakeOffResponsePacket>(delegate(EquipTakeOffResponsePacket obj)
        {
            resPacket = obj;
        }, new EquipTakeOffRequestPacket(this.m_Item.itemUniqueNo));
        CommonUtilBase.DeleteConnectDialog();
        if (resPacket.inResult == 16)
        {
            UISoundManager.PlaySound(UISoundManager.SoundType.Disarmament);
        }
        GameObject messageWinObj = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "OKWindow");
        OKWindow messageWin = messageWinObj.AddComponent<OKWindow>();
        messageWin.SetButtonText(this.wordingsDic[2]);
        messageWin.SetModal();
        byte resCheck = resPacket.inResult;
        if (resCheck == 16)
        {
            messageWin.SetText(this.wordingsDic[3], this.wordingsDic[4]);
            result(true);
        }
        else if (resCheck == 0)
        {
            messageWin.SetText(this.wordingsDic[3], this.wordingsDic[7]);
        }
        while (messageWinObj.activeSelf)
        {
            yield return null;
        }
        UnityEngine.Object.Destroy(messageWinObj);
        this.m_isBackKey = true;
    }

    /// <summary>
    /// Builds the failure reasons into m_ErrorMsg and never invokes dst. Level and job come from
    /// the server, and sex comes from the local avatar.
    /// </summary>
    private IEnumerator GetFailText(Action<string> dst, InventoryListResponsePacket.Bag item)
    {
        ChrStatResponsePacket res = null;
        yield return NetManager.inst.ExchangePacket<ChrStatResponsePacket>(delegate(ChrStatResponsePacket obj)
        {
            res = obj;
        }, new ChrStatRequestPacket());
        int baseLv = res.inBaseLv;
        int jobNo = res.inJobNo;
        int sexNo = PlayerController.inst.GetAvatar.sex_no;
        ItemElement itemElement = GlobalResources.GLOBAL_RESOURCES.itemData.find(item.itemNo);
        string message = string.Empty;
        // An item bound to another character produces only the owner message and skips every other
        // check.
        if (itemElement.fixing_owner_flg && item.released_character_no != PlayerController.inst.fieldPlayer.playerNo)
        {
            message = message + StringTable.GetStringTable(1366u) + "\n";
            this.m_ErrorMsg = message;
            yield break;
        }
        bool isLevelShort = false;
        bool isJobMismatch = false;
        bool isGenderMismatch = false;
        string text = CommonUtil.GetUnlockEquipLvItemCharaNameFromCharaNo(item.released_character_no);
        // Level counts as short only when it is below equipLv and the name resolved from
        // released_character_no differs from this player's name. An item released for this
        // character therefore passes the level check.
        if (baseLv < itemElement.equipLv && text != PlayerController.inst.fieldPlayer.playerName)
        {
            isLevelShort = true;
        }
        if (!itemElement.CheckEquipJobAllTree(jobNo))
        {
            isJobMismatch = true;
        }
        // Gender 0 accepts anyone; otherwise the stored value is one above the sex number, so
        // gender 2 matches sex 1.
        if (itemElement.gender != 0 && itemElement.gender - 1 != (byte)sexNo)
        {
            isGenderMismatch = true;
        }
        // Each failing check adds its own line, and if none fails the generic EQ_ERR_FAIL text is
        // used alone.
        if (isLevelShort)
        {
            message = message + this.wordingsDic[8] + "\n";
        }
        if (isJobMismatch)
        {
            message = message + this.wordingsDic[9] + "\n";
        }
        if (isGenderMismatch)
        {
            message = message + this.wordingsDic[10] + "\n";
        }
        if (!isLevelShort && !isJobMismatch && !isGenderMismatch)
        {
            message = message + this.wordingsDic[7];
        }
        this.m_ErrorMsg = message;
    }

    /// <summary>
    /// Needs m_Item and the slot already set. Equip on a nonzero slot shows OK labelled EQUIP and
    /// returns. Remove labels OK as REMOVE, and for itemKind 2 in slot 0 it hides OK, moves cancel
    /// to x 0 and returns. The other cases fall to the last check, which hides OK for itemKind 3
    /// with subkind 42.
    /// </summary>
    public void SetKind(ChangeKind in_Kind)
    {
        this.m_ChangeKind = in_Kind;
        ItemElement itemElement = GlobalResources.GLOBAL_RESOURCES.itemData.find(this.m_Item.itemNo);
        if (this.m_ChangeKind == ChangeKind.Equip)
        {
            CommonUtilBase.SetActiveRecursively(this.m_OKButton, true);
            if ((int)this.currentSelectParts != 0)
            {
                this.m_OKButton.transform.Find("Text").GetComponent<UILabel>().text = this.wordingsDic[0];
                // Restores the x recorded in Awake and keeps only y and z from the current
                // position.
                this.m_CancelButton.transform.localPosition = new Vector3(this.m_CancelButtonPosX, this.m_CancelButton.transform.localPosition.y, this.m_CancelButton.transform.localPosition.z);
                return;
            }
        }
        else
        {
            CommonUtilBase.SetActiveRecursively(this.m_OKButton, true);
            this.m_OKButton.transform.Find("Text").GetComponent<UILabel>().text = this.wordingsDic[1];
            this.m_CancelButton.transform.localPosition = new Vector3(this.m_CancelButtonPosX, this.m_CancelButton.transform.localPosition.y, this.m_CancelButton.transform.localPosition.z);
            if (itemElement.itemKind == 2 && (int)this.currentSelectParts == 0)
            {
                CommonUtilBase.SetActiveRecursively(this.m_OKButton, false);
                // With OK hidden, cancel moves to x 0 as the only button.
                this.m_CancelButton.transform.localPosition = new Vector3(0f, this.m_CancelButton.transform.localPosition.y, this.m_CancelButton.transform.localPosition.z);
                return;
            }
        }
        if (itemElement.itemKind == 3 && itemElement.itemsubKind == 42)
        {
            CommonUtilBase.SetActiveRecursively(this.m_OKButton, false);
            this.m_CancelButton.transform.localPosition = new Vector3(0f, this.m_CancelButton.transform.localPosition.y, this.m_CancelButton.transform.localPosition.z);
        }
        else
        {
            // The OK button reads as equip or remove, after the change kind.
            CommonUtilBase.SetActiveRecursively(this.m_OKButton, true);
            this.m_OKButton.transform.Find("Text").GetComponent<UILabel>().text = this.wordingsDic[this.m_ChangeKind == ChangeKind.Equip ? 0 : 1];
            this.m_CancelButton.transform.localPosition = new Vector3(this.m_CancelButtonPosX, this.m_CancelButton.transform.localPosition.y, this.m_CancelButton.transform.localPosition.z);
        }
    }

    /// <summary>
    /// Starts the description load with the connect dialog up, the controller's clicks blocked and
    /// isLoading set so ClickTask ignores input; the callback reverses all three.
    /// ItemDescription.CompareEquipSite is static, so it is set to this slot before the load
    /// starts.
    /// </summary>
    public void SetItem(InventoryListResponsePacket.Bag in_Item)
    {
        this.m_Item = in_Item;
        ItemDescription.CompareEquipSite = (int)this.currentSelectParts;
        CommonUtilBase.CreateConnectDialog();
        this.ctrl.AllowClick = false;
        this.isLoading = true;
        this.StartCoroutine(ItemDescription.SetDescription(in_Item, this.m_CompareItemNo, delegate(ItemDescription.ItemDescInfo arg1)
        {
            this.stringBuilder.Remove(0, this.stringBuilder.Length);
            string elapsedTimeString = this.GetElapsedTimeString();
            this.stringBuilder.Remove(0, this.stringBuilder.Length);
            // Joins the countdown prefix to the description text. The builder is cleared around
            // the call because GetElapsedTimeString reuses it.
            this.m_ItemDescPanel.DescText = this.stringBuilder.Append(elapsedTimeString).AppendFormat(arg1.desc, new object[0]).ToString();
            this.stringBuilder.Remove(0, this.stringBuilder.Length);
            this.m_ItemDescInfo = arg1;
            // A new item restarts the attribute timer that Update advances for removals.
            this.m_attDeltaTime = 0f;
            ItemElement itemElement = GlobalResources.GLOBAL_RESOURCES.itemData.find(in_Item.itemNo);
            this.m_DispBar.SetItemDescInfo(arg1, itemElement);
            CommonUtilBase.DeleteConnectDialog();
            this.isLoading = false;
            this.ctrl.AllowClick = true;
        }, false, true, false));
        // The countdown for this item's special buff is set after the load starts, and Update
        // drives the prefix from then on.
        this.InitItemSpecialBuffInfo(in_Item.itemUniqueNo);
    }

    /// <summary>
    /// Stores the slot used by every later step and hides the level-unlimit button's parent for
    /// accessory slots.
    /// </summary>
    public void SetPartsName(EquipListResponsePacket.EquipParts in_PartsName)
    {
        this.currentSelectParts = in_PartsName;
        if (EquipSetPartsController.IsAccessoryParts(in_PartsName))
        {
            this.m_LvUnLimitLabel.transform.parent.gameObject.SetActive(false);
        }
        else
        {
            this.m_LvUnLimitLabel.transform.parent.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Read only when SetItem starts a description load, so it must be set before that call.
    /// </summary>
    public void SetCompareItem(int in_ItemNo)
    {
        this.m_CompareItemNo = in_ItemNo;
    }

    /// <summary>
    /// Returned in order: description, level-unlimit button, OK, cancel.
    /// </summary>
    public List<GameObject> GetFocusObjList()
    {
        List<GameObject> list = new List<GameObject>();
        list.Add(this.m_ItemDescPanel.gameObject.transform.Find("Desc").gameObject);
        list.Add(this.m_LvUnLimitLabel.transform.parent.gameObject);
        list.Add(this.m_OKButton);
        list.Add(this.m_CancelButton);
        return list;
    }

    /// <summary>
    /// Links the three controls in a chain between the given neighbours: left, level-unlimit
    /// button, OK, cancel, right.
    /// </summary>
    public void SetFocusLink(UIFocusableComponent focus, GameObject left, GameObject right)
    {
        UIFocusableItemLinkElem item = new UIFocusableItemLinkElem(this.m_OKButton, null, null, this.m_LvUnLimitLabel.transform.parent.gameObject, this.m_CancelButton);
        focus.AddItemLinkElem(item);
        item = new UIFocusableItemLinkElem(this.m_CancelButton, null, null, this.m_OKButton, right);
        focus.AddItemLinkElem(item);
        item = new UIFocusableItemLinkElem(this.m_LvUnLimitLabel.transform.parent.gameObject, null, null, left, this.m_OKButton);
        focus.AddItemLinkElem(item);
    }

    /// <summary>
    /// Item shown and acted on. SetItem sets it, and it is replaced after a successful unlimit.
    /// </summary>
    private InventoryListResponsePacket.Bag m_Item;

    private int m_CompareItemNo;

    /// <summary>
    /// Keyed by TEXT_KEY position and filled in SetText.
    /// </summary>
    public CompactDictionary<int, string> wordingsDic;

    private ChangeKind m_ChangeKind;

    private EquipSetPartsController ctrl;

    /// <summary>
    /// Set by SetPartsName. Slot 0 is handled specially by SetKind, RemoveEquipment and the packet
    /// mapping.
    /// </summary>
    private EquipListResponsePacket.EquipParts currentSelectParts;

    private GameObject m_OKButton;

    [SerializeField]
    private UILabel m_OKButtonLabel;

    private GameObject m_CancelButton;

    private float m_CancelButtonPosX;

    [SerializeField]
    private UILabel m_CancelLabel;

    /// <summary>
    /// Written by GetFailText and shown by EquipTask on a 0 result.
    /// </summary>
    private string m_ErrorMsg;

    /// <summary>
    /// Gates OnBackKey. It is off while CheckFirstJem or the equip and remove flows wait on
    /// windows.
    /// </summary>
    private bool m_isBackKey;

    [SerializeField]
    private ItemDescPanel m_ItemDescPanel;

    private ItemDescription.ItemDescInfo m_ItemDescInfo;

    [SerializeField]
    private UILabel m_LvUnLimitLabel;

    [SerializeField]
    private UISprite m_LvUnLimitSprite;

    [SerializeField]
    private UILabel m_TitleLabel;

    [SerializeField]
    private DispItemBarBase m_DispBar;

    /// <summary>
    /// Timer passed by reference to AttributeTimeUpdate and reset to 0 on each new item.
    /// </summary>
    private float m_attDeltaTime;

    /// <summary>
    /// True when an owned unlimit item covers the current item's equip level; set in Init.
    /// </summary>
    private bool m_IsFindLvUnlimitItem;

    /// <summary>
    /// Click guard set by OnChildClick.
    /// </summary>
    private bool m_isUpdateTask;

    private bool isLoading;

    /// <summary>
    /// Seconds left on the special-buff countdown; positive values show the prefix.
    /// </summary>
    private float elapsedTime;
}
