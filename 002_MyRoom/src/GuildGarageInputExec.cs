/*
 * Runs the quantity window for moving an item into or out of the guild garage. SetInfo must run
 * first: it stores the ItemInfo and GarageKind that every later call reads, fills the labels,
 * starts the quantity at the item's held count and sizes the description scroll slider.
 * NumberChange and CountCheck keep itemNum between 1 and that count and show or hide the up and
 * down buttons. OkExec runs the deposit or withdrawal coroutine, which calls the server, reports
 * the result, asks GuildGarageManager to rebuild and redisplay the garage, and then hides this
 * window's children. Update keeps the slider and the description label's vertical position in step
 * every frame.
 */
using UnityEngine;
using System.Collections;
using SmartLocalization;
using System;

public class GuildGarageInputExec : MonoBehaviour
{

    [SerializeField]
    private UILabel titleLabel;                 // タイトルラベル
    [SerializeField]
    private UILabel OkButtonLabel;              // OKボタンのラベル
    [SerializeField]
    private UILabel itemDetailLabel;            // アイテムの説明用ラベル
    [SerializeField]
    private InputCheck itemNumInput;            // インプットボックス
    [SerializeField]
    private UILabel itemNameLabel;              // アイテムの名前用ラベル
    [SerializeField]
    private UILabel itemEffectLabel;            // アイテムの効果用ラベル
    [SerializeField]
    private GameObject upButton;                // 数字を増やすボタン
    [SerializeField]
    private GameObject downButton;              // 数字を減らすボタン
    [SerializeField]
    private UISprite itemImage;                 // アイテムの画像
    [SerializeField]
    private UISlider m_slider;
    [SerializeField]
    private GameObject m_thumb;
    [SerializeField]
    private UISlicedSprite m_sliderBack;
    [SerializeField]
    private GameObject m_barWindow;

    /// <summary>
    /// Local Y of the description label when it is not scrolled, and the zero point for every
    /// scroll calculation below.
    /// </summary>
    private float m_startLabelPosY = 102f;
    /// <summary>
    /// Visible height divided by the label's full height, set by CalcScroll; below 1 means the text
    /// overflows and the slider is shown.
    /// </summary>
    private float m_sliderRate = 0f;
    /// <summary>
    /// Chooses the direction of syncing in CalcThumbPos: when false the slider follows the label,
    /// when true the label follows the slider.
    /// </summary>
    private bool thumbPress = false;

    private ItemInfo m_itemInfo;                // 説明を出すアイテムの情報
    /// <summary>
    /// Kept in the range 1 to m_itemInfo.m_itemNum by NumberChange and CountCheck.
    /// </summary>
    private int itemNum = 1;                    // アイテムの数
    private GarageKind m_garageKind;

    public enum GarageKind
    {
        Deposit,                                // 預け入れ用
        Drawer                                  // 引き出し用
    }

    /// <summary>
    /// Deactivates the whole object so the window starts hidden until WindowOnOff shows its
    /// children.
    /// </summary>
    private void Awake()
    {
        gameObject.AddComponent<GuildGarageInputWindow>();
        CommonUtilBase.SetActiveRecursively(gameObject, false);
    }

    private void Update()
    {
        // Runs every frame so the thumb tracks the label whenever the label is moved by dragging
        // the window.
        CalcThumbPos();
    }

