/*
 * A window that exposes its title, button labels and scroll bar panel so the caller can fill them,
 * and that forwards child clicks and the back key to events instead of acting on them. It neither
 * closes itself nor decides what a button does; subscribers do. After filling the bar panel, the
 * caller calls SetFocus so that the bars and the cancel button become focusable.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class TransportSelectWindow : UiPanelControl
{
    [SerializeField] private UILabel _titleLabel;
    [SerializeField] private UILabel _cancelButtonLabel;
    [SerializeField] private UILabel _lefetButtonLabel;
    [SerializeField] private UILabel _rightButtonLabel;
    [SerializeField] private ScrollBarPanel_lambda _barPanel;

    public UILabel titleLabel
    {
        get { return _titleLabel; }
    }

    public UILabel cancelButtonLabel
    {
        get { return _cancelButtonLabel; }
    }

    public UILabel lfetButtonLabel
    {
        get { return _lefetButtonLabel; }
    }

    public UILabel rightButtonLabel
    {
        get { return _rightButtonLabel; }
    }

    public ScrollBarPanel_lambda barPanel
    {
        get { return _barPanel; }
    }

    UIFocusableComponent focusCom;

    /// <summary>
    /// ボタンクリック時のコールバック
    /// </summary>
    public event Action<GameObject> onButtonClick;
    /// <summary>
    ///　バックキーが押された際のコールバック
    /// </summary>
    public event Action onBackKey;

    public static TransportSelectWindow Create()
    {
            var addObjects = CommonApiBase.CreateUi("UI/UiRoot", "Prefabs/Common/UiDialog/TransportSelectWindow");
            var transportSelectWindowObj = addObjects.GetComponent<TransportSelectWindow>();
            return transportSelectWindowObj;
    }

    protected override void Awake()
    {
        base.Awake();
    }

    public override void OnChildClick(GameObject component)
    {
        // With no subscriber, the click is silently dropped.
        if (onButtonClick != null)
            onButtonClick(component);
    }

    public override void OnBackKey()
    {
        // With no subscriber, the back key does nothing, so the window stays open.
        if (onBackKey != null)
            onBackKey();
    }

    public void SetFocus()
    {
        List<GameObject> focusObj = new List<GameObject>();

        // Copies BarList as it is at call time, so bars added afterwards are not focusable until
        // SetFocus runs again.
        focusObj.AddRange(barPanel.BarList);
        // The cancel label's parent object is used as the focus target, so the label must sit
        // directly under its button.
        focusObj.Add(cancelButtonLabel.transform.parent.gameObject);

        focusCom = UIFocusableComponent.Create(
            focusObj, UIFocusableComponent.OperationMode.NORMAL, this.gameObject, true, null, false);
    }
}
