public partial class GachaWindow : UiPanelControl {
    /// <summary>
    /// Fills the line-up detail panel with a name, description, icon and frame, then decides from
    /// the description's height whether the panel needs its scroll bar.
    /// </summary>
    private void LineUpDetailUpdate(ItemElement ele, GachaPrize prize) {
        DescPanelInit();
        // Pack text from the prize is used only when explain1 and product_type are both set and
        // product_type equals PACK_ITEM_TYPE_CODE; in every other case, including a null prize,
        // the item element's own name and description are shown, with a null description shown as
        // empty.
        if (prize != null && prize.explain1 != null && prize.product_type != null && prize.product_type == PACK_ITEM_TYPE_CODE) {
            m_LineUpItemNameLabel.text = prize.product_name;
            m_LineUpItemDetailLabel.text = prize.explain1;
        }
        else {
            m_LineUpItemNameLabel.text = ele.jpName;
            m_LineUpItemDetailLabel.text = (ele.jpDescription ?? string.Empty);
        }
        AtlasResources.inst.SetItemSpriteAtlas(m_LineUpItemIconTexture, ele.iconPath);
        // The frame reuses the texture that SetItemSpriteAtlas just put on the icon, so this line
        // must stay after that call.
        m_LineUpItemFrameTexture.mainTexture = m_LineUpItemIconTexture.mainTexture;
        // Item kinds 6 and 7 take the frame sprite without the _512 suffix; every other kind takes
        // the _512 one.
        if (ele.itemKind == 6 || ele.itemKind == 7) {
            m_LineUpItemFrameTexture.spriteName = "ItemFrame_CaseNormal";
        }
        else {
            m_LineUpItemFrameTexture.spriteName = "ItemFrame_CaseNormal_512";
        }
        UnityEngine.Vector2 size = m_LineUpItemDetailLabel.localSize;
        UnityEngine.Vector3 labelScale = m_LineUpItemDetailLabel.cachedTransform.localScale;
        UnityEngine.Vector3 frameScale = m_DetailFrameSprite.cachedTransform.localScale;
        // The label's rendered height is its local height times its y scale, compared with the
        // frame sprite's y scale less a margin of 10. For example, a height of 40 at scale 1
        // against a frame scale of 60 gives 40 <= 50, so the text fits: the collider and scroll
        // bar are switched off and the label widens by SCROLL_BAR_SIZE into the bar's space.
        if (size.y * labelScale.y <= frameScale.y - 10f) {
            m_LineUpDetailFrameSprite.GetComponent<UnityEngine.Collider>().enabled = false;
            m_LineUpItemDetailScrollBarObj.SetActive(false);
            m_LineUpItemDetailLabel.width = DETAIL_LINE_WIDTH + SCROLL_BAR_SIZE;
        }
        else {
            m_LineUpDetailFrameSprite.GetComponent<UnityEngine.Collider>().enabled = true;
            m_LineUpItemDetailScrollBarObj.SetActive(true);
            m_LineUpItemDetailLabel.width = DETAIL_LINE_WIDTH;
        }
    }
    /// <summary>
    /// The window change and the coin fetch run as two separate coroutines, and neither waits for
    /// the other; the preview model is shown at once.
    /// </summary>
    private void CallSetMode() {
        StartCoroutine(WindowChange(m_NowWindowMode));
        StartCoroutine(GetCoinTask());
        m_PreviewControl.ModelDisp = true;
    }
    /// <summary>
    /// Flips between Man and Woman and labels the button with the text for the new value. It then
    /// rebuilds the default avatar from that value as the preview base and reapplies the currently
    /// selected avatar set to it.
    /// </summary>
    private void SexChangeExec() {
        if (m_SelectSex == GachaWindow.SexType.Man) {
            m_SelectSex = GachaWindow.SexType.Woman;
            m_SexChangeButtonLabel.text = StringTable.Get((StringTable.TableData)2609);
        }
        else {
            m_SelectSex = GachaWindow.SexType.Man;
            m_SexChangeButtonLabel.text = StringTable.Get((StringTable.TableData)2608);
        }
        m_AvaDisplay = CreateDefaultAvatar((int)m_SelectSex);
        m_PreviewControl.BaseAvatar = m_AvaDisplay;
        StartCoroutine(AvatarChange(m_AvatarItemSetSelectNo));
    }
    private void Character_Change(int selectNo) {
        // A missing player list or an index outside it leaves the preview and label as they are.
        if (m_PlayerInfo == null || selectNo < 0 || m_PlayerInfo.Length <= selectNo) {
            return;
        }
        m_PreviewControl.BaseAvatar = GetAvatarDisplayFromCharacterInfo(m_PlayerInfo[selectNo].info);
        m_CharaChangeButtonLabel.text = m_PlayerInfo[selectNo].info.CharaName;
        StartCoroutine(AvatarChange(m_AvatarItemSetSelectNo));
    }
    private AvatarDisplay CreateDefaultAvatar(int sex_no) {
        return AvatarUtil.CreateDefaultAvatar(sex_no);
    }
    /// <summary>
    /// Starts the style book lookup and returns its coroutine so a caller can yield on it; the
    /// callback receives the result.
    /// </summary>
    private UnityEngine.Coroutine GetShopItemDetailInfo(System.Action<ItemElement> obj, int product_id) {
        return StartCoroutine(GetStyleBook(product_id, obj));
    }
    /// <summary>
    /// Same pattern as the overload above, but it loads gacha product details for the given bar and
    /// hands them back as ShopItemDetail.
    /// </summary>
    private UnityEngine.Coroutine GetShopItemDetailInfo(System.Action<ShopItemDetail> obj, GachaItemBar bar, int product_id) {
        return StartCoroutine(GetGachaProduct(bar, product_id, obj));
    }
    /// <summary>
    /// Hides the preview first. On success the buttons are blocked and the result window opens, and
    /// its close handler lifts the block and restores the preview. Any other result maps to a
    /// message in an OK window, whose close handler restores the preview.
    /// </summary>
    private void PurchaseResultExec(GachaPurchaseInfo info) {
        bool isCoinBuy = false;
        m_PreviewControl.ModelDisp = false;
        GachaPurchaseInfo.PurchaseResult result = info.GetPurchaseResult();
        string message = string.Empty;
        switch (result) {
        case GachaPurchaseInfo.PurchaseResult.PurchaseOk:
            m_NoButtonCollision.enabled = true;
            // Passes null to the result window when no player is selected.
            System.Nullable<PlayerInfo> playerInfo = SelectPlayerInfo.HasValue ? (System.Nullable<PlayerInfo>)SelectPlayerInfo.Value.info : null;
            GachaResultWindow.Create(new System.Action<GameConstants.WindowResult>(OnGachaResultWindowClose), info, GameConstants.UI_ROOT_PATH, playerInfo, 0);
            break;
        case GachaPurchaseInfo.PurchaseResult.SaleNot:
        case GachaPurchaseInfo.PurchaseResult.GachaTicketNot:
        case GachaPurchaseInfo.PurchaseResult.GachaTicketShortage:
        case GachaPurchaseInfo.PurchaseResult.FreeGachaNonExecutable:
        case GachaPurchaseInfo.PurchaseResult.GetProductImpossible:
            message = StringTable.Get((StringTable.TableData)2612);
            break;
        // This is the only result that sets isCoinBuy, so only a point shortage leads on to the
        // coin purchase page.
        case GachaPurchaseInfo.PurchaseResult.PointShortage:
            message = StringTable.Get((StringTable.TableData)2613);
            isCoinBuy = true;
            break;
        case GachaPurchaseInfo.PurchaseResult.FreeGachaNot:
            message = StringTable.Get((StringTable.TableData)2614);
            break;
        case GachaPurchaseInfo.PurchaseResult.PurchaseLimitOver:
            message = StringTable.Get((StringTable.TableData)2693);
            break;
        // Results not listed above get the same message as the unavailable group.
        default:
            message = StringTable.Get((StringTable.TableData)2612);
            break;
        }
        // The message stays empty only after PurchaseOk, so a success never also opens the OK
        // window.
        if (message != string.Empty) {
            // The lambda captures isCoinBuy, so the close handler knows which failure closed the
            // window.
            OkWindowExec.Create(new System.Action<bool>(ok => OnPurchaseMessageClose(ok, isCoinBuy)), StringTable.Get((StringTable.TableData)2611), message, true, false);
        }
    }
    /// <summary>
    /// After the result window closes: input and the preview come back, the coin count is read
    /// again.
    /// </summary>
    private void OnGachaResultWindowClose(GameConstants.WindowResult result) {
        m_NoButtonCollision.enabled = false;
        m_PreviewControl.ModelDisp = true;
        StartCoroutine(GetCoinTask());
    }
    /// <summary>
    /// After a failed purchase's message: a point shortage opens the coin purchase page, then
    /// the preview comes back.
    /// </summary>
    private void OnPurchaseMessageClose(bool ok, bool isCoinBuy) {
        if (isCoinBuy) {
            GachaWindowManager.inst.CreateCoinBuyPage(gameObject, "coin_buy");
        }
        m_PreviewControl.ModelDisp = true;
    }
    public override void OnChildClick(UnityEngine.GameObject component) {
        // Each click is handled in its own ButtonClickExec coroutine.
        StartCoroutine(ButtonClickExec(component));
    }
    public override void OnBackKey() {
        // The back key waits while a click is being handled.
        if (m_IsClick) {
            return;
        }
        // While a purchase result is showing, m_NoButtonCollision is enabled, and
        // OnGachaResultWindowClose disables it again; until then the back key does nothing.
        if (m_NoButtonCollision.enabled) {
            return;
        }
        // On a top screen the back key reports result 3 to m_Result and destroys the window. On
        // any other screen it returns to the top screen of the selected category.
        if (m_NowWindowMode == GachaWindow.WindowMode.AvatarTop || m_NowWindowMode == GachaWindow.WindowMode.GachaTop) {
            m_Result.Invoke((GameConstants.WindowResult)3);
            UnityEngine.GameObject.Destroy(gameObject);
        }
        else {
            GachaWindow.WindowMode mode = (m_SelectGachaCategory == GachaWindowManager.GachaCategory.Avatar) ? GachaWindow.WindowMode.AvatarTop : GachaWindow.WindowMode.GachaTop;
            StartCoroutine(WindowChange(mode));
        }
    }
    /// <summary>
    /// Destroys the textures held by the tracked sprites and atlases, and each atlas's material and
    /// object, then empties both lists.
    /// </summary>
    private void OnDestroy() {
        foreach (UISprite image in m_ImageList) {
            UnityEngine.Object.DestroyImmediate(image.mainTexture);
        }
        m_ImageList.Clear();
        foreach (UIAtlas atlas in m_AtlasList) {
            UnityEngine.Object.DestroyImmediate(atlas.texture);
            UnityEngine.Object.DestroyImmediate(atlas.spriteMaterial);
            UnityEngine.Object.DestroyImmediate(atlas.gameObject);
        }
        m_AtlasList.Clear();
    }
    /// <summary>
    /// Only item kinds 2, 3, 6 and 7 are counted. For each avatar set that contains the item, a
    /// check entry is found or created, and the item is written into every matching slot. For a set
    /// {100, 200}, adding 100 fills slot 0 and nothing more happens. Adding 200 then fills slot 1,
    /// the set is complete, and it is appended to m_AvatarItemSetList once.
    /// </summary>
    public void AvatarItemList_Add(ItemElement ele) {
        if (ele.itemKind != 2 && ele.itemKind != 6 && ele.itemKind != 3 && ele.itemKind != 7) {
            return;
        }
        // Null means the item belongs to no set, so nothing changes.
        ItemAvatarSetsElement[] sets = GlobalResources.GLOBAL_RESOURCES.itemAvatarSetsData.FindFromItemNoArray(ele.itemNo);
        if (sets == null) {
            return;
        }
        foreach (ItemAvatarSetsElement set in sets) {
            bool exists = false;
            // Check entries are matched to sets with ==, which keeps one entry per set across
            // calls.
            foreach (GachaWindow.AvatarItemSetCheckData data in m_AvatarItemSetCheckDataList) {
                if (set == data.setData) {
                    exists = true;
                    break;
                }
            }
            if (!exists) {
                GachaWindow.AvatarItemSetCheckData newData = new GachaWindow.AvatarItemSetCheckData();
                newData.setData = set;
                m_AvatarItemSetCheckDataList.Add(newData);
            }
            foreach (GachaWindow.AvatarItemSetCheckData data in m_AvatarItemSetCheckDataList) {
                if (set != data.setData) {
                    continue;
                }
                // data.itemNo is indexed with the set's own indices, so it must be at least as
                // long as set.itemNo.
                for (int k = 0; k < set.itemNo.Length; k++) {
                    if (set.itemNo[k] == ele.itemNo) {
                        data.itemNo[k] = ele.itemNo;
                    }
                }
            }
        }
        // Every check entry is re-examined, not only those touched by this item, and sets already
        // listed are skipped so none is added twice.
        foreach (GachaWindow.AvatarItemSetCheckData data in m_AvatarItemSetCheckDataList) {
            bool registered = false;
            foreach (GachaWindow.AvatarItemSet itemSet in m_AvatarItemSetList) {
                if (itemSet.setData == data.setData) {
                    registered = true;
                    break;
                }
            }
            if (registered) {
                continue;
            }
            bool complete = true;
            // A set is complete only when every slot equals the set's item number at that
            // position.
            for (int s = 0; s < data.setData.itemNo.Length; s++) {
                if (data.setData.itemNo[s] != data.itemNo[s]) {
                    complete = false;
                    break;
                }
            }
            if (complete) {
                GachaWindow.AvatarItemSet newSet = new GachaWindow.AvatarItemSet();
                newSet.setName = data.setData.setName;
                newSet.setData = data.setData;
                m_AvatarItemSetList.Add(newSet);
            }
        }
    }
    /// <summary>
    /// Clears the collected progress and resets the selection to the first set, so sets are
    /// gathered again from scratch by later AvatarItemList_Add calls.
    /// </summary>
    public void AvatarItemList_Clear() {
        m_AvatarItemSetList.Clear();
        m_AvatarItemSetSelectNo = 0;
        m_AvatarItemSetCheckDataList.Clear();
    }
    private AvatarDisplay GetAvatarDisplayFromCharacterInfo(PlayerInfo info) {
        return info.CreateAvatarDisplayFromCharacterInfo();
    }
}
