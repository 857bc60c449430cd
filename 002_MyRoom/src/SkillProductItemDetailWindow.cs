/*
 * Shows a recipe's product items as bars in a scrollable grid, with the selected item's details in
 * one panel and an avatar preview in another. Create builds the window from its UI prefab and
 * passes the items to InfoUpdate. InfoUpdate makes one bar per item and selects the first bar
 * through SelectExec. SelectExec fills the panels through DetailUpdate, and DetailUpdate finishes
 * with DispUpdate, which applies the current Detail or Preview mode. Button clicks and the back
 * key go through OnChildClick and OnBackKey; both close paths report Cancel to the stored
 * callback.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class SkillProductItemDetailWindow : UiPanelControl
{
    /// <summary>
    /// Passed to every bar, together with this window's GameObject, so a bar can call back by
    /// method name when it is selected.
    /// </summary>
    private readonly string SELECT_METHOD_NAME = "ProductDetailSelect";
    private readonly string NON_SELECT_SPRITE = "com_button_panel_8";
    private readonly string SELECT_SPRITE = "com_button_panel_10nobase";
    /// <summary>
    /// Tint for the background of whichever mode button (Detail or Preview) is active; the other
    /// button is reset to white.
    /// </summary>
    private readonly Color32 SELECT_COLOR = new Color32(84, 255, 0, 80);
    private readonly Color32 OFF_BUTTON_COLOR = new Color32(121, 121, 121, 255);
    private readonly Vector3 DEFAULT_PANEL_POS = new Vector3(-15, -85, 0);
    private readonly Vector4 DEFAULT_PANEL_CLIPRANGE = new Vector4(0, 0, 450, 380);

    [SerializeField]
    UILabel LeftTitleLabel = null;

    [SerializeField]
    UILabel RightTitleLabel = null;

    [SerializeField]
    UILabel DetailButtonLabel = null;

    [SerializeField]
    UILabel PreviewButtonLabel = null;

    [SerializeField]
    UILabel BackButtonLabel = null;

    [SerializeField]
    UISlicedSprite DetailButtonBack = null;

    [SerializeField]
    UISlicedSprite PreviewButtonBack = null;

    [SerializeField]
    GameObject PreviewButtonObj = null;

    [SerializeField]
    UIGrid Grid = null;

    [SerializeField]
    UIDraggablePanel ParentDraggablePanel = null;

    [SerializeField]
    GameObject DetailModeObj = null;

    [SerializeField]
    GameObject DetailWindow = null;

    [SerializeField]
    UILabel ItemNameLabel = null;

    [SerializeField]
    UILabel ItemEffectLabel = null;

    [SerializeField]
    UILabel ItemDetailLabel = null;

    [SerializeField]
    UIGrid RankRoot = null;

    [SerializeField]
    GameObject PreviewModeObj = null;

    [SerializeField]
    AvatarPreview PreviewControl = null;

    [SerializeField]
    Camera PreviewCam = null;

    [SerializeField]
    UISlicedSprite PreviewBack = null;

    [SerializeField]
    Transform itemIconRoot = null;

    /// <summary>
    /// Bars in the order they were created, which is also their order in the focus list; Awake
    /// creates this list, so Awake must run before InfoUpdate adds to it.
    /// </summary>
    List<ProductItemBar> BarList = null;
    GameObject BarPrefab = null;

    private enum Mode
    {
        Detail = 0,
        Preview,
    }

    private ItemElement[] productItems = null;
    /// <summary>
    /// Item now shown in the panels. While it is null, InfoUpdate selects the bar it just built;
    /// once set, later bars are not selected automatically.
    /// </summary>
    private ItemElement selectEle = null;

    protected ItemBarCommonParts CommonParts;

    /// <summary>
    /// Set only by Create and called with Cancel on both close paths; a window built any other way
    /// has no callback for these calls.
    /// </summary>
    private Action<GameConstants.WindowResult> result;
    private UIFocusableComponent m_FocusCom = null; // フォーカス
    private Mode dispMode = Mode.Detail;
    private ItemIcon itemIcon;

    /// <summary>
    /// The window is built from its prefab, the callback is stored, and the bars are filled in, so
    /// a caller receives a window that is already populated.
    /// </summary>
    public static SkillProductItemDetailWindow Create(Action<GameConstants.WindowResult> res, ItemElement[] in_productItems, string recipe_name)
    {
        SkillProductItemDetailWindow newWindow = CommonApiBase.CreateUi("UI/SkillProductItemDetailWindow", "SkillProductItemDetailWindow").GetComponent<SkillProductItemDetailWindow>();
        newWindow.result = res;
        newWindow.InfoUpdate(in_productItems, recipe_name);
        return newWindow;
    }

    protected override void Awake()
    {
        base.Awake();
        PreviewButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.STRING_RECIPEPANEL_BACK_BUTTONTEXT);
        BackButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.STRING_COMMON_ITEM);
        DetailButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.STRING_RECIPEPANEL_DETAIL_BUTTONTEXT);

        BarList = new List<ProductItemBar>();
        BarPrefab = (GameObject)Resources.Load("UI/Panel/item_product_bar");

        CommonParts.GetRankIcon(RankRoot);
        itemIcon = ItemIcon.Create(itemIconRoot);
    }

    // Use this for initialization
    void Start()
    {
        // The preview is parented under PreviewModeObj so that hiding or showing that object also
        // hides or shows the model. The camera is placed from the parent's local position plus the
        // preview background's position, and sized to the background's scale.
        PreviewControl.transform.parent = PreviewModeObj.transform;
        CommonUtilBase.SetActiveRecursively(PreviewModeObj, false);
        PreviewControl.UpdateDefaultCameraLocalPos();

        // プレビューカメラ位置を決定
        CommonUtil.SetPreviewCameraSetting(PreviewCam, PreviewControl.transform.parent.localPosition + PreviewBack.transform.localPosition, PreviewBack.transform.localScale);
        PreviewControl.ResetModelTransform();
        PreviewControl.ResetPreviewCamera();
        PreviewControl.ResetRootPos();
    }

    public void InfoUpdate(ItemElement[] in_productItems, string recipe_name)
    {
        productItems = in_productItems;
        LeftTitleLabel.text = recipe_name;
        for (int i = 0; i < productItems.Length; i++)
        {
            // When CreatePreUI returns null, that item gets no bar. The index given to the next
            // bars is still their position in productItems, so bar indexes can have gaps.
            var newObj = CommonApiBase.CreatePreUI(BarPrefab, Grid.transform);
            if (newObj != null)
            {
                // スクロール処理を有効化
                var draggablePanelEnable = newObj.AddComponent<UIDragPanelContents>();
                draggablePanelEnable.draggablePanel = ParentDraggablePanel;
                ProductItemBar bar = newObj.GetComponent<ProductItemBar>();
                bar.InfoUpdate(gameObject, SELECT_METHOD_NAME, productItems[i], i);
                BarList.Add(bar);

                // For example, with three items only bar 0 is selected: its SelectExec sets
                // selectEle, which stops bars 1 and 2.
                if (selectEle == null)
                {
                    SelectExec(bar);
                }
            }
        }

        // Called after the loop so that the focus list includes every bar.
        SetFocus();
    }

    private void SelectExec(ProductItemBar bar)
    {
        int index = 0;
        // This step depends on GetInfos calling the callback before it returns, because selectEle
        // and index are read right after it.
        bar.GetInfos((ele, i) =>
        {
            selectEle = ele;
            index = i;
        });
        DetailUpdate(selectEle);

        // Every bar gets the selected index, so each bar can compare it with its own index to
        // choose its background.
        foreach (ProductItemBar iBar in BarList)
        {
            iBar.BackColorCheck(index);
        }
    }

    public void DetailUpdate(ItemElement ele)
    {
        // Storing the item here also sets the item that DispUpdate sends to PreviewStart when in
        // Preview mode.
        selectEle = ele;
        itemIcon.SetItemInfo(ele);
        ItemEffectLabel.text = "";
        ItemEffectLabel.text += ItemBagUIManager.ItemEffectGet(ele);
        CommonParts.SetInfo(ele, false);

        ItemNameLabel.text = ele.jpName;
        string itemText = ele.jpDescription;
        // An empty description clears the label before the status text is appended.
        if (itemText != "")
        {
            ItemDetailLabel.text = itemText + "";
        }
        else
        {
            ItemDetailLabel.text = "";
        }
        ItemInfo infoIcon = new ItemInfo(0, ele.itemNo, 1);
        ItemDetailLabel.text += "" + ItemBagUIManager.ItemStatusText(ele, infoIcon, default(ItemBagUIManager.EquipStatus), CreateWindowManager.m_inst.GetEquipElementData(), null);
        RightTitleLabel.text = ele.jpName;

        // The label's relative height times its y scale gives the text height. The window's
        // collider is turned on only when the text is more than 10 units shorter than the window
        // would allow, that is, taller than the window height minus 10. Example: window height 300
        // and text height 295, so 295 > 290 and the collider is enabled.
        Vector2 a = ItemDetailLabel.relativeSize;
        float fsize = a.y * ItemDetailLabel.transform.localScale.y;
        if (fsize > (DetailWindow.transform.localScale.y - 10))
        {
            DetailWindow.GetComponent<Collider>().enabled = true;
        }
        else
        {
            DetailWindow.GetComponent<Collider>().enabled = false;
        }

        DispUpdate();
    }

    /// <summary>
    /// Sets the colors and sprites of both buttons and shows one mode object while hiding the
    /// other. Every call in Preview mode calls PreviewStart again with selectEle.
    /// </summary>
    private void DispUpdate()
    {
        if (dispMode == Mode.Detail)
        {
            DetailButtonBack.color = SELECT_COLOR;
            PreviewButtonBack.color = Color.white;
            CommonUtilBase.SetActiveRecursively(DetailModeObj, true);
            CommonUtilBase.SetActiveRecursively(PreviewModeObj, false);
            DetailButtonBack.spriteName = SELECT_SPRITE;
            PreviewButtonBack.spriteName = NON_SELECT_SPRITE;
        }
        else
        {
            DetailButtonBack.color = Color.white;
            PreviewButtonBack.color = SELECT_COLOR;
            CommonUtilBase.SetActiveRecursively(DetailModeObj, false);
            CommonUtilBase.SetActiveRecursively(PreviewModeObj, true);
            DetailButtonBack.spriteName = NON_SELECT_SPRITE;
            PreviewButtonBack.spriteName = SELECT_SPRITE;
            PreviewControl.PreviewStart(selectEle);
        }
    }

    public override void OnChildClick(GameObject component)
    {
        // Clicks are told apart by GameObject name. These names must match the scene objects; any
        // other name is ignored.
        var objName = component.name;

        if (objName == "BackButton")
        {
            // キャンセルを返す
            result(GameConstants.WindowResult.Cancel);
            Destroy(gameObject);
        }
        else if (objName == "DetailButton")
        {
            dispMode = Mode.Detail;
            DispUpdate();
        }
        else if (objName == "PreviewButton")
        {
            dispMode = Mode.Preview;
            DispUpdate();
        }
    }

    public override void OnBackKey()
    {
        // キャンセルを返す
        result(GameConstants.WindowResult.Cancel);
        // ウィンドウを閉じる
        DestroyImmediate(gameObject);
    }

    private void SetFocus()
    {
        // フォーカス
        m_FocusCom = UIFocusableComponent.CreateAndSetFocus((GetFocusObjList()).ToArray(), UIFocusableComponent.OperationMode.VERTICAL, gameObject);
        // The cancel key moves focus to the back button instead of closing the window.
        m_FocusCom.onCancelKeyAction = () =>
        {
            // キャンセルボタンタップ
            m_FocusCom.SelectObject(BackButtonLabel.transform.parent.gameObject, false);
        };
    }

    // フォーカス用の下位にあるオブジェクトリストを作成メソッド
    private List<GameObject> GetFocusObjList()
    {
        // Order sets focus order for vertical navigation: the bars first, then the Back, Detail
        // and Preview buttons (each is its label's parent object), then the detail window.
        List<GameObject> objList = new List<GameObject>();

        // バーのリストを下に
        foreach (var bar in BarList)
        {
            objList.Add(bar.gameObject);
        }

        objList.Add(BackButtonLabel.transform.parent.gameObject);
        objList.Add(DetailButtonLabel.transform.parent.gameObject);
        objList.Add(PreviewButtonLabel.transform.parent.gameObject);
        objList.Add(DetailWindow);

        return objList;
    }
}
