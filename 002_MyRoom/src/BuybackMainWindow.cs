/*
 * A Unity panel that hands its serialized labels, pull-down buttons, scroll panel and avatar
 * preview to an outside controller through read-only properties and reports button clicks back as
 * events. Child clicks reach OnChildClick, which compares the clicked object's name with four
 * button names and raises the matching event, while the back key raises the close event. The
 * preview camera runs while the panel is enabled and the preview page is active. SetFocus builds
 * one focus order from the filter and sort pull-downs, the item bars and the four bottom buttons.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 재매입 메인팝업
/// </summary>
public class BuybackMainWindow : UiPanelControl
{
    [SerializeField]
    private UILabel _leftTitleLabel;
    [SerializeField]
    private UILabel _rightTitleLabel;
    [SerializeField]
    private UILabel _closeButtonLabel;
    [SerializeField]
    private UILabel _buyButtonLabel;
    [SerializeField]
    private UILabel _weightTitleLabel;
    [SerializeField]
    private UILabel _weightValueLabel;
    [SerializeField]
    private UILabel _bagFrameTitleLabel;
    [SerializeField]
    private UILabel _bagFrameValueLabel;
    [SerializeField]
    private DispItemBarBase _dispItemBar;
    [SerializeField]
    private UILabel _descriptionLabel;

    [SerializeField]
    private UILabel _itemCountLabel;

    [SerializeField]
    private UILabel _detailButtonLabel;
    [SerializeField]
    private UILabel _previewButtonLabel;
    [SerializeField]
    private UILabel _priceTitleLabel;
    [SerializeField]
    private UILabel _priceLabel;
    [SerializeField]
    private UILabel _haveMoneyTitleLabel;
    [SerializeField]
    private UILabel _haveMoneyLabel;
    [SerializeField]
    private UILabel _noEquipLabel;
    [SerializeField]
    private UILabel _filterTitleLabel;
    [SerializeField]
    private PullDownListButton _filterPullDownButton;
    [SerializeField]
    private UILabel _sortTitleLabel;
    [SerializeField]
    private PullDownListButton _sortPullDownButton;
    [SerializeField]
    private ScrollBarPanelInfo _scrollPanel;
    [SerializeField]
    private AvatarPreview _previewer;
    [SerializeField]
    private GameObject _previewPage;
    [SerializeField]
    private GameObject _detailInfoPage;

    public event Action onClickCloseButton;
    public event Action onClickBuybackButton;
    public event Action onClickDetailButton;
    public event Action onClickPreviewButton;

    private UIFocusableComponent focusComponent;

    public UILabel leftTitleLabel { get { return _leftTitleLabel; } }
    public UILabel rightTitleLabel { get { return _rightTitleLabel; } }
    public UILabel closeButtonLabel { get { return _closeButtonLabel; } }
    public UILabel buyButtonLabel { get { return _buyButtonLabel; } }
    public UILabel weightTitleLabel { get { return _weightTitleLabel; } }
    public UILabel weightValueLabel { get { return _weightValueLabel; } }
    public UILabel bagFrameTitleLabel { get { return _bagFrameTitleLabel; } }
    public UILabel bagFrameValueLabel { get { return _bagFrameValueLabel; } }
    public DispItemBarBase dispItembar { get { return _dispItemBar; } }
    public UILabel descriptionLabel { get { return _descriptionLabel; } }

    public UILabel itemCountLabel { get { return _itemCountLabel; } }

    public UILabel detailButtonLabel { get { return _detailButtonLabel; } }
    public UILabel previewButtonLabel { get { return _previewButtonLabel; } }
    public UILabel priceTitleLabel { get { return _priceTitleLabel; } }
    public UILabel priceLabel { get { return _priceLabel; } }
    public UILabel haveMoneyTitleLabel { get { return _haveMoneyTitleLabel; } }
    public UILabel haveMoneyLabel { get { return _haveMoneyLabel; } }
    public UILabel noEquipLabel { get { return _noEquipLabel; } }
    public UILabel filterTitleLabel { get { return _filterTitleLabel; } }
    public PullDownListButton filterPullDownButton { get { return _filterPullDownButton; } }
    public UILabel sortTitleLabel { get { return _sortTitleLabel; } }
    public PullDownListButton sortPullDownButton { get { return _sortPullDownButton; } }
    public ScrollBarPanelInfo scrollPanel { get { return _scrollPanel; } }
    public AvatarPreview previewer { get { return _previewer; } }
    public GameObject previewPage { get { return _previewPage; } }
    public GameObject detailInfoPage { get { return _detailInfoPage; } }

    protected override void Awake()
    {
        base.Awake();
        base.AddRedirectComponentToAllChild(gameObject);
    }

    public override void OnChildClick(GameObject component)
    {
        // Only the object's name picks the action, so renaming a button in the scene silently
        // stops its event; a click on any other child does nothing.
        string targetName = component.name;

        if (targetName == "CloseButton")
        {
            // Each event is invoked directly with no null check, so the controller must subscribe
            // all four handlers before the panel can receive clicks.
            onClickCloseButton();
        }
        else if (targetName == "BuybackButton")
        {
            onClickBuybackButton();
        }
        else if (targetName == "DetailButton")
        {
            onClickDetailButton();
        }
        else if (targetName == "PreviewButton")
        {
            onClickPreviewButton();
        }
    }
    public override void OnBackKey()
    {
        // The back key behaves exactly like the close button and needs the same close handler to
        // be subscribed.
        onClickCloseButton();
    }

    void OnEnable()
    {
        // The camera is switched on only when the preview page is showing, so re-enabling the
        // panel while the detail page is open leaves the camera off until something else turns it
        // on.
        if (previewPage.gameObject.activeSelf)
        {
            previewer.CameraActive = true;
        }
    }
    void OnDisable()
    {
        // Disabling turns the camera off whatever page is showing, so it never keeps running while
        // the panel is hidden.
        previewer.CameraActive = false;
    }


    public void SetFocus(ScrollBarList<ShopItemBar> barList)
    {
        // The created component is kept in focusComponent because the next three calls all
        // configure that same instance.
        focusComponent = UIFocusableComponent.CreateAndSetFocus(GetFocusObjList(barList).ToArray(), UIFocusableComponent.OperationMode.NORMAL, gameObject);
        barList.SetFocusMoveAction(focusComponent);
        focusComponent.ResetItemLinkElem();

        // The sort pull-down and the close button are the entries placed just before and just
        // after the bars in GetFocusObjList, so they act as the list's neighbours when focus
        // leaves it.
        barList.SetFocusLink(focusComponent, sortPullDownButton.gameObject, closeButtonLabel.transform.parent.gameObject);
    }

    List<GameObject> GetFocusObjList(ScrollBarList<ShopItemBar> barList)
    {
        List<GameObject> retObjList = new List<GameObject>();

        // The order added here is the focus order: filter, sort, item bars, then close, detail,
        // preview and buy.
        retObjList.AddRange(filterPullDownButton.GetFocusObjList());

        retObjList.AddRange(sortPullDownButton.GetFocusObjList());
        retObjList.AddRange(barList.GetFocusList());
        // Each button is found as the parent of its label, so every label must sit directly under
        // its button object.
        retObjList.Add(closeButtonLabel.transform.parent.gameObject);
        retObjList.Add(detailButtonLabel.transform.parent.gameObject);
        retObjList.Add(previewButtonLabel.transform.parent.gameObject);
        retObjList.Add(buyButtonLabel.transform.parent.gameObject);

        return retObjList;
    }
}
