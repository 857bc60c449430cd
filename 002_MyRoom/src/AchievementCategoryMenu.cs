/*
 * Shows the achievement categories as scrollable bars, with categories that hold unclaimed cleared
 * rewards placed first, and lets the player open a category, claim every reward at once, read a
 * help book or close the menu. Awake fills the labels, decides whether the help and Google buttons
 * remain, routes bar clicks and builds the first focus set; Start then waits for
 * AchievementManager.ListUpdate before it sets the get-all button and builds the bars. Opening a
 * category, the help book or the claim flow hides this object, and a callback shows it again and
 * then rebuilds from a server refresh or from data already held. Focus links are rebuilt after
 * every bar rebuild because they point at the first and last bars.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class AchievementCategoryMenu : UiPanelControl
{
    [SerializeField] UILabel m_TitleLabel;
    [SerializeField] UILabel m_CloseButtonLabel;
    [SerializeField] GameObject m_GoogleAchieveButton;
    [SerializeField] ScrollBarPanel_lambda m_ScrollBarPanel;
    [SerializeField] UILabel m_GetButtonLabel;
    [SerializeField] GameObject m_helpBookButton;

    /// <summary>
    /// Stays null unless this window's content invite entry exists, is enabled and its help book id
    /// is found; while null the help button is hidden and OnClickHelpBook returns at once.
    /// </summary>
    HelpBookElement helpBookElement;

    /// <summary>
    /// Name of the last category opened; CreateBar compares each bar's name with it so the same bar
    /// is marked again after a rebuild.
    /// </summary>
    string m_SelectCategoryName = string.Empty;

    /// <summary>
    /// Bars currently shown, in display order; DeleteBar empties it and UpdateLinks reads its first
    /// and last entries.
    /// </summary>
    List<AchievementCategoryBar> m_BarList;
    GameObject m_BarPrefab;

    /// <summary>
    /// Kept in a field so OnDestroy can remove the same delegate it added; it stays null when
    /// Google Plus is disabled.
    /// </summary>
    GooglePlayGameServicesUtil.GooglePlusSignInHandler m_GooglePlusSignInHandler;
    UIFocusableComponent m_FocusCom;

    // 生成時処理
    public static AchievementCategoryMenu Create()
    {
        // Instantiates the menu prefab under the UI root and returns its component, so Awake has
        // already run by the time the caller receives it.
        AchievementCategoryMenu menu = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "UI/HamBattle/Achievement/AchievementCategoryMenu/AchievementCategoryMenu").GetComponent<AchievementCategoryMenu>();
        return menu;
    }

    // GetButtonの更新
    private void UpdateAllGetButton()
    {
        //新規で報酬があり、スポーツ専用サーバでないならGetボタンの表示をオンにする。
        if (IsAllGetButton())
        {
            // The collider sits on the label's parent, which is the button itself; UpdateLinks
            // later reads this collider's enabled state to decide whether the Exit button links to
            // it.
            m_GetButtonLabel.color = Color.white;
            m_GetButtonLabel.transform.parent.GetComponent<Collider>().enabled = true;
        }
        else
        {
            //それ以外は表示をオフにする。
            m_GetButtonLabel.color = Color.gray;
            m_GetButtonLabel.transform.parent.GetComponent<Collider>().enabled = false;
        }
    }

    protected override void Awake()
    {
        base.Awake();
        //上部のUIを非表示にする
        UIManager.MainUIVisible = false;
        // Loaded once here and reused for every bar CreateBar instantiates.
        m_BarPrefab = Resources.Load("UI/HamBattle/Achievement/AchievementCategoryMenu/AchievementCategoryBar") as GameObject;
        m_BarList = new List<AchievementCategoryBar>();
        m_TitleLabel.text = StringTable.GetStringTable(StringTable.TableData.ACHIEVEMENT_CATEGORY_TITLE);
        m_CloseButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.ACHIEVEMENT_CATEGORY_CLOSE);
        m_GetButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.ACHIEVEMENT_CATEGORY_GET_ALL);

        ContentInviteElement? element = GlobalResources.GLOBAL_RESOURCES.contentInviteData.Find(UiWindowNameEnum.AchievementCategoryMenu);
        if (element.HasValue)
        {
            if (element.Value.isEnable)
            {
                helpBookElement = GlobalResources.GLOBAL_RESOURCES.helpBookData.find(element.Value.help_book_id);
            }
        }

        if (helpBookElement == null)
        {
            m_helpBookButton.SetActive(false);
        }

        // When Google Plus is off the button is destroyed, and once it is gone Unity's equality
        // treats the reference as null, so UpdateActiveGoogleAchieveButton and GetFocusObjList
        // skip it.
        if (GameSystemBase.IsEnableGooglePlus)
        {
            UpdateActiveGoogleAchieveButton();

            m_GooglePlusSignInHandler = (bool result) => {
                UpdateActiveGoogleAchieveButton();
            };

            GooglePlayGameServicesUtil.googlePlusSignInEvent += m_GooglePlusSignInHandler;
        }
        else
        {
            Destroy(m_GoogleAchieveButton);
        }

        // Every bar click goes through ClickBar; the AchievementResult it returns is dropped here.
        m_ScrollBarPanel.BarClickFunc = (scrollBar) =>
        {
            ClickBar(scrollBar);
        };

        // m_BarList is still empty at this point, so the first focus set holds only the buttons;
        // the bars join it later through UpdateLinks.
        SetFocus();
    }

    // アチーブメント情報の更新
    private IEnumerator Start()
    {
        // Bars are built only after the list update has finished, so IsReward and the new flags
        // read fresh data rather than an empty list.
        yield return StartCoroutine(AchievementManager.m_inst.ListUpdate());
        UpdateAllGetButton();
        CreateBar();
    }

    /// <summary>
    /// Same sequence as Start, run again after something may have changed on the server, such as a
    /// category window closing with OK or a claim finishing.
    /// </summary>
    private IEnumerator InfoUpdate()
    {
        yield return StartCoroutine(AchievementManager.m_inst.ListUpdate());
        UpdateAllGetButton();
        CreateBar();
    }

    //GetButtonの表示フラグの取得
    private bool IsAllGetButton()
    {
        // Returns true only when server info is present, the server group is neither a sport nor a
        // WvW group, and at least one category holds a cleared achievement whose reward is not yet
        // gained; the loop stops at the first such category.
        if (ServerInfo.currentServerInfo != null)
        {
            if (!GameConstants.IsSportServer(ServerInfo.currentServerInfo.serverGroupNo)
             && !GameConstants.IsWvWServer(ServerInfo.currentServerInfo.serverGroupNo))
            {
                string[] names = GlobalResources.GLOBAL_RESOURCES.achievementData.AllCategoryNames;
                foreach (var name in names)
                {
                    if (IsReward(AchievementManager.m_inst.GetAchievementInfoList(name)))
                    {
                        return true;
                    }
                }

                return false;
            }
        }
        return false;
    }

    //Barの生成
    private void CreateBar()
    {
        //バーの初期化
        DeleteBar();

        //カテゴリ名配列
        string[] names = GlobalResources.GLOBAL_RESOURCES.achievementData.AllCategoryNames;

        //報酬なしのカテゴリ名リストを格納する
        List<string> key_list = new List<string>();

        // Two passes keep the order of AllCategoryNames inside each group: categories with
        // unclaimed rewards are created at once, and the rest are deferred to key_list. For names
        // A, B, C where only C has an unclaimed reward, the bars appear as C, A, B. Categories
        // whose info list is null get no bar at all.
        foreach (var category_name in names)
        {
            if (AchievementManager.m_inst.GetAchievementInfoList(category_name) == null)
            {
                continue;
            }

            if (IsReward(AchievementManager.m_inst.GetAchievementInfoList(category_name)))
            {
                //報酬ありのカテゴリは先頭に並べる
                var rewardBar = CommonApiBase.CreatePreUI(m_BarPrefab, m_ScrollBarPanel.BarRoot.transform).GetComponent<AchievementCategoryBar>();
                rewardBar.CategoryName = category_name;
                // A bar counts as new while its name is still in the manager's newCategoryList.
                rewardBar.NewFlag = AchievementManager.m_inst.newCategoryList.Contains(category_name);
                rewardBar.RewardFlag = true;
                m_ScrollBarPanel.AddBar(rewardBar.gameObject);
                m_BarList.Add(rewardBar);

                if (category_name == m_SelectCategoryName)
                {
                    rewardBar.BackColorCheck(category_name);
                }
            }
            else
            {
                key_list.Add(category_name);
            }
        }

        //リストの内容を使ってバーを作成
        for (int i = 0; i < key_list.Count; i++)
        {
            var bar = CommonApiBase.CreatePreUI(m_BarPrefab, m_ScrollBarPanel.BarRoot.transform).GetComponent<AchievementCategoryBar>();
            bar.CategoryName = key_list[i];
            bar.NewFlag = AchievementManager.m_inst.newCategoryList.Contains(key_list[i]);
            bar.RewardFlag = false;
            m_ScrollBarPanel.AddBar(bar.gameObject);
            m_BarList.Add(bar);

            if (key_list[i] == m_SelectCategoryName)
            {
                bar.BackColorCheck(key_list[i]);
            }
        }

        //表示位置の一番上に戻す
        m_ScrollBarPanel.ScrollReset();

        UpdateLinks();
    }

    //バーの削除
    private void DeleteBar()
    {
        if (m_BarList != null)
        {
            for (int i = 0; i < m_BarList.Count; i++)
            {
                // DestroyImmediate removes the old bars at once, so the new bars CreateBar adds in
                // the same frame do not sit beside them under BarRoot.
                DestroyImmediate(m_BarList[i].gameObject);
            }

            m_BarList.Clear();
        }
    }

    //カテゴリ選択時の挙動
    private AchievementResult ClickBar(GameObject obj)
    {
        AchievementCategoryBar bar = obj.GetComponent<AchievementCategoryBar>();

        // Every bar receives the clicked category's name, so its background is updated against the
        // selection.
        foreach (var cat in m_BarList)
        {
            cat.BackColorCheck(bar.CategoryName);
        }

        if (bar.NewFlag == true)
        {
            // Only the manager's list changes here; the bar's own NewFlag is left as it is until
            // the next CreateBar reads the list again.
            AchievementManager.m_inst.newCategoryList.Remove(bar.CategoryName);
        }
        return SelectExec(bar.CategoryName);
    }

    public AchievementResult SelectExec(string cat_name)
    {
        // Stored before the menu is hidden, so whichever callback rebuilds the bars marks this
        // category again.
        m_SelectCategoryName = cat_name;
        UpdateActiveGoogleAchieveButton();

        // The menu is hidden while the category window is open. OK reloads the list from the
        // server, Cancel (its back) rebuilds the bars from the data already held, and Close closes
        // this menu too.
        this.gameObject.SetActive(false);
        return AchievementResult.Create((GameConstants.WindowResult res) =>
        {
            if (res == GameConstants.WindowResult.OK)
            {
                this.gameObject.SetActive(true);
                UpdateActiveGoogleAchieveButton();
                StartCoroutine(InfoUpdate());
            }
            else if (res == GameConstants.WindowResult.Cancel)
            {
                this.gameObject.SetActive(true);
                UpdateActiveGoogleAchieveButton();
                UpdateAllGetButton();
                CreateBar();
            }
            else if (res == GameConstants.WindowResult.Close)
            {
                Close();
            }
        }, m_SelectCategoryName);
    }

    //newチェック
    private bool IsReward(List<AchievementManager.AchievementInfo> list)
    {
        if (list != null)
        {
            // Despite its name, this flag becomes true when any cleared achievement has clear info
            // whose reward is not gained. For a list of [cleared and gained, not cleared, cleared
            // and not gained] the result is true. A null or empty list, or cleared entries without
            // clear info, give false.
            bool no_new = false;

            //リストの要素数分ループ
            foreach (var achieve in list)
            {
                //クリアしているかどうか
                if (achieve.isClear == true)
                {
                    if (achieve.clearInfo.HasValue)
                    {
                        //報酬を獲得しているかどうか
                        if (achieve.clearInfo.Value.gained == false)
                        {
                            no_new = true;
                        }
                    }
                }
            }

            return no_new;
        }

        return false;
    }

    // カテゴリ選択画面でボタンがクリックされたときの処理
    public override void OnChildClick(GameObject component)
    {
        // Clicks are dispatched by the child GameObject's name, which must match the prefab's
        // object names exactly; any other name is ignored.
        string name = component.name;
        if (name != null)
        {
            if (name == "GetButton")
            {
                ClickGetButton();
            }
            else if (name == "Close")
            {
                Close();
            }
            else if (name == "HelpBook")
            {
                OnClickHelpBook();
            }
        }
    }

    private void OnClickHelpBook()
    {
        if (helpBookElement == null)
        {
            return;
        }

        // The menu is hidden while the help content is open, and the callback shows it again
        // whatever result it receives.
        gameObject.SetActive(false);

        var menu = HelpContentExec.Create(delegate (bool res)
        {
            gameObject.SetActive(true);
        }, helpBookElement);
    }

    // Getボタンが押されたときの処理
    private void ClickGetButton()
    {
        // The coroutine runs on GameSystem.inst because GetTask deactivates this object right
        // away, and a coroutine started on this object would stop when it became inactive.
        GameSystem.inst.StartCoroutine(GetTask());
    }

    IEnumerator GetTask()
    {
        // The menu stays hidden and a connecting dialog covers the screen until the server's
        // response arrives.
        this.gameObject.SetActive(false);
        CommonUtilBase.CreateConnectDialog();

        object response = CommonApi.AchieveGainAllStart((AchieveGainAllResponsePacket resPacket) =>
        {
            CommonUtilBase.DeleteConnectDialog();

            string message = "";

            // On success the message is built by appending one formatted line per gained item
            // found in itemData, skipping unknown item numbers, then one line for each reward
            // amount above zero. With gain_exp 0 and gain_money 500, only the money line is added.
            if (resPacket.result == ServerApiResult.GAMEAPIRESULT_OK)
            {
                foreach (var item in resPacket.gain_itemS)
                {
                    var element = GlobalResources.GLOBAL_RESOURCES.itemData.find(item.item_no);
                    if (element != null)
                    {
                        message = message + string.Format(StringTable.GetStringTable(StringTable.TableData.ACHIEVEMENT_GAIN_ITEM), element.jpName, item.item_amount);
                    }
                }

                if (0 < resPacket.gain_exp)
                {
                    message = message + string.Format(StringTable.GetStringTable(StringTable.TableData.ACHIEVEMENT_GAIN_EXP), resPacket.gain_exp);
                }

                if (0 < resPacket.gain_job_exp)
                {
                    message = message + string.Format(StringTable.GetStringTable(StringTable.TableData.ACHIEVEMENT_GAIN_JOB_EXP), resPacket.gain_job_exp);
                }

                if (0 < resPacket.gain_money)
                {
                    message = message + string.Format(StringTable.GetStringTable(StringTable.TableData.ACHIEVEMENT_GAIN_MONEY), resPacket.gain_money);
                }

                if (0 < resPacket.gain_shop_coin)
                {
                    message = message + string.Format(StringTable.GetStringTable(StringTable.TableData.ACHIEVEMENT_GAIN_SHOP_COIN), resPacket.gain_shop_coin);
                }

                if (0 < resPacket.gain_gacha_coin)
                {
                    message = message + string.Format(StringTable.GetStringTable(StringTable.TableData.ACHIEVEMENT_GAIN_GACHA_COIN), resPacket.gain_gacha_coin);
                }

                // Every new marker is cleared after a successful claim.
                AchievementManager.m_inst.newCategoryList.Clear();

                string note;
                // The note tells the player where the items went, depending on the inventory type
                // the server reports.
                if (resPacket.GainInventoryType == InventoryType.PRESENT)
                {
                    note = StringTable.GetStringTable(StringTable.TableData.ACHIEVEMENT_GAIN_ALL_PRESENT_NOTE);
                }
                else
                {
                    note = StringTable.GetStringTable(StringTable.TableData.ACHIEVEMENT_GAIN_ALL_INVENTORY_NOTE);
                }

                string title = StringTable.GetStringTable(StringTable.TableData.ACHIEVEMENT_GAIN_ALL_TITLE);
                AchieveAllGainResultMenu.Create(() =>
                {
                    // The object must be active again before StartCoroutine is called, because
                    // Unity will not start a coroutine on an inactive object.
                    this.gameObject.SetActive(true);
                    StartCoroutine(InfoUpdate());
                }, title, message, note);

                AchievementManager.m_inst.isGetItrem = true;
            }
            else
            {
                // Both handled failure results show an OK window whose callback reactivates the
                // menu and reloads the list, just as the success path does.
                if (resPacket.result == ServerApiResult.GAMEAPIRESULT_ALREADY_GAINED)
                {
                    OkWindowExec.Create((bool okRes) =>
                    {
                        this.gameObject.SetActive(true);
                        StartCoroutine(InfoUpdate());
                    }, StringTable.GetStringTable(StringTable.TableData.ACHIEVEMENT_GAIN_ALL_LIMIT_TITLE), StringTable.GetStringTable(StringTable.TableData.ACHIEVEMENT_GAIN_ALL_LIMIT_MESSAGE));
                }
                else if (resPacket.result == ServerApiResult.GAMEAPIRESULT_INVENTRY_STACK_OVERFLOW)
                {
                    OkWindowExec.Create((bool okRes) =>
                    {
                        this.gameObject.SetActive(true);
                        StartCoroutine(InfoUpdate());
                    }, StringTable.GetStringTable(StringTable.TableData.ACHIEVEMENT_GAIN_ALL_ITEM_LIMIT_TITLE), StringTable.GetStringTable(StringTable.TableData.ACHIEVEMENT_GAIN_ALL_ITEM_LIMIT_MESSAGE));
                }
            }
        }, false);

        yield return response;
    }

    // 戻るボタンが押されたときの処理
    public override void OnBackKey()
    {
        Close();
    }

    // 画面を閉じる処理
    private void Close()
    {
        // Close is reached from the Close button, the back key and a Close result from the
        // category window; the manager's data is cleared first, and the immediate destroy then
        // triggers OnDestroy.
        AchievementManager.m_inst.AllDelete();

        DestroyImmediate(this.gameObject);
    }

    /// <summary>
    /// Makes the Google button and its children match its parent's activeInHierarchy, returning
    /// early when the button was destroyed in Awake.
    /// </summary>
    private void UpdateActiveGoogleAchieveButton()
    {
        bool active;

        if (m_GoogleAchieveButton == null)
        {
            return;
        }

        active = m_GoogleAchieveButton.transform.parent.gameObject.activeInHierarchy;
        CommonUtilBase.SetActiveRecursively(m_GoogleAchieveButton, active);
    }

    void OnDestroy()
    {
        // The handler is only assigned when Google Plus is enabled, so the unsubscription runs
        // only in that case.
        if(m_GooglePlusSignInHandler != null)
        {
            GooglePlayGameServicesUtil.googlePlusSignInEvent -= m_GooglePlusSignInHandler;
        }
    }

    private void SetFocus()
    {
        //フォーカスの初期化
        m_FocusCom = UIFocusableComponent.CreateAndSetFocus(GetFocusObjList().ToArray(), UIFocusableComponent.OperationMode.HORIZONTAL, this.gameObject);
         m_FocusCom.disableDefaultLRMove = true;
    }

    //フォーカスリンクの更新
    private void UpdateLinks()
    {
        // The close button is set as the cancel target again on each rebuild.
        m_FocusCom.SetCancelButtonChange(m_CloseButtonLabel.transform.parent.gameObject);

        // The parts are replaced with the current bars and buttons, because the old bar objects
        // have just been destroyed.
        m_FocusCom.SetParts(GetFocusObjList(), true);

        // Earlier links are cleared first so they do not pile up across rebuilds or point at
        // destroyed bars.
        m_FocusCom.ResetItemLinkElem();

        GameObject objMyButton = m_GetButtonLabel.transform.parent.gameObject;
        GameObject objExitButton = m_CloseButtonLabel.transform.parent.gameObject;
        // The first and last bars in display order become the bar targets for both buttons.
        GameObject objFirstCategoryButton = m_BarList[0].gameObject;
        GameObject objLastClassButton = m_BarList[m_BarList.Count - 1].gameObject;

        // The collider state set by UpdateAllGetButton decides this: when the get-all button is
        // disabled, the Exit link passes null in its final slot, so focus cannot move from Exit to
        // it.
        bool isShowLinkUrl = objMyButton.GetComponent<Collider>().enabled;
        GameObject objLinkUrlButton = isShowLinkUrl ? objMyButton : null;

        List<UIFocusableItemLinkElem> elems = new List<UIFocusableItemLinkElem>();

        // Each link names a button and then its neighbors: the last bar, the first bar and, for
        // the get-all button, the Exit button; for Exit the last target is the get-all button, but
        // only when it is enabled.
        elems.Add(new UIFocusableItemLinkElem(objMyButton, objLastClassButton, objFirstCategoryButton, objExitButton, null));
        elems.Add(new UIFocusableItemLinkElem(objExitButton, objLastClassButton, objFirstCategoryButton, null, objLinkUrlButton));

        UIFocusableItemLinkElem[] itemLinks = elems.ToArray();
        for (int i = 0; i < itemLinks.Length; ++i)
        {
            m_FocusCom.AddItemLinkElem(itemLinks[i]);
        }
    }

    // フォーカスを当てるゲームオブジェクトリスト取得
    private List<GameObject> GetFocusObjList()
    {
        // The order is the bars in display order, then the get-all button, then the close button,
        // then the Google button if it still exists.
        List<GameObject> objlist = new List<GameObject>();

        foreach (AchievementCategoryBar categoryBar in m_BarList)
        {
            objlist.Add(categoryBar.gameObject);
        }

        objlist.Add(m_GetButtonLabel.transform.parent.gameObject);
        objlist.Add(m_CloseButtonLabel.transform.parent.gameObject);

        if (m_GoogleAchieveButton != null)
        {
            objlist.Add(m_GoogleAchieveButton);
        }

        return objlist;
    }
}
