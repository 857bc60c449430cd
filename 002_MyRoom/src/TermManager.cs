/*
 * Downloads the terms-of-use pages and then runs a small state machine of dialogs until the user
 * agrees. The `Init` coroutine fetches each page, switching to another language's URLs on failure,
 * and then initializes the starting selection state. `Calc` should be called repeatedly after
 * that. Each call asks the current state for the next one, and initializes any new state object
 * with the page texts and this manager. Dialog callbacks only set flags, so a state change takes
 * effect on the next `Calc`.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TermManager : MonoBehaviour
{
    public GameObject UIRootObj
    {
        get
        {
            // Caches the found object; if `Find` returns null, the search is repeated on the next
            // access.
            return uiRootObj ?? (uiRootObj = GameObject.Find(Module.gxo<string>(3310789000u)));
        }
    }

    private interface ITermState
    {
        bool isAgree();
        void Init(string[] _arg, TermManager manager);
        /// <summary>
        /// Returns `this` to stay in the state, or a new instance to move to another state.
        /// </summary>
        TermManager.ITermState Update();
    }

    private class SelectState : TermManager.ITermState
    {
        private UGUI.YesNoCancelDialog ynWnd;
        private bool bAgree;
        /// <summary>
        /// The value -1 means no button has been pressed yet, so `Update` keeps returning `this`.
        /// </summary>
        private UGUI.YesNoCancelDialog.Result sbState = unchecked((UGUI.YesNoCancelDialog.Result)(-1));
        private readonly string LABEL_TITLE = StringTable.GetStringTable(StringTable.TableData.TERM_ALART_TITLE);
        private readonly string LABEL_WINDOW = StringTable.GetStringTable(StringTable.TableData.TERM_ALART_TEXT);
        private readonly string LABEL_BUTTON = StringTable.GetStringTable(StringTable.TableData.BTN_TERMSOFUSE);
        private readonly string LABEL_YES_BUTTON = StringTable.GetStringTable(StringTable.TableData.TERM_READ);
        private readonly string LABEL_NO_BUTTON = StringTable.GetStringTable(StringTable.TableData.TERM_NOT_AGREE);

        public void Init(string[] _arg, TermManager manager)
        {
            this.ynWnd = UGUI.YesNoCancelDialog.Create(delegate (UGUI.YesNoCancelDialog.Result res)
            {
                this.sbState = res;
            }, this.LABEL_TITLE, this.LABEL_WINDOW, this.LABEL_YES_BUTTON, this.LABEL_BUTTON, this.LABEL_NO_BUTTON, UGUI.YesNoCancelDialog.Result.BUTTON2, UGUI.DialogBase.BackgroundType.Solid, UGUI.CanvasManager.Layer.COMMON_SYSTEM);
        }

        public TermManager.ITermState Update()
        {
            UGUI.YesNoCancelDialog.Result result = this.sbState;
            // `BUTTON0` marks agreement and stays in this state; because `sbState` is never reset,
            // every later call still agrees. `BUTTON1` opens the terms viewer, `BUTTON2` shows the
            // disagree notice, and any other value, including the initial -1, waits.
            if (result != UGUI.YesNoCancelDialog.Result.BUTTON0)
            {
                if (result == UGUI.YesNoCancelDialog.Result.BUTTON1)
                {
                    return new TermManager.ViewTermState();
                }
                if (result != UGUI.YesNoCancelDialog.Result.BUTTON2)
                {
                    return this;
                }
                return new TermManager.DisAgreeState();
            }
            else
            {
                this.bAgree = true;
            }
            return this;
        }

        public bool isAgree()
        {
            return this.bAgree;
        }
    }

    private class ViewTermState : TermManager.ITermState
    {
        private TermViewWindow termWnd;
        private bool bRes;
        private readonly string LABEL_TITLE = StringTable.GetStringTable(StringTable.TableData.TERM_ALART_TITLE);
        private readonly string LABEL_YES_BUTTON = StringTable.GetStringTable(StringTable.TableData.CM_BTN_DECISION);
        private readonly string LABEL_NO_BUTTON = StringTable.GetStringTable(StringTable.TableData.TERM_UNDER);


        public void Init(string[] _arg, TermManager manager)
        {
            // The viewer calls back with false when it flips a page and with true when it closes,
            // so only closing returns to a fresh selection dialog.
            this.termWnd = TermViewWindow.Create((bool res) => { this.bRes = res;});
            // Shows the first downloaded page initially, so `_arg` needs at least one entry.
            this.termWnd.SetMsgLabel(LABEL_TITLE, _arg[0]);
            this.termWnd.pageText = _arg;
            this.termWnd.SetButtonLabel(LABEL_YES_BUTTON, LABEL_NO_BUTTON);
        }

        public TermManager.ITermState Update()
        {
            if (bRes)
            {
                return new TermManager.SelectState();
            }
            return this;
        }

        public bool isAgree()
        {
            return false;
        }
    }

    private class DisAgreeState : TermManager.ITermState
    {
        private bool bRes;
        private readonly string LABEL_TITLE = StringTable.GetStringTable(StringTable.TableData.TERM_ALART_TITLE);
        private readonly string LABEL_BUTTON = StringTable.GetStringTable(StringTable.TableData.CM_BTN_OK);
        private readonly string LABEL_WINDOW = StringTable.GetStringTable(StringTable.TableData.TERM_NOT_AGREE_TEXT);

        public void Init(string[] _arg, TermManager manager)
        {
            // The message box runs as a coroutine on the manager because the state is not a
            // component; confirming it leads back to a new `SelectState`, which re-creates the
            // choice dialog.
            manager.StartCoroutine(CommonApiBase.MessageBoxTask(()=> {this.bRes = true;}, this.LABEL_TITLE, this.LABEL_WINDOW, this.LABEL_BUTTON, false, manager.UIRootObj, null, true));
        }

        public TermManager.ITermState Update()
        {
            if (bRes)
            {
                return new TermManager.SelectState();
            }
            return this;
        }

        public bool isAgree()
        {
            return false;
        }
    }

    [System.Diagnostics.DebuggerHiddenAttribute()]
    public IEnumerator Init()
    {
        string[] termStart;
        // Gets one URL per page, requested in the current language.
        termStart = GameConstants.GetTermURL(StringTable.languageType, StringTable.languageType, GameSystemBase.isUnderReview);
        this.termStr = new string[PAGE_MAX];
        for (int i = 0; i < this.PAGE_MAX; i++)
        {
            string wwwError = null;
            // Allows at most two requests per page: the first one and one fallback.
            int retryCount = 2;
            while (true)
            {
                Hashtable hashtable = new Hashtable();
                hashtable.Add(Module.gxl<string>(3108126034u), Module.gxl<string>(3573592005u));
                yield return WWWUtil.HttpRequestWithRetryTask((text, error, status) =>
                {
                    this.termStr[i] = text;
                    wwwError = error;
                }, termStart[i], hashtable);
                // A page counts as loaded only if the text is non-empty and no error was reported.
                if (!string.IsNullOrEmpty(this.termStr[i]) && string.IsNullOrEmpty(wwwError))
                {
                    break;
                }

                LanguageType languageType = StringTable.languageType;
                // On the first failure `retryCount` is 2. Chinese, Traditional Chinese and
                // Japanese then fall back to English, and every other language falls back to
                // Japanese. On the second failure the current language is kept, and the loop ends
                // with whatever text the callback stored.
                if (retryCount > 1)
                {
                    if (StringTable.languageType == LanguageType.TraditionalChinese
                        || StringTable.languageType == LanguageType.Chinese
                        || StringTable.languageType == LanguageType.Japanese)
                    {
                        languageType = LanguageType.English;
                    }
                    else
                    {
                        languageType = LanguageType.Japanese;
                    }
                }
                // The rebuilt URL list replaces `termStart`, so later pages are also fetched from
                // it. For example, if page 0 fails for a Japanese user, page 1 is requested from
                // the English list.
                termStart = GameConstants.GetTermURL(languageType, StringTable.languageType, GameSystemBase.isUnderReview);
                retryCount--;
                if (retryCount <= 0)
                {
                    break;
                }
            }
        }

        currentState.Init(this.termStr, this);
        // Recording the started state keeps the first `Calc` from initializing it a second time.
        oldState = currentState;
    }

    public void Calc()
    {
        // A state that returns itself is not initialized again; only a new instance is.
        this.currentState = this.currentState.Update();
        if (this.oldState != this.currentState)
        {
            this.currentState.Init(this.termStr, this);
            this.oldState = this.currentState;
        }
        this.isAgree = this.currentState.isAgree();
    }

    private TermManager.ITermState oldState;
    /// <summary>
    /// The flow always begins at the agree/read/disagree choice.
    /// </summary>
    private TermManager.ITermState currentState = new TermManager.SelectState();

    public bool isAgree;

    private readonly int PAGE_MAX = GameConstants.TERM_PAGE_MAX;
    private string[] termStr;

    private GameObject uiRootObj;
}