    /// <summary>
    /// 各種情報セット
    /// </summary>
    /// <param name="in_kind">预け入れor引き出し</param>
    /// <param name="in_itemInfo">アイテムの情報</param>
    /// <param name="in_detailText">説明用テキスト</param>
    /// <param name="in_itemEffect">説明用エフェクトテキスト</param>
    public void SetInfo(GarageKind in_kind, ItemInfo in_itemInfo, string in_detailText, string in_itemEffect)
    {
        m_garageKind = in_kind;
        m_itemInfo = in_itemInfo;
        // The quantity starts at the maximum, the item's full held count.
        itemNum = m_itemInfo.m_itemNum;

        // ヘッダー、ボタン名
        if (m_garageKind == GarageKind.Deposit)
        {
            // 預ける
            titleLabel.text = LanguageManager.Instance.GetTextValue("GuildGarageInput.titleLabelDeposit");
            OkButtonLabel.text = LanguageManager.Instance.GetTextValue("GuildGarageInput.putButton");
        }
        else
        {
            // 引き出し
            titleLabel.text = LanguageManager.Instance.GetTextValue("GuildGarageInput.titleLabelDrawer");
            OkButtonLabel.text = LanguageManager.Instance.GetTextValue("GuildGarageInput.pullButton");
        }

        // 個数
        itemNumInput.text = itemNum.ToString();
        // 名前
        itemNameLabel.text = m_itemInfo.m_itemName;
        // 説明
        itemDetailLabel.text = in_detailText;
        // 説明エフェクト
        itemEffectLabel.text = in_itemEffect;
        // 画像
        itemImage.spriteName = m_itemInfo.m_itemTexture;
        // 最大個数で開始するため増やすボタンは隠す
        CommonUtilBase.SetActiveRecursively(upButton, false);

        // Must run after the detail text is assigned, because it measures the label's current
        // size.
        CalcScroll();
        // Full rendered text height. With a window 200 high and text 185 high, 185 <= 190 and the
        // drag collider is disabled; text 195 high enables it.
        float fullY = itemDetailLabel.relativeSize.y * itemDetailLabel.transform.localScale.y;
        // サイズによってスクロールを使うか使わないか決める
        if (fullY <= m_barWindow.transform.localScale.y - 10f)
        {
            m_barWindow.GetComponent<Collider>().enabled = false;
        }
        else
        {
            m_barWindow.GetComponent<Collider>().enabled = true;
        }

        // ドロワーへの移動時のみのみ使うため、外しておく
        GuildGarageManager.m_inst.m_equipElementData = null;
    }

    /// <summary>
    /// 個数の増減
    /// </summary>
    /// <param name="in_UpDownFlag"></param>
    public void NumberChange(bool in_UpDownFlag)
    {
        // Raising always re-shows the down button first, because any value reached by going up can
        // go down again.
        if (in_UpDownFlag == true)
        {
            if (downButton.activeInHierarchy == false)
            {
                CommonUtilBase.SetActiveRecursively(downButton, true);
            }

            // At the cap nothing changes except hiding the up button. With a cap of 3, pressing up
            // at 2 gives 3 and hides the up button at once.
            if (itemNum >= m_itemInfo.m_itemNum)
            {
                if (upButton.activeInHierarchy == true)
                {
                    CommonUtilBase.SetActiveRecursively(upButton, false);
                }
                return;
            }

            itemNum += 1;

            itemNumInput.text = itemNum.ToString();

            if (itemNum == m_itemInfo.m_itemNum)
            {
                CommonUtilBase.SetActiveRecursively(upButton, false);
            }
        }
        else
        {
            // Lowering mirrors raising: the up button comes back first, and 1 is the floor.
            if (upButton.activeInHierarchy == false)
            {
                CommonUtilBase.SetActiveRecursively(upButton, true);
            }

            if (itemNum <= 1)
            {
                if (downButton.activeInHierarchy == true)
                {
                    CommonUtilBase.SetActiveRecursively(downButton, false);
                }
                return;
            }

            itemNum -= 1;

            itemNumInput.text = itemNum.ToString();

            if (itemNum == 1)
            {
                CommonUtilBase.SetActiveRecursively(downButton, false);
            }
        }
    }

