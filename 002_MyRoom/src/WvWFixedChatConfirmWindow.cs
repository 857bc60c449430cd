/*
 * Builds a two-button confirm dialog from a UI prefab, reports the user's choice once through a
 * callback, and then destroys itself. Create instantiates the prefab, stores the callback and
 * fills the five labels. Awake registers both buttons for vertical focus navigation. Button clicks
 * and the back key each call the callback and then remove the window.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class WvWFixedChatConfirmWindow : UiPanelControl
{
    [SerializeField]private UILabel m_TitleLabel;
    [SerializeField]private UILabel m_YesButtonLabel;
    [SerializeField]private UILabel m_NoButtonLabel;
    [SerializeField]private UILabel m_FrameLabel;
    [SerializeField]private UILabel m_DescLabel;
    private Action<bool> m_Result;

    public static WvWFixedChatConfirmWindow Create(Action<bool> result, string title, string frameMsg, string msg, string yesLabel, string noLabel)
    {
        // The prefab must carry this component, or the next line throws a NullReferenceException.
        WvWFixedChatConfirmWindow window = CommonApi.CreateUi(GameConstants.UI_ROOT_PATH, "wvw_fixed_chat_window").GetComponent<WvWFixedChatConfirmWindow>();
        window.m_Result = result;
        window.m_TitleLabel.text = title;
        window.m_FrameLabel.text = frameMsg;
        window.m_DescLabel.text = msg;
        window.m_YesButtonLabel.text = yesLabel;
        window.m_NoButtonLabel.text = noLabel;

        return window;
    }

    protected override void Awake()
    {
        base.Awake();
        List<GameObject> objs = new List<GameObject>();
        // The focus targets are the labels' parents, so each label must sit directly under its
        // button object; yes comes first, then no.
        objs.Add(m_YesButtonLabel.transform.parent.gameObject);
        objs.Add(m_NoButtonLabel.transform.parent.gameObject);
        UIFocusableComponent.CreateAndSetFocus(objs.ToArray(), UIFocusableComponent.OperationMode.VERTICAL, gameObject);
    }

    private void Delete()
    {
        GameObject.Destroy(gameObject);
    }

    public override void OnChildClick(GameObject component)
    {
        StartCoroutine(OnClickTask(component));
    }

    IEnumerator OnClickTask(GameObject component)
    {
        string name = component.name;
        // "btn_n_01" answers false and "btn_n_02" answers true; any other child name leaves the
        // window open and never calls the callback.
        if(name == "btn_n_01")
        {
            m_Result(false);
            Delete();
            yield break;
        }
        if(name == "btn_n_02")
        {
            m_Result(true);
            Delete();
            yield break;
        }
    }


    public override void OnBackKey()
    {
        // Backing out counts as declining, the same as the "btn_n_01" button.
        m_Result(false);
        Delete();
    }

}
