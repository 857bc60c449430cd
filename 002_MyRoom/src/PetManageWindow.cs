/*
 * A pet-management panel. On start it shows preview mode and runs Init, which asks the server for
 * the player's pets and picks out the pet this player's character is taking along. Init then fills
 * the titles, buttons, status text and 3D viewer from that pet. Clicks are ignored until both Init
 * and the StatusWindowManager have finished loading. Most buttons hide this panel and open a
 * sub-window whose close callback shows it again, often rerunning Init to refresh the data. Close
 * and the back key report QUIT through the callback given to Create, then destroy the panel,
 * viewer and status manager.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class PetManageWindow : UiPanelControl
{
    /// <summary>
    /// Non is only a reset value, set in Init so that the next SetWindowMode(Preview) is not
    /// skipped by that method's same-mode early return.
    /// </summary>
    public enum WindowMode
    {
        Non,
        Preview,
        Status,
    }
    [SerializeField] private UILabel m_LeftTitleLabel;
    [SerializeField] private UILabel m_RightTitleLabel;
    [SerializeField] private UILabel m_BoxButtonLabel;
    [SerializeField] private UILabel m_CreEvoButtonLabel;
    [SerializeField] private UILabel m_SellButtonLabel;
    [SerializeField] private UILabel m_CopperCoinGashaButtonLabel;
    [SerializeField] private UILabel m_ShopButtonLabel;
    [SerializeField] private UILabel m_PreviewButtonLabel;
    [SerializeField] private UILabel m_StatusButtonLabel;
    [SerializeField] private UILabel m_StrollButtonLabel;
    [SerializeField] private UILabel m_FoodButtonLabel;
    [SerializeField] private UILabel m_CloseButtonLabel;
    [SerializeField] private UILabel m_TextLabel;
    [SerializeField] private GameObject m_PreviewButtonObj;
    [SerializeField] private GameObject m_StatusButtonObj;
    [SerializeField] private GameObject m_helpBookButtonObj;
    [SerializeField] private UISprite m_PreviewButtonBack;
    [SerializeField] private UISprite m_StatusButtonBack;
    [SerializeField] private UISprite m_BoxButtonBack;
    [SerializeField] private UISprite m_CreEvoButtonBack;
    [SerializeField] private UISprite m_SellButtonBack;
    [SerializeField] private UISprite m_CopperCoinGashaButtonBack;
    [SerializeField] private UISprite m_StrollButtonBack;
    [SerializeField] private GameObject m_PreviewModeObj;
    [SerializeField] private PetViewer m_PetViewer;
    [SerializeField] private GameObject m_StatusModeObj;
    [SerializeField] private ItemDescPanel m_StateDescPanel;
    private readonly string NON_SELECT_SPRITE = "com_button_120_longblue_off";
    private readonly string SELECT_SPRITE = "com_button_120_longyellow_off";
    /// <summary>
    /// BUTTON_SELECT_COLOR tints the active mode tab; BUTTON_OFF_COLOR greys out the pet buttons in
    /// AllButtonEnable when the player has no pets.
    /// </summary>
    private readonly Color32 BUTTON_SELECT_COLOR = new Color32(84, 255, 0, 80);
    private readonly Color32 BUTTON_OFF_COLOR = new Color32(121, 121, 121, 255);
    /// <summary>
    /// Filled by GetPetList with the taken pet first; null from the start of Init until the server
    /// reply arrives.
    /// </summary>
    private PetData[] m_PetDatas;
    /// <summary>
    /// Null when none of the listed pets is being taken along by the current field player.
    /// </summary>
    private PetData? m_TakePetData;
    /// <summary>
    /// Master data for the taken pet, set only when m_TakePetData has a value; FoodButton reads
    /// max_lv from it, and its collider is enabled only in that case.
    /// </summary>
    private PetsElement m_PetElement;
    private HelpBookElement m_helpBookElement;
    private UIFocusableComponent m_FocusCom;

    /// <summary>
    /// Created in Awake; its isInitialize flag gates clicks, and Delete destroys its game object
    /// together with this panel.
    /// </summary>
    protected virtual StatusWindowManager statusWindowManager { get; set; }
    protected virtual PetFoodChooseMenu petFoodChooseMenu { get; set; }

    private System.Action<GameConstants.WindowResult> m_Result;
    /// <summary>
    /// Instantiates the panel by prefab name and stores the callback; Delete invokes it with QUIT.
    /// </summary>
    public static PetManageWindow Create(System.Action<GameConstants.WindowResult> result)
    {
        PetManageWindow window = CommonApiBase.CreateUi("PetManageWindow", typeof(PetManageWindow).ToString()).GetComponent<PetManageWindow>();
        window.m_Result = result;
        return window;
    }

    PetManageWindow.WindowMode m_SelectMode;
    /// <summary>
    /// False while Init runs and true only after it ends, so clicks made during the server wait, or
    /// during a rerun after a sub-window closes, are dropped.
    /// </summary>
    private bool isInitialize;
    protected override void Awake()
    {
        base.Awake();

        // Created here so it exists before Start; Init later starts its GetPetInfo coroutine.
        statusWindowManager = StatusWindowManager.Create(true);

        m_ShopButtonLabel.text = StringTable.GetStringTable((StringTable.TableData)3907); 
        m_PreviewButtonLabel.text = StringTable.GetStringTable((StringTable.TableData)3908);   
        m_StatusButtonLabel.text = StringTable.GetStringTable((StringTable.TableData)3909); 
        m_StrollButtonLabel.text = StringTable.GetStringTable((StringTable.TableData)3910); 
        m_CloseButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.STD_Close);              
        // Stays empty until Init knows how many pets there are.
        m_BoxButtonLabel.text = string.Empty;
        m_LeftTitleLabel.text = StringTable.GetStringTable((StringTable.TableData)3903);            
        m_CreEvoButtonLabel.text = StringTable.GetStringTable((StringTable.TableData)3905);        
        m_SellButtonLabel.text = StringTable.GetStringTable((StringTable.TableData)3906);           
        m_CopperCoinGashaButtonLabel.text = StringTable.GetStringTable((StringTable.TableData)3926);
        m_TextLabel.text = StringTable.GetStringTable((StringTable.TableData)3912);              
        // The message label is shown only by Init's no-taken-pet branch.
        m_TextLabel.enabled = false;

        // Either the platform setting or the static flag hides the shop button; the parent object
        // of each label is used as the button throughout this class.
        if (TorrelixSetting.Instance.GetDataOnPlatform().IgnoreACShop || AcShopManager.ignore_ac_shop)
        {
            if (m_ShopButtonLabel.transform.parent != null)
            {
                m_ShopButtonLabel.transform.parent.gameObject.SetActive(false);
            }
        }

        SetHelpBookElement();

        SetFocus();
    }

    /// <summary>
    /// The mode is applied before the network wait so the preview layout is visible at once; Init
    /// resets it and reapplies it.
    /// </summary>
    IEnumerator Start()
    {
        SetWindowMode(WindowMode.Preview);
        yield return Init();
    }

    IEnumerator Init()
    {
        isInitialize = false;
        // Covers the wait for the server; it is removed near the end of Init.
        CommonUtilBase.CreateConnectDialog();

        m_PetDatas = null;
        m_TakePetData = null;

        m_SelectMode = WindowMode.Non;

        // The callback stores the filtered list and the taken pet; both are read only after this
        // yield returns.
        yield return GetPetList(
            (arg1, arg2) => {
                m_PetDatas = arg1.ToArray();
                m_TakePetData = arg2;
        });

        // Not awaited: the status manager loads in parallel, and OnChildClick checks its
        // isInitialize flag separately.
        StartCoroutine(statusWindowManager.GetPetInfo());

        // The table string is formatted with the pet count as argument 0.
        m_BoxButtonLabel.text = string.Format(StringTable.GetStringTable((StringTable.TableData)3904), m_PetDatas.Length);

        if (m_TakePetData.HasValue)
        {
            m_PetElement = GlobalResources.GLOBAL_RESOURCES.petsData.find(m_TakePetData.Value.pet_no);

            m_RightTitleLabel.text = PetStatusWindow.GetPetNameText(m_TakePetData.Value, m_PetElement);

            m_TextLabel.enabled = false;
            m_PreviewButtonObj.SetActive(true);
            m_StatusButtonObj.SetActive(true);

            // m_SelectMode was reset to Non above, so the preview visuals are always reapplied
            // here, even after a rerun from Status mode.
            SetWindowMode(WindowMode.Preview);

            m_StrollButtonLabel.text = StringTable.GetStringTable((StringTable.TableData)3910);
            m_FoodButtonLabel.text = StringTable.GetStringTable((StringTable.TableData)3927);
            m_FoodButtonLabel.color = UnityEngine.Color.white;

            // Only this branch enables the food button's collider, so FoodButton can be clicked
            // only with a taken pet.
            m_FoodButtonLabel.transform.parent.GetComponent<Collider>().enabled = true;
            m_PetViewer.Init(m_PetElement);

            // Waits for the status text and writes it into the description panel used by Status
            // mode.
            yield return PetStatusWindow.GetStatusText((string text) => { m_StateDescPanel.DescText = text; }, m_TakePetData.Value);
        }
        else
        {
            m_RightTitleLabel.text = StringTable.GetStringTable((StringTable.TableData)3911);           
            m_TextLabel.enabled = true;

            m_PreviewButtonObj.SetActive(false);
            m_StatusButtonObj.SetActive(false);

            // Both mode panes are hidden and m_SelectMode stays Non, so neither tab counts as
            // selected.
            m_PreviewModeObj.SetActive(false);
            m_StatusModeObj.SetActive(false);

            m_StrollButtonLabel.text = StringTable.GetStringTable((StringTable.TableData)3913);
            m_FoodButtonLabel.text = StringTable.GetStringTable((StringTable.TableData)3927);
            m_FoodButtonLabel.color = UnityEngine.Color.gray;

            m_FoodButtonLabel.transform.parent.GetComponent<Collider>().enabled = false;

            // The model is removed so a pet that was taken before a rerun is no longer displayed.
            m_PetViewer.EnableModel = false;
            m_PetViewer.DestroyModel();
        }

        // With zero pets, the box, create/evolve, sell, copper-coin gacha and stroll buttons are
        // greyed and stop taking clicks.
        if (m_PetDatas.Length > 0)
        {
            AllButtonEnable(true);
        }
        else
        {
            AllButtonEnable(false);
        }

        CommonUtilBase.DeleteConnectDialog();

        isInitialize = true;
    }

    /// <summary>
    /// Switches between the 3D viewer pane and the status text pane, and swaps the tab sprites and
    /// colours; a repeat call with the current mode does nothing.
    /// </summary>
    void SetWindowMode(WindowMode mode)
    {
        if (m_SelectMode == mode)
        {
            return;
        }

        m_SelectMode = mode;
        if (m_SelectMode == WindowMode.Preview)
        {
            m_StatusModeObj.SetActive(false);
            m_PreviewModeObj.SetActive(true);

            m_PetViewer.EnableModel = true;

            m_PreviewButtonBack.color = BUTTON_SELECT_COLOR;
            m_PreviewButtonBack.spriteName = SELECT_SPRITE;

            m_StatusButtonBack.color = Color.white;
            m_StatusButtonBack.spriteName = NON_SELECT_SPRITE;
        }
        else
        {
            m_PreviewModeObj.SetActive(false);
            m_StatusModeObj.SetActive(true);

            m_PetViewer.EnableModel = false;

            m_PreviewButtonBack.color = Color.white;
            m_PreviewButtonBack.spriteName = NON_SELECT_SPRITE;

            m_StatusButtonBack.spriteName = SELECT_SPRITE;
            m_StatusButtonBack.color = BUTTON_SELECT_COLOR;
        }
    }

    /// <summary>
    /// The result callback runs first, then the viewer component, this panel and the status manager
    /// are destroyed.
    /// </summary>
    void Delete()
    {
        m_Result(GameConstants.WindowResult.QUIT);

        Destroy(m_PetViewer);    
        Destroy(gameObject);
        Destroy(statusWindowManager.gameObject);
    }

    /// <summary>
    /// Tints each label and its back sprite, and turns the collider on the label's parent on or
    /// off; the preview, status, food, shop and close buttons are not affected.
    /// </summary>
    void AllButtonEnable(bool enable)
    {
        Color col= enable ? Color.white : (Color)BUTTON_OFF_COLOR;

        m_BoxButtonLabel.color = col;
        m_CreEvoButtonLabel.color = col;
        m_SellButtonLabel.color = col;
        m_CopperCoinGashaButtonLabel.color = col;
        m_StrollButtonLabel.color = col;
        m_BoxButtonBack.color = col;
        m_CreEvoButtonBack.color = col;
        m_SellButtonBack.color = col;
        m_CopperCoinGashaButtonBack.color = col;
        m_StrollButtonBack.color = col;

        m_BoxButtonLabel.transform.parent.GetComponent<Collider>().enabled = enable;
        m_CreEvoButtonLabel.transform.parent.GetComponent<Collider>().enabled = enable;
        m_SellButtonLabel.transform.parent.GetComponent<Collider>().enabled = enable;
        m_CopperCoinGashaButtonLabel.transform.parent.GetComponent<Collider>().enabled = enable;
        m_StrollButtonLabel.transform.parent.GetComponent<Collider>().enabled = enable;
    }

    /// <summary>
    /// Clicks are dispatched in a coroutine because FoodButton has to wait for a bag update.
    /// </summary>
    public override void OnChildClick(GameObject component)
    {
        if (!isInitialize || !statusWindowManager.isInitialize)
            return;

        StartCoroutine(OnClickTask(component));
    }

    /// <summary>
    /// Dispatches on the clicked game object's name; unknown names fall through to default and do
    /// nothing.
    /// </summary>
    IEnumerator OnClickTask(GameObject component)
    {
        switch (component.name)
        {
            case "PreviewButton":
                SetWindowMode(WindowMode.Preview);
                break;

            case "StatusButton":
                SetWindowMode(WindowMode.Status);
                break;

            case "SellButton":
                ClickSellButton();
                break;

            // The panel is hidden while the sub-window is open; its callback reruns Init whatever
            // the result, because pets may have changed.
            case "CreEvoButton": 
                PetSynEvoMenuWindow.Create(
                    new System.Action<GameConstants.WindowResult>((GameConstants.WindowResult res) => {
                            gameObject.SetActive(true);
                            StartCoroutine(Init());
                        }), m_PetDatas);
                gameObject.SetActive(false);
                break;

            case "CopperCoinGashaButton":
                CopperCoinGashaManager.Create(
                    new System.Action<GameConstants.WindowResult>((GameConstants.WindowResult res) => {
                        gameObject.SetActive(true);
                        StartCoroutine(Init());
                    }));
                gameObject.SetActive(false);
                break;

            case "CloseButton":
                Delete();
                break;

            // Stroll and Box both open the same box window, passing the pet list and the taken
            // pet.
            case "StrollButton":  
            case "BoxButton":
                PetBoxWindow.Create(
                    new System.Action<GameConstants.WindowResult>((GameConstants.WindowResult res) => {
                        gameObject.SetActive(true);
                        StartCoroutine(Init());
                    }), m_PetDatas, m_TakePetData);
                gameObject.SetActive(false);
                break;

            // Ignored without a taken pet. The bag update runs first so the food list reflects the
            // current inventory; the list and level come from the status manager's taking pet.
            case "FoodButton":
                if (m_TakePetData.HasValue)
                {
                    yield return StatusWindowManager.Inst.BagUpdateTask();

                    List<InventoryListResponsePacket.Bag> bags = CreatePetFoodItemList(StatusWindowManager.Inst.TakingPetData.Value);

                    // Food is offered only below the level cap: with max_lv 50 and st_lv 50 the
                    // check fails and the 4018 message is shown instead.
                    if (m_PetElement.max_lv > StatusWindowManager.Inst.TakingPetData.Value.st_lv)
                    {
                        if (bags != null && bags.Count > 0)
                        {
                            // The menu is kept in a field so its own close callback can destroy
                            // it. Init reruns only on OK, so a cancel keeps the screen as it
                            // is.
                            petFoodChooseMenu = PetFoodChooseMenu.Create(
                                    new System.Action<GameConstants.WindowResult>((GameConstants.WindowResult res) => {
                                        Destroy(petFoodChooseMenu.gameObject);
                                        gameObject.SetActive(true);
                                        if (res == GameConstants.WindowResult.OK)
                                        {
                                            StartCoroutine(Init());
                                        }
                                    }), bags, m_TakePetData.Value);
                        }
                        else
                        {
                            OkWindowExec.Create(
                                new System.Action<bool>((bool res) => {
                                    gameObject.SetActive(true);
                                }), StringTable.GetStringTable((StringTable.TableData)4006), StringTable.GetStringTable((StringTable.TableData)4019));
                        }
                    }
                    else
                    {
                        OkWindowExec.Create(
                            new System.Action<bool>((bool res) => {
                                gameObject.SetActive(true);
                            }), StringTable.GetStringTable((StringTable.TableData)4006), StringTable.GetStringTable((StringTable.TableData)4018));
                    }

                    // Runs after whichever window was created above; each of their callbacks shows
                    // the panel again.
                    gameObject.SetActive(false);
                }
                break;

            case "HelpBook":
                OnClickHelpBook();
                break;

            // The shop callback shows the panel again but does not rerun Init; it also hides the
            // main UI and sets the scene's invalidGamePlay flag.
            case "ShopButton":
                AcShopManager.Create(
                        new System.Action<GameConstants.WindowResult>(
                            (GameConstants.WindowResult res) =>
                            {
                                gameObject.SetActive(true);
                                UIManager.MainUIVisible = false;
                                SceneManager.invalidGamePlay = true;

                            }), AcShopTopWindow.AcShopCategory.PET_ID, null);
                gameObject.SetActive(false);
                break;

            default:
                break;
        }
    }

    /// <summary>
    /// Keeps the inventory bags whose item number is in the food list for this pet's pet_no, in
    /// inventory order. It returns an empty list, not null, when nothing matches.
    /// </summary>
    private List<InventoryListResponsePacket.Bag> CreatePetFoodItemList(PetData pet)
    {
        List<InventoryListResponsePacket.Bag> list = new List<InventoryListResponsePacket.Bag>();

        var bags = StatusWindowManager.Inst.ItemList;
        var foodIds = GlobalResources.GLOBAL_RESOURCES.petFoodItemData.GetUseFoodList(pet.pet_no);

        foreach (var bag in bags)
        {
            if (foodIds.Contains(bag.itemNo))
            {
                list.Add(bag);
            }
        }

        return list;
    }

    /// <summary>
    /// Locked pets and pets being taken along are left out of the sell choice.
    /// </summary>
    void ClickSellButton()
    {
        List<PetData> retlist = new List<PetData>();

        foreach (PetData cp in m_PetDatas)
        {
            if (cp.lock_flg)
                continue;

            if (cp.taking_mode != 0)
                continue;

            retlist.Add(cp);
        }

        // Declared before assignment so the close callback can capture it and destroy the menu;
        // Init reruns whatever the result.
        PetChooseMenu menu=null;

        menu= PetChooseMenu.Create(
                    new System.Action<GameConstants.WindowResult, List<PetData>>(
                        (GameConstants.WindowResult result, List<PetData> list) => {

                            Destroy(menu.gameObject);

                            gameObject.SetActive(true);
                            StartCoroutine(Init());
                        }), PetChooseMenu.MenuMode.SELL_SELECT, retlist);

        gameObject.SetActive(false);
    }

    /// <summary>
    /// While an overlay panel exists the back key is left to it.
    /// </summary>
    public override void OnBackKey()
    {
        if (OverlayUiPanelControl.isExist)
            return;

        Delete();
    }
    void OnClickHelpBook()
    {
        // Without a help book entry the button was already hidden by SetHelpBookElement.
        if (m_helpBookElement == null)
            return;

        gameObject.SetActive(false);

        var help = HelpContentExec.Create(res => { gameObject.SetActive(true); }, m_helpBookElement);
    }

    /// <summary>
    /// Drops entries whose pet_no or pet_uid is zero or less, and moves a pet taken by the current
    /// field player to the front. For example, A, B (taken), C becomes B, A, C. If several match,
    /// the last one becomes take_pet.
    /// </summary>
    public static IEnumerator GetPetList(System.Action<List<PetData>, PetData?> dst)
    {
        PetData? take_pet=null;
        List<PetData> list=new List<PetData>();

        yield return CommonApi.PetListingStart((PetData[] arg1) => {

            foreach (PetData cp in arg1)
            {
                if (cp.pet_no <= 0)
                    continue;

                if (cp.pet_uid <= 0)
                    continue;

                if (cp.taking_mode != 0 && cp.taking_character_no == PlayerController.inst.fieldPlayer.playerNo)
                {
                    take_pet = cp;

                    list.Insert(0, cp);
                    continue;
                }

                list.Add(cp);
            }
        });
        // Called once the listing coroutine finishes; if its callback never ran, the list is empty
        // and take_pet is null.
        dst(list, take_pet);
    }

    /// <summary>
    /// Looks up this window's content-invite entry; only an enabled entry supplies a help book, and
    /// otherwise the help button is hidden.
    /// </summary>
    private void SetHelpBookElement()
    {
        var ouputOption = GlobalResources.GLOBAL_RESOURCES.contentInviteData.Find(UiWindowNameEnum.PetManageWindow);
        if (ouputOption.HasValue)
        {
            ContentInviteElement content = ouputOption.Value;

            if (content.isEnable)
            {
                m_helpBookElement = GlobalResources.GLOBAL_RESOURCES.helpBookData.find(content.help_book_id);
            }
        }

        if (m_helpBookElement == null)
        {
            m_helpBookButtonObj.SetActive(false);
        }
    }

    private void SetFocus()
    {
        var focusObjsSelf = GetFocusObjList();
        m_FocusCom = UIFocusableComponent.CreateAndSetFocus(focusObjsSelf.ToArray(), UIFocusableComponent.OperationMode.NORMAL, gameObject);
        // The cancel key moves focus to the close button instead of closing the panel.
        m_FocusCom.onCancelKeyAction = () =>
        {
            m_FocusCom.SelectObject(m_CloseButtonLabel.transform.parent.gameObject, false);
        };
    }

    /// <summary>
    /// Collects the button objects for the focus component, with the description panel's own
    /// focusable objects inserted after the status tab; the help book and food buttons are not
    /// included.
    /// </summary>
    private List<GameObject> GetFocusObjList()
    {
        List<GameObject> list = new List<GameObject>();

        list.Add(m_PreviewButtonLabel.transform.parent.gameObject);
        list.Add(m_StatusButtonLabel.transform.parent.gameObject);
        list.AddRange(m_StateDescPanel.GetFocusObjList());
        list.Add(m_CreEvoButtonLabel.transform.parent.gameObject);
        list.Add(m_SellButtonLabel.transform.parent.gameObject);
        list.Add(m_CopperCoinGashaButtonLabel.transform.parent.gameObject);
        list.Add(m_ShopButtonLabel.transform.parent.gameObject);
        list.Add(m_CloseButtonLabel.transform.parent.gameObject);
        list.Add(m_BoxButtonLabel.transform.parent.gameObject);
        list.Add(m_StrollButtonLabel.transform.parent.gameObject);

        return list;
    }
}