    /// <summary>
    /// 個数のチェック
    /// </summary>
    public void CountCheck()
    {
        // Parses the typed text and clamps it. With a cap of 12, "50" becomes 12 and hides the up
        // button, "0" or "-3" becomes 1 and hides the down button, and "7" is kept as is.
        int changeNum;

        if (Int32.TryParse(itemNumInput.text, out changeNum) == true)
        {
            if (changeNum >= m_itemInfo.m_itemNum)
            {
                changeNum = m_itemInfo.m_itemNum;

                if (upButton.activeInHierarchy == true)
                {
                    CommonUtilBase.SetActiveRecursively(upButton, false);
                }
            }
            else if (changeNum <= 1)
            {
                changeNum = 1;

                if (downButton.activeInHierarchy == true)
                {
                    CommonUtilBase.SetActiveRecursively(downButton, false);
                }
            }

            itemNum = changeNum;

            itemNumInput.text = itemNum.ToString();
        }
        else
        {
            // Text that is not an integer, such as an empty box or "abc", resets the quantity to
            // 1.
            itemNum = 1;

            itemNumInput.text = itemNum.ToString();

            if (downButton.activeInHierarchy == true)
            {
                CommonUtilBase.SetActiveRecursively(downButton, false);
            }
        }
    }

    /// <summary>
    /// 「預ける」ボタンを押した時の実行部
    /// </summary>
    public IEnumerator OkExec()
    {
        // Branches on the kind stored by SetInfo; each task waits for its result window to close,
        // so the window is hidden only after the whole exchange ends.
        if (m_garageKind == GarageKind.Deposit)
        {
            // 預ける処理
            yield return StartCoroutine(DepositTask());
        }
        else
        {
            // 引き出す処理
            yield return StartCoroutine(DrawerTask());
        }

        // ウィンドウを非表示にする
        WindowOnOff(false);

        yield break;
    }

    #region 預ける処理のタスク
    /// <summary>
    /// 預ける処理のタスク
    /// </summary>
    private IEnumerator DepositTask()
    {
        // Starts at None, so if the callback never assigns a value the code falls into the generic
        // error branch.
        ServerApiResult result = ServerApiResult.None;

        // The API coroutine yields until the server answers and then hands the result to the
        // callback, which copies it into result.
        yield return CommonApi.MoveToGuildGarageStart(
            (ret) =>
            {
                result = ret;
            },
            m_itemInfo.m_itemUniqueID,
            itemNum);

        // One OK window is created for every outcome; only its title and text depend on the
        // result.
        GameObject okWindowObj = CommonApiBase.CreateUi("OkWindow", "OkWindow");
        OkWindowExec okExec = okWindowObj.GetComponent<OkWindowExec>();

        if (result == ServerApiResult.GAMEAPIRESULT_GUILD_ILLEGAL_GET_COUNT_OVER)
        {
            // 持てない上限エラー
            okExec.SetLabel(LanguageManager.Instance.GetTextValue("GuildManager.OkResultTitle"), LanguageManager.Instance.GetTextValue("GuildGarageInput.CanNotGet"));
        }
        else if (result == ServerApiResult.GAMEAPIRESULT_OK)
        {
            // Marks the garage as changed after a successful move.
            GuildGarageManager.m_inst.isGarageTouch = true;
            okExec.SetLabel(LanguageManager.Instance.GetTextValue("GuildGarageInput.transferTitle"), m_itemInfo.m_itemName + LanguageManager.Instance.GetTextValue("GuildGarageInput.depositText") + itemNum + LanguageManager.Instance.GetTextValue("GuildGarageInput.depositEnd"));

            // For items whose m_itemKind is 1, the shortcut entry for this item number is
            // refreshed before the result window is awaited.
            if (m_itemInfo.m_itemKind == 1)
            {
                //  ショートカットの更新
                yield return StartCoroutine(ShortCutManager.m_inst.ItemShortCutUpdate(m_itemInfo.m_itemNo));
            }
        }
        else
        {
            // それ以外のエラー
            okExec.SetLabel(LanguageManager.Instance.GetTextValue("GuildManager.OkCancelTransferTitle"), LanguageManager.Instance.GetTextValue("GuildGarageInput.UnknowError"));
        }

        // ウィンドウが閉じられるまで待つ
        while (okWindowObj != null)
        {
            // Polls once per frame until the OK window object is destroyed, which Unity's null
            // check reports as null.
            yield return null;
        }

        // 親を再初期化する
        GuildGarageManager.m_inst.BarParentInit();
        // ガレージウィンドウ再表示
        GuildGarageManager.m_inst.GarageWindowMove();

        yield break;
    }

