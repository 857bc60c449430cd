/*
 * Shows one notice mail with an attached item and lets the player claim it. AttachCreate builds
 * the window from its prefab and calls SetInfo, which fills the base mail data, greys out the
 * delete button and shows the item's name, count, icon, frame and rank parts. Clicking
 * ReceiptButton opens a yes/no prompt. On yes, ReceiptTask asks the server to grant the item,
 * hides the window and shows a result dialog. Closing that dialog reports Update to the callback
 * and destroys the window.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

//! お知らせ枠・添付ウインドウ
public class NoticeAttachMailWindow : NoticeMailWindow
{
    [SerializeField] private UILabel ReceiptButtonLabel;        // 受取ボタン文字.
    [SerializeField] private UILabel AttachTextLabel;           // 「アイテム添付あり」文字.
    [SerializeField] private GameObject DeleteButtontObj;       // 削除ボタンオブジェクト.
    [SerializeField] private UISlicedSprite DeleteButtontBack;  // 削除ボタン背景.
    [SerializeField] private UILabel AttachItemNameLabel;       // 添付アイテム名ラベル.
    [SerializeField] private UISprite AttachItemTexture;        // 添付アイテムテクスチャ.
    [SerializeField] private UISprite AttachFrameTexture;       // 添付アイテムフレームテクスチャ.
    [SerializeField]  private UIGrid m_RankRoot;                // ランクアイコン.

    /// <summary>
    /// Set in SetInfo and read by ReceiptExec and ReceiptTask, so the claim flow depends on SetInfo
    /// having run first.
    /// </summary>
    private ItemElement element;											///<アイテム名を取得する為.

    /// <summary>
    /// Awake uses these parts to fetch the rank icon into m_RankRoot, and SetInfo passes them the
    /// item to show.
    /// </summary>
    protected ItemBarCommonParts CommonParts;                               //ランクアイコンColorのため

    /// <summary>
    /// Grey tint applied to the delete button's background and label so they look disabled.
    /// </summary>
    private readonly Color32 OFF_BUTTON_COLOR = new Color32(121, 121, 121, 255);

    //! ウインドウ作成
    public static NoticeAttachMailWindow AttachCreate(System.Action<MailMenuWindow.Result> res, MailInfo info)
    {
        NoticeAttachMailWindow NAttachMailWindow;
        NAttachMailWindow = CommonApiBase.CreateUi("PF_MailMenuWindow", "MailWindowUi/PF_NoticeAttachMailWindowCell").GetComponent<NoticeAttachMailWindow>();
        // SetInfo runs right after creation, so the mail data and the item are in place before any
        // button can be clicked.
        NAttachMailWindow.SetInfo(res, info);
        return NAttachMailWindow;
    }

    protected override void Awake()
    {
        //アイテム受取のテキストの書き換え
        base.Awake();
        ReceiptButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.MAIL_WINDOW_TEXT_REWARD_BUTTON);
        AttachTextLabel.text = StringTable.GetStringTable(StringTable.TableData.MAIL_WINDOW_ATTACH_TEXT);

        // Hands the rank icon grid to the shared parts, which SetInfo later fills with the item's
        // data.
        CommonParts.GetRankIcon(m_RankRoot);
    }

    //! 付与情報を設定
    protected override void SetInfo(System.Action<MailMenuWindow.Result> res, MailInfo info)
    {
        // Base setup runs first, because the lines below read m_MailInfo.
        base.SetInfo(res, info);

        // 削除ボタンを無効にする．
        DeleteButtontObj.GetComponent<Collider>().enabled = false;

        // Only the collider stops clicks; these two tints are the visible sign that the button is
        // off.
        DeleteButtontBack.color = OFF_BUTTON_COLOR;
        m_DeleteButtontLabel.color = OFF_BUTTON_COLOR;

        // 添付アイテム情報の設定．
        element = GlobalResources.GLOBAL_RESOURCES.itemData.find(m_MailInfo.appended_item_no);
        // Shows the name and the count joined by "×", so an item named Potion with a count of 3
        // reads "Potion×3".
        AttachItemNameLabel.text = element.jpName + "×" + m_MailInfo.appended_item_count;
        AtlasResources.inst.SetItemSpriteAtlas(AttachItemTexture, element.iconPath);

        // The frame reuses the atlas the icon was just given, so both frame sprite names below
        // must exist in that atlas.
        AttachFrameTexture.atlas = AttachItemTexture.atlas;
        // Pets use the attachment frame. All other kinds use the common item frame.
        if (element.isPet)
        {
            AttachFrameTexture.spriteName = "etc_common_attach";
        }
        else
        {
            AttachFrameTexture.spriteName = "common_item_frame";
        }

        CommonParts.SetInfo(element, false);
    }

    /// 受取ボタン選択直後の確認画面
    void ReceiptExec()
    {
        string title;
        string tex;
        // Pets get their own confirmation title and text; every other item uses the reward
        // wording.
        if (element.isPet == false)
        {
            title = StringTable.GetStringTable(StringTable.TableData.MAIL_WINDOW_TITLE);
            tex = StringTable.GetStringTable(StringTable.TableData.MAIL_WINDOW_TEXT_REWARD);
        }
        else
        {
            title = StringTable.GetStringTable(StringTable.TableData.MAIL_WINDOW_PET_TITLE);
            tex = StringTable.GetStringTable(StringTable.TableData.MAIL_WINDOW_TEXT_PET_REWARD);
        }

        // Only a yes answer starts the claim. A no answer does nothing, and the window stays open.
        YesNoExec.Create(delegate(bool res)
        {
            if (res)
            {
                StartCoroutine(ReceiptTask());
            }
        }, title, tex);
    }

    /// 受取実行シーケンス
    IEnumerator ReceiptTask()
    {
        string title;
        string text;

        // The connecting dialog stays up through the server call and any shortcut update, and it
        // is removed whatever the result.
        CommonUtilBase.CreateConnectDialog();
        // The value starts as None and only the callback overwrites it. If it stays None, the
        // final else branch shows the no-items message.
        ServerApiResult s_res = ServerApiResult.None;
        yield return CommonApi.MailGainItemStart((ServerApiResult res) =>
        {
            s_res = res;
        }, m_MailInfo.group, m_MailInfo.mail_no);

        // The shortcut refresh runs only after a successful claim of an item whose itemKind is 1
        // and whose isShortCut flag is 1.
        if (s_res == ServerApiResult.GAMEAPIRESULT_OK && element.itemKind == 1)
        {
            if ((element as ItemElementBase).isShortCut == 1)
            {
                yield return ShortCutManager.m_inst.ItemShortCutUpdate((element as ItemElementBase).itemNo);
            }
        }

        CommonUtilBase.DeleteConnectDialog();
        // The window is hidden here but destroyed only when the result dialog closes.
        CommonUtilBase.SetActiveRecursively(gameObject, false);

        if (s_res == ServerApiResult.GAMEAPIRESULT_OK)
        {
            if (element.isPet)
            {
                title = StringTable.GetStringTable(StringTable.TableData.MAIL_WINDOW_PET_REWARD_DONE_TITLE);
                text = StringTable.GetStringTable(StringTable.TableData.MAIL_WINDOW_PET_REWARD_DONE);
            }
            else
            {
                title = StringTable.GetStringTable(StringTable.TableData.MAIL_WINDOW_REWARD_DONE_TITLE);
                text = StringTable.GetStringTable(StringTable.TableData.MAIL_ALL_RECEIPT_DONE);
            }

            //クエストの情報を取得したアイテムへ追加する
            SceneManager.questProgressManager.AddTargetItemInfo((element as ItemElementBase).itemNo, m_MailInfo.appended_item_count);

            OkWindowExec.Create(delegate(bool res)
            {
                m_Result.Invoke(MailMenuWindow.Result.Update);
                Destroy(gameObject);
            }, title, text);
        }
        else if (s_res == ServerApiResult.GAMEAPIRESULT_INVENTRY_STACK_OVERFLOW || s_res == ServerApiResult.GAMEAPIRESULT_RESERVED_ITEM_OVER
            || s_res == ServerApiResult.GAMEAPIRESULT_RESERVED_GIFT_OVER || s_res == ServerApiResult.GAMEAPIRESULT_INVENTRY_WEIGHT_OVER)
        {
            if (element.isPet)
            {
                text = StringTable.GetStringTable(StringTable.TableData.MAIL_ALL_RECEIPT_GET_ERROR_HERO_EXEED);
            }
            else
            {
                text = StringTable.GetStringTable(StringTable.TableData.MAIL_ALL_RECEIPT_BUTTON_WINDOW_MESSAGE_TOO_MANY);
            }

            OkWindowExec.Create(delegate(bool res)
            {
                m_Result.Invoke(MailMenuWindow.Result.Update);
                Destroy(gameObject);
            }, StringTable.GetStringTable(StringTable.TableData.MAIL_ALL_RECEIPT_BUTTON_WINDOW_TITLE), text);
        }
        else
        {
            // Catches every other result, including None.
            OkWindowExec.Create(delegate(bool res)
            {
                m_Result.Invoke(MailMenuWindow.Result.Update);
                Destroy(gameObject);
            }, StringTable.GetStringTable(StringTable.TableData.MAIL_ALL_RECEIPT_BUTTON_WINDOW_TITLE), StringTable.GetStringTable(StringTable.TableData.MAIL_WINDOW_NO_RECEIPT_ITEMS));
        }

        yield return null;
    }

    /// ボタン押下時の処理
    protected override IEnumerator OnClickTask(GameObject component)
    {
        // Picks the action by the clicked object's name. Any other name does nothing.
        switch (component.name)
        {
            case "ReceiptButton":
                ReceiptExec();
                break;
            case "DeleteButton":
                DeleteExec();
                break;
            case "CloseButton":
                // An unread mail reports InfoUpdate so the list can refresh its read state;
                // otherwise it reports Back.
                if (m_UnreadFlag)
                {
                    m_Result.Invoke(MailMenuWindow.Result.InfoUpdate);
                }
                else
                {
                    m_Result.Invoke(MailMenuWindow.Result.Back);
                }
                Destroy(gameObject);
                break;
        }

        yield return null;
    }

    /// フォーカス対象オブジェクト一覧
    protected override List<GameObject> GetFocusObjList()
    {
        List<GameObject> list = new List<GameObject>();
        // The receipt button is the label's parent object, and it goes first in the focus list,
        // ahead of the base window's objects.
        list.Add(ReceiptButtonLabel.transform.parent.gameObject);
        list.AddRange(base.GetFocusObjList());
        return list;
    }
}
