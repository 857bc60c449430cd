/*
 * Lets the player pick material pets to fuse into a base pet, with owned pets listed on the left
 * and the chosen materials on the right. Initialize pairs each owned pet with its name and rank,
 * wires the click, scroll and sort callbacks, and then calls UpdateInfo. A click moves one pet
 * between the two lists through AddPetDataToRightPanel or AddPetDataToLeftPanel, and each move
 * ends in UpdateInfo. UpdateInfo refreshes the count label, asks the server for exp and cost,
 * re-sorts, redraws both recycled scroll lists and rebuilds focus. While a side is empty, a
 * placeholder bar stands in for it and blocks clicks and redraws there.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class PetSynthesisMenu : UiPanelControl {
    [SerializeField]
    UILabel labelRightTitle;
    [SerializeField]
    UILabel labelEnhancePet;
    [SerializeField]
    UILabel labelSelectPet;
    [SerializeField]
    ScrollBarPanelInfo panelSelectPetList;
    /// <summary>
    /// Recycled bars for the chosen materials; which pet each bar shows is set by UpdateSelectPanel
    /// from listSelectPetData.
    /// </summary>
    ScrollBarList<MaterialPetBar> barlistSelectPet;
    /// <summary>
    /// Kept in the order pets were added, in step with listSelectPetUid; the same add and remove
    /// methods change both lists.
    /// </summary>
    List<PetData> listSelectPetData; //選択されたデータのリスト。
    /// <summary>
    /// Sent as the material array to the server exp/cost calculation in RequestCalculatePrice.
    /// </summary>
    List<long> listSelectPetUid; //選択されたペットのuidを保持する配列
    /// <summary>
    /// Placeholder shown while no material is chosen; while it is non-null, ClickSelectBar ignores
    /// clicks and UpdateSelectPanel draws nothing.
    /// </summary>
    MaterialPetBar notSelectedBar;

    [SerializeField]
    UILabel labelRestNextExp;
    [SerializeField]
    UILabel valueLabelSelectCount;
    [SerializeField]
    UILabel labelExp;
    [SerializeField]
    UILabel valueLabelExp;
    [SerializeField]
    UILabel labelCost;
    [SerializeField]
    UILabel valueLabelCost;
    [SerializeField]
    UILabel labelMoney;
    [SerializeField]
    UILabel valueLabelMoney;
    [SerializeField]
    UIButton buttonDecide;
    [SerializeField]
    UILabel buttonLabelDecide;
    [SerializeField]
    BoxCollider boxcolDecideButton;
    [SerializeField]
    UISprite spriteDecideButton;
    [SerializeField]
    UILabel buttonLabelCancel;

    [SerializeField]
    UILabel labelLeftTitle;
    [SerializeField]
    UILabel labelSort;
    [SerializeField]
    PullDownListButton pullDownButton;
    /// <summary>
    /// Bar index to refocus after a move; the add methods set one of these two and reset the other
    /// to -1, and -1 on both keeps the current selection in UpdateFocus.
    /// </summary>
    int leftSelectBarIndex = -1;
    int rightSelectBarIndex = -1;
    /// <summary>
    /// Maps the localized pull-down labels back to sort codes, so a label chosen in the pull-down
    /// can be turned into a Sort argument.
    /// </summary>
    CompactDictionary<string, byte> dicCategory;
    byte currentCategory;
    const byte CATEGORY_NAME = 0;
    const byte CATEGORY_DESC_LEVEL = 1;
    const byte CATEGORY_ASC_LEVEL = 2;
    const byte CATEGORY_DESC_RARE = 3;
    const byte CATEGORY_ASC_RARE = 4;

    [SerializeField]
    UICheckbox checkboxOpenDetail;
    [SerializeField]
    UILabel checkboxLabelOpenDetail;

    [SerializeField]
    ScrollBarPanelInfo panelHavingPet;
    /// <summary>
    /// Recycled bars for owned pets; bar i shows entry topIndex + i of listHavingPetData.
    /// </summary>
    ScrollBarList<MaterialPetBar> barlistHavingPet;
    List<PetDataAddName> listHavingPetData; // 所持ペットのリスト。ペットデータと名前をくっつけて格納
    /// <summary>
    /// Placeholder for an empty owned list; while non-null, ClickPetBar and UpdatePetPanel return
    /// at once.
    /// </summary>
    MaterialPetBar notExistPetBar;

    [SerializeField]
    SynthesisPetBar barEnhancePet;
    private PetData enhancePet;
    private int totalExp;

    Action<GameConstants.WindowResult> callBack;

    UIFocusableComponent focusCom;
    /// <summary>
    /// Upper bound on chosen materials, read from const data in Initialize.
    /// </summary>
    int maxMaterial;

    /// <summary>
    /// Stores the name and rank with the pet, so the sort comparers read fields instead of looking
    /// up global pet data on every comparison.
    /// </summary>
    private class PetDataAddName {
        public PetData petData;
        public string name;
        public int rank;
        public PetDataAddName(PetData _data, string _name, int _rank) {
            petData = _data;
            name = _name;
            rank = _rank;
        }
    }

    /// <summary>
    /// The collections are created here because Create calls Initialize straight after
    /// instantiating the prefab, before Start has run.
    /// </summary>
    protected override void Awake() {
        base.Awake();
        listHavingPetData = new List<PetDataAddName>();
        listSelectPetData = new List<PetData>();
        listSelectPetUid = new List<long>();
        barlistSelectPet = new ScrollBarList<MaterialPetBar>();
        barlistHavingPet = new ScrollBarList<MaterialPetBar>();
        dicCategory = new CompactDictionary<string, byte>();
    }

    // Use this for initialization
    void Start () {
        // Runs after Initialize, so maxMaterial is already set when the count label is first
        // written as 0 out of the limit.
        SetTextLabel();
        //Close時のフォーカス戻す処理
        buttonLabelDecide.transform.parent.gameObject.AddComponent<UiComponentControl>().panelControll = this;
        buttonLabelCancel.transform.parent.gameObject.AddComponent<UiComponentControl>().panelControll = this;
    }

    /// <summary>
    /// The caller's callback gets OK only after the confirmation window is accepted, and Cancel
    /// from the cancel button or the back key; the panel destroys itself in both cases.
    /// </summary>
    public static PetSynthesisMenu Create(Action<GameConstants.WindowResult> _callBack, List<PetData> petList, PetData base_pet) {
        PetSynthesisMenu menu = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "Prefabs/PetMenu/PetSynthesisMenu").GetComponent<PetSynthesisMenu>();
        menu.Initialize(_callBack, petList, base_pet);
        return menu;
    }

    void Initialize(Action<GameConstants.WindowResult> _callBack, List<PetData> petList, PetData base_pet) {
        // Both scroll lists must be bound to their panels before any bars are created or callbacks
        // assigned below.
        barlistHavingPet.Initialize(panelHavingPet);
        barlistSelectPet.Initialize(panelSelectPetList);
        enhancePet = base_pet;

        //合成ペット
        barEnhancePet.PetData = enhancePet;
        callBack = _callBack;

        //合成可能数の取得
        ConstElement maxNumElement = GlobalResources.GLOBAL_RESOURCES.constData.Find(GameConstants.PET_FUSION_LIMIT_NUM);
        if (maxNumElement != null) {
            maxMaterial = int.Parse(maxNumElement.value[0]);
        } else {
            maxMaterial = 30;
        }

        //カテゴリソート用の辞書の初期化
        dicCategory.Add(StringTable.GetStringTable(StringTable.TableData.STERA_COMMON_NAME), CATEGORY_NAME);
        dicCategory.Add(StringTable.GetStringTable(StringTable.TableData.STERA_PET_DESC_LEVEL), CATEGORY_DESC_LEVEL);
        dicCategory.Add(StringTable.GetStringTable(StringTable.TableData.STERA_PET_ASC_LEVEL), CATEGORY_ASC_LEVEL);
        dicCategory.Add(StringTable.GetStringTable(StringTable.TableData.STERA_PET_DESC_RARE), CATEGORY_DESC_RARE);
        dicCategory.Add(StringTable.GetStringTable(StringTable.TableData.STERA_PET_ASC_RARE), CATEGORY_ASC_RARE);

        //リストのボタン
        List<string> list = new List<string>();
        var keyValue = dicCategory.FirstOrDefault(obj => obj.Value == CATEGORY_NAME);
        list.Add(keyValue.Key);
        keyValue = dicCategory.FirstOrDefault(obj => obj.Value == CATEGORY_DESC_LEVEL);
        list.Add(keyValue.Key);
        keyValue = dicCategory.FirstOrDefault(obj => obj.Value == CATEGORY_ASC_LEVEL);
        list.Add(keyValue.Key);
        keyValue = dicCategory.FirstOrDefault(obj => obj.Value == CATEGORY_DESC_RARE);
        list.Add(keyValue.Key);
        keyValue = dicCategory.FirstOrDefault(obj => obj.Value == CATEGORY_ASC_RARE);
        list.Add(keyValue.Key);
        // A pull-down choice maps the label back to its code, re-sorts, and redraws the visible
        // bars from the current scroll position.
        pullDownButton.Init(list, (string str) => {
            Sort(dicCategory[str]);
            UpdatePetPanel(panelHavingPet.BarRoot.topIndex);
        });

        barlistHavingPet.BarClickFunc = (GameObject bar) => {
            ClickPetBar(bar);
        };
        // Called on scroll with the first visible data index, so the fixed set of bars can be
        // refilled.
        panelHavingPet.BarScrollFunc = UpdatePetPanel;

        barlistSelectPet.BarClickFunc = (GameObject bar) => {
            ClickSelectBar(bar);
        };
        panelSelectPetList.BarScrollFunc = UpdateSelectPanel;

        EnableDecideButton(listSelectPetData.Count > 0);

        // The per-bar setup is left empty because UpdatePetPanel fills the bar contents later, in
        // UpdateInfo.
        barlistHavingPet.CreateAndSetBar((MaterialPetBar bar, int index) => {
        }, petList.Count, MaterialPetBar.BAR_RES_PATH);

        //ペットの有無調査
        if (petList.Count > 0) {
            //ペットデータの初期化
            PetsElement petBase = GlobalResources.GLOBAL_RESOURCES.petsData.find(petList[0].pet_no);
            // A lookup is done only when pet_no changes from the previous entry; for pet_no 5, 5,
            // 7 it runs twice, once before the loop and once at the 7.
            for (int i = 0; i < petList.Count; i++) {
                if (petBase.pet_no != petList[i].pet_no) {
                    petBase = GlobalResources.GLOBAL_RESOURCES.petsData.find(petList[i].pet_no);
                }
                listHavingPetData.Add(new PetDataAddName(petList[i], petBase.pet_name, petBase.rank));
            }
        } else {
            //ペットがいないならペットがいないバーを所持ペットリストに表示させドラッグなどを不可能にしておく
            CreateNotExistBar();
        }
        // No material is chosen yet, so the right side always starts with its placeholder.
        CreateNoSelectedBar();
        // The starting sort is by name, the first pull-down entry.
        currentCategory = dicCategory[list[0]];

        // SetFocus must run before UpdateInfo, because UpdateInfo ends in UpdateFocus, which reads
        // focusCom.
        SetFocus();
        UpdateInfo();
    }

    private void SetTextLabel() {
        labelLeftTitle.text = StringTable.GetStringTable(StringTable.TableData.STERA_PETLIST);
        labelSort.text = StringTable.GetStringTable(StringTable.TableData.STERA_COMMON_SORTING);
        labelRightTitle.text = StringTable.GetStringTable(StringTable.TableData.STERA_PET_FUSION_TITLE);
        labelEnhancePet.text = StringTable.GetStringTable(StringTable.TableData.STERA_PET_FUSION_WINDOW_BASEPET);
        labelSelectPet.text = StringTable.GetStringTable(StringTable.TableData.STERA_PET_FUSION_WINDOW_INSTALLPET);
        // The 0 here is replaced by the real count in every UpdateInfo call.
        valueLabelSelectCount.text = string.Format(StringTable.GetStringTable(StringTable.TableData.DISPLAY_SLASH), 0, maxMaterial);
        labelExp.text = StringTable.GetStringTable(StringTable.TableData.STERA_PET_FUSION_WINDOW__SCORE);
        valueLabelExp.text = "0";
        labelCost.text = StringTable.GetStringTable(StringTable.TableData.STERA_PET_FUSION_WINDOW__COST);
        valueLabelCost.text = "0";
        labelMoney.text = StringTable.GetStringTable(StringTable.TableData.STERA_PET_FUSION_WINDOW__MONEY);
        StartCoroutine(LoadMyMoney());
        buttonLabelDecide.text = StringTable.GetStringTable(StringTable.TableData.STERA_PET_FUSION_WINDOW_DECISION);
        buttonLabelCancel.text = StringTable.GetStringTable(StringTable.TableData.STERA_COMMON_CANCEL);
        checkboxLabelOpenDetail.text = StringTable.GetStringTable(StringTable.TableData.STERA_PET_FUSION_WINNDOW_STATUSDISPLAY);
    }

    /// <summary>
    /// Dispatch is by object name against the enum member names, so only objects named OK or Cancel
    /// react.
    /// </summary>
    public override void OnChildClick(GameObject component) {
        //全部は重そうなのでボタン限定の処理。
        switch(component.name) {
            case nameof(GameConstants.WindowResult.OK):
                ClickOKButton();
                break;
            case nameof(GameConstants.WindowResult.Cancel):
                ClickCancelButton();
                break;
        }
    }

    //ステータス画面を出す>データをペットリストに加える処理
    void ClickPetBar(GameObject bar) {
        // Adding is refused when the material limit is reached, when the base pet is at max level,
        // or when the owned list is empty.
        if (maxMaterial <= listSelectPetData.Count || barEnhancePet.isLvMax || notExistPetBar != null) {
            return;
        }
        //選択した子を取って引数渡す
        var selectBar = bar.GetComponent<MaterialPetBar>();
        // With the detail box checked, this panel is hidden behind a status window whose OK button
        // adds the pet. The panel comes back and the window is destroyed whether OK or Cancel is
        // pressed.
        if (checkboxOpenDetail.isChecked) {
            gameObject.SetActive(false);
            PetStatusWindow menu = null;
            menu = PetStatusWindow.Create(
                (string btnName) => {
                    gameObject.SetActive(true);
                    if (btnName == GameConstants.WindowResult.OK.ToString()) {
                        AddPetDataToRightPanel(selectBar);
                    }
                    Destroy(menu.gameObject);
                }, selectBar.PetData, selectBar.Element, PetManageWindow.WindowMode.Status
                );
            menu.OkButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.LABEL_ADD);
            menu.CancelButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.STERA_COMMON_CANCEL);
            // The feed button of the status window is hidden because it has no role in this flow.
            menu.ToFeedButtonObj.SetActive(false);
        } else {
            AddPetDataToRightPanel(selectBar);
        }
    }

    /// <summary>
    /// Mirrors ClickPetBar for the right list: OK in the status window sends the material back to
    /// the owned list.
    /// </summary>
    void ClickSelectBar(GameObject bar) {
        if (notSelectedBar != null) {
            return;
        }
        var selectBar = bar.GetComponent<MaterialPetBar>();
        //ここにステータスは超詳細かどうかのチェックボックス状態を反映する処理
        if (checkboxOpenDetail.isChecked) {
            gameObject.SetActive(false);
            PetStatusWindow menu = null;
            menu = PetStatusWindow.Create(
                (string btnName) => {
                    gameObject.SetActive(true);
                    if (btnName == GameConstants.WindowResult.OK.ToString()) {
                        AddPetDataToLeftPanel(selectBar);
                    }
                    Destroy(menu.gameObject);
                }, selectBar.PetData, selectBar.Element, PetManageWindow.WindowMode.Status
                );
            menu.OkButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.LABEL_REMOVE);
            menu.CancelButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.STERA_COMMON_CANCEL);
            menu.ToFeedButtonObj.SetActive(false);
        } else {
            AddPetDataToLeftPanel(selectBar);
        }
    }

    /// <summary>
    /// The panel is hidden while confirming. The confirm window gets the totalExp and cost text
    /// left by the latest finished RequestCalculatePrice; a non-OK answer just shows the panel
    /// again.
    /// </summary>
    void ClickOKButton() {
        gameObject.SetActive(false);
        PetSynthesisConfirmWindow.Create((GameConstants.WindowResult res) => {
            if (res == GameConstants.WindowResult.OK) {
                callBack(res);
                Destroy(gameObject);
            } else {
                gameObject.SetActive(true);
            }
        }, enhancePet, listSelectPetData, totalExp, valueLabelCost.text);
    }

    /// <summary>
    /// Disabling the collider is what stops clicks; the gray color only shows the state, and
    /// defaultColor stays white in both states.
    /// </summary>
    void EnableDecideButton(bool enable) {
        boxcolDecideButton.enabled = enable;
        Color color = enable ? Color.white : Color.gray;
        buttonLabelDecide.color = color;
        spriteDecideButton.color =  color;
        buttonDecide.defaultColor = Color.white;
    }

    void ClickCancelButton() {
        callBack(GameConstants.WindowResult.Cancel);
        Destroy(gameObject);
    }

    public override void OnBackKey() {
        callBack(GameConstants.WindowResult.Cancel);
        Destroy(gameObject);
    }

    /// <summary>
    /// Bar i shows data index startIndex + i, so with startIndex 4 and 6 bars, entries 4 to 9 are
    /// drawn. startIndex + listCount must stay within listHavingPetData. The material-limit label
    /// takes precedence over the max-level label.
    /// </summary>
    void UpdatePetPanel(int startIndex) {
        //not exist bar選択不可の処理
        if (notExistPetBar != null) {
            return;
        }
        bool disableFlag = listSelectPetData.Count >= maxMaterial;
        for (int i = 0; i < barlistHavingPet.listCount; startIndex++, i++) {
            barlistHavingPet.list[i].PetData = listHavingPetData[startIndex].petData;
            if (disableFlag) {
                barlistHavingPet.list[i].DisableSelect(StringTable.GetStringTable(StringTable.TableData.DISPLAY_NUM));
            } else if (barEnhancePet.isLvMax) {
                barlistHavingPet.list[i].DisableSelect(StringTable.GetStringTable(StringTable.TableData.DISPLAY_MAX));
            } else {
                barlistHavingPet.list[i].EnableSelect();
            }
        }
    } //固定サイズのスクロールバー用の呼び出し関数

    /// <summary>
    /// A null placeholder means at least one material is chosen, so there is data to draw.
    /// </summary>
    void UpdateSelectPanel(int startIndex) {
        if (notSelectedBar == null) {
            for (int i = 0; i < barlistSelectPet.listCount; startIndex++, i++) {
                barlistSelectPet.list[i].PetData = listSelectPetData[startIndex];
            }
        }
    } //固定サイズのスクロールバー用の呼び出し関数

    /// <summary>
    /// Records the left index for refocusing and removes the placeholder before a bar is added on
    /// the right. The pet is matched in the owned list by uid, and that entry and the clicked bar
    /// are removed together, so bar and data counts stay equal.
    /// </summary>
    void AddPetDataToRightPanel(MaterialPetBar selectBar) {
        rightSelectBarIndex = -1;
        leftSelectBarIndex = barlistHavingPet.FindIndex(selectBar);
        
        DestroyNoSelectedBar();
        listSelectPetData.Add(selectBar.PetData);
        listSelectPetUid.Add(selectBar.PetData.pet_uid);
        int index = listHavingPetData.FindIndex((data) => { return data.petData.pet_uid == selectBar.PetData.pet_uid; });
        if (index >= 0) {
            listHavingPetData.RemoveAt(index);
            barlistHavingPet.DestroyBar(selectBar);
        }
        if (listHavingPetData.Count <= 0) {
            CreateNotExistBar();
        }
        barlistSelectPet.CreateAddBar(MaterialPetBar.BAR_RES_PATH);
        // The owned list keeps its scroll position, while the material list jumps to the bottom
        // where the new entry was appended.
        panelHavingPet.RepositionHoldScroll();
        panelSelectPetList.RepositionBottom();

        UpdateInfo();
    }

    /// <summary>
    /// The name and rank are taken from the bar's element, so the returned pet can be sorted at
    /// once. It is appended here and put in place by the Sort in UpdateInfo.
    /// </summary>
    void AddPetDataToLeftPanel(MaterialPetBar selectBar) {
        leftSelectBarIndex = -1;
        rightSelectBarIndex = barlistSelectPet.FindIndex(selectBar);
        
        DestroyNotExistBar();
        listHavingPetData.Add(new PetDataAddName(selectBar.PetData, selectBar.Element.pet_name, selectBar.Element.rank));
        listSelectPetData.Remove(selectBar.PetData);
        listSelectPetUid.Remove(selectBar.PetData.pet_uid);
        barlistSelectPet.DestroyBar(selectBar);
        barlistHavingPet.CreateAddBar(MaterialPetBar.BAR_RES_PATH);
        panelHavingPet.RepositionHoldScroll();
        panelSelectPetList.RepositionHoldScroll();
        // A placeholder replaces the list once the last material has been removed.
        if (listSelectPetData.Count <= 0) {
            CreateNoSelectedBar();
        }

        UpdateInfo();
    }

    /// <summary>
    /// The bar is created only once; later calls only rewrite its text. It is active only while the
    /// owned list is empty, and the scroll is reset before it is added.
    /// </summary>
    void CreateNotExistBar() {
        if (notExistPetBar == null) {
            notExistPetBar = CommonApiBase.CreateUi(barlistHavingPet.BarRoot.name, MaterialPetBar.BAR_RES_PATH, true).GetComponent<MaterialPetBar>();
            notExistPetBar.name = "_notExistPetBar";
            notExistPetBar.gameObject.SetActive(listHavingPetData.Count <= 0);
            panelHavingPet.ScrollReset();
            barlistHavingPet.AddBar(notExistPetBar);
            notExistPetBar.transform.SetLocalPosZ(0f);
        }
        notExistPetBar.NotExist(StringTable.GetStringTable(StringTable.TableData.STERA_PET_FUSION_WINDOW__NOT_PET));
    }

    /// <summary>
    /// Clearing the field reopens the click and redraw guards that test for it.
    /// </summary>
    void DestroyNotExistBar() {
        if (notExistPetBar != null) {
            barlistHavingPet.DestroyBar(notExistPetBar);
            notExistPetBar = null;
        }
    }

    void CreateNoSelectedBar() {
        if (notSelectedBar == null) {
            notSelectedBar = CommonApiBase.CreateUi(barlistSelectPet.BarRoot.name, MaterialPetBar.BAR_RES_PATH, true).GetComponent<MaterialPetBar>();
            notSelectedBar.name = "_notSelectedBar";
            notSelectedBar.gameObject.SetActive(listSelectPetData.Count <= 0);
            panelSelectPetList.ScrollReset();
            barlistSelectPet.AddBar(notSelectedBar);
            notSelectedBar.transform.SetLocalPosZ(0f);
        }
        notSelectedBar.NotExist(StringTable.GetStringTable(StringTable.TableData.STERA_SELECT_TARGET_PET));
    }

    void DestroyNoSelectedBar() {
        if (notSelectedBar != null) {
            barlistSelectPet.DestroyBar(notSelectedBar);
            notSelectedBar = null;
        }
    }

    /// <summary>
    /// The price request is asynchronous and its callback redraws the owned list again later.
    /// Sorting comes before the redraws so the bars follow the new order, and focus is rebuilt last
    /// because bar objects may have changed.
    /// </summary>
    void UpdateInfo() {
        valueLabelSelectCount.text = string.Format(StringTable.GetStringTable(StringTable.TableData.DISPLAY_SLASH), listSelectPetData.Count, maxMaterial);
        valueLabelSelectCount.color = listSelectPetData.Count >= maxMaterial ? Color.red : Color.white;
        StartCoroutine(RequestCalculatePrice());
        EnableDecideButton(listSelectPetData.Count > 0);
        Sort(currentCategory);
        UpdatePetPanel(barlistHavingPet.topIndex);
        UpdateSelectPanel(barlistSelectPet.topIndex);
        UpdateFocus();
    } //ペットリストの内容が変わったらならす

    /// <summary>
    /// The category is stored even if no case matches, in which case the list keeps its order. Ties
    /// break by name, except under name sort, where the higher level comes first: two pets with the
    /// same name at levels 10 and 3 list the 10 first.
    /// </summary>
    void Sort(byte category) {
        currentCategory = category;
        switch (category) {
            case CATEGORY_NAME:
                listHavingPetData.Sort((PetDataAddName a, PetDataAddName b) => {
                    int value = a.name.CompareTo(b.name);
                    if (value == 0) {
                        value = b.petData.st_lv.CompareTo(a.petData.st_lv);
                    }
                    return value;
                });
                break;
            case CATEGORY_DESC_LEVEL:
                listHavingPetData.Sort((PetDataAddName a, PetDataAddName b) => {
                    int value = b.petData.st_lv.CompareTo(a.petData.st_lv);
                    if (value == 0) {
                        value = a.name.CompareTo(b.name);
                    }
                    return value;
                });
                break;
            case CATEGORY_ASC_LEVEL:
                listHavingPetData.Sort((PetDataAddName a, PetDataAddName b) => {
                    int value = a.petData.st_lv.CompareTo(b.petData.st_lv);
                    if (value == 0) {
                        value = a.name.CompareTo(b.name);
                    }
                    return value;
                });
                break;
            case CATEGORY_ASC_RARE:
                listHavingPetData.Sort((PetDataAddName a, PetDataAddName b) => {
                    int value = a.rank.CompareTo(b.rank);
                    if (value == 0) {
                        value = a.name.CompareTo(b.name);
                    }
                    return value;
                });
                break;
            case CATEGORY_DESC_RARE:
                listHavingPetData.Sort((PetDataAddName a, PetDataAddName b) => {
                    int value = b.rank.CompareTo(a.rank);
                    if (value == 0) {
                        value = a.name.CompareTo(b.name);
                    }
                    return value;
                });
                break;
        }
    } //ペットを並び変える

    /// <summary>
    /// A connecting dialog covers the request, and the money label is filled from the response.
    /// </summary>
    IEnumerator LoadMyMoney() {
        CommonUtilBase.CreateConnectDialog();
        yield return CommonApi.GetCharaStatusStart(resPacket => {
            valueLabelMoney.text = string.Format("{0}", resPacket.inHaveMoney);
        });
        CommonUtilBase.DeleteConnectDialog();
    }

    /// <summary>
    /// Sends the base pet uid and all chosen material uids. The response gives exp and cost, and
    /// the cost turns red when it exceeds the player's money. The exp also drives the base bar's
    /// preview level and the remaining-exp text.
    /// </summary>
    IEnumerator RequestCalculatePrice() {
        CommonUtilBase.CreateConnectDialog();
        yield return CommonApi.PetMixCalcStart((res, lv, exp, cost) => {
            valueLabelExp.text = string.Format("{0}", exp);
            if (cost <= PlayerController.inst.playerStatus.money) { 
                valueLabelCost.color = Color.white;
            } else {
                valueLabelCost.color = Color.red;
            }
            // totalExp is kept for ClickOKButton, which passes it to the confirmation window.
            totalExp = exp; //合成確認ウィンドウに送る用の変数
            barEnhancePet.CalculateSynthesisLv(totalExp);
            labelRestNextExp.text = string.Format(StringTable.GetStringTable(StringTable.TableData.STRERA_PET_REST_NEXT_SCORE), CommonUtil.GetTextOfMoneyAmount(barEnhancePet.restNextExp, false));
            valueLabelCost.text = string.Format("{0}", cost);
        }, enhancePet.pet_uid, listSelectPetUid.ToArray());
        CommonUtilBase.DeleteConnectDialog();
        // The owned list is redrawn once the response is in, so its enabled and disabled state
        // follows the base bar after CalculateSynthesisLv.
        UpdatePetPanel(panelHavingPet.BarRoot.topIndex);
    }

    /// <summary>
    /// After the default extra-input handling, the owned list scrolls back to the top whenever its
    /// first bar holds the focus.
    /// </summary>
    void SetFocus() {
        focusCom = UIFocusableComponent.CreateAndSetFocus(GetFocusObjList().ToArray(), UIFocusableComponent.OperationMode.NORMAL, gameObject);
        barlistHavingPet.SetFocusMoveAction(focusCom);
        barlistSelectPet.SetFocusMoveAction(focusCom);
        focusCom.CheckExInputAction = () => {
            focusCom.CheckEXInput();
            if (barlistHavingPet.listCount > 0) {
                if (focusCom.selectedObject.Equals(barlistHavingPet.list[0].gameObject)) {
                    barlistHavingPet.ScrollReset();
                }
            }
        };
    } //フォーカス用のコンポーネント作成

    /// <summary>
    /// After a move, focus goes to the same index in the list the pet left, clamped to the last
    /// bar; with 5 bars and index 4 moved, 4 bars remain and the index becomes 3.
    /// </summary>
    void UpdateFocus() {
        GameObject lastSelectObj = focusCom.selectedObject;
        focusCom.SetParts(GetFocusObjList(), true); //第2引数をtureで選択しているオブジェクトを変更する。 
        if (leftSelectBarIndex >= 0) {
            if (leftSelectBarIndex >= barlistHavingPet.listCount) {
                leftSelectBarIndex = barlistHavingPet.listCount - 1;
            }
            lastSelectObj = barlistHavingPet.GetBarObject(leftSelectBarIndex);
        } else if (rightSelectBarIndex >= 0) {
            if (rightSelectBarIndex >= barlistSelectPet.listCount) {
                rightSelectBarIndex = barlistSelectPet.listCount - 1;
            }
            lastSelectObj = barlistSelectPet.GetBarObject(rightSelectBarIndex);
        }
        if (lastSelectObj != null) {
            focusCom.SelectObject(lastSelectObj, false);
        }
        UpdateFocusLink();
    }

    //フォーカス移動の要素リンクは決められたボタンリストしか更新しないが、選ばれたオブジェクトはボタンリストにないのでそのままの場合にフォーカス移動が無限ループするようになる。
    //更新時はフォーカスを再設定して対処する
    void UpdateFocusLink() {
        // Links are cleared and rebuilt on each call, because bars are created and destroyed
        // between calls.
        focusCom.ResetItemLinkElem();

        // The pull-down's link element points at the first owned bar, or at null when no bars
        // exist.
        GameObject obj = barlistHavingPet.listCount > 0 ? barlistHavingPet.list[0].gameObject : null;
        UIFocusableItemLinkElem prevHierarchyLevel = new UIFocusableItemLinkElem(pullDownButton.ButtonObj, null, obj, checkboxOpenDetail.gameObject, null);
        focusCom.AddItemLinkElem(prevHierarchyLevel);
        barlistHavingPet.SetFocusLink(focusCom, pullDownButton.ButtonObj, buttonLabelDecide.transform.parent.gameObject);
        barlistSelectPet.SetFocusLink(focusCom, pullDownButton.ButtonObj, buttonLabelDecide.transform.parent.gameObject);
    }

    /// <summary>
    /// Rebuilt on each call so newly created bars are included; the order is pull-down, checkbox,
    /// owned bars, chosen bars, decide, cancel.
    /// </summary>
    List<GameObject> GetFocusObjList() {
        List<GameObject> regularlyObjList = new List<GameObject>();

        regularlyObjList.AddRange(pullDownButton.GetFocusObjList());
        regularlyObjList.Add(checkboxOpenDetail.gameObject);
        regularlyObjList.AddRange(barlistHavingPet.GetFocusList());
        regularlyObjList.AddRange(barlistSelectPet.GetFocusList());
        regularlyObjList.Add(buttonLabelDecide.transform.parent.gameObject);
        regularlyObjList.Add(buttonLabelCancel.transform.parent.gameObject);
        
        return regularlyObjList;
    }
}