    #endregion


    #region 引き出す処理のタスク

    /// <summary>
    /// 引き出す処理のタスク
    /// </summary>
    private IEnumerator DrawerTask()
    {
        // Starts at None so that an unset result reaches the generic error message in the default
        // branch.
        ServerApiResult result = ServerApiResult.None;

        // 預かり所に預けているものを引き出し
        yield return CommonApi.MoveFromGuildGarageStart(
            (ret) =>
            {
                result = ret;
            },
            m_itemInfo.m_itemUniqueID,
            itemNum);

        // The four listed error codes each show a dedicated message and wait for the player to
        // close it. The default branch shows a window only for OK or None; any other code skips
        // straight to the garage refresh below.
        switch (result)
        {
            case ServerApiResult.GAMEAPIRESULT_INVENTRY_STACK_TOO_LOW:
                yield return StartCoroutine(GuildManager.CreateOkWindowTask(LanguageManager.Instance.GetTextValue("GuildManager.NgResultTitle"), LanguageManager.Instance.GetTextValue("GuildGarageInput.EquipOrOther")));
                break;
            case ServerApiResult.GAMEAPIRESULT_GUILD_ILLEGAL_GET_COUNT_OVER:
                // 持てない上限エラー
                yield return StartCoroutine(GuildManager.CreateOkWindowTask(LanguageManager.Instance.GetTextValue("GuildManager.NgResultTitle"), LanguageManager.Instance.GetTextValue("GuildGarageInput.CanNotGet2")));
                break;
            case ServerApiResult.GAMEAPIRESULT_GUILD_OVER_MAX_CAPACITY:
                yield return StartCoroutine(GuildManager.CreateOkWindowTask(LanguageManager.Instance.GetTextValue("GuildManager.NgResultTitle"), LanguageManager.Instance.GetTextValue("GuildGarageInput.MOPSMemberOver")));
                break;
            case ServerApiResult.GAMEAPIRESULT_GUILD_ITEM_NOT_MOVE:
                yield return StartCoroutine(GuildManager.CreateOkWindowTask(LanguageManager.Instance.GetTextValue("GuildManager.OkCancelTransferTitle"), LanguageManager.Instance.GetTextValue("GuildGarageInput.drawerTextEquip")));
                break;
            default:
                if (result == ServerApiResult.GAMEAPIRESULT_OK)
                {
                    GuildGarageManager.m_inst.isGarageTouch = true;
                    // The success text reuses the depositText key between the item name and count,
                    // ending with drawerText.
                    yield return StartCoroutine(GuildManager.CreateOkWindowTask(LanguageManager.Instance.GetTextValue("GuildGarageInput.transferTitle"), m_itemInfo.m_itemName + LanguageManager.Instance.GetTextValue("GuildGarageInput.depositText") + itemNum + LanguageManager.Instance.GetTextValue("GuildGarageInput.drawerText")));

                    if (m_itemInfo.m_itemKind == 1)
                    {
                        // ショートカットの更新
                        yield return StartCoroutine(ShortCutManager.m_inst.ItemShortCutUpdate(m_itemInfo.m_itemNo));
                    }
                }
                else if (result == ServerApiResult.None)
                {
                    // それ以外のエラー
                    yield return StartCoroutine(GuildManager.CreateOkWindowTask(LanguageManager.Instance.GetTextValue("GuildManager.OkCancelTransferTitle"), LanguageManager.Instance.GetTextValue("GuildGarageInput.UnknowError")));
                }
                break;
        }

        // 親を再初期化する
        GuildGarageManager.m_inst.BarParentInit();
        // ガレージウィンドウ再表示
        GuildGarageManager.m_inst.GarageWindowMove();

        yield break;
    }
    #endregion

