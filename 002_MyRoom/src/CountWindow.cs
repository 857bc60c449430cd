/*
 * Modal count-entry dialog built around a CountInputAddMinMax control. Create instantiates the
 * window prefab, fills in its labels and passes the range and starting count to the input control.
 * OK, Cancel and the back key all close it through Close, which hands the outcome to the caller's
 * callback and then hides the window.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class CountWindow : UiPanelControl
{
    [SerializeField]
    private UILabel labelTitle;
    [SerializeField]
    private UILabel labelMessage;
    [SerializeField]
    private UILabel labelUnit;
    [SerializeField]
    private UILabel buttonLabelOK;
    [SerializeField]
    private UILabel buttonLabelCancel;
    [SerializeField]
    private CountInputAddMinMax countIntput;
    private UIFocusableComponent m_FocusCom;
    /// <summary>
    /// Receives (true, chosen count) on OK and (false, -1) on Cancel or the back key.
    /// </summary>
    private Action<bool, int> retAction;

    private int MaxCnt
    {
        get { return this.countIntput.MaxCnt; }
        set { this.countIntput.MaxCnt = value; }
    }
    private int MinCnt
    {
        get { return this.countIntput.MinCnt; }
        set { this.countIntput.MinCnt = value; }
    }
    private int NowCnt
    {
        get { return this.countIntput.NowCnt; }
        set { this.countIntput.NowCnt = value; }
    }
    public Action<int> ChangeFunc { set { this.countIntput.CountChangeFunc = value; } }
    public string MessageLabel { set { this.labelMessage.text = value; } }

    protected override void Awake()
	{
		base.Awake();
		this.SetFocus();
	}

    /// <summary>
    /// The defaults give a range of 1 to 99, starting at 1.
    /// </summary>
    public static CountWindow Create(Action<bool, int> act, string title, string message, string unitName, string oklabel, string cansellabel, int min = 1, int max = 99, int defaultInput = 1)
    {
        GameObject obj = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "UI_Room/CountWindow", false);
        CountWindow countWindow = obj.GetComponent<CountWindow>();
        countWindow.countIntput.ConfirmInput();
        countWindow.retAction = act;
        countWindow.labelTitle.text = title;
        countWindow.labelMessage.text = message;

        countWindow.MinCnt = min;
        countWindow.MaxCnt = max;
        countWindow.NowCnt = defaultInput;

        countWindow.labelUnit.text = unitName;
        countWindow.buttonLabelOK.text = oklabel;
        countWindow.buttonLabelCancel.text = cansellabel;
        return countWindow;
    }

    /// <summary>
    /// Buttons are told apart by GameObject name, so the OK and Cancel objects must keep those
    /// exact names; clicks on anything else do nothing.
    /// </summary>
    public override void OnChildClick(GameObject component)
    {
        string componentName = component.name;
        if(componentName!=null)
        {
            if(componentName=="OK")
            {
                this.Close(true, this.countIntput.NowCnt);
            }
            else if(componentName=="Cancel")
            {
                this.Close(false, -1);
            }
        }
    }
    public override void OnBackKey()
    {
		this.Close(false, -1);
    }

    /// <summary>
    /// The window is deactivated, not destroyed, after the callback runs.
    /// </summary>
    private void Close(bool result, int count)
    {
        this.retAction(result, count);
        this.gameObject.SetActive(false);
    }

    private void SetFocus()
    {
        UIFocusableComponent.CreateAndSetFocus(GetFocusObjList().ToArray(), UIFocusableComponent.OperationMode.NORMAL, this.gameObject);
    }

	/// <summary>
	/// Focus order is the count control's objects first, then the OK and Cancel buttons, reached as
	/// the parents of their labels.
	/// </summary>
	private List<GameObject> GetFocusObjList()
	{
		List<GameObject> ret_list = new List<GameObject>();
        ret_list.AddRange(this.countIntput.GetFocusObjList());
        ret_list.Add(this.buttonLabelOK.transform.parent.gameObject);
        ret_list.Add(this.buttonLabelCancel.transform.parent.gameObject);
		return ret_list;
	}
}
