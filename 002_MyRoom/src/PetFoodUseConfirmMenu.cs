/*
 * Shows a confirmation dialog for feeding a list of food items to the carried pet, with an
 * experience preview and a list of the items. Create instantiates the prefab, stores the callback,
 * mode and item list, then calls Init to fill the labels, the item list, the level gauge and the
 * focus order. In NormalConfirm mode OK sends the feed request inside a coroutine, refreshes the
 * pet data and opens a result window. In LockConfirm mode OK only reports YES. Cancel and the back
 * key report NO.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PetFoodUseConfirmMenu : UiPanelControl
{
    /// <summary>
    /// Invoked without a null check, so it must be set before any button is clicked, as Create
    /// does.
    /// </summary>
    public Action<GameConstants.WindowResult> CallBack { get; set; }

    public enum Mode
    {
        NormalConfirm,
        LockConfirm,
    }

    public Mode MenuMode { get; set; }

    [SerializeField] private SynthesisPetBar barEnhancePet = null; //合成ペットゲージ

    [SerializeField] private UILabel m_TitleLabel;
    [SerializeField] private UILabel m_MsgLabel2;

    [SerializeField] private UILabel m_ExpNameLabel;
    [SerializeField] private UILabel m_ExpValLabel;

    [SerializeField] private UILabel m_OKButtonLabel;
    [SerializeField] private UILabel m_CancelButtonLabel;

    [SerializeField] private ItemDescPanel m_NameListPanel;
    [SerializeField] private UISprite m_OKSprite;
    [SerializeField] private UISprite m_UnderLine;

    /// <summary>
    /// Create replaces the empty list made in Awake with the caller's own list reference, so
    /// changes the caller makes to that list show up in the later request.
    /// </summary>
    private List<InventoryListResponsePacket.Bag> m_UseItemList;

    protected override void Awake()
    {
        base.Awake();
        m_UseItemList = new List<InventoryListResponsePacket.Bag>();
    }



    /// <summary>
    /// The fields must be assigned before Init, because SetText reads MenuMode and CreateList
    /// iterates m_UseItemList.
    /// </summary>
    public static PetFoodUseConfirmMenu Create(Action<GameConstants.WindowResult> callBack, Mode mode, List<InventoryListResponsePacket.Bag> useItemList, PetData petData, int exp)
    {
        PetFoodUseConfirmMenu menu = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "PetFoodUseConfirmMenu").GetComponent<PetFoodUseConfirmMenu>();
        menu.CallBack = callBack;
        menu.MenuMode = mode;
        menu.m_UseItemList = useItemList;
        menu.Init(petData, exp);


        return menu;
    }

    public void Init(PetData petData, int exp)
    {
        SetText();
        CreateList();
        // For example, exp 150 displays as "150XP".
        m_ExpValLabel.text = String.Format("{0}XP", exp);
        barEnhancePet.PetData = petData;//ペットデータ
        barEnhancePet.CalculateSynthesisLv(exp);//ゲージ計算
        SetFocus();
    }


    private void SetText()
    {
        // LockConfirm hides the exp labels and the underline. NormalConfirm re-enables only
        // m_ExpValLabel and leaves m_ExpNameLabel and the underline untouched.
        switch (MenuMode)
        {
            case Mode.NormalConfirm:
                m_TitleLabel.text = StringTable.GetStringTable(StringTable.TableData.eStr_ResultConfirmTitle);
                m_MsgLabel2.text = StringTable.GetStringTable(StringTable.TableData.eStr_UseConfirmTitle);
                m_ExpNameLabel.text = StringTable.GetStringTable(StringTable.TableData.eStr_GetExp);
                m_ExpValLabel.enabled = true;
                m_OKButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.eStr_SynthesisExecution);
                m_CancelButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.eStr_BtnNameCancel);
                break;

            case Mode.LockConfirm:
                m_TitleLabel.text = StringTable.GetStringTable(StringTable.TableData.eStr_LockConfirmTitle);
                m_MsgLabel2.text = StringTable.GetStringTable(StringTable.TableData.eStr_UseLockConfirmTitle);
                m_ExpNameLabel.enabled = false;
                m_ExpValLabel.enabled = false;
                m_OKButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.eStr_SynthesisExecution);
                m_CancelButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.eStr_BtnNameCancel);
                m_UnderLine.enabled = false;
                break;
        }
    }




    /// <summary>
    /// リストを作成する
    /// </summary>
    private void CreateList()
    {
        // Cleared first because each item appends one "nameXcount" line, for example three of an
        // item become "<jpName>X3" followed by a newline. An empty list leaves the text empty.
        m_NameListPanel.DescText = string.Empty;

        foreach (var item in m_UseItemList)
        {
            ItemElement itemInfo = GlobalResources.GLOBAL_RESOURCES.itemData.find(item.itemNo);
            m_NameListPanel.DescText += String.Format("{0}X{1}\n", itemInfo.jpName , item.itemCount);
        }
    }

    public override void OnChildClick(GameObject component)
    {
        var componenetName = component.name;

        // Dispatches on the clicked object's name. Any other name is ignored.
        switch (componenetName)
        {
            case "OKButton":
                ClickOK();
                break;
            case "CancelButton":
                ClickCancel();
                break;
        }
    }

    public override void OnBackKey()
    {
        // While a connecting dialog exists, the back key does nothing, so cancel cannot fire
        // during the feed request.
        if (ConnectingDialogBase.IsExist)
        {
            return;
        }
        else
        {
            ClickCancel();
        }
    }

    private void ClickOK()
    {
        switch (MenuMode)
        {
            case Mode.NormalConfirm:
                // Runs on StatusWindowManager rather than on this component, so the coroutine
                // keeps running after this object is deactivated further down. Unity stops
                // coroutines whose owning GameObject is deactivated.
                StatusWindowManager.Inst.StartCoroutine(ClickOKTask());
                break;
            case Mode.LockConfirm:
                CallBack(GameConstants.WindowResult.YES);
                break;
        }
    }

    private IEnumerator ClickOKTask()
    {
        // Each bag becomes one MinimumItemInfo carrying its item number, unique id and count for
        // the feed request.
        var feedItemList = new List<MinimumItemInfo>();
        foreach (var item in m_UseItemList)
        {
            MinimumItemInfo info = new MinimumItemInfo();
            info.item_no = item.itemNo;
            info.item_uid = item.itemUniqueNo;
            info.item_amount = item.itemCount;
            feedItemList.Add(info);
        }

        // Starts as FAIL, so if the response callback never sets it, the request is treated as
        // failed.
        ServerApiResult result = ServerApiResult.GAMEAPIRESULT_FAIL;

        CommonUtilBase.CreateConnectDialog();
        var api = CommonApi.PetFeedStart((res) => result = res,
                    StatusWindowManager.Inst.TakingPetData.Value.pet_uid, feedItemList.ToArray());
        // Waits until the API call finishes before the connect dialog is removed.
        yield return api;

        CommonUtilBase.DeleteConnectDialog();

        if (result != ServerApiResult.GAMEAPIRESULT_OK)
        {
            // On failure the menu is hidden and an error window opens. Closing it reports YES.
            gameObject.SetActive(false);
            var okWindow = OkWindowExec.Create((res) =>
            {
                CallBack(GameConstants.WindowResult.YES);
            }, StringTable.GetStringTable(StringTable.TableData.eStr_BtnNameOk), StringTable.GetStringTable(StringTable.TableData.eStr_ErrorChallenge));
            yield break;
        }
        else
        {
            // Read before GetPetInfo refreshes TakingPetData, so the result window receives the
            // value held before the feeding and the value held after it.
            PetData beforePetData = StatusWindowManager.Inst.TakingPetData.Value;
            yield return StatusWindowManager.Inst.StartCoroutine(StatusWindowManager.Inst.GetPetInfo());
            PetData afterPetData = StatusWindowManager.Inst.TakingPetData.Value;

            gameObject.SetActive(false);
            // OK tells the caller that feeding succeeded, apart from YES on failure or lock confirm
            // and NO on cancel.
            PetSynthesisResultWindow.Create((res) => CallBack(GameConstants.WindowResult.OK), beforePetData, afterPetData, false);
        }
    }

    private void ClickCancel()
    {
        CallBack(GameConstants.WindowResult.NO);
    }

    private void SetFocus()
    {
        // Focus moves horizontally through the list panel's objects, then the OK button, then the
        // Cancel button.
        UIFocusableComponent.CreateAndSetFocus(GetFocusObjList().ToArray(), UIFocusableComponent.OperationMode.HORIZONTAL, this.gameObject);
    }
    private List<GameObject> GetFocusObjList()
    {
        List<GameObject> focusObjList = new List<GameObject>();
        focusObjList.AddRange(m_NameListPanel.GetFocusObjList());
        // The focusable buttons are taken as the parents of their labels.
        focusObjList.Add(m_OKButtonLabel.transform.parent.gameObject);
        focusObjList.Add(m_CancelButtonLabel.transform.parent.gameObject);
        return focusObjList;
    }
}
