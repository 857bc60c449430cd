//=============================================================================
/// <summary>
/// @file   NameInputWIndow.cs
/// 
/// @brief   名前入力処理
/// </summary>
//=============================================================================
using UnityEngine;
using UnityEngine.UI;
using System;

//名前入力ウィンドウ
public class NameInputWindow : UiPanelControl
{
    [SerializeField]
    private UIInput m_nameInput;

    [SerializeField]
    private UILabel m_titleLabel;

    [SerializeField]
    private UILabel m_messageLabel;

    [SerializeField]
    private UILabel m_okButton;

    [SerializeField]
    private UILabel m_cancelButton;

    /// <summary>
    /// Collider that SetModal resizes to block touches outside the window.
    /// </summary>
    [SerializeField]
    private BoxCollider m_modul;

    /// <summary>
    /// Starts as a no-op so clicks work before a callback is set. Clicks invoke it directly, so it
    /// must not be set to null.
    /// </summary>
    private Action<bool, string> m_onPushButton = (arg1, arg2) => { };

    /// <summary>
    /// Value passed for OK. Cancel and Back pass its negation, so Create(false) swaps which button
    /// reports true.
    /// </summary>
    private bool m_okResultValue = true;

    public string InputName { get { return m_nameInput.text; } }
    public string DefaultText { set { m_nameInput.defaultText = value; } }
    public Action<bool, string> OnPushButtonFunc { set { m_onPushButton = value; } }

    /// <summary>
    /// デフォルトの名前最大文字数
    /// </summary>
    private const int defaultMxCharName = 16;

    private UIFocusableComponent m_focus;

    /// <summary>
    /// UI用プレハブからインスタンスを生成
    /// </summary>
    public static NameInputWindow Create(bool defaultOkValue = true)
    {
        // Loads the window prefab and takes its NameInputWindow component. The OK value is set
        // before Start runs.
        NameInputWindow window = CommonApiBase.CreateUi("CharDeps/Prefab/NameInputWindow", "NameInputWindow").GetComponent<NameInputWindow>();
        window.m_okResultValue = defaultOkValue;
        return window;
    }

    protected override void Awake()
    {
        base.Awake();
    }

    void Start()
    {
        GlobalResources globalResources = GlobalResources.GLOBAL_RESOURCES;
        // The name limit comes from the first value of a global constant. int.Parse throws if that
        // value is not an integer. When the constant is missing, the limit falls back to 16.
        ConstElement constElement = globalResources.constData.Find(GameConstants.MAX_PLAYER_NAME_CHAR);

        if (null != constElement)
        {
            m_nameInput.maxChars = int.Parse(constElement.value[0]);
        }
        else
        {
            m_nameInput.maxChars = defaultMxCharName;
        }

        UpdateFocusObjects();
    }

    public void SetText(string titleLabel, string msgLabel, string okLabel, string cancelLabel)
    {
        m_titleLabel.text = titleLabel;
        m_messageLabel.text = msgLabel;
        m_okButton.text = okLabel;
        m_cancelButton.text = cancelLabel;
        // Clears any name left over from an earlier use of the window.
        m_nameInput.text = string.Empty;
    }

    /// <summary>
    /// ウィンドウアクティブ状態設定
    /// </summary>
    /// <param name="enable"></param>
    public void SetActive(bool enable)
    {
        this.gameObject.SetActive(enable);
    }
	
	/// <summary>
	/// クリックされた時の処理
	/// </summary>
	/// <param name="component"></param>
	override public void OnChildClick(GameObject component)
	{
		// Buttons are told apart by their GameObject name; clicks from any other child are
		// ignored.
		string name = component.name;

		if(name == "OkButton")
		{
			//コールバック処理呼び出し
			m_onPushButton(m_okResultValue, m_nameInput.text);
			// The window is only deactivated, not destroyed, after the callback runs.
			this.gameObject.SetActive(false);
			return;
		}

		if(name == "CancelButton")
		{
			//コールバック処理呼び出し
			m_onPushButton(!m_okResultValue, m_nameInput.text);
			this.gameObject.SetActive(false);
			return;
		}
    }

    public override void OnBackKey()
    {
        // Back reports the same result as the Cancel button.
        m_onPushButton(!m_okResultValue, m_nameInput.text);
        this.gameObject.SetActive(false);
    }

    //入力確定時処理
    private void OnSubmit()
    {
        string tmpName = string.Empty;

        // Invalid characters are replaced first, then CheckName filters the result. The filtered
        // name is written back to the input.
        tmpName = CommonUtilBase.ReplaceInvalidChars(m_nameInput.text);

        tmpName = CheckName(tmpName);
        m_nameInput.text = tmpName;
        // An empty result also clears the label so no stale text stays visible.
        if (tmpName.Length == 0)
        {
            m_nameInput.label.text = string.Empty;
            m_nameInput.text = string.Empty;
        }
    }

    /// <summary>
    /// Drops spaces, ideographic spaces, anything at or below U+0020 (tabs, newlines, other
    /// controls), U+FFFD, and every surrogate half, so characters outside the BMP vanish
    /// completely. Two StripSymbols passes then run. For example, "A B\t" becomes "AB" before those
    /// passes.
    /// </summary>
    private string CheckName(string inName)
    {
        string tmpName = inName;
        string outName = string.Empty;

        for (int i = 0; i < tmpName.Length; i++)
        {
            if (tmpName[i] == ' ')
            {
                continue;
            }
            if (tmpName[i] == '　')
            {
                continue;
            }
            if (tmpName[i] <= ' ')
            {
                continue;
            }
            if (tmpName[i] == '\uFFFD')
            {
                continue;
            }
            if (char.IsSurrogate(tmpName[i]))
            {
                continue;
            }

            outName = outName + tmpName[i];
        }

        outName = NGUITools.StripSymbols(outName, string.Empty);
        outName = UGUI.UIUtil.StripSymbols(outName, string.Empty);

        return outName;
    }

	public void SetModal()
	{
		Vector3 rootSize = new Vector3(GameSystemBase.UIRootWidth, GameSystemBase.UIRootHeight, 1.0f);
		// Sizes the collider to 1.5 times the UI root in each axis, divided by the collider's own
		// local scale. For example, a 1280x720 root at scale 1 gives 1920x1080.
		m_modul.size = new Vector3(rootSize.x / m_modul.transform.localScale.x * 1.5f, rootSize.y / m_modul.transform.localScale.y * 1.5f, 1f);
		Vector3 pos = base.gameObject.transform.position;
        // Depth is multiplied by the lossy z scale so the window keeps the same relative depth
        // under a scaled UI root.
        pos.z = -580.0f * base.gameObject.transform.lossyScale.z;	// UIRootScale対象
		base.gameObject.transform.position = pos;
    }

    private void UpdateFocusObjects() {
        // Focus order is input, OK, then Cancel. The buttons' parent objects are used, since the
        // labels sit under them.
        GameObject[] focusableObj = new GameObject[] {
            m_nameInput.gameObject,
            m_okButton.transform.parent.gameObject,
            m_cancelButton.transform.parent.gameObject
        };

        // Any earlier focus component is destroyed immediately so two never coexist.
        if (m_focus != null){
            DestroyImmediate(m_focus.gameObject);
        }

        m_focus = UIFocusableComponent.CreateAndSetFocus(focusableObj, UIFocusableComponent.OperationMode.HORIZONTAL, this.gameObject);
    }
}//class NameInputWindow : UiPanelControl
