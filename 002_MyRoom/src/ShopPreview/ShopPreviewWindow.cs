/*
 * Lists a gacha's prizes as wearable avatar item sets and previews the chosen set on a 3D avatar.
 * Create builds the window and its separate canvas and binds the buttons. SetInfo stores the gacha
 * and the preview pack, and the next OpenTask rebuilds from them: it resets the base avatar,
 * collects the sets whose items all appear among the prizes, sorts them, fills the bars and
 * selects the first. Clicking a bar loads that set into the viewer in a coroutine; a long press
 * opens the lineup window for that set's prizes. CloseTask fades out and returns the pack through
 * the callback. The flags isLineup, isCloseTask and isAvatarChange decide who re-enables the
 * preview.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using UGUI;
using PaidShop;
using ShopLineup;
using UnityEngine.EventSystems;

namespace ShopPreview
{
    public class ShopPreviewWindow : UGUI.UIPanel
    {
        /// <summary>
        /// Tracks which slots of one set have been matched by a prize: itemNo[j] takes
        /// setData.itemNo[j] once a prize with that item is seen, and the set counts as complete
        /// when every slot equals the set's own array.
        /// </summary>
        private class AvatarItemSetCheckData
        {
            public ItemAvatarSetsElement setData;
            /// <summary>
            /// Zero-initialized, so slots that are 0 in the set already match and never need a
            /// prize.
            /// </summary>
            public int[] itemNo = new int[ItemAvatarSetsElement.ITEM_NO_MAX];
        }

        /// <summary>
        /// One row of the bar list; its index in avatarItemSetList is the AvatarSetNumber given to
        /// the bar that shows it.
        /// </summary>
        private struct AvatarItemSet
        {
            public ItemAvatarSetsElement setData;
            public string setName;
        }

        [SerializeField]
        private RenderBaseBehaviour renderBase;
        [SerializeField]
        AvatarViewer avatarViewer;
        static readonly string WINDOW_PATH = "UI/ShopPreview/ShopPreviewWindow";
        static readonly string CANVAS_PATH = "UI/ShopPreview/ShopPreview_AvatarList";
        /// <summary>
        /// Receives the preview pack on close, including any player index or gender picked with the
        /// model change button.
        /// </summary>
        private Action<AvatarPreviewPack> callBack;
        private ShopPreviewCanvas privateCanvas;
        private ShopLineupWindow lineupWindow;
        private BlurView blur;
        private List<AvatarItemSet> avatarItemSetList;
        private List<AvatarItemSetCheckData> avatarItemSetCheckDataList;
        private PaidShop.GachaDetailInfo gachaDetailInfo;
        private List<ShopPreviewItemBar> itemBarList;
        /// <summary>
        /// The highlighted bar, or null after ClearAvatarItemList; IsLastestModelInfo reads its set
        /// number.
        /// </summary>
        private ShopPreviewItemBar selectItemBar;
        private AvatarPreviewPack avatarPreviewPack;
        /// <summary>
        /// True when the base avatar is the default avatar, which makes ModelChange swap the gender
        /// instead of cycling characters.
        /// </summary>
        private bool isDefaultAva = false;
        /// <summary>
        /// True while AvatarSetChange runs; JointObjActivateTask then leaves enabling the preview
        /// to that coroutine.
        /// </summary>
        private bool isAvatarChange = false;
        /// <summary>
        /// Set by SetInfo and cleared by OpenTask, so several SetInfo calls before one open cause a
        /// single rebuild with the latest values.
        /// </summary>
        private bool isUpdate = false;
        /// <summary>
        /// True while the lineup window is open; it blocks another long press and keeps a finishing
        /// set load from enabling the preview.
        /// </summary>
        private bool isLineup = false;
        /// <summary>
        /// Guards CloseTask against running twice and keeps a finishing set load from enabling the
        /// preview during a close.
        /// </summary>
        private bool isCloseTask = false;

        /// <summary>
        /// Public setter and private getter; OnShutDownButton does nothing while it is null.
        /// </summary>
        public UnityAction ShutDownButtonFunc
        {
            set;
            private get;
        }

        /// <summary>
        /// Returns null when the panel cannot be created; otherwise the callback and canvas are
        /// stored before GeneratedProcess, which reads the canvas.
        /// </summary>
        public static ShopPreviewWindow Create(Action<AvatarPreviewPack> res)
        {
            ShopPreviewCanvas preCan = null;

            ShopPreviewWindow wind = UIUtil.CreatePanelUI<ShopPreviewWindow>(WINDOW_PATH, CanvasManager.Layer.Content);
            if (wind != null)
            {
                preCan = UIUtil.CreateUI(CANVAS_PATH).GetComponent<ShopPreviewCanvas>();

                wind.callBack = res;

                if (preCan != null)
                {
                    wind.privateCanvas = preCan;
                }

                wind.GeneratedProcess();
            }

            return wind;
        }

        /// <summary>
        /// Allocates the lists UpdateTask uses and binds the canvas buttons to this window's
        /// handlers and the viewer's reset. The prototype bar is hidden because it only serves as
        /// the template CreateItemBar clones; drags on the render base go to the viewer's DragFunc.
        /// </summary>
        private void GeneratedProcess()
        {
            itemBarList = new List<ShopPreviewItemBar>();
            avatarItemSetList = new List<AvatarItemSet>();
            avatarItemSetCheckDataList = new List<AvatarItemSetCheckData>();
            privateCanvas.TitleText.text = StringTable.GetStringTable(StringTable.TableData.SHOP_AVATAR_TITLE);
            privateCanvas.CloseButtonFunc = OnCloseButton;
            privateCanvas.ShutDownButtonFunc = OnShutDownButton;
            privateCanvas.ResetButtonFunc = avatarViewer.ResetButtonFunc;
            privateCanvas.ModelChangeButtonFunc = OnModelChangeButton;
            avatarViewer.Independent();
            privateCanvas.ProtoItemBar.gameObject.SetActive(false);
            renderBase.DragFunc = avatarViewer.DragFunc;
        }

        /// <summary>
        /// Only stores the data; the rebuild waits for the next OpenTask.
        /// </summary>
        public void SetInfo(PaidShop.GachaDetailInfo info, AvatarPreviewPack previewPack)
        {
            isUpdate = true;
            gachaDetailInfo = info;
            avatarPreviewPack = previewPack;
        }

        /// <summary>
        /// Clearing comes first because AvatarItemListAdd checks its sets against the lists.
        /// PreviewSetting runs before UpdateAvatarSetInfo because the automatic first-bar click
        /// starts a set load on the base avatar set here.
        /// </summary>
        private void UpdateTask()
        {
            if (privateCanvas != null)
            {
                privateCanvas.gameObject.SetActive(true);
                StartCoroutine(UIUtil.Wakeup(privateCanvas.UIBaseObj, 0.25f));
            }

            ClearAvatarItemList();

            PreviewSetting();
            UpdateAvatarSetInfo(gachaDetailInfo);
        }

        /// <summary>
        /// Logged in: shows the player's own name and hides the change button, leaving the base
        /// avatar as it is. Otherwise the base avatar is the character at playerIndex, or the
        /// default avatar for sexNo when there is no player info.
        /// </summary>
        private void PreviewSetting()
        {
            isAvatarChange = false;
            isDefaultAva = false;
            avatarViewer.LightsActive = true;
            if (NetManager.inst.isLogin)
            {
                privateCanvas.CharaChangeButtonObj.SetActive(false);
                privateCanvas.PlayerNameText.text = NetManager.inst.mainPlayer.playerName;
            }
            else
            {
                privateCanvas.CharaChangeButtonObj.SetActive(true);
                if (avatarPreviewPack.playerInfo != null && avatarPreviewPack.playerInfo.Length > 0)
                {
                    privateCanvas.PlayerNameText.text = avatarPreviewPack.playerInfo[avatarPreviewPack.playerIndex].CharaName;
                    avatarViewer.BaseAvatar = new AvatarDisplay(avatarPreviewPack.playerInfo[avatarPreviewPack.playerIndex]);
                }
                else
                {
                    privateCanvas.PlayerNameText.text = GetGenderText(avatarPreviewPack.sexNo);
                    // Until the next PreviewSetting, ModelChange toggles the gender.
                    isDefaultAva = true;
                    avatarViewer.BaseAvatar = AvatarUtil.CreateDefaultAvatar(avatarPreviewPack.sexNo);
                }
            }
        }

        /// <summary>
        /// Every prize whose game_id resolves to an item is passed to AvatarItemListAdd, so sets
        /// enter the list as soon as all their items have been seen among the prizes.
        /// </summary>
        private void UpdateAvatarSetInfo(PaidShop.GachaDetailInfo gachaInfo)
        {
            PaidShop.GachaPrize[] gachaList = gachaInfo.gacha_prize;

            for (int i = 0; i < gachaList.Length; i++)
            {
                PaidShop.GachaPrize prize = gachaList[i];
                ItemElement ele = GlobalResources.GLOBAL_RESOURCES.itemData.find(prize.game_id);

                if (ele != null)
                {
                    AvatarItemListAdd(ele);
                }
            }

            // Ascending by setData.index, with a null setData counted as 0. Example: indexes 5 and
            // 2 give 5 - 2 = 3, so the set with index 2 comes first. List.Sort is not stable, so
            // sets with equal indexes may come out in any order.
            avatarItemSetList.Sort((item1,item2) => {
                int item1Index;
                int item2Index;


                if(item1.setData != null)
                {
                    item1Index = item1.setData.index;
                }
                else
                {
                    item1Index = 0;
                }
                if (item2.setData != null)
                {
                    item2Index = item2.setData.index;
                }
                else
                {
                    item2Index = 0;
                }

                return item1Index - item2Index;
            });

            privateCanvas.ItemScrollBar.value = 1;
            CreateItemBar(avatarItemSetList);
            // Bar 0 is active only when at least one set was listed, because CreateItemBar
            // deactivates surplus bars immediately. selectItemBar was cleared, so the click is
            // never dropped as a repeat.
            if (itemBarList.Count > 0)
            {
                if (itemBarList[0].gameObject.activeSelf)
                {
                    OnBarClick(itemBarList[0]);
                }
            }
        }

        /// <summary>
        /// Reuses existing bars: surplus ones are hidden and missing ones are cloned from the
        /// prototype. Example: 5 bars and 3 sets hide bars 3 and 4 and refill 0 to 2; 2 bars and 3
        /// sets clone one more bar.
        /// </summary>
        private void CreateItemBar(List<AvatarItemSet> setList)
        {
            int barMax = setList.Count;
            ShopPreviewItemBar protoBar = privateCanvas.ProtoItemBar;
            Transform parent = privateCanvas.ItemBarParent.transform;
            int cnt = itemBarList.Count;

            if (cnt > barMax)
            {
                // SleepItemBar has no yield before its loop, so StartCoroutine deactivates the
                // surplus bars synchronously, before the refill loop below.
                StartCoroutine(SleepItemBar(barMax));
            }
            else 
            {
                for (int i = 0; i < barMax - cnt; i++)
                {
                    ShopPreviewItemBar bar = Instantiate(protoBar);
                    // Passing false keeps the clone's local layout values instead of its world
                    // position.
                    bar.transform.SetParent(parent, false);
                    itemBarList.Add(bar);
                }
            }

            // Bar i is bound to set i, and that index is what OnBarClick and OnBarLongPress use to
            // look up the set.
            for (int i = 0; i < setList.Count; i++)
            {
                itemBarList[i].gameObject.SetActive(true);
                SetItemBarContents(i, itemBarList[i], setList[i]);
            }
        }

        private IEnumerator SleepItemBar(int generateCnt)
        {
            for (int i = itemBarList.Count - 1; i >= generateCnt; i--)
            {
                itemBarList[i].gameObject.SetActive(false);
            }

            yield break;
        }

        private void SetItemBarContents(int setNo, ShopPreviewItemBar bar, AvatarItemSet avatarItemSet)
        {
            bar.AvatarSetNumber = setNo;
            bar.ItemNameText.text = avatarItemSet.setName;
            bar.clickFunc = OnBarClick;
            bar.longPressFunc = OnBarLongPress;
            // Clears any highlight a reused bar kept from an earlier selection.
            bar.ChangeColor(false);
        }

        private IEnumerator AvatarSetChange(int setNo, int playerIndex, int sexNo)
        {
            isAvatarChange = true;
            yield return StartCoroutine(AvatarSetChangeTask(setNo, playerIndex, sexNo));
            isAvatarChange = false;

            yield break;
        }

        /// <summary>
        /// Maps the set's items to five model and texture slot pairs: kind 2 fills model slots and
        /// kind 6 texture slots, with sub kinds 1, 2, 3, 4 and 52 choosing slots 5, 4, 3, 2 and 1.
        /// A composite kind 7 item fills model and texture slot 5. Zero or unknown items are
        /// skipped, and a later item overwrites an earlier one in the same slot. An invalid set
        /// number or a null setData leaves every slot 0.
        /// </summary>
        private IEnumerator AvatarSetChangeTask(int setNo, int playerIndex, int sexNo)
        {
            int itemnum;
            int modelNo1 = 0, texNo1 = 0;
            int modelNo2 = 0, texNo2 = 0;
            int modelNo3 = 0, texNo3 = 0;
            int modelNo4 = 0, texNo4 = 0;
            int modelNo5 = 0, texNo5 = 0;

            if(setNo >= 0 && avatarItemSetList.Count > setNo && avatarItemSetList[setNo].setData != null)
            {
                AvatarItemSet setInfo = avatarItemSetList[setNo];

                for (int i = 0; i < setInfo.setData.itemNo.Length; i++)
                {
                    itemnum = setInfo.setData.itemNo[i];
                    if(itemnum == 0)
                    {
                        continue;
                    }

                    ItemElement ele = GlobalResources.GLOBAL_RESOURCES.itemData.find(itemnum);

                    if(ele == null)
                    {
                        continue;
                    }

                    switch (ele.itemKind)
                    {
                        case 2:
                            switch (ele.itemsubKind)
                            {
                                case 1:
                                    modelNo5 = itemnum;
                                    break;
                                case 2:
                                    modelNo4 = itemnum;
                                    break;
                                case 3:
                                    modelNo3 = itemnum;
                                    break;
                                case 4:
                                    modelNo2 = itemnum;
                                    break;
                                case 52:
                                    modelNo1 = itemnum;
                                    break;
                            }
                            break;
                        case 6:
                            switch (ele.itemsubKind)
                            {
                                case 1:
                                    texNo5 = itemnum;
                                    break;
                                case 2:
                                    texNo4 = itemnum;
                                    break;
                                case 3:
                                    texNo3 = itemnum;
                                    break;
                                case 4:
                                    texNo2 = itemnum;
                                    break;
                                case 52:
                                    texNo1 = itemnum;
                                    break;
                            }
                            break;
                        case 7:
                            if(ele.isCompositeArmor)
                            {
                                modelNo5 = texNo5 = itemnum;
                            }
                            break;
                    }
                }
            }

            // The preview stays off and a connect dialog stays up until the viewer reports
            // ModelLoadEnd.
            CommonUtilBase.CreateConnectDialog();
            avatarViewer.IsEnabledPreview = false;
            avatarViewer.PreviewStart(modelNo1, texNo1, modelNo2, texNo2, modelNo3, texNo3, modelNo4, texNo4, modelNo5);
            yield return new WaitUntil(() => avatarViewer.ModelLoadEnd);
            CommonUtilBase.DeleteConnectDialog();

            // The preview comes back only if no lineup or close started during the load and the
            // selection, player and gender still match. Example: set 1 is clicked and then set 2
            // before set 1 loads; set 1's task sees bar number 2, leaves the preview off, and set
            // 2's task enables it.
            if (!isLineup && !isCloseTask && IsLastestModelInfo(setNo, playerIndex, sexNo))
            {
                avatarViewer.IsEnabledPreview = true;
            }
        }

        /// <summary>
        /// Compares the values captured when the load started with the current selection and
        /// preview pack.
        /// </summary>
        private bool IsLastestModelInfo(int setNo, int playerIndex, int sexNo)
        {
            if (selectItemBar.AvatarSetNumber != setNo)
            {
                return false;
            }
            if (avatarPreviewPack.playerIndex != playerIndex)
            {
                return false;
            }
            if (avatarPreviewPack.sexNo != sexNo)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Ignores items that belong to no set or are not isPrev. Each set holding the item gets
        /// one check entry, matched by reference, and the slots holding the item are marked. Then
        /// every registered set not yet listed is appended once all its slots match. Example: set
        /// [A, B, 0] becomes [A, 0, 0] after prize A, and after prize B it reaches [A, B, 0] and is
        /// added.
        /// </summary>
        public void AvatarItemListAdd(ItemElement ele)
        {
            if(ele == null) { return; }

            ItemAvatarSetsElement[] per = GlobalResources.GLOBAL_RESOURCES.itemAvatarSetsData.FindFromItemNoArray(ele.itemNo);
            if(per == null) { return; }

            if (!ele.isPrev) { return; }

            ItemAvatarSetsElement[] arr = per;
            ItemAvatarSetsElement setEle;

            for (int i = 0; i < arr.Length; i++)
            {
                setEle = arr[i];

                bool isRegistered = false;
                foreach (AvatarItemSetCheckData item in avatarItemSetCheckDataList)
                {
                    if(setEle == item.setData)
                    {
                        isRegistered = true;
                    }
                }

                if (!isRegistered)
                {
                    AvatarItemSetCheckData itemSetData = new AvatarItemSetCheckData();
                    itemSetData.setData = setEle;
                    avatarItemSetCheckDataList.Add(itemSetData);
                }

                foreach (AvatarItemSetCheckData item in avatarItemSetCheckDataList)
                {
                    if (setEle != item.setData)
                    {
                        continue;
                    }

                    for(int j = 0; j < setEle.itemNo.Length; j++)
                    {
                        if(setEle.itemNo[j] == ele.itemNo)
                        {
                            item.itemNo[j] = ele.itemNo;
                        }
                    }
                }
            }

            // Scans every registered set, not only those containing this item, and skips sets
            // already listed so that none is added twice.
            foreach (var item1 in avatarItemSetCheckDataList)
            {
                bool isIncludeError = false;
                foreach (var item2 in avatarItemSetList)
                {
                    if (item1.setData == item2.setData)
                    {
                        isIncludeError = true;
                        break;
                    }
                }

                if (isIncludeError)
                {
                    continue;
                }

                for (int i = 0; i < item1.setData.itemNo.Length; i++)
                {
                    if (item1.setData.itemNo[i] != item1.itemNo[i])
                    {
                        isIncludeError = true;
                        break;
                    }
                }

                if (!isIncludeError)
                {
                    AvatarItemSet setInfo = new AvatarItemSet();
                    setInfo.setData = item1.setData;
                    setInfo.setName = item1.setData.setName;
                    avatarItemSetList.Add(setInfo);
                }
            }
        }

        /// <summary>
        /// Leaves the bars as they are; CreateItemBar rebinds them on the next rebuild.
        /// </summary>
        public void ClearAvatarItemList()
        {
            avatarItemSetList.Clear();
            selectItemBar = null;
            avatarItemSetCheckDataList.Clear();
        }

        /// <summary>
        /// Returning true marks the back key as handled; the close runs as a coroutine started
        /// through CommonUtilBase.
        /// </summary>
        public override bool OnBackKey()
        {
            CommonUtilBase.StartCoroutine(CloseTask());
            return true;
        }

        public void OnCloseButton()
        {
            CommonUtilBase.StartCoroutine(CloseTask());
        }

        /// <summary>
        /// Turns the viewer camera off before handing control to the external shut-down handler.
        /// </summary>
        private void OnShutDownButton()
        {
            if (ShutDownButtonFunc != null)
            {
                avatarViewer.IsCameraActive = false;
                ShutDownButtonFunc();
            }
        }

        /// <summary>
        /// Ignores bars outside the set list and clicks on the set already selected. Otherwise it
        /// moves the highlight and loads the set, passing the current player index and gender for
        /// IsLastestModelInfo to compare later.
        /// </summary>
        private void OnBarClick(ShopPreviewItemBar bar)
        {
            if (avatarItemSetList.Count > 0)
            {
                if (bar.AvatarSetNumber >= 0 && bar.AvatarSetNumber < avatarItemSetList.Count)
                {
                    if (selectItemBar != null)
                    {
                        if (bar.AvatarSetNumber == selectItemBar.AvatarSetNumber)
                        {
                            return;
                        }
                        selectItemBar.ChangeColor(false);
                    }
                    selectItemBar = bar;
                    selectItemBar.ChangeColor(true);
                    StartCoroutine(AvatarSetChange(selectItemBar.AvatarSetNumber, avatarPreviewPack.playerIndex, avatarPreviewPack.sexNo));
                }
            }
        }

        /// <summary>
        /// The lineup window is created once and reused; its close callback shows this UI again and
        /// clears isLineup. HideUI turns the preview off, and a set load still in progress sees
        /// isLineup and leaves it off.
        /// </summary>
        private void OnBarLongPress(ShopPreviewItemBar bar)
        {
            if (!isLineup)
            {
                isLineup = true;
                if (lineupWindow == null)
                {
                    lineupWindow = ShopLineupWindow.Create(() =>
                    {
                        CommonUtilBase.StartCoroutine(DisplayUI());
                        isLineup = false;
                    }, true);
                }
                lineupWindow.SetAvatarPreviewPack(avatarPreviewPack);
                lineupWindow.SetGachaInfo(GetPackageGachaDetailInfo(bar.AvatarSetNumber));
                StartCoroutine(lineupWindow.OpenTask());
                StartCoroutine(HideUI());
            }
        }

        /// <summary>
        /// Copies the current gacha's fields into a new object and then replaces its prize array
        /// with only the prizes whose item is in the chosen set, keeping their original order and
        /// updating the count. Example: prizes [X, Y, Z] and set [Y, Z, 0] give [Y, Z] with a count
        /// of 2. Because a new array is assigned, gachaDetailInfo keeps its full prize list.
        /// </summary>
        private PaidShop.GachaDetailInfo GetPackageGachaDetailInfo(int setNum)
        {
            PaidShop.GachaDetailInfo gachaInfo = new PaidShop.GachaDetailInfo();
            gachaInfo.gacha_id = gachaDetailInfo.gacha_id;
            gachaInfo.pickup_flg = gachaDetailInfo.pickup_flg;
            gachaInfo.sale_limit_date = gachaDetailInfo.sale_limit_date;
            gachaInfo.box_flg = gachaDetailInfo.box_flg;
            gachaInfo.sub_category_explain = gachaDetailInfo.sub_category_explain;
            gachaInfo.banner_img_url = gachaDetailInfo.banner_img_url;
            gachaInfo.explain1 = gachaDetailInfo.explain1;
            gachaInfo.sub_category = gachaDetailInfo.sub_category;
            gachaInfo.probability_url = gachaDetailInfo.probability_url;
            gachaInfo.ribbon_img_url = gachaDetailInfo.ribbon_img_url;
            gachaInfo.icon_img_url = gachaDetailInfo.icon_img_url;
            gachaInfo.category = gachaDetailInfo.category;
            gachaInfo.free_remaining = gachaDetailInfo.free_remaining;
            gachaInfo.gacha_set = gachaDetailInfo.gacha_set;
            gachaInfo.name = gachaDetailInfo.name;
            gachaInfo.gacha_prize = gachaDetailInfo.gacha_prize;
            gachaInfo.sub_category_img_url = gachaDetailInfo.sub_category_img_url;
            gachaInfo.sub_category_view_num = gachaDetailInfo.sub_category_view_num;
            gachaInfo.gacha_prize_count = gachaDetailInfo.gacha_prize_count;
            gachaInfo.purchase_end_date = gachaDetailInfo.purchase_end_date;

            List<PaidShop.GachaPrize> prize = new List<PaidShop.GachaPrize>();

            for (int i = 0; i < gachaInfo.gacha_prize.Length; i++)
            {
                ItemElement itemEle = GlobalResources.GLOBAL_RESOURCES.itemData.find(gachaInfo.gacha_prize[i].game_id);

                if (itemEle == null)
                {
                    continue;
                }

                int[] set = avatarItemSetList[setNum].setData.itemNo;

                for (int j = 0; j < set.Length; j++)
                {
                    // If the same item fills two slots of the set, the prize is added once for
                    // each slot.
                    if(set[j] != itemEle.itemNo)
                    {
                        continue;
                    }

                    prize.Add(gachaInfo.gacha_prize[i]);
                }
            }

            gachaInfo.gacha_prize = prize.ToArray();
            gachaInfo.gacha_prize_count = prize.Count;

            return gachaInfo;
        }

        /// <summary>
        /// Shows the render base again, then fades the canvas in; the preview turns back on unless
        /// a set load is still running.
        /// </summary>
        private IEnumerator DisplayUI()
        {
            renderBase.gameObject.SetActive(true);
            yield return StartCoroutine(JointObjActivateTask(true));
        }

        /// <summary>
        /// Removes a connect dialog a running set load may have shown, hides the render base and
        /// fades the canvas out.
        /// </summary>
        private IEnumerator HideUI()
        {
            CommonUtilBase.DeleteConnectDialog();
            renderBase.gameObject.SetActive(false);
            yield return StartCoroutine(JointObjActivateTask(false));
        }

        private void OnModelChangeButton()
        {
            StartCoroutine(ModelChange());
        }

        /// <summary>
        /// Example for the non-default branch: with 3 characters, index 2 wraps to (2 + 1) % 3 = 0.
        /// </summary>
        private IEnumerator ModelChange()
        {
            if (isDefaultAva)
            {
                yield return StartCoroutine(SexChangeTask());
            }
            else
            {
                avatarPreviewPack.playerIndex = ((avatarPreviewPack.playerIndex + 1) % avatarPreviewPack.playerInfo.Length);
                yield return StartCoroutine(CharacterChangeTask(avatarPreviewPack.playerIndex));
            }
        }

        /// <summary>
        /// An index outside playerInfo changes nothing. Otherwise it updates the name and base
        /// avatar, then reloads the selected set so the new index is the one IsLastestModelInfo
        /// compares.
        /// </summary>
        private IEnumerator CharacterChangeTask(int selectNo)
        {
            if (avatarPreviewPack.playerInfo != null && selectNo >= 0 && avatarPreviewPack.playerInfo.Length > selectNo)
            {
                privateCanvas.PlayerNameText.text = avatarPreviewPack.playerInfo[selectNo].CharaName;
                avatarViewer.BaseAvatar = new AvatarDisplay(avatarPreviewPack.playerInfo[selectNo]);
                // Unity's bool conversion is false for a null or destroyed bar, so the set is
                // reloaded only when one is selected.
                if (selectItemBar)
                {
                    yield return StartCoroutine(AvatarSetChange(selectItemBar.AvatarSetNumber, selectNo, avatarPreviewPack.sexNo));
                }
            }

            yield break;
        }

        /// <summary>
        /// Swaps 0 and 1 and leaves other values as they are, but the name and default avatar are
        /// refreshed either way before the selected set is reloaded.
        /// </summary>
        private IEnumerator SexChangeTask()
        {
            if (isDefaultAva)
            {
                if (avatarPreviewPack.sexNo == 0)
                {
                    avatarPreviewPack.sexNo = 1;
                }
                else if (avatarPreviewPack.sexNo == 1)
                {
                    avatarPreviewPack.sexNo = 0;
                }

                privateCanvas.PlayerNameText.text = GetGenderText(avatarPreviewPack.sexNo);
                avatarViewer.BaseAvatar = AvatarUtil.CreateDefaultAvatar(avatarPreviewPack.sexNo);

                if (selectItemBar)
                {
                    yield return StartCoroutine(AvatarSetChange(selectItemBar.AvatarSetNumber, avatarPreviewPack.playerIndex, avatarPreviewPack.sexNo));
                }
            }

            yield break;
        }

        /// <summary>
        /// Gives the male label for 0, the female label for 1 and an empty string for anything
        /// else.
        /// </summary>
        private string GetGenderText(int sexNo)
        {
            switch (sexNo)
            {
                case 0:
                    return StringTable.GetStringTable(StringTable.TableData.SEX_MALE);
                case 1:
                    return StringTable.GetStringTable(StringTable.TableData.SEX_FEMALE);
            }
            return string.Empty;
        }

        /// <summary>
        /// The blur is created only on the first open and placed as the first child so it renders
        /// behind the window's contents. A pending SetInfo is applied before the canvas fades in
        /// and the preview is enabled.
        /// </summary>
        public IEnumerator OpenTask()
        {
            if (blur == null)
            {
                blur = BlurView.Create(transform);
                blur.transform.SetSiblingIndex(0);
                blur.Capture();
            }

            // Paid shop woken first, since a reopened window is inactive and
            // UpdateTask starts its coroutines (the list's fade-in, the first set's model) on it.
            CommonUtilBase.StartCoroutine(UIUtil.Wakeup(gameObject, 0.25f));

            if (isUpdate)
            {
                UpdateTask();
                isUpdate = false;
            }

            yield return StartCoroutine(JointObjActivateTask(true));

            yield break;
        }

        /// <summary>
        /// A second call while one is running returns at once. The window fades out over 0.25 s and
        /// the pack goes to callBack only after the Sleep callback fires, then the canvas hides and
        /// the preview is disabled before the guard clears.
        /// </summary>
        public IEnumerator CloseTask()
        {
            if (isCloseTask)
            {
                yield break;
            }

            isCloseTask = true;

            CommonUtilBase.DeleteConnectDialog();

            bool isSleep = false;
            StartCoroutine(UIUtil.Sleep(() =>
            {
                isSleep = true;
            }, gameObject, 0.25f));
            yield return new WaitUntil(() => isSleep);

            callBack(avatarPreviewPack);

            // Waits for the hide coroutine, which runs on CommonUtilBase, to finish.
            yield return CommonUtilBase.StartCoroutine(JointObjActivateTask(false));

            isCloseTask = false;

            yield break;
        }

        /// <summary>
        /// Showing activates and fades in the canvas, then enables the preview unless a set load is
        /// running, since that load enables it itself when done. Hiding turns the preview off
        /// first, then deactivates the canvas in the Sleep callback, which checks it again in case
        /// the canvas was destroyed during the fade.
        /// </summary>
        private IEnumerator JointObjActivateTask(bool active)
        {
            if (active)
            {
                if (privateCanvas)
                {
                    privateCanvas.gameObject.SetActive(true);
                    yield return UIUtil.Wakeup(privateCanvas.UIBaseObj, 0.25f);
                }

                if (!isAvatarChange)
                {
                    avatarViewer.IsEnabledPreview = true;
                }
            }
            else
            {
                avatarViewer.IsEnabledPreview = false;
                if (privateCanvas)
                {
                    yield return UIUtil.Sleep(() =>
                    {
                        if (privateCanvas)
                        {
                            privateCanvas.gameObject.SetActive(false);
                        }
                    }, privateCanvas.UIBaseObj, 0.25f);
                }
            }

            yield break;
        }

        /// <summary>
        /// Destroys the viewer, lineup window and canvas objects with this window; Unity's null
        /// test skips any that are missing or already destroyed.
        /// </summary>
        private void OnDestroy()
        {
            if (avatarViewer)
            {
                Destroy(avatarViewer.gameObject);
            }
            if (lineupWindow)
            {
                Destroy(lineupWindow.gameObject);
            }
            if (privateCanvas)
            {
                Destroy(privateCanvas.gameObject);
            }
        }
    }
}
