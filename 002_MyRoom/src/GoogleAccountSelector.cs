/*
 * Shows account names as clickable bars in a scroll panel. A click on a matching bar passes its
 * account name to onClickAction and then destroys the panel. SetAccountList builds the bars,
 * resets scrolling and moves keyboard focus across them.
 */
using System.Collections.Generic;
using UnityEngine;

public class GoogleAccountSelector : UiPanelControl
{
    [SerializeField]
    UILabel m_TitleLabel;
    [SerializeField]
    UILabel m_InfoLabel;
    [SerializeField]
    ScrollBarPanel_lambda m_Panel;

    List<GoogleAccountBar> m_BarList;

    public System.Action<string> onClickAction;

    protected override void Awake()
    {
        base.Awake();
        m_BarList = new List<GoogleAccountBar>();
        m_TitleLabel.text = StringTable.SystemUI44;
        m_InfoLabel.text = StringTable.SystemUI48;
        // Bar clicks from the scroll panel are routed into OnChildClick.
        m_Panel.BarClickFunc = (obj) => OnChildClick(obj);
    }

    public override void OnChildClick(GameObject component)
    {
        string buttonName = component.name;
        if ( buttonName != null )
        {
            // Clicks on objects with any other name are ignored. The panel is destroyed right
            // after the callback, so onClickAction has to be assigned before any click.
            if ( buttonName == Module.gxp<string>(3446526559u) )
            {
                var bar = component.GetComponent<GoogleAccountBar>();
                onClickAction.Invoke(bar.AccountName);
                DestroyImmediate(gameObject, true);
            }
        }
    }

    public void SetAccountList(string[] accountList)
    {
        // One bar is built per array entry, and idx indexes accountList. The second callback swaps
        // m_BarList for the built bars, which SetFocus reads next.
        m_Panel.CreateAndSetBar<GoogleAccountBar>((bar, idx) =>
        {
            bar.AccountName = accountList[idx];
        }, list =>
        {
            m_BarList = list;
        }, accountList.Length, Module.gxm<string>(3760898059u));

        m_Panel.ScrollReset();
        SetFocus();
    }

    private void SetFocus()
    {
        List<GameObject> objects = new List<GameObject>();
        foreach (var bar in m_BarList)
            objects.Add(bar.gameObject);

        UIFocusableComponent.CreateAndSetFocus(
            objects.ToArray(),
            UIFocusableComponent.OperationMode.NORMAL,
            gameObject);
    }
}
