/*
 * Dialog with a text field and two buttons. Awake fills the button labels from StringTable and
 * registers the input and both buttons for focus navigation. Clicking one button passes the typed
 * text to inputText and the other passes an empty string; either click destroys the dialog at
 * once.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class InputMessageExec : UiPanelControl
{
    [SerializeField]
    private UIInput m_Input;
    /// <summary>
    /// Optional; when it is null the dialog still closes without reporting anything.
    /// </summary>
    public Action<string> inputText;

    protected override void Awake()
    {
        base.Awake();
        // Child objects are found by name; if one is missing, Find returns null and GetComponent
        // throws.
        UILabel okLabel = base.transform.Find(Module.gxo<string>(3287819828u)).GetComponent<UILabel>();
        UILabel cancelLabel = base.transform.Find(Module.gxl<string>(3551003929u)).GetComponent<UILabel>();
        okLabel.text = StringTable.GetStringTable(StringTable.TableData.DIALOG_OK);
        cancelLabel.text = StringTable.GetStringTable(StringTable.TableData.DIALOG_CANCEL);
        this.SetFocus();
    }

    public override void OnChildClick(GameObject component)
    {
        string name = component.name;
        if (name != null)
        {
            if (name == Module.gxl<string>(1773779664u))
            {
                if (this.inputText != null)
                {
                    this.inputText.Invoke(this.m_Input.text);
                }
                UnityEngine.Object.DestroyImmediate(base.gameObject, true);
            }
            else if (name == Module.gxn<string>(2662823938u))
            {
                if (this.inputText != null)
                {
                    // This button reports an empty string, so a caller cannot tell it apart from
                    // confirming an empty field.
                    this.inputText.Invoke(string.Empty);
                }
                UnityEngine.Object.DestroyImmediate(base.gameObject, true);
            }
        }
    }

    private void SetFocus()
    {
        List<GameObject> v_focusObjs = new List<GameObject>();
        v_focusObjs.Add(this.m_Input.gameObject);
        v_focusObjs.Add(base.transform.Find(Module.gxp<string>(3230957017u)).parent.gameObject);
        v_focusObjs.Add(base.transform.Find(Module.gxp<string>(957888275u)).parent.gameObject);
        UIFocusableComponent.CreateAndSetFocus(v_focusObjs.ToArray(), UIFocusableComponent.OperationMode.NORMAL, base.gameObject);
    }
}
