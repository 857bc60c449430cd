/*
 * Shows the prizes from a gacha purchase as a scrollable list of item bars, with a right-hand
 * panel that shows either a text description or a 3D preview of the selected prize. Awake wires up
 * labels, the bar click handler and the viewers, and Create stores the result callback and
 * purchase info. Start then builds the preview avatar and runs InfoUpdate, which creates one bar
 * per prize, fetches shop details for prizes with a product id, and waits until every prize is
 * accounted for. It then selects the first bar. Selecting a bar goes through ClickBarTask and
 * SetInfo, which decide whether Preview is allowed before DispUpdate switches between the detail
 * view and the avatar, pet or furniture viewers.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GachaResultWindow : UiPanelControl
{
    const string NON_SELECT_SPRITE = "dh_win_btn_bl_l";
    const string SELECT_SPRITE = "dh_win_btn_bl_030";
    readonly Color32 SELECT_COLOR = new Color32(84, 255, 0, 80);
    readonly Color32 OFF_BUTTON_COLOR = new Color32(121, 121, 121, 255);

    /// <summary>
    /// The right-hand panel's two display states; SetInfo forces Detail whenever the selected item
    /// cannot be previewed.
    /// </summary>
    enum Mode
    {
        Detail,
        Preview
    }

    [SerializeField] UILabel m_LeftTitleLabel;
    [SerializeField] UILabel m_OkButtonLabel;
    [SerializeField] UILabel m_TextLabel;
    [SerializeField] ScrollBarPanel_lambda m_ScrollBarPanel;
    [SerializeField] BoxCollider m_Collider;

    /// <summary>
    /// Set by Init; InfoUpdate reads its gacha_prize list, so Init must have run before Start.
    /// </summary>
    GachaPurchaseInfo m_PurchaseInfo;
    List<GachaItemBar> m_BarList;
    GameObject m_BarPrefab;

    /// <summary>
    /// The currently highlighted bar and its item. Update and DispUpdate read m_SelectElement,
    /// which stays null until the first SetInfo with a non-null element.
    /// </summary>
    GachaItemBar m_SelectBar;
    ItemElement m_SelectElement;

    [SerializeField] UILabel m_RightTitleLabel;
    [SerializeField] UILabel m_DetailButtonLabel;
    [SerializeField] UILabel m_PreviewButtonLabel;
    [SerializeField] UISprite m_DetailButtonBack;
    [SerializeField] UISprite m_PreviewButtonBack;
    [SerializeField] GameObject m_PreviewButtonObj;

    [SerializeField] UnityEngine.Transform m_RightWindowTransform;

    [SerializeField] GameObject m_DetailModeObj;
    [SerializeField] DispItemBarBase m_ItemBarBase;
    [SerializeField] ItemDescPanel m_ItemDescPanel;

    [SerializeField] GameObject m_PreviewModeObj;
    [SerializeField] AvatarPreview m_PreviewControl;
    [SerializeField] Camera m_PreviewCam;
    [SerializeField] UISprite m_PreviewBack;
    [SerializeField] Transform m_preview_top_left;
    [SerializeField] Transform m_preview_bottom_right;
    [SerializeField] GameObject m_preview_collider;
    [SerializeField] PetViewer m_PetViewer;
    [SerializeField] UITextButton m_preview_reset_button;
    ModelViewer m_furniture_viewer;
    Mode dispMode = Mode.Detail;

    /// <summary>
    /// Room size passed to the furniture preview. It defaults to 2 and is replaced in Awake from
    /// the inventory-size constant when one exists.
    /// </summary>
    int m_myroom_size = 2;
    /// <summary>
    /// Filled only by the five-argument Create. Start builds the preview avatar from this player
    /// when it has a value, and otherwise builds a default avatar of m_SelectSexNo.
    /// </summary>
    PlayerInfo? m_SelectPlayerInfo = null;
    int m_SelectSexNo = 0;
    /// <summary>
    /// Pet data for the selected item, reset by every SetInfo. A non-null value also lets a kind-1
    /// item keep the Preview button enabled.
    /// </summary>
    PetsElement m_SelectPetEle = null;

    Action<GameConstants.WindowResult> m_Result;
    UIFocusableComponent m_FocusCom;

    protected override void Awake()
    {
        // Blank until InfoUpdate has at least one bar to show, so an empty result leaves no
        // guidance text.
        m_TextLabel.text = string.Empty;

        m_ScrollBarPanel.BarClickFunc = (GameObject bar) => ClickBar(bar);

        // A missing constant leaves m_myroom_size at 2. If value[0] is present but is not a
        // number, int.TryParse writes 0 into m_myroom_size.
        ConstElement item = GlobalResources.GLOBAL_RESOURCES.constData.Find(GameConstants.GIFT_CODE_INVENTORY_SIZE);
        if (m_preview_reset_button)
        {
            m_preview_reset_button.gameObject.AddComponent<ActionCommandComponent>();
            m_preview_reset_button.SetPanelControl(this);

            m_preview_reset_button.label_text = StringTable.GetStringTable(StringTable.TableData.STR_RESET_POSE);
        }
        if (item != null)
        {
            int.TryParse(item.value[0], out m_myroom_size);
        }

        m_BarList = new List<GachaItemBar>();
        m_BarPrefab = Resources.Load(GameConstants.RESOURCE_ITEM_BAR) as GameObject;

        ColliderSet();

        //ボタン文字設定
        m_LeftTitleLabel.text = StringTable.GetStringTable(StringTable.TableData.STR_CARD_GACHA);
        m_RightTitleLabel.text = StringTable.GetStringTable(StringTable.TableData.STR_ITEM_DETAILS);
        m_OkButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.STR_CLOSE);

        m_DetailButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.STR_DETAIL_MODE);
        m_PreviewButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.STR_PUTON_SELECT);

        // Created once here. DispUpdate only toggles it and feeds it a new furniture item, and the
        // reset button calls ResetViewer on it.
        m_furniture_viewer = ModelViewer.Create(m_PreviewModeObj, m_preview_top_left, m_preview_bottom_right, m_preview_collider);


        for (int i = 0; i < transform.childCount; i++)
        {
            AddRedirectComponentToChild(transform.GetChild(i).gameObject);
        }

        // Runs while m_BarList is still empty, so the first focus list holds only the close
        // button; InfoUpdate replaces it once the bars exist.
        SetFocus();
    }

    /// <summary>
    /// Runs as a coroutine after Awake, so it sees the player info, sex number and purchase info
    /// that Create assigned before Start. The preview object stays hidden until DispUpdate enters
    /// Preview mode.
    /// </summary>
    IEnumerator Start()
    {
        m_PreviewModeObj.SetActive(false);

        if (m_SelectPlayerInfo.HasValue)
        {
            GetAvatarDisplayFromCharacterInfo(m_SelectPlayerInfo.Value);
        }
        else
        {
            CreateDefaultAvatar(m_SelectSexNo);
        }

        // The avatar and camera setup below runs only after InfoUpdate has finished. That includes
        // its wait for every shop-detail request and the first ClickBar.
        yield return InfoUpdate();

        //アバター表示
        m_PreviewControl.transform.parent = m_PreviewModeObj.transform;
        m_PreviewControl.ResetRootPos();
        m_PreviewControl.UpdateDefaultCameraLocalPos();
        m_PreviewControl.ResetModelTransform();
        m_PreviewControl.ResetPreviewCamera();

        // The avatar preview is shifted 2000 units along local x, while the pet viewer is placed
        // at the local origin.
        m_PreviewControl.transform.SetLocalPosX(2000f);
        m_PetViewer.transform.localPosition = Vector3.zero;//ペットのモデルが表れる位置を変える。

        Transform preview_back = m_PreviewBack.transform;
        // The preview camera is placed using the preview backdrop's position inside the right
        // window, which is the sum of the two local positions, and the backdrop's scale.
        CommonUtil.SetPreviewCameraSetting(m_PreviewCam, m_RightWindowTransform.localPosition + m_PreviewBack.transform.localPosition, preview_back.localScale);
    }

    /// <summary>
    /// Each overload instantiates the window prefab from a UI root and calls Init. The two shorter
    /// ones use the "GachaResultWindow" prefab, and the first of them fixes the root to
    /// "ShopPrefab".
    /// </summary>
    public static GachaResultWindow Create(System.Action<GameConstants.WindowResult> res, GachaPurchaseInfo info)
    {
        GachaResultWindow component = CommonApiBase.CreateUi("ShopPrefab", "GachaResultWindow").GetComponent<GachaResultWindow>();
        component.Init(res, info);
        return component;
    }

    public static GachaResultWindow Create(System.Action<GameConstants.WindowResult> res, GachaPurchaseInfo info, string rootName)
    {
        GachaResultWindow component = CommonApiBase.CreateUi(rootName, "GachaResultWindow").GetComponent<GachaResultWindow>();
        component.Init(res, info);
        return component;
    }

    /// <summary>
    /// Uses the "GachaResultWindowCreate" prefab and stores the avatar inputs before Init, so Start
    /// can build the preview avatar from them.
    /// </summary>
    public static GachaResultWindow Create(System.Action<GameConstants.WindowResult> res, GachaPurchaseInfo info, string rootName, PlayerInfo? player_info, int sex_no)
    {
        GachaResultWindow component = CommonApiBase.CreateUi(rootName, "GachaResultWindowCreate").GetComponent<GachaResultWindow>();
        component.m_SelectPlayerInfo = player_info;
        component.m_SelectSexNo = sex_no;
        component.Init(res, info);
        return component;
    }

    void Init(System.Action<GameConstants.WindowResult> res, GachaPurchaseInfo info)
    {
        this.m_Result = res;
        this.m_PurchaseInfo = info;
    }

    /// <summary>
    /// Builds the bar list and chooses the rare-get effect. It then holds the connect dialog until
    /// end_count reaches the number of prizes. end_count goes up exactly once per prize: for a null
    /// entry, for a bar that failed to be created, at once when product_id is 0 or less, or when
    /// the shop-detail callback fires. Because that callback runs whether the request succeeds or
    /// fails, the wait ends even when a request fails.
    /// </summary>
    IEnumerator InfoUpdate()
    {
        // Copies the prize array so sorting does not reorder m_PurchaseInfo.gacha_prize.
        List<GachaProductObtain> resultList = new List<GachaProductObtain>(m_PurchaseInfo.gacha_prize);

        //ソート
        resultList.Sort((obj1, obj2) => obj2.rare - obj1.rare);

        bool isShowEffect = false;
        bool isPlayEffect = false;
        //ちょっと欲しいものが出ました音を鳴らすしきい値
        ConstElement thresholdConst = GlobalResources.GLOBAL_RESOURCES.constData.Find(GameConstants.GACHA_RARE_GET_THRESHOLD_ITEM_RANK);
        // Defaults used when the constant is missing. When it is present, value[1] and value[2]
        // replace them, and int.Parse throws if either is not a number.
        int itemThreshold = 4;
        int addStatusThreshold = 5;
        if(thresholdConst != null)
        {
            itemThreshold = int.Parse(thresholdConst.value[1]);
            addStatusThreshold = int.Parse(thresholdConst.value[2]);
        }


        int end_count = 0;

        CommonUtilBase.CreateConnectDialog();

        foreach (var obj in resultList)
        {
            if (obj == null)
            {
                end_count += 1;
                continue;
            }

            GameObject bar_obj = CommonApiBase.CreatePreUI(m_BarPrefab, m_ScrollBarPanel.BarRoot.transform);
            if (bar_obj == null)
            {
                end_count += 1;
                continue;
            }

            GachaItemBar bar = bar_obj.GetComponent<GachaItemBar>();
            UIDragPanelContents drag_panel = bar_obj.gameObject.AddComponent<UIDragPanelContents>();
            drag_panel.draggablePanel = m_ScrollBarPanel.draggablePanel;

            m_ScrollBarPanel.AddBar(bar_obj.gameObject);

            m_BarList.Add(bar);
            bar.productObtain = obj;

            ItemElement ele = GlobalResources.GLOBAL_RESOURCES.itemData.find(obj.game_id);

            if (ele != null)
            {
                bar.Element = ele;
                bar.Name = obj.product_name;

                // The effect choice uses the item table's rare, not the prize's rare used for
                // sorting. With the defaults, an item of rare 4 only sets isPlayEffect and leads
                // to Rare1, while rare 5 or more sets both flags and leads to Rare2. Once Rare2 is
                // chosen, no later item can lower it.
                if (itemThreshold <= ele.rare && !isShowEffect)
                {
                    isPlayEffect = true;
                }
                if (addStatusThreshold <= ele.rare)
                {
                    isPlayEffect = true;
                    isShowEffect = true;
                }
            }

            // Prizes with a positive product id are completed asynchronously by
            // getShopItemDetailInfo, which may also replace bar.Element. Other prizes count as
            // done at once and only take a pet icon from the local item data.
            if (obj.product_id > 0)
            {
                GetShopItemDetailInfo((ShopItemDetail detail) =>
                {
                    //送信した数が結果数と同じ場合、ショップ情報の取得が全て終わった
                    end_count += 1;
                },
                bar,
                obj.product_id);
            }
            else
            {
                end_count += 1;

                if (ele != null && ele.isPet)
                {
                    PetsElement petele = GlobalResources.GLOBAL_RESOURCES.petsData.find(ele.generalValue1);
                    if (petele != null)
                    {
                        bar.IconName = petele.icon_path;
                    }
                }
            }
        }

        if (isPlayEffect)
        {
            if (isShowEffect)
            {
                EffectManager.inst.StartGachaRare2Effect();
            }
            else
            {
                EffectManager.inst.StartGachaRare1Effect();
            }
        }

        // Runs before the wait, while the shop-detail requests are still in flight.
        m_ScrollBarPanel.ScrollReset();

        //画像取得するまで待つ
        while (end_count < resultList.Count)
        {
            yield return null;
        }

        // Replaces the focus list built in Awake, so the new bars come first and the close button
        // comes last.
        m_FocusCom.SetParts(GetFocusObjList(), true);

        CommonUtilBase.DeleteConnectDialog();

        //最初のリスト表示処理
        if (m_BarList.Count > 0)
        {
            m_TextLabel.text = StringTable.GetStringTable(StringTable.TableData.STR_GACHAINFO_TEXT);
            // Selects the first bar, which after the sort holds the rarest prize.
            ClickBar(m_BarList[0].gameObject);
        }
    }

    /// <summary>
    /// Emotion animation advances every frame only while an emotion item is selected and the panel
    /// is in Preview mode.
    /// </summary>
    void Update()
    {
        if (m_SelectElement != null && m_SelectElement.isEmotion)
        {
            if (dispMode == Mode.Preview)
            {
                m_PreviewControl.EmotionUpdate();
            }
        }
    }

    /// <summary>
    /// Clicks are ignored while the pet viewer is loading a model, so a new selection cannot start
    /// during a pet load.
    /// </summary>
    void ClickBar(GameObject obj)
    {
        if (m_PetViewer.IsLoadModel)
        {
            return;
        }

        StartCoroutine(ClickBarTask(obj));
    }

    /// <summary>
    /// Fetches the random additional stats once per prize when the item uses them and the platform
    /// does not ignore them. The result is stored on productObtain, so clicking the bar again skips
    /// the request. The old bar is un-highlighted before the new bar is highlighted and stored.
    /// </summary>
    IEnumerator ClickBarTask(GameObject obj)
    {
        if (obj == null)
        {
            yield break;
        }

        GachaItemBar bar = obj.GetComponent<GachaItemBar>();
        if (bar == null)
        {
            yield break;
        }

        //追加ステータス情報が未取得なら取得する
        if (bar.Element != null && bar.Element.isRandomStatusItem
            && !TorrelixSetting.Instance.GetDataOnPlatform().IgnoreGachaAddStatus
            && !bar.productObtain.isReceivedAddStatus)
        {
            CommonUtilBase.CreateConnectDialog();

            // The callback changes the prize only when the stats were received, so a failed
            // request leaves isReceivedAddStatus false and the next click tries again.
            yield return GachaWindowManager.GachaProductAddStatusGetTask((isReceivedAddStatus, addStatusInfos) =>
            {
                if (isReceivedAddStatus)
                {
                    bar.productObtain.addStatusInfos = addStatusInfos;
                    bar.productObtain.isReceivedAddStatus = true;
                }
            }, bar.productObtain);

            CommonUtilBase.DeleteConnectDialog();

            string gachaInfoText = StringTable.GetStringTable(StringTable.TableData.STR_GACHAINFO_TEXT);
            m_TextLabel.text = gachaInfoText;
        }

        //選択状態をnullにする
        if (m_SelectBar != null)
        {
            m_SelectBar.ChangeColor(false);
        }

        bar.ChangeColor(true);

        m_SelectBar = bar;

        // Passes the bar's add-status values, which SetInfo uses to choose between the received
        // stat text and the generic random-status note.
        SetInfo(bar.Element, bar.addStatusInfos, bar.isReceivedAddStatus);
    }

    /// <summary>
    /// Fills the detail panel for one item, decides whether Preview is allowed and redraws. It does
    /// nothing when ele is null, so the previous selection stays on screen. Voice, emotion and
    /// furniture items use their stored description text, and every other item gets a generated
    /// one.
    /// </summary>
    public void SetInfo(ItemElement ele, InventoryListResponsePacket.AdditionalStatus_New[] addStatusInfos, bool isReceivedAddStatus)
    {
        if (ele == null)
        {
            return;
        }

        m_SelectElement = ele;

        //アイコン設定
        m_ItemBarBase.SetItemInfo(m_SelectElement, null, true);
        m_ItemBarBase.ElementIconPath = ele.GetFixElementIconPath();

        //アイテム詳細の作成
        ItemDescription.ItemDescInfo info = new ItemDescription.ItemDescInfo();
        info.Init();

        if (ele.isVoice || ele.isEmotion || ele.isFurniture)
        {
            info.desc = ele.jpDescription;
        }
        else
        {
            info.desc = ItemDescription.CreateDescription(ele);
        }

        //ランダムステータスアイテムの場合
        if (!TorrelixSetting.Instance.GetDataOnPlatform().IgnoreGachaAddStatus && ele.isRandomStatusItem)
        {
            if (isReceivedAddStatus)
            {
                if (addStatusInfos != null && addStatusInfos.Length > 0)
                {
                    //ランダムステータスのアイテムの説明を追加
                    info.desc += ItemDescription.SetRandomStatusDesc(addStatusInfos);
                }
            }
            else
            {
                info.desc += StringTable.GetStringTable(StringTable.TableData.STR_GACHA_DESC_RANDOM_STATUS_ITEM);
            }
        }

        m_ItemDescPanel.DescText = info.desc;

        //ペットのアイテムのみ説明の表示を変える
        m_SelectPetEle = null;
        // For pets, the icon is taken from the pet table, and the description is cleared and then
        // filled later by the AddPetStatus coroutine.
        if (ele.isPet)
        {
            m_SelectPetEle = GlobalResources.GLOBAL_RESOURCES.petsData.find(m_SelectElement.generalValue1);
            if (m_SelectPetEle != null)
            {
                AtlasResources.inst.SetItemSpriteAtlas(m_ItemBarBase.IconSprite, m_SelectPetEle.icon_path);
                m_ItemBarBase.IconWaku.atlas = m_ItemBarBase.IconSprite.atlas;
            }

            m_ItemDescPanel.DescText = string.Empty;
            StartCoroutine(AddPetStatus(ele));
        }

        // Preview stays enabled unless one of these cases applies: kind 1 that is not a found pet
        // and not an emotion, kind 4 that is not furniture, kind 0 or 5, or kind 3 with sub-kind 4
        // or 42. For example, a kind-4 furniture item keeps the Preview button, and a kind-5 item
        // disables it.
        bool isPreview = true;
        if (m_SelectPetEle == null && ele.itemKind == 1 && !ele.isEmotion)
        {
            isPreview = false;
        }
        else if (ele.itemKind == 4 && !ele.isFurniture)
        {
            isPreview = false;
        }
        else if (ele.itemKind == 5 || ele.itemKind == 0)
        {
            isPreview = false;
        }
        else if (ele.itemKind == 3 && (ele.itemsubKind == 4 || ele.itemsubKind == 42))
        {
            isPreview = false;
        }

        if (isPreview)
        {
            m_PreviewButtonObj.GetComponent<Collider>().enabled = true;
            m_PreviewButtonBack.color = Color.white;
            m_PreviewButtonLabel.color = Color.white;
        }
        else
        {
            // Forcing Detail here means a new selection that cannot be previewed leaves Preview
            // mode. When Preview is allowed, the current mode is kept and redrawn with the new
            // item.
            dispMode = Mode.Detail;
            m_PreviewButtonObj.GetComponent<Collider>().enabled = false;
            m_PreviewButtonBack.color = OFF_BUTTON_COLOR;
            m_PreviewButtonLabel.color = OFF_BUTTON_COLOR;
        }

        //描画更新
        DispUpdate();
    }

    /// <summary>
    /// Applies dispMode to the two tab buttons and shows either the detail object or the preview
    /// object. In Preview, exactly one viewer is used, chosen in this order: furniture, then pet,
    /// then avatar. The reset button is visible only for furniture. Preview mode reads
    /// m_SelectElement without a null check.
    /// </summary>
    void DispUpdate()
    {
        switch (dispMode)
        {
            case Mode.Detail:
                {
                    m_DetailButtonBack.color = SELECT_COLOR;
                    m_DetailButtonBack.spriteName = SELECT_SPRITE;

                    m_PreviewButtonBack.color = Color.white;
                    m_PreviewButtonBack.spriteName = NON_SELECT_SPRITE;

                    m_DetailModeObj.SetActive(true);

                    m_PreviewModeObj.SetActive(false);
                    if (m_preview_reset_button)
                    {
                        m_preview_reset_button.gameObject.SetActive(false);
                    }
                    break;
                }

            case Mode.Preview:
                {
                    m_DetailButtonBack.color = Color.white;
                    m_DetailButtonBack.spriteName = NON_SELECT_SPRITE;
                    m_PreviewButtonBack.color = SELECT_COLOR;
                    m_PreviewButtonBack.spriteName = SELECT_SPRITE;

                    m_DetailModeObj.SetActive(false);
                    m_PreviewModeObj.SetActive(true);

                    bool IsFurniture = m_SelectElement.isFurniture;

                    if (m_preview_reset_button != null)
                    {
                        m_preview_reset_button.gameObject.SetActive(IsFurniture);
                    }
                    m_furniture_viewer.is_enabled_preview = IsFurniture;
                    if (IsFurniture)
                    {
                        // The furniture preview is built from the item number and the room size
                        // read in Awake.
                        m_furniture_viewer.PreviewStart(new MyRoomFurnitureStatusPreveiwInfo(m_SelectElement.itemNo, m_myroom_size).preview_starter);
                        m_PreviewControl.gameObject.SetActive(false);
                        m_PetViewer.gameObject.SetActive(false);
                        break;
                    }
                    else if (m_SelectElement.isPet)
                    {
                        m_PreviewControl.gameObject.SetActive(false);
                        m_PetViewer.gameObject.SetActive(true);

                        // m_SelectPetEle may be null here if the pet row was not found. SetInfo
                        // keeps Preview enabled for such pets unless their kind disables it.
                        m_PetViewer.Init(m_SelectPetEle);
                        break;
                    }
                    else
                    {
                        m_PreviewControl.gameObject.SetActive(true);
                        m_PetViewer.gameObject.SetActive(false);
                    }

                    // An emotion item whose emotion row is missing, or whose emotion_no is 0,
                    // falls back to a plain PreviewStart with the item itself.
                    int dispMotion = 0;
                    if (m_SelectElement.isEmotion)
                    {
                        EmotionElement emotionEle = GlobalResources.GLOBAL_RESOURCES.emotionData.findItem(m_SelectElement.itemNo);
                        if (emotionEle != null)
                        {
                            dispMotion = emotionEle.emotion_no;
                        }
                    }

                    //プレビュー初期化
                    if (dispMotion == 0)
                    {
                        m_PreviewControl.PreviewStart(m_SelectElement);
                    }
                    else
                    {
                        m_PreviewControl.PreviewStart();
                        // The emotion plays on the bare avatar, and Update then drives it each
                        // frame through EmotionUpdate.
                        m_PreviewControl.StartEmotion(dispMotion, 1f);
                    }
                    break;
                }
        }
    }

    /// <summary>
    /// Releases the avatar preview and the pet model when the window is destroyed, for example by
    /// the Back button or the back key.
    /// </summary>
    void OnDestroy()
    {
        m_PreviewControl.PreviewEnd();
        m_PetViewer.DestroyModel();
    }

    Coroutine GetShopItemDetailInfo(System.Action<ShopItemDetail> obj, GachaItemBar bar, int product_id)
    {
        return StartCoroutine(getShopItemDetailInfo(obj, bar, product_id));
    }

    /// <summary>
    /// Sends a GET request for one product id. It counts as successful only when text arrived and
    /// no error was reported. On success it parses the detail and replaces bar.Element with the
    /// item for detail.game_id, which may be null if that id is unknown, and sets the pet icon. The
    /// callback is invoked in every case, on failure with an empty ShopItemDetail, so the caller's
    /// counter always advances.
    /// </summary>
    IEnumerator getShopItemDetailInfo(System.Action<ShopItemDetail> obj, GachaItemBar bar, int product_id)
    {
        string param = WWWUtil.GetWebAPIRequestParamBase() + GameConstants.WebAPIGetShopItemDetail + product_id;
        string _wwwText = null, _wwwError = null;
        ShopItemDetail detail = new ShopItemDetail();
        yield return WWWUtil.WebAPIRequestTask((text, error, status) =>
        {
            _wwwText = text;
            _wwwError = error;
        },
        GameConstants.WebAPIHttpHost, "GET", param, this);

        bool isReceivedAddStatus = (_wwwText == null || _wwwError != null) ? false : true;

        if (isReceivedAddStatus)
        {
            JSONObject data = new JSONObject(_wwwText);
            detail.SetData(data);

            //サーバー管理情報からゲームデータの取得
            bar.Element = GlobalResources.GLOBAL_RESOURCES.itemData.find(detail.game_id);
            if (bar.Element != null && bar.Element.isPet)
            {
                PetsElement petEle = GlobalResources.GLOBAL_RESOURCES.petsData.find(bar.Element.generalValue1);
                if (petEle != null)
                {
                    bar.IconName = petEle.icon_path;
                }
            }
        }

        obj(detail);
    }

    /// <summary>
    /// Dispatches on the clicked child's object name. Back reports Next to the caller before
    /// destroying the window. Switching to Preview is refused while a pet model is loading, just as
    /// bar clicks are. Any other child is checked against the furniture reset button.
    /// </summary>
    public override void OnChildClick(GameObject component)
    {
        string name = component.name;
        switch (name)
        {
            case "Back":
                {
                    m_Result(GameConstants.WindowResult.Next);

                    Destroy(gameObject);

                    break;
                }
            case "DetailModeBtn":
                {
                    dispMode = Mode.Detail;
                    DispUpdate();
                    break;
                }
            case "PreviewModeBtn":
                {
                    if (m_PetViewer.IsLoadModel)
                    {
                        return;
                    }

                    dispMode = Mode.Preview;
                    DispUpdate();
                    break;
                }
            default:
            {
                //家具なら表示物リセット
                if (m_preview_reset_button && component == m_preview_reset_button.gameObject)
                {
                    if (m_furniture_viewer)
                    {
                        m_furniture_viewer.ResetViewer();
                    }
                }
                break;
            }
        }
    }

    /// <summary>
    /// Behaves the same as the Back button: it reports Next and then destroys the window.
    /// </summary>
    public override void OnBackKey()
    {
        m_Result(GameConstants.WindowResult.Next);

        Destroy(this.gameObject);
    }

    void SetFocus()
    {
        m_FocusCom = UIFocusableComponent.CreateAndSetFocus(GetFocusObjList().ToArray(), UIFocusableComponent.OperationMode.NORMAL, gameObject);
    }

    /// <summary>
    /// Builds the focus order as every bar in list order, then the parent of the close label as the
    /// final entry.
    /// </summary>
    List<GameObject> GetFocusObjList()
    {
        List<GameObject> list = new List<GameObject>();

        foreach (var bar in m_BarList)
        {
            list.Add(bar.gameObject);
        }

        list.Add(m_OkButtonLabel.transform.parent.gameObject);

        return list;
    }

    /// <summary>
    /// Sizes the window's collider to the full UI root width and height with zero depth.
    /// </summary>
    void ColliderSet()
    {
        m_Collider.size = new Vector3(GameSystemBase.UIRootWidth, GameSystemBase.UIRootHeight, 0);
    }

    void CreateDefaultAvatar(int sex_no)
    {
        m_PreviewControl.BaseAvatar = AvatarUtil.CreateDefaultAvatar(sex_no);
    }

    void GetAvatarDisplayFromCharacterInfo(PlayerInfo info)
    {
        m_PreviewControl.BaseAvatar = new AvatarDisplay(info);
    }

    /// <summary>
    /// Fills the pet description after SetInfo has cleared it. When logged in, it requests the
    /// status text for a level-1 pet. Otherwise it uses the local pet status text and applies it
    /// only when that text is not null or empty, so in that case the description stays blank.
    /// </summary>
    IEnumerator AddPetStatus(ItemElement ele)
    {
        if (NetManager.inst.isLogin)
        {
            PetData pet_data = new PetData();
            pet_data.pet_no = ele.generalValue1;
            pet_data.st_lv = 1;//0にしてしまうと大元の結果が-1になってしまうようになってる

            yield return PetStatusWindow.GetStatusText((text) => { m_ItemDescPanel.DescText = text; }, pet_data);
        }
        else
        {
            string stauts_effect_text = AcShopLineupWindow.GetPetStatusEffect(GlobalResources.GLOBAL_RESOURCES.petsData.find(ele.generalValue1));
            if (stauts_effect_text != null && stauts_effect_text != string.Empty)
            {
                m_ItemDescPanel.DescText = stauts_effect_text;
            }
        }
    }
}
