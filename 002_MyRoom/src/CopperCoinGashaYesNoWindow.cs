/*
 * Builds and runs a two-button confirmation window loaded from a UI resource. The Create overloads
 * fill in defaults and all end in the full overload, which fetches the component, sets the label
 * texts, stores an optional result callback and sets the window's depth. Awake maps each button's
 * object name to a handler and sets up keyboard focus. Clicks reach OnChildClick, which looks up
 * the handler by the clicked object's name. Either answer calls the callback with true or false
 * and then hides the window instead of destroying it.
 */
using System.Collections.Generic;
using UnityEngine;

public class CopperCoinGashaYesNoWindow : UiPanelControl
{

    /// <summary>
    /// Resource path passed to CommonApiBase.CreateUi in the full Create overload.
    /// </summary>
    private static readonly string RESOURCE_PATH = "CopperCoinGasha/CopperCoinGashaYesNoWindow";
    /// <summary>
    /// Z position used by the overloads that take no z argument.
    /// </summary>
    private static readonly float DEFAULT_Z = -9;

    //背景
    [SerializeField]
    private UISprite m_back_ground;
    //タイトルラベル
    [SerializeField]
    private UILabel m_title_label;
    //メッセージラベル
    [SerializeField]
    private UILabel m_message_label;
    //はいボタンラベル
    [SerializeField]
    private UILabel m_yes_button_label;
    //いいえボタンラベル
    [SerializeField]
    private UILabel m_no_button_label;
    //選択肢のデリゲート
    private CompactDictionary<string, ClickTask> m_click_task;
    //YESが選ばれたかを知るコールバック
    private System.Action<bool> m_call_back;
    //フォーカス
    private UIFocusableComponent m_focus;
    /// <summary>
    /// Parameterless handler type, stored per button name in m_click_task.
    /// </summary>
    private delegate void ClickTask();

    
    /// <summary>
    /// 表示生成
    /// </summary>
    /// <param name="title_text">タイトル表示文字列</param>
    /// <param name="message_text">メッセージ文字列</param>
    /// <returns>生成したゲームオブジェクト</returns>
    public static CopperCoinGashaYesNoWindow Create(string title_text, string message_text)
    {
        // Passes DEFAULT_Z, no callback and the common yes/no strings to the full overload.
        return Create(title_text, message_text, DEFAULT_Z, null, StringTable.GetStringTable(StringTable.TableData.COMMON_YES), StringTable.GetStringTable(StringTable.TableData.COMMON_NO));
    }

    /// <summary>
    /// 表示生成
    /// </summary>
    /// <param name="title_text">タイトル表示文字列</param>
    /// <param name="message_text">メッセージ文字列</param>
    /// <param name="z">Z位置 位置調整用</param>
    /// <returns>生成したゲームオブジェクト</returns>
    public static CopperCoinGashaYesNoWindow Create(string title_text, string message_text, float z)
    {
        return Create(title_text, message_text, z, null, StringTable.GetStringTable(StringTable.TableData.COMMON_YES), StringTable.GetStringTable(StringTable.TableData.COMMON_NO));
    }

    /// <summary>
    /// 表示生成
    /// </summary>
    /// <param name="title_text">タイトル表示文字列</param>
    /// <param name="message_text">メッセージ文字列</param>
    /// <param name="res">YESNOの結果を返すコールバック</param>
    /// <returns>生成したゲームオブジェクト</returns>
    public static CopperCoinGashaYesNoWindow Create(string title_text, string message_text, System.Action<bool> res)
    {
        return Create(title_text, message_text, DEFAULT_Z, res, StringTable.GetStringTable(StringTable.TableData.COMMON_YES), StringTable.GetStringTable(StringTable.TableData.COMMON_NO));
    }

    /// <summary>
    /// 表示生成
    /// </summary>
    /// <param name="title_text">タイトル表示文字列</param>
    /// <param name="message_text">メッセージ文字列</param>
    /// <param name="z">Z位置 位置調整用</param>
    /// <param name="res">YESNOの結果を返すコールバック</param>
    /// <returns>生成したゲームオブジェクト</returns>
    public static CopperCoinGashaYesNoWindow Create(string title_text, string message_text, float z, System.Action<bool> res)
    {
        return Create(title_text, message_text, z, res, StringTable.GetStringTable(StringTable.TableData.COMMON_YES), StringTable.GetStringTable(StringTable.TableData.COMMON_NO));
    }

