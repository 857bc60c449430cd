/*
 * Shows an emotion list window that pages through the emotions the player may see, ten bars at a
 * time, with a detail pane for the selected one and buttons for shortcut registration, help and
 * closing. Awake builds a fixed pool of ten bar objects and the gamepad focus graph. The coroutine
 * Start then waits for the static release check, fetches the player's cleared quests, filters the
 * global emotion table and fills page one. Page changes, clicks and focus moves all feed the
 * selected element through DetailUpdate. UpdateBar reads that element to keep its highlight and
 * the focus links right across pages.
 */
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class EmotionMenuExec : UiPanelControl 
{

    [SerializeField]
    private UILabel m_LeftTitleLabel = default;

    [SerializeField]
    private UILabel m_RightTitleLabel = default;

    [SerializeField]
    private UILabel m_CloseButtonLabel = default;

    [SerializeField]
    private UILabel m_ShortcutButtonLabel = default;

    [SerializeField]
    private UILabel m_EmoShortCutButtonLabel = default;

    [SerializeField]
    private ScrollBarPanel_lambda m_ScrollBarPanel;

    [SerializeField]
    private BarPageControl m_BarPageCtrl;

    [SerializeField]
    private UILabel m_EmotionNameLabel = default;

    [SerializeField]
    private UISprite m_EmotionTexture = default;

    [SerializeField]
    private ItemDescPanel m_DescPanel = default;

    [SerializeField]
    UnityEngine.GameObject m_helpBookButton = default;

    /// <summary>
    /// Emotions left after filtering in Start, in table order. UpdateBar slices this array into
    /// pages of MAX_BAR_COUNT.
    /// </summary>
    EmotionElement[] m_EmotionEleArray;

    /// <summary>
    /// バーのリスト
    /// </summary>
    private List<EmotionBar> m_BarList;

    /// <summary>
    /// バーのプレハブ
    /// </summary>
    private GameObject m_BarPrefab;

    /// <summary>
    /// 選択中のバー
    /// </summary>
    private EmotionBar m_SelectBar;

    /// <summary>
    /// 選択中の要素
    /// </summary>
    private EmotionElement m_SelectElement;

    /// <summary>
    /// クエストクリア判定リスト
    /// </summary>
    private HashSet<int> m_QuestClearNoList;

    /// <summary>
    /// 管理Forcus
    /// </summary>
    private UIFocusableComponent m_FocusCom;

    /// <summary>自分がなにでありたいのか(移動後の戻り先)を受け取る.</summary>
    private Action<GameConstants.WindowResult> m_Result;

    /// <summary>
    /// 使い方動画用のElement
    /// </summary>
    HelpBookElement helpBookElement;

    /// <summary>
    /// シートを変更する為のボタンリスト
    /// </summary>
    List<GameObject> bar_pagectrl_list;

    /// <summary>
    /// エモーションリリースチェック
    /// </summary>
    private static bool isCheckdEmotionRelease
    {
        // Static, so one result is shared by every instance of the window. It is false until
        // EmotionReleaseCheckTask finishes, and Start blocks on it.
        get;
        set;
    }

    /// <summary>
    /// データ生成
    /// </summary>
    /// <returns>生成したオブジェクト</returns>
    public static EmotionMenuExec Create(Action<GameConstants.WindowResult> result)
    {
        // The callback is stored so the close paths can report ReplaceWindow to the caller before
        // the window destroys itself.
        var obj = CommonApiBase.CreateUi("UiPrefab/UiWindow/EmotionMenuUiWindow", "EmotionMenuUiWindowPanel");

        var panel = obj.GetComponent<EmotionMenuExec>();

        panel.m_Result = result;

        return panel;
    }

    /// <summary>
    /// 更新
    /// </summary>
    protected override void LateUpdate()
    {
        base.LateUpdate();

        // Focus is built in Awake, so this guard covers frames before that. It also makes the
        // method return early whenever CurAxis is not set.
        if (m_FocusCom == null)
        {
            return;
        }

        if (!m_FocusCom.CurAxis)
        {
            return;
        }

        // When the focused object is one of the pooled bars, it gets the highlight and its element
        // goes to the detail pane. The check runs each frame while CurAxis holds, so the pane
        // tracks navigation without a click.
        foreach (var bar in m_BarList)
        {
            if (m_FocusCom.selectedObject == bar.gameObject)
            {
                if (null != m_SelectBar)
                {
                    m_SelectBar.ChangeColor(false);
                }

                bar.ChangeColor(true);
                m_SelectBar = bar;
                DetailUpdate(bar.Element);
            }
        }
    }

    /// <summary>
    /// 起動時処理
    /// </summary>
    protected override void Awake()
    {
        // The main UI stays hidden while this window is open. OnChildClick's close branch and
        // OnBackKey turn it back on.
        UIManager.MainUIVisible = false;
        base.Awake();
        
        m_BarList = new List<EmotionBar>();
        // Each pooled bar is built from this prefab in CreateBar, so it must be loaded before that
        // call.
        m_BarPrefab = (GameObject)Resources.Load(Module.gxp<string>(2983333350u));

        m_QuestClearNoList = new HashSet<int>();
        {
            // STF対応
            m_LeftTitleLabel.text = StringTable.GetStringTable(StringTable.TableData.EMOTION_MENU_TITLE);
            m_RightTitleLabel.text = StringTable.GetStringTable(StringTable.TableData.EMOTION_MENU_BUY_TITLE);
            m_CloseButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.EMOTION_MENU_CLOSE);

            m_ShortcutButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.EMOTION_MENU_SHORT_CUT);
            m_EmoShortCutButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.EMOTION_MENU_EMOTION_SHORT_CUT);

            // The help button stays visible only if three things hold: an invite entry exists for
            // this window, the entry is enabled, and its help book id resolves to a
            // HelpBookElement. Otherwise helpBookElement stays null and the button is hidden.
            ContentInviteElement? contentInviteElement = GlobalResources.GLOBAL_RESOURCES.contentInviteData.Find(UiWindowNameEnum.EmotionMenuExec);

            if (contentInviteElement != null)
            {
                ContentInviteElement cie = contentInviteElement.Value;

                if (cie.isEnable)
                {
                    helpBookElement = GlobalResources.GLOBAL_RESOURCES.helpBookData.find(cie.help_book_id);
                }
            }

            if(helpBookElement == null)
            {
                m_helpBookButton.SetActive(false);
            }
        }

        // バーを作る
        CreateBar();
        // Any page change redraws the bars from the new page and resets the scroll.
        m_BarPageCtrl.UpdateFunc = (page) => { UpdateBar(true); };

        m_ScrollBarPanel.BarClickFunc = (bar) => { ClickBar(bar, true); };

        // SetFocus must come after CreateBar, because it indexes m_BarList[0] and the last bar.
        SetFocus();
    }

    /// <summary>
    /// 最初のフレーム更新の直前に呼ばれます
    /// </summary>
    IEnumerator Start()
    {
        // The connect dialog stays up until the end of Start, covering the release wait, the quest
        // request and the list build.
        CommonUtilBase.CreateConnectDialog();

        // エモーションリリースチェックの完了を待つ
        if (!isCheckdEmotionRelease)
        {
            // Start suspends here until EmotionReleaseCheckTask has finished.
            yield return new WaitUntil(() => isCheckdEmotionRelease);
        }

        // クリア済みクエストを取得
        yield return CommonApi.QuestClearListStart(arg1 =>
        {
            // Cleared quests are recorded only on an OK result. On failure the set stays empty, so
            // any emotion with a nonzero clear_quest is filtered out below.
            if (arg1.result == ServerApiResult.GAMEAPIRESULT_OK)
            {
                var infoS = arg1.infoS;
                for (int count = 0; count < infoS.Length; ++count)
                {
                    QuestClearInfo info = infoS[count];
                    m_QuestClearNoList.Add(info.quest_id);
                }
            }
        });

        EmotionElement[] elements = GlobalResources.GLOBAL_RESOURCES.emotionData.elements;

        List<EmotionElement> ele_list = new List<EmotionElement>();

        ConstElement ce = GlobalResources.GLOBAL_RESOURCES.constData.Find(Module.gxm<string>(562928696u));
        // If the constant entry is missing, the value -1 is used, which in practice matches no
        // emotion_no.
        int lv_gap = ce != null ? int.Parse(ce.value[0]) : -1;

        foreach (EmotionElement ee in elements)
        {
            // In debug emotion mode, or for the one emotion whose number equals lv_gap, every
            // entry is kept. Otherwise an entry is kept only if it is released and its clear_quest
            // is 0 or is in the cleared set. For example, release true with clear_quest 5 is shown
            // only after quest 5 is cleared.
            if (!GlobalResources.GLOBAL_RESOURCES.emotionData.IsDebugEmotionMode && lv_gap != ee.emotion_no)
            {
                if (!ee.release)
                {
                    continue;
                }

                if (ee.clear_quest != 0 && !m_QuestClearNoList.Contains(ee.clear_quest))
                {
                    continue;
                }
            }

            ele_list.Add(ee);
        }

        m_EmotionEleArray = ele_list.ToArray();
        
        // The page count comes from the filtered length, so pages never include hidden emotions.
        m_BarPageCtrl.CalcMaxPage(m_EmotionEleArray.Length, MAX_BAR_COUNT);
        m_BarPageCtrl.NowPage = 1;

        // バーを更新する
        UpdateBar(true);

        // With no visible emotions every bar is inactive, so nothing is selected and
        // m_SelectElement stays null.
        if (m_BarList.Count > 0)
        {
            // 先頭のバーを選択状態に変更する
            ClickBar(m_BarList[0].gameObject, false);
            // ボタンにフォーカスをわたす
            m_FocusCom.SelectObject(m_BarList[0].gameObject, false);
        }

        CommonUtilBase.DeleteConnectDialog();
    }

    /// <summary>
    /// 最大バー数
    /// </summary>
    private readonly int MAX_BAR_COUNT = 10;

    /// <summary>
    /// バーを作る
    /// </summary>
    private void CreateBar()
    {
        // The ten bars are created once and reused for every page. They start inactive, and
        // UpdateBar activates only those with an element to show.
        EmotionBar bar = null;

        int count = 0;
        while (count < MAX_BAR_COUNT)
        {
            // バーを生成し、リストに加える
            bar = CommonApiBase.CreatePreUI(m_BarPrefab, m_ScrollBarPanel.BarRoot.transform).GetComponent<EmotionBar>();
            UIDragPanelContents drag = bar.gameObject.GetComponent<UIDragPanelContents>();
            drag.draggablePanel = m_ScrollBarPanel.draggablePanel;
            // Reposition is called after each instantiation so the grid lays out the new child
            // before the next one is added.
            m_ScrollBarPanel.BarRoot.Reposition();

            m_ScrollBarPanel.AddBar(bar.gameObject);
            bar.gameObject.SetActive(false);
            m_BarList.Add(bar);
            count++;
        }
    }

    /// <summary>
    /// バーを更新
    /// </summary>
    /// <remarks>
    /// ページコントローラを使って表示しているバーを更新する
    /// </remarks>
    private void UpdateBar(bool isScrollReset)
    {
        var shortcut_info = ShortCutManager.m_inst.myCharaShortcut;
        
        // Page numbers start at 1. Page 2 starts at index 10, and with 23 emotions page 3 shows
        // indices 20–22 on bars 0–2 while bars 3–9 are hidden.
        int i_start = (m_BarPageCtrl.NowPage - 1) * MAX_BAR_COUNT;
        // This stays -1 unless the previously selected element falls on the current page. It then
        // holds that bar's slot, which is used for the focus links below.
        int nCount = -1;
        for (int k = 0; k < MAX_BAR_COUNT; k++)
        {
            int i = i_start + k;
            if (i < m_EmotionEleArray.Length)
            {
                m_BarList[k].gameObject.SetActive(true);
                m_BarList[k].Element = m_EmotionEleArray[i];
                // Shortcut state is read again on every refresh, so bars show registrations made
                // in ShortCutRegistExec once it returns here.
                m_BarList[k].IsShortcutRegist = shortcut_info.IsShortCut(m_EmotionEleArray[i]);

                // Selection is matched by emotion_no rather than by bar. The highlight follows the
                // element when it moves to a different slot or page.
                if (m_SelectElement != null &&
                    m_SelectElement.emotion_no == m_EmotionEleArray[i].emotion_no)
                {
                    m_BarList[k].ChangeColor(true);

                    nCount = k;
                }
                else
                {
                    m_BarList[k].ChangeColor(false);
                }
                
            }
            else
            {
                m_BarList[k].gameObject.SetActive(false);
            }
        }

        if (isScrollReset)
        {
            m_ScrollBarPanel.ScrollReset();
        }

        //  以前に選択してた要素が更新後にあれば、ページ切り替えからのリンク先をそのバーにする
        if (null != m_FocusCom && 0 <= nCount && bar_pagectrl_list != null)
        {
            GameObject selectedObj = m_BarList[nCount].gameObject;
            m_FocusCom.UpdateItemLinkElem(bar_pagectrl_list[0], UIFocusableComponent.PadInputDir.LEFT, selectedObj);
            m_FocusCom.UpdateItemLinkElem(bar_pagectrl_list[1], UIFocusableComponent.PadInputDir.LEFT, selectedObj);
            m_FocusCom.UpdateItemLinkElem(bar_pagectrl_list[2], UIFocusableComponent.PadInputDir.LEFT, selectedObj);
        }
    }

    /// <summary>
    /// バークリック時のアクション関数
    /// </summary>
    private void ClickBar(GameObject obj, bool isButtonFocus)
    {
        // Also called from Start with the first bar, and from the scroll panel's click callback
        // set in Awake.
        EmotionBar emo_bar = obj.GetComponent<EmotionBar>();

        // 以前選んでいたバーの選択を解除
        if (null != m_SelectBar)
        {
            m_SelectBar.ChangeColor(false);
        }

        // バーを選択状態に変更
        emo_bar.ChangeColor(true);
        m_SelectBar = emo_bar;

        // 詳細を更新
        DetailUpdate(emo_bar.Element);

        if (m_FocusCom != null)
        {
            // A real click moves focus to the shortcut button, the parent of its label. The
            // initial selection in Start passes false and focuses the bar instead.
            if (isButtonFocus)
            {
                m_FocusCom.SelectObject(m_ShortcutButtonLabel.transform.parent.gameObject, false);
            }
        }
    }

    /// <summary>
    /// 詳細部を更新
    /// </summary>
    public void DetailUpdate(EmotionElement ele)
    {
        // UpdateBar reads m_SelectElement to re-highlight across pages, and the shortcut buttons
        // pass it to ShortCutRegistExec. Any caller of this method changes both.
        m_SelectElement = ele;

        // スキル名
        m_EmotionNameLabel.text = ele.emotion_name;

        // アイコン
        m_EmotionTexture.atlas = AtlasResources.inst.emotion_atlas1;
        m_EmotionTexture.spriteName = ele.iconPath;

        // 説明文
        m_DescPanel.DescText = ele.emotion_Description;
    }

    /// <summary>
    /// 子のボタンが押された時の処理
    /// </summary>
    /// <param name="component">button</param>
    public override void OnChildClick(GameObject component)
    {
        // Buttons are told apart by their GameObject name, compared against keys resolved through
        // Module.
        string name = component.name;
        if (name != null)
        {
            // ショートカット遷移
            if (name.Equals(Module.gxm<string>(2601506255u)))
            {
                // The two shortcut branches differ only in the ShortcutMode passed. Each hides
                // this window while the registration screen is open. The callback shows it again
                // and refreshes the bars without resetting the scroll, so the page and position
                // are kept.
                ShortCutRegistExec.Create<EmotionElement>((res) =>
                {
                    // メニューのGameObjectを表示
                    gameObject.SetActive(true);
                    UpdateBar(false);

                }, m_SelectElement, ShortcutKind.Emotion, ShortcutMode.Normal);

                gameObject.SetActive(false);
            }
            else if (name.Equals(Module.gxn<string>(770542156u)))
            {
                ShortCutRegistExec.Create<EmotionElement>((res) =>
                {
                    // メニューのGameObjectを表示
                    gameObject.SetActive(true);
                    UpdateBar(false);

                }, m_SelectElement, ShortcutKind.Emotion, ShortcutMode.Emotion);

                gameObject.SetActive(false);
            }
            else if (name.Equals(Module.gxl<string>(823479523u)))
            {
                // Same close sequence as OnBackKey: restore the main UI, notify the creator, then
                // destroy this window.
                UIManager.MainUIVisible = true;
                this.m_Result(GameConstants.WindowResult.ReplaceWindow);  //呼び出し
                Destroy(gameObject);
            }
            // 使い方
            else if (name.Equals(Module.gxn<string>(4153773492u)))
            {
                OnClickHelpBook();
            }
        }
    }

    /// <summary>
    /// 使い方をクリックした時の処理
    /// </summary>
    void OnClickHelpBook()
    {
        if(helpBookElement == null)
        {
            return;
        }

        // The window is hidden rather than destroyed, so its state survives. The help panel's
        // callback shows it again.
        gameObject.SetActive(false);

        var panel = HelpContentExec.Create(res => { gameObject.SetActive(true); }, helpBookElement);
    }

    /// <summary>
    /// Backキーを押した時の動作
    /// </summary>
    public override void OnBackKey()
    {
        // While an overlay panel exists, the back key is ignored here, leaving it to that overlay.
        if (OverlayUiPanelControl.isExist)
        {
            return;
        }

        UIManager.MainUIVisible = true;
        this.m_Result(GameConstants.WindowResult.ReplaceWindow);  //呼び出し
        Destroy(gameObject);
    }

    /// <summary>
    /// フォーカス用リストを作って、Focusしているオブジェクトに処理を戻す
    /// </summary>
    private void SetFocus()
    {
        // フォーカス用のリストに格納
        var _focusList = GetFocusObjList();

        // UIFocusableComponent作成
        m_FocusCom = UIFocusableComponent.CreateAndSetFocus(_focusList.ToArray(), UIFocusableComponent.OperationMode.NORMAL, gameObject);
        // Default left/right movement is turned off. Horizontal moves come only from the explicit
        // links added below.
        m_FocusCom.disableDefaultLRMove = true;

        // The close button is registered with SetCancelButtonChange.
        m_FocusCom.SetCancelButtonChange(m_CloseButtonLabel.transform.parent.gameObject);

        // とばしたい対象が後に並んでいるのでLRで飛ばす必要がある
        m_FocusCom.defaultMoveIgnoreCond = (_selobj) => { return m_BarList.Count <= _focusList.IndexOf(_selobj); };

        // From here on the links cover the close button, the two shortcut buttons, the first and
        // last bars and the three page-control objects. They index bar_pagectrl_list[0] to [2],
        // which GetFocusObjList filled just above.
        m_FocusCom.AddItemLinkElem(
            new UIFocusableItemLinkElem(
                m_CloseButtonLabel.transform.parent.gameObject,
                bar_pagectrl_list[0],
                m_BarList[0].gameObject,
                m_ShortcutButtonLabel.transform.parent.gameObject,
                m_EmoShortCutButtonLabel.transform.parent.gameObject
                )
            );

        m_FocusCom.AddItemLinkElem(
            new UIFocusableItemLinkElem(
                m_ShortcutButtonLabel.transform.parent.gameObject,
                null,
                null,
                m_EmoShortCutButtonLabel.transform.parent.gameObject,
                m_CloseButtonLabel.transform.parent.gameObject
                )
            );

        m_FocusCom.AddItemLinkElem(
            new UIFocusableItemLinkElem(
                m_EmoShortCutButtonLabel.transform.parent.gameObject,
                null,
                null,
                m_CloseButtonLabel.transform.parent.gameObject,
                m_ShortcutButtonLabel.transform.parent.gameObject
                )
            );

        m_FocusCom.AddItemLinkElem(
            new UIFocusableItemLinkElem(
                m_BarList[0].gameObject,
                m_CloseButtonLabel.transform.parent.gameObject,
                null,
                null,
                null
                )
            );

        // The last pooled bar is used even when it is inactive on a short final page.
        var selObj = m_BarList[m_BarList.Count - 1].gameObject;
        //最後のBarから次のバーのページで下に移動が有効
        m_FocusCom.AddItemLinkElem(
            new UIFocusableItemLinkElem(
                selObj,
                null,
                bar_pagectrl_list[0],
                null,
                null
                )
            );
        // The page-control objects are chained to one another, to the last bar, to the close
        // button and, for the third, to the shortcut button. UpdateBar later retargets their LEFT
        // link to the selected bar.
        m_FocusCom.AddItemLinkElem(
            new UIFocusableItemLinkElem(
                bar_pagectrl_list[0],
                selObj,
                m_CloseButtonLabel.transform.parent.gameObject,
                bar_pagectrl_list[1],
                null
                )
            );
        //LR設定
        m_FocusCom.AddItemLinkElem(
            new UIFocusableItemLinkElem(
                bar_pagectrl_list[1],
                selObj,
                m_CloseButtonLabel.transform.parent.gameObject,
                bar_pagectrl_list[2],
                bar_pagectrl_list[0]
                )
            );
        //残りのLinkを設定
        m_FocusCom.AddItemLinkElem(
            new UIFocusableItemLinkElem(
                bar_pagectrl_list[2],
                selObj,
                m_CloseButtonLabel.transform.parent.gameObject,
                m_ShortcutButtonLabel.transform.parent.gameObject,
                bar_pagectrl_list[1]
                )
            );
    }

    /// <summary>
    /// フォーカス用リストを取得
    /// </summary>
    private List<GameObject> GetFocusObjList()
    {
        // The order of this list matters. The bars must come first so the index test in SetFocus
        // separates bars from everything else.
        var _focusList = new List<GameObject>();

        //スクロールビューはそのまま
        foreach (var b in m_BarList)
        {
            _focusList.Add(b.gameObject);
        }

        // ページ切り替えの追加
        bar_pagectrl_list = m_BarPageCtrl.GetFocusObjList();
        _focusList.AddRange(bar_pagectrl_list);

        //説明の追加
        _focusList.AddRange(m_DescPanel.GetFocusObjList());

        //ボタン追加
        _focusList.Add(m_CloseButtonLabel.transform.parent.gameObject);
        _focusList.Add(m_ShortcutButtonLabel.transform.parent.gameObject);
        _focusList.Add(m_EmoShortCutButtonLabel.transform.parent.gameObject);

        return _focusList;
    }

    /// <summary>
    /// エモーションリリースチェック
    /// </summary>
    public static IEnumerator EmotionReleaseCheckTask()
    {
        // The server check runs only when the constant entry exists and its first value parses to
        // 1. Otherwise the flag is set true at once and Start is not held up.
        ConstElement ce = GlobalResources.GLOBAL_RESOURCES.constData.Find(Module.gxm<string>(1281469246u));

        if (ce != null && int.Parse(ce.value[0]) == 1)
        {
            // The flag is cleared before the request, so a window opening meanwhile waits for it
            // to finish.
            isCheckdEmotionRelease = false;
            yield return CommonApi.AccountEmotionListRequestPacket(emotionId =>
            {
                // Each emotion id from the account list goes to the emotion data's IsReleaseCheck
                // before the flag is set.
                GlobalResources.GLOBAL_RESOURCES.emotionData.IsReleaseCheck(emotionId);
            });
        }

        // Start can only get past its wait once this line has run, so this task must run before or
        // alongside a window's Start.
        isCheckdEmotionRelease = true;
    }
}
