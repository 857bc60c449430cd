/*
 * Shows the two terms pages in one panel, with `currentPage` toggling between 0 and 1. On page 0,
 * Yes closes and No turns to page 1; on page 1, Yes turns back to page 0 and No closes. Page turns
 * report false to the callback; closing, including by the back key, reports true and destroys the
 * panel. `Create` sets the callback that every click relies on.
 */
using System;
using UnityEngine.UI;
using UnityEngine;
using UGUI;

public class TermViewWindow : UGUI.UIPanel    
{
    [SerializeField]
    private Text m_TitleLabel;    
    [SerializeField]
    private Text m_YesButtonLabel;    
    [SerializeField]
    private Text m_NoButtonLabel;    
    [SerializeField]
    private Button m_YesButton;   
    [SerializeField]
    private Button m_NoButton;    
    [SerializeField]
    private Text m_Msg;    
    [SerializeField]
    private ScrollRect m_Scroll;    
    /// <summary>
    /// Only indices 0 and 1 are read; `ViewTermState` replaces this array with the full downloaded
    /// array.
    /// </summary>
    private System.Action<bool> action;    public string[] pageText = new string[2];   
    private byte currentPage;

    public static TermViewWindow Create(System.Action<bool> buttonAction)
    { 
        //UIUtilから対応したUIのPrefabを呼び出している
        TermViewWindow termViewWindow = UIUtil.CreateUI<TermViewWindow>(Module.gxn<string>(1803960820u), CanvasManager.Layer.COMMON_SYSTEM); 
        //返ってきたPrefabに初期値としてコンテキストを渡している
        termViewWindow.action = buttonAction;
        return termViewWindow;
    }

    private void Awake()
    {
        m_YesButton.onClick.AddListener(OnClickYes);
        m_NoButton.onClick.AddListener(OnClickNo);
    }

    private void OnClickYes()
    {
        if (currentPage == 0)
        {
            Close(true);
            return;
        }
        m_Msg.text = pageText[0];  //1ページ目
        // In Unity's `ScrollRect`, a normalized vertical position of 0 is the bottom of the
        // content.
        m_Scroll.verticalNormalizedPosition = 0f;
        m_YesButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.CM_BTN_DECISION);
        m_NoButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.TERM_UNDER);
        // XOR with 1 turns page 1 back into 0.
        currentPage ^= 1;
        action(false);
    }

    private void OnClickNo()
    {
        if (currentPage == 0)
        {
            m_Msg.text = pageText[1];
            m_Scroll.verticalNormalizedPosition = 0f;
            m_YesButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.TERM_AGREE2);
            m_NoButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.CM_BTN_DECISION);
            // Converting to bool, negating and converting back turns 0 into 1.
            currentPage = Convert.ToByte(!Convert.ToBoolean(currentPage));
            action(false);
            return;
        }
        Close(true);
    }

    public override bool OnBackKey()
    {
        this.Close(true);
        return true;
    }

    private void Close(bool actionParam)
    { 
        // The callback runs before the object is destroyed, so the owner learns of the close while
        // the panel still exists.
        action(actionParam);
        UnityEngine.Object.Destroy(this.gameObject);
    }

    public void SetMsgLabel(string title, string msg)
    {
        m_TitleLabel.text = title;
        m_Msg.text = msg;
    }

    public void SetButtonLabel(string yesButtonStr, string noButtonStr)
    { 
        this.m_YesButtonLabel.text = yesButtonStr;
        this.m_NoButtonLabel.text = noButtonStr;
    }
}