    /// <summary>
    /// 表示生成
    /// </summary>
    /// <param name="title_text">タイトル表示文字列</param>
    /// <param name="message_text">メッセージ文字列</param>
    /// <param name="z">Z位置 位置調整用</param>
    /// <param name="res">YESNOの結果を返すコールバック</param>
    /// <param name="yes_text">YESの文字列</param>
    /// <param name="no_text">NOの文字列</param>
    /// <returns>生成したゲームオブジェクト</returns>
    public static CopperCoinGashaYesNoWindow Create(string title_text, string message_text, float z, System.Action<bool> res, string yes_text, string no_text)
    {
        // Every other overload ends here, so this is the one place that sets up a new window.
        var obj = CommonApiBase.CreateUi("YesNoWindow", RESOURCE_PATH);

        // The created object must carry this component, since the label fields are read from it.
        var window = obj.GetComponent<CopperCoinGashaYesNoWindow>();
        window.m_title_label.text = title_text;
        window.m_message_label.text = message_text;
        // These assignments come after the object is created, so they overwrite the default yes/no
        // texts Awake writes whenever Awake has already run by this point.
        window.m_yes_button_label.text = yes_text;
        window.m_no_button_label.text = no_text;
        // May be null; the click handlers check for this before calling it.
        window.m_call_back = res;
        var pos = window.gameObject.transform.localPosition;
        // Keeps the resource's x and y and replaces only the depth.
        window.gameObject.transform.localPosition = new Vector3(pos.x, pos.y, z);
        return window;
    }


    /// <summary>
    /// 起動処理
    /// </summary>
    protected override void Awake()
    {
        // Runs the base panel setup before this class adds its own button handling.
        base.Awake();
        //選択肢
        m_click_task = new CompactDictionary<string, ClickTask>();

        //はいのタスク
        m_click_task.Add("ButtonStartNoOn", ClickTaskYesButton);
        // The button object is the label's parent; the component added to it links that object to
        // this panel through panelControll.
        m_yes_button_label.text = StringTable.GetStringTable(StringTable.TableData.COMMON_YES);
        m_yes_button_label.gameObject.transform.parent.gameObject.AddComponent<UiComponentControl>().panelControll = this;

        //いいえのタスク
        m_click_task.Add("ButtonStartNoDown", ClickTaskNoButton);
        m_no_button_label.text = StringTable.GetStringTable(StringTable.TableData.COMMON_NO);
        m_no_button_label.gameObject.transform.parent.gameObject.AddComponent<UiComponentControl>().panelControll = this;

        //背景の大きさ

        m_back_ground.GetComponent<BoxCollider>().size = new Vector3(
            GameSystemBase.UIRootWidth, 
            GameSystemBase.UIRootHeight, 0);

        // Called last, because the focus list is built from the button objects set up above.
        SetFocus();
    }

    /// <summary>
    /// ボタンのクリック
    /// </summary>
    /// <param name="component">クリックした物の名前</param>
    public override void OnChildClick(GameObject component)
    {
        // A click on an object whose name has no handler does nothing.
        if(!m_click_task.ContainsKey(component.name))
        {
            return;
        }
        m_click_task[component.name]();
    }

    /// <summary>
    /// YESが選ばれた
    /// </summary>
    private void ClickTaskYesButton()
    {
        // A window made without a callback still closes.
        if (m_call_back != null)
        {
            m_call_back(true);
        }
        // The window is only deactivated, so the same object stays in the scene after an answer.
        gameObject.SetActive(false);
    }

    /// <summary>
    /// NOが選ばれた
    /// </summary>
    private void ClickTaskNoButton()
    {
        if (m_call_back != null)
        {
            m_call_back(false);
        }
        gameObject.SetActive(false);
    }

    /// <summary>
    /// フォーカスを設定
    /// </summary>
    private void SetFocus()
    {
        //フォーカス
        var focus_list = new List<GameObject>();
        // Focus order is yes first, then no.
        focus_list.Add(m_yes_button_label.gameObject.transform.parent.gameObject);
        focus_list.Add(m_no_button_label.gameObject.transform.parent.gameObject);
        m_focus = UIFocusableComponent.CreateAndSetFocus(
            focus_list.ToArray(), UIFocusableComponent.OperationMode.NORMAL, this.gameObject);
        // The cancel key moves focus to the No button and does not answer the window.
        m_focus.onCancelKeyAction =
        () =>
        {
            m_focus.SelectObject(
                m_no_button_label.gameObject.transform.parent.gameObject, false);
        };
    }

    /// <summary>
    /// Androidの「戻る」ボタン
    /// </summary>
    public override void OnBackKey()
    {
        // The back key counts as No: the callback gets false and the window is hidden.
        ClickTaskNoButton();
    }

}
