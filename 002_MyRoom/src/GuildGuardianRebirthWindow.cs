/*
 * A modal yes/no dialog: Create instantiates the panel under the UI root, fills its six labels,
 * stores a bool callback and can grey out and disable the yes button. Awake moves the panel
 * forward in z and sizes a screen-wide collider, and Start registers both buttons for focus
 * navigation. A yes, no or back-key input reports true or false through the callback and destroys
 * the panel. m_IsClickDisable blocks input while a click is handled.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GuildGuardianRebirthWindow : UiPanelControl
{

    [SerializeField]
    UILabel m_TitleLabel;
    [SerializeField]
    UILabel m_Msg1Label;
    [SerializeField]
    UILabel m_Msg2Label;
    [SerializeField]
    UILabel m_FrameLabel;
    [SerializeField]
    UILabel m_YesButtonLabel;
    [SerializeField]
    UILabel m_NoButtonLabel;

    [SerializeField]
    BoxCollider m_Col;
    [SerializeField]
    UISprite m_YesButtonSprite;
    [SerializeField]
    BoxCollider m_YesButtonCol;

    /// <summary>
    /// Set only for the duration of OnClickTask, so clicks and back-key presses arriving during it
    /// are ignored.
    /// </summary>
    bool m_IsClickDisable;
    bool m_YesDisable;
    System.Action<bool> m_Result;

    public static GuildGuardianRebirthWindow Create(System.Action<bool> result, string title, string msg1, string msg2, string frameMsg, string yes, string no, bool yesDisable)
    {

        var window = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, Module.gxm<string>(3770234248u)).GetComponent<GuildGuardianRebirthWindow>();
        window.m_Result = result;
        window.m_YesDisable = yesDisable;
        window.m_TitleLabel.text = title;
        window.m_Msg1Label.text = msg1;
        window.m_Msg2Label.text = msg2;
        window.m_FrameLabel.text = frameMsg;
        window.m_YesButtonLabel.text = yes;
        window.m_NoButtonLabel.text = no;
        // Repeats the grey-out done in Awake, here after m_YesDisable has been set on the returned
        // component.
        if (yesDisable == true)
        {
            window.m_YesButtonCol.enabled = false;
            window.m_YesButtonSprite.color = new Color32(121, 121, 121, 255);
            window.m_YesButtonLabel.color = new Color32(121, 121, 121, 255);
        }
        return window;
    }

    protected override void Awake()
    {
        base.Awake();
        // 座標のリセット
        var pos = base.gameObject.transform.position;
        // Scales the offset by lossyScale.z so it is in world units, e.g. a scale of 0.0025 gives
        // z = -1.5.
        pos.z = -600f * base.gameObject.transform.lossyScale.z;
        base.gameObject.transform.position = pos;
        if (m_YesDisable == true)
        {
            m_YesButtonCol.enabled = false;
            m_YesButtonSprite.color = new Color32(121, 121, 121, 255);
            m_YesButtonLabel.color = new Color32(121, 121, 121, 255);
        }
        // Twice the UI root size, so the collider still covers the screen even if the panel is
        // off-centre.
        m_Col.size = new Vector3(GameSystemBase.UIRootWidth * 2, GameSystemBase.UIRootHeight * 2, 1f);
    }

    private void Delete()
    {
        Destroy(gameObject);
    }

    IEnumerator Start()
    {
        var components = new List<GameObject>();
        // The label's grandparent is the button object used for focus.
        components.Add(m_YesButtonLabel.gameObject.transform.parent.parent.gameObject);
        components.Add(m_NoButtonLabel.gameObject.transform.parent.parent.gameObject);
        UIFocusableComponent.CreateAndSetFocus(components.ToArray(), UIFocusableComponent.OperationMode.NORMAL, this.gameObject);
        yield break;
    }

    public override void OnBackKey()
    {
        if (m_IsClickDisable == true) return;
        // The back key answers the same as the no button.
        m_Result(false);
        Delete();
    }

    public override void OnChildClick(GameObject component)
    {
        if (m_IsClickDisable == true) return;
        StartCoroutine(OnClickTask(component));
    }

    IEnumerator OnClickTask(GameObject component)
    {
        m_IsClickDisable = true;
        var name = component.name;
        // Names matching neither button skip both branches, and the flag is just cleared again.
        if (name == Module.gxo<string>(3636177723u))
        {
            m_Result(true);
            Delete();
        }
        else if (name == Module.gxp<string>(2941136568u))
        {
            m_Result(false);
            Delete();
        }
        m_IsClickDisable = false;
        yield break;
    }
}