    #region ウィンドウの処理部

    /// <summary>
    /// ウィンドウの表示切り替え
    /// </summary>
    private void WindowOnOff(bool in_switchFlag)
    {
        // 本格的なウィンドウの部分を表示切替を行う
        for (int i = 0; i < this.transform.childCount; i++)
        {
            // Toggles each child rather than this object, so this component stays active;
            // deactivating the object itself would stop coroutines running on it.
            GameObject switchObject = this.transform.GetChild(i).gameObject;

            // 切り替え
            CommonUtilBase.SetActiveRecursively(switchObject, in_switchFlag);
        }
    }

    /// <summary>
    /// スクロールエリア計算
    /// </summary>
    private void CalcScroll()
    {
        // Visible scroll area height, taken from the slider background.
        float y = m_sliderBack.transform.localScale.y;      // ベースの高さを取得する

        // With a background 150 high and text 300 high the rate is 0.5: half the text is visible
        // at once.
        m_sliderRate = y / (itemDetailLabel.relativeSize.y * itemDetailLabel.transform.localScale.y);

        if (m_sliderRate < 1f)
        {
            // Text overflows: the slider is shown, the thumb is scaled to the visible share (150 *
            // 0.5 = 75), and the slider's travel is the remaining 75.
            CommonUtilBase.SetActiveRecursively(m_slider.gameObject, true);

            // 表示範囲の割合に合わせてサムの大きさを決める
            m_thumb.transform.localScale = new Vector3(m_thumb.transform.localScale.x, m_sliderBack.transform.localScale.y * m_sliderRate);
            Vector2 full = m_slider.fullSize;
            full.y = m_sliderBack.transform.localScale.y - m_thumb.transform.localScale.y;
            m_slider.fullSize = full;

            // ラベル位置を初期化
            itemDetailLabel.transform.localPosition = new Vector3(itemDetailLabel.transform.localPosition.x, m_startLabelPosY, -1f);
        }
        else
        {
            // スライダーの方を小さくする
            m_thumb.transform.localScale = new Vector3(m_thumb.transform.localScale.x, m_sliderBack.transform.localScale.y);
            Vector2 full = m_slider.fullSize;
            // Travel of 1 keeps the divisor in CalcThumbPos nonzero when there is nothing to
            // scroll.
            full.y = 1f;
            m_slider.fullSize = full;

            // ラベル位置を初期化
            itemDetailLabel.transform.localPosition = new Vector3(itemDetailLabel.transform.localPosition.x, m_startLabelPosY, itemDetailLabel.transform.localPosition.z);
            // Hidden after resetting, so a stale thumb is never visible for short text.
            CommonUtilBase.SetActiveRecursively(m_slider.gameObject, false);
        }
    }

    /// <summary>
    /// サムの位置計算
    /// </summary>
    private void CalcThumbPos()
    {
        float pos;
        if (thumbPress == false)
        {
            // Converts the label's offset to a slider value. With the label at 177 from start 102,
            // travel 75 and rate 0.5, the value is 75 / 75 * 0.5 = 0.5.
            m_slider.sliderValue = -(m_startLabelPosY - itemDetailLabel.transform.localPosition.y) / m_slider.fullSize.y * m_sliderRate;
        }
        else
        {
            // ラベルの移動位置
            pos = m_slider.sliderValue * (itemDetailLabel.relativeSize.y * itemDetailLabel.transform.localScale.y - m_sliderBack.transform.localScale.y) + m_startLabelPosY;
            // スクロール移動
            itemDetailLabel.transform.localPosition = new Vector3(itemDetailLabel.transform.localPosition.x, pos, itemDetailLabel.transform.localPosition.z);
        }
    }

    #endregion
}
