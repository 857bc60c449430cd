using System;
using UnityEngine;

/// <summary>
/// 재매입 아이템선택 팝업
/// </summary>
public class BuybackSelectWindow : UiPanelControl
{
    #region 변수

    // UIWidget component
    [SerializeField]
    private UILabel _titleLabel;
    [SerializeField]
    private UILabel _buttonLabel;
    [SerializeField]
    private UILabel _closeButtonLabel;

    [SerializeField]
    private GameObject _helpBookButton;


    // code logic variable
    public event Action onClickButton;
    public event Action onClickCloseButton;
    public event Action onClickHelpBookButton;

    #endregion;

    // 프로퍼티
    public UILabel titleLabel { get { return _titleLabel; } }
    public UILabel buttonLabel { get { return _buttonLabel; } }
    public UILabel closeButtonLabel { get { return _closeButtonLabel; } }

    public GameObject helpBookButton { get { return _helpBookButton; } }

    protected override void Awake()
    {
        base.Awake();
        // The window holds no focus: the back key reaches it by its inputEvent.
        inputEvent += BackEvent;
    }

    /// <summary>
    /// 자식오브젝트 클릭
    /// </summary>
    /// <param name="component">오브젝트명 Call</param>
    public override void OnChildClick(GameObject component)
    {
        // Dispatch is by GameObject name, so renaming a button in the prefab silently stops its
        // event; names not listed here are ignored.
        string targetName = component.name;

        if (targetName == "SellButton")
        {
            // Events are invoked without a null check, so a subscriber must be attached to each
            // event before the popup can be clicked or it throws.
            onClickButton();
        }
        else if (targetName == "CloseButton")
        {
            onClickCloseButton();
        }
        else if (targetName == "HelpBookButton")
        {
            onClickHelpBookButton();
        }
    }

    /// <summary>
    /// BackKey 눌렀을때의 처리
    /// </summary>
    public override void OnBackKey()
    {
        // The back key is routed to the same handler as the close button, so both paths close the
        // popup identically.
        onClickCloseButton();
    }
}
