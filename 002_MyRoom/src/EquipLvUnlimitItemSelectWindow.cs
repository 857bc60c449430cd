/*
 * Lets the player pick an item that raises an equipment piece's level cap, then asks the server to
 * apply it. Create loads the window and Init hides the calling window. Init then builds one
 * selectable bar per owned item whose generalValue1 matches the chosen equipment's equipLv, and
 * links keyboard or pad focus across the bars, back button, description and OK button. Clicking a
 * bar moves the selection and refreshes the detail panel. OK runs a coroutine that may ask for
 * confirmation, calls the server, reports the outcome and, on success, closes and fires the stored
 * callback.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// The fields below are filled by Init, which Create calls right after loading the prefab, so
/// Create is the way to open this window.
/// </summary>
public class EquipLvUnlimitItemSelectWindow : UiPanelControl
{
    /// <summary>
    /// Supplies the candidate list, ctrl.Mane.LvUnlimitItemList, that CreateBar filters.
    /// </summary>
    private EquipSetPartsController ctrl;
    #region UI
    [SerializeField] private ItemDescPanel m_ItemDescPanel;
    [SerializeField] private DispItemBarBase m_DispItemBar;
    [SerializeField] private ScrollBarPanel_lambda m_ScrollBarPanel;

    [SerializeField] private UILabel m_LeftTitleLabel;
    [SerializeField] private UILabel m_RightTitleLabel;
    [SerializeField] private UILabel m_BackButtonLabel;
    [SerializeField] private UILabel m_MsgLabel;
    [SerializeField] private UILabel m_OKButtonLabel;
    #endregion //UI

    /// <summary>
    /// The equipment whose level cap is being raised: its equipLv decides which items qualify, and
    /// its itemUniqueNo is sent to the server.
    /// </summary>
    private InventoryListResponsePacket.Bag m_SelectEQItem;
    /// <summary>
    /// The highlighted bar; it stays null when no item qualifies, and then OK does nothing.
    /// </summary>
    private ItemBarBase m_SelectBar;
    private List<ItemBarBase> m_BarList;
    /// <summary>
    /// Hidden by Init and shown again both when the window is closed and after a successful
    /// release.
    /// </summary>
    private GameObject m_PreWindow;
    /// <summary>
    /// Gates the back key; it is false while ClickOK runs, so the window cannot close during the
    /// confirmation or the server call.
    /// </summary>
    private bool m_isBackKey;
    /// <summary>
    /// Invoked only after a successful release; Unity defers the preceding Destroy(gameObject) to
    /// the end of the frame, so the previous window is shown and this callback still runs.
    /// </summary>
    private System.Action m_Func;
    private UIFocusableComponent m_FocusCom;

    protected override void Awake()
    {
        // m_BarList is created empty below, so the first focus set holds only the back button,
        // description scroll bar and OK button; Init replaces it once the bars exist.
        base.Awake();

        //タイトルを書き込む
        SetText();

        //バー一覧を初期化しておく
        m_BarList = new List<ItemBarBase>();

        //フォーカスさせるものを登録
        m_FocusCom = UIFocusableComponent.CreateAndSetFocus(GetFocusObjList().ToArray(),
                                                            UIFocusableComponent.OperationMode.NORMAL, this.gameObject);

        //キャンセルキーを押されたときの動作を設定
        m_FocusCom.onCancelKeyAction = delegate ()
        {
            // The cancel key only moves focus onto the back button instead of closing the window.
            m_FocusCom.SelectObject(m_BackButtonLabel.transform.parent.gameObject, false);
        };
    }

    /// <summary>
    /// 選択肢となるフォーカスオブジェクト一覧を返す
    /// </summary>
    /// <returns>フォーカスオブジェクト一覧</returns>
    private List<GameObject> GetFocusObjList()
    {
        //リスト格納場所を確保
        List<GameObject> target_obj_list = new List<GameObject>();

        //バー
        foreach (var bar in m_BarList)
        {
            // Bars are added first, so the focus order is bars, back button, description scroll
            // bar, then OK button.
            target_obj_list.Add(bar.gameObject);
        }

        //戻るボタン
        target_obj_list.Add(m_BackButtonLabel.transform.parent.gameObject);

        //説明文
        target_obj_list.Add(m_ItemDescPanel.transform.Find("ScrollBar").gameObject);

        //決定ボタン
        target_obj_list.Add(m_OKButtonLabel.transform.parent.gameObject);

        // The description entry depends on the description panel having a child named ScrollBar.
        return target_obj_list;
    }

    /// <summary>
    /// Fills only the fixed labels; the right title is left for SetInfo, which puts the selected
    /// item's name there.
    /// </summary>
    private void SetText()
    {
        m_LeftTitleLabel.text = StringTable.GetStringTable(StringTable.TableData.WORD_Lv_Max_Char);
        m_BackButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.WORD_CLOSE);
        m_OKButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.WORD_DECISION);
        m_MsgLabel.text = StringTable.GetStringTable(StringTable.TableData.WORD_Equipment_Max_Lv_Expansion_Choose);
    }

    /// <summary>
    /// ウィンドウ生成
    /// </summary>
    public static EquipLvUnlimitItemSelectWindow Create(System.Action dst,GameObject preWindow, InventoryListResponsePacket.Bag selectItem, EquipSetPartsController _ctrl)
    {
        // Loads the window prefab under the UI root and runs Init on it, so the caller receives a
        // populated window.
        return CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH,
                                      GameConstants.EQUIP_LV_UNLIMIT_SELECT_PATH).
                                      GetComponent<EquipLvUnlimitItemSelectWindow>().
                                      Init(dst, preWindow, selectItem,
                                           _ctrl);
    }

    private EquipLvUnlimitItemSelectWindow Init(System.Action dst,GameObject preWindow, InventoryListResponsePacket.Bag selectItem, EquipSetPartsController _ctrl)
    {
        // dst is stored here and called only at the end of a successful ClickOK.
        m_Func = dst;
        m_isBackKey = true;
        m_PreWindow = preWindow;
        // The previous window stays hidden while this one is open; both the back path and the
        // successful OK path reactivate it.
        m_PreWindow.SetActive(false);
        ctrl = _ctrl;

        //引数を取得
        m_SelectEQItem = selectItem;

        // The bars must exist before the focus parts are set and linked, because both
        // GetFocusObjList and UpdateFocusLink read m_BarList.
        CreateBar();

        m_FocusCom.SetParts(GetFocusObjList(),true);

        UpdateFocusLink();

        return this;
    }

    /// <summary>
    /// 一覧バー生成＆初期選択枝選択
    /// </summary>
    private void CreateBar()
    {
        // The local list and the scroll panel are cleared together so they stay in step whenever
        // the bars are rebuilt.
        m_BarList.Clear();

        //一覧バー一覧を初期化しておく
        m_ScrollBarPanel.AllBarDestroy();

        //指定装備タイプの所持装備を取得
        ItemElement select = GlobalResources.GLOBAL_RESOURCES.itemData.find(m_SelectEQItem.itemNo);

        //個数と所持品情報を返す配列
        CompactDictionary<int, InventoryListResponsePacket.Bag> dic = new CompactDictionary<int, InventoryListResponsePacket.Bag>();

        //装備パーティでの所持品一覧から指定装備タイプを取得
        foreach (InventoryListResponsePacket.Bag item in ctrl.Mane.LvUnlimitItemList)
        {
            //所持装備データを取得
            ItemElement targetItem = item.itemElement;
          
            //所持限界解放可能アイテムの場合のみ、取得配列に格納する
            if (select.equipLv == targetItem.generalValue1)
            {
                // For example, if the selected equipment's equipLv is 3, only items whose
                // generalValue1 is 3 are collected, keyed by itemNo; all others are skipped.
                dic.Add(item.itemNo, item);
            }
        }

        //バー生成
        foreach (InventoryListResponsePacket.Bag info in dic.Values)
        {
            // One bar is created for each collected entry from the max-level-select bar prefab.
            ItemBarBase bar = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, GameConstants.ITEM_BAR_MAX_LV_SELECT_PATH, true).GetComponent<ItemBarBase>();

            //バーを配列に格納しておく
            m_BarList.Add(bar);

            //スクロールバーに登録する
            m_ScrollBarPanel.AddBar(bar.gameObject, this);

            //データ格納の前に非表示
            bar.gameObject.SetActive(false);

            //基本情報
            StartCoroutine(bar.SetItemInfoByItemNo(info, false));
            // ItemInfo is assigned directly rather than after the coroutine finishes, so SetInfo
            // below and ClickOK can read it at once.
            bar.ItemInfo = info;

            //初期位置の表示
            bar.gameObject.SetActive(true);
        }

        //リストを一番上に戻す
        m_ScrollBarPanel.ScrollReset(false);

        //バーが無い場合は選択しない
        if (m_BarList.Count == 0)
        {
            // With no qualifying item, nothing is highlighted and the detail panel is not filled.
            m_SelectBar = null;
            return;
        }

        //最初の位置設定BarがされるもののみをSelectBarへ格納する
        m_SelectBar = m_BarList[0];

        //選択色へ変更
        m_SelectBar.ChangeSelectColor();

        //情報を選択させる
        SetInfo(m_SelectBar.ItemInfo);
    }

    public override void OnChildClick(GameObject component)
    {
        // Clicks are routed by GameObject name, and bars are matched by their instantiated clone
        // name, so renaming the bar prefab would stop bar clicks from reaching ClickBar.
        string component_name = component.name;

        //戻る
        if (component_name == "Back_Button")
        {
            //戻る
            ClickBackButton();
        }

        //OKするときのコルーチン
        else if (component_name == "Ok_Button")
        {
            //OKを押したときの更新処理
            StartCoroutine(ClickOK());
        }

        //バーをタッチしたときの処理
        else if (component_name == "_torch(Clone)")
        {
            //クリックされたバーの動作
            ClickBar(component);
        }
    }

    public override void OnBackKey()
    {
        //無効な処理なら何もしない
        if (!m_isBackKey)
        {
            // m_isBackKey is false while ClickOK is in progress.
            return;
        }

        ClickBackButton();
    }

    /// <summary>
    /// 情報セット
    /// </summary>
    /// <param name="item">情報としてセットしたいアイテム情報</param>
    private void SetInfo(InventoryListResponsePacket.Bag item)
    {
        //共通部分リセット
        m_DispItemBar.CommonParts.Reset();

        //やっぱり虹将限界解放武器にレベル表示はいらないようです
        m_DispItemBar.ParamLabel.text = string.Empty;

        // The count is set at once; the icon, name, title, description and slot icons only appear
        // in the callback after ItemDescription has loaded them.
        m_DispItemBar.ItemCountLabel.text = item.itemCount.ToString();

        //アイテム情報表示
        StartCoroutine(ItemDescription.SetDescription(item, 0, delegate (ItemDescription.ItemDescInfo arg1)
        {
            //////////////////////////////
            //バア
            //////////////////////////////
            //アイコンを描画する
            AtlasResources.inst.SetItemSpriteAtlas(m_DispItemBar.IconSprite, arg1.iconPath);

            //名前を表示する
            m_DispItemBar.NameLabel.text = arg1.name;

            //////////////////////////////
            //右上のタイトル
            //////////////////////////////
            m_RightTitleLabel.text = arg1.name;

            //////////////////////////////
            //左の説明文
            //////////////////////////////
            m_ItemDescPanel.DescText = arg1.desc;

            //////////////////////////////
            //武器/装備スロット表示の表示
            //////////////////////////////

            //各パーツでの処理
            m_DispItemBar.CommonParts.SetSlotIcon(arg1);
        }, false, false, false));
    }

    /// <summary>
    /// OK押下時の処理
    /// </summary>
    /// <returns>なし</returns>
    private IEnumerator ClickOK()
    {
        //選択中のバーが無ければ何もしない
        if (m_SelectBar == null)
        {
            // No selected bar means no item qualified, so there is nothing to send.
            yield break;
        }

        //処理中は戻るキーを無効にする
        m_isBackKey = false;

        //解放済みのキャラクターがいる場合のみ確認する
        if (m_SelectEQItem.released_character_no != 0)
        {
            //対象者の名称読み込み
            string name = CommonUtil.GetUnlockEquipLvItemCharaName(m_SelectEQItem);

            // Confirmation appears only when the equipment has a nonzero released_character_no and
            // a character name resolves for it; otherwise the request goes straight to the server.
            if (name != string.Empty)
            {
                //OK
                YesNoWindow win = YesNoWindow.Create();

                //文言を設定
                win.SetText(StringTable.GetStringTable(StringTable.TableData.WORD_NOTICE),
                            string.Format(StringTable.GetStringTable(StringTable.TableData.MSG_EquipMaxLv_Expansion_Release_Confirm_Expansion_Equipment_Had), name));

                //モーダルにつき入力不可
                win.SetModal();

                //ボタンは固定文言につき変更不可
                win.SetButtonText(StringTable.GetStringTable(StringTable.TableData.WORD_DECISION), StringTable.GetStringTable(StringTable.TableData.WORD_CANCEL));

                //入力完了まで待つ
                while (win.gameObject.activeSelf)
                {
                    // Polls once per frame until the dialog deactivates itself after a button
                    // press; m_result is read before the dialog object is destroyed.
                    yield return null;
                }

                //入力結果を取得
                bool is_ok = win.m_result;

                //入力画面削除
                Destroy(win.gameObject);

                //偽ならキャンセル
                if (!is_ok)
                {
                    // Cancelling re-enables the back key and leaves the window open with the same
                    // selection.
                    m_isBackKey = true;
                    yield break;
                }
            }
        }

        //通信中画面表示
        CommonUtilBase.CreateConnectDialog();

        //通信結果
        ServerApiResult result = ServerApiResult.None;

        //装備強化通信
        yield return CommonApi.ReleaseEquipingLevelStart(delegate (ServerApiResult arg1)
        {
            //通信結果代入
            result = arg1;
        }, m_SelectEQItem.itemUniqueNo, m_SelectBar.ItemInfo.itemNo);

        //通信中画面削除
        CommonUtilBase.DeleteConnectDialog();

        //OKウィンドウ生成
        OKWindow ok_win = OKWindow.Create();

        //モーダルにつき入力不可
        ok_win.SetModal();

        //ボタンは固定文言につき変更不可
        ok_win.SetButtonText(StringTable.GetStringTable(StringTable.TableData.WORD_OK));

        //拡張装備うまく取れていない
        if (result == ServerApiResult.GAMEAPIRESULT_TOO_LOW_COSTITEM)
        {
            // TOO_LOW_COSTITEM, INVAILD_STATE and OK each get their own message. Every other
            // result, including NONE if the callback never ran, shows the
            // not-enough-expansion-weapon message.
            ok_win.SetText(StringTable.GetStringTable(StringTable.TableData.WORD_NOTICE),
                           StringTable.GetStringTable(StringTable.TableData.MSG_EquipMaxLv_Expansion_Release_GettingError_Expansion));
        }
        //結果コードがリトライの場合
        else if (result == ServerApiResult.GAMEAPIRESULT_INVAILD_STATE)
        {
            //通信途中での結果コードが変わっている
            ok_win.SetText(StringTable.GetStringTable(StringTable.TableData.WORD_NOTICE),
                           StringTable.GetStringTable(StringTable.TableData.MSG_CHANGED_PLAYER_INFO_BY_OTHER_PROCESS));
        }
        //成功
        else if (result == ServerApiResult.GAMEAPIRESULT_OK)
        {
            ok_win.SetText(StringTable.GetStringTable(StringTable.TableData.WORD_NOTICE),
                           StringTable.GetStringTable(StringTable.TableData.MSG_EquipMaxLv_Expansion_Release_Execution));
        }
        //拡張武器不足
        else
        {
            ok_win.SetText(StringTable.GetStringTable(StringTable.TableData.WORD_NOTICE),
                           StringTable.GetStringTable(StringTable.TableData.MSG_Equip_Not_Enough_Expansion_Weapon));
        }

        //入力完了まで待つ
        while (ok_win.gameObject.activeSelf)
        {
            // Same per-frame wait as the confirmation dialog; nothing below runs until the message
            // is dismissed.
            yield return null;
        }

        //OKウィンドウ削除
        Destroy(ok_win.gameObject);

        //失敗時はこの画面に留まる
        if (result != ServerApiResult.GAMEAPIRESULT_OK)
        {
            // Any result other than OK, including None, keeps this window open with the back key
            // enabled again and the current selection unchanged.
            m_isBackKey = true;
            yield break;
        }

        //入力画面削除
        Destroy(gameObject);

        //親をアクティブ化して装備設定画面に戻る
        m_PreWindow.SetActive(true);

        //瞬時にメニューの選択枝を設定する
        m_Func();
    }

    /// <summary>
    /// バー選択時の動作
    /// </summary>
    private void ClickBar(GameObject obj)
    {
        //元々選ばれたバーから通常表示へ戻す
        m_SelectBar.ChangeNormalColor();

        //クリックされたバーを取得しておく
        ItemBarBase bar = obj.GetComponent<ItemBarBase>();

        //カレントを選択したものに変更
        m_SelectBar = bar;

        //選択色へ変更
        bar.ChangeSelectColor();

        //情報を選択させる
        SetInfo(bar.ItemInfo);
    }

    /// <summary>
    /// 戻るボタン
    /// </summary>
    private void ClickBackButton()
    {
        // Closing skips m_Func; it only reactivates the previous window.
        m_PreWindow.SetActive(true);

        // Nothing is sent to the server on this path.
        Destroy(gameObject);
    }

    /// <summary>
    /// フォーカスを更新する
    /// </summary>
    private void UpdateFocusLink()
    {
        //フォーカスを解放
        m_FocusCom.RemoveOwnerNullLinkElement();

        //下ValueOK＜＞BACK
        GameObject ok_button = m_OKButtonLabel.transform.parent.gameObject;
        // The focus targets are the parents of the button labels, the same objects GetFocusObjList
        // registered.
        GameObject back_button = m_BackButtonLabel.transform.parent.gameObject;

        //説明リスト
        GameObject desc = m_ItemDescPanel.GetFocusObjList()[0].gameObject;

        //バーリスト
        foreach (ItemBarBase bar in m_BarList)
        {
            // Each bar links to the back button and twice to the description entry, with one slot
            // null. The back button then links to the last and first bars, so focus can wrap
            // around the list. With no bars, those two back-button links are null instead.
            m_FocusCom.AddItemLinkElem(new UIFocusableItemLinkElem(bar.gameObject, back_button, null, desc, desc));
        }

        //リストが1以上時のみ動作
        if (m_BarList.Count > 0)
        {
            //戻るボタン
            m_FocusCom.UpdateItemLinkElem(back_button, ok_button, ok_button, m_BarList[m_BarList.Count - 1].gameObject, m_BarList[0].gameObject);

            //OK
            m_FocusCom.UpdateItemLinkElem(ok_button, desc, desc, back_button, back_button);
        }
        else
        {
            //戻るボタン
            m_FocusCom.UpdateItemLinkElem(back_button, ok_button, ok_button, null, null);

            //OK
            m_FocusCom.UpdateItemLinkElem(ok_button, desc, desc, back_button, back_button);
        }
    }
}
