using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Confirmation dialog that offers two ways to pay for a gacha set, coins (MStone) or tickets. Its
/// exits report a WindowResult through m_Result and then destroy the dialog's game object.
/// </summary>
public class GachaHowToBuyDialog : UiPanelControl
{

    /// <summary>
    /// Inspector-assigned labels. Awake fills m_MessageLabel2 and the close label; Init fills the
    /// rest from the counts and the set passed to Create.
    /// </summary>
    [SerializeField] private UILabel m_MessageLabel1 = null;
    [SerializeField] private UILabel m_MessageLabel2 = null;
    [SerializeField] private UILabel m_MStoneButtonLabel = null;
    [SerializeField] private UILabel m_TicketButtonLabel = null;
    [SerializeField] private UILabel m_CloseButtonLabel = null;
    /// <summary>
    /// ColliderSet sizes this collider to the UI root's width and height.
    /// </summary>
    [SerializeField] private BoxCollider m_Collider = null;

    // 現在の所持MStone
    private int m_NowCoinNum = 0;
    // 現在の所持チケット
    private int m_NowTicket = 0;

    // ガチャID
    private int m_GachaID;
    // ガチャセット
    private GachaSet m_GachaSet;


    /// <summary>
    /// Outcome callback. It receives OK after a coin shortage, Other after a successful purchase,
    /// and Cancel for ticket shortages, other errors, close and back key.
    /// </summary>
    private System.Action<GameConstants.WindowResult> m_Result;

    private UIFocusableComponent m_FocusCom = null;

    /// <summary>
    /// Instantiates the prefab under the UI root and then calls Init. Button clicks read m_GachaSet
    /// and the cached counts, so Init must have run before them.
    /// </summary>
    public static GachaHowToBuyDialog Create(System.Action<GameConstants.WindowResult> result, int gacha_id, GachaSet set, int numCoin, int numTicket)
    {
        GachaHowToBuyDialog o = CommonApiBase.CreateUi($"{GameConstants.UI_ROOT_PATH}", GetResourceName()).GetComponent<GachaHowToBuyDialog>();
        o.Init(result, gacha_id, set, numCoin, numTicket);
        return o;
    }

    /// <summary>
    /// Name of the dialog's prefab.
    /// </summary>
    private static string GetResourceName()
    {
        return "GachaHowToBuyDialog";
    }

    /// <summary>
    /// The coin and ticket counts are stored as given and never refreshed here. OnClickTask
    /// compares them against m_GachaSet.price before sending any request.
    /// </summary>
    private void Init(System.Action<GameConstants.WindowResult> result, int gacha_id, GachaSet set, int numCoin, int numTicket)
    {
        m_Result = result;
        // コイン
        m_NowCoinNum = numCoin;
        // ガチャチケット
        m_NowTicket = numTicket;
        // ガチャID
        m_GachaID = gacha_id;
        // ガチャセット
        m_GachaSet = set;
        // Mストーンボタン
        m_MStoneButtonLabel.text = string.Format(StringTable.GetStringTable(StringTable.TableData.CaptionGachaAcquisition_Button_MSTONE_COUNT), m_NowCoinNum);
        // チケットボタン
        m_TicketButtonLabel.text = string.Format(StringTable.GetStringTable(StringTable.TableData.CaptionGachaAcquisition_Button_TICKET_COUNT), m_NowTicket);
        // メッセージ
        m_MessageLabel1.text = string.Format(StringTable.GetStringTable(StringTable.TableData.CaptionGachaAcquisition_UseConfirm_MStone), m_GachaSet.stack, m_GachaSet.price, m_GachaSet.price);
    }


    /// <summary>
    /// The focus list is built from the parents of the three button labels. Each label must
    /// therefore sit directly under its button object.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();
        m_MessageLabel2.text = StringTable.GetStringTable(StringTable.TableData.CaptionGachaAcquisition_Confirm);
        m_CloseButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.BUTTON_CLOSE_DEFAULT);

        SetFocus();
        ColliderSet();
    }


    /// <summary>
    /// ガチャ購入処理後、結果表示処理.
    /// </summary>
    private void PurchaseResultExec(GachaPurchaseInfo info, bool isTicket)
    {
        // An empty okBtn means no error window is shown. A result not listed in the switch leaves
        // it empty, and the method returns without invoking m_Result or destroying the dialog.
        string okBtn = String.Empty;
        bool isCoinBuy = false;
        GachaPurchaseInfo.PurchaseResult purchaseRes = info.GetPurchaseResult();

        switch (purchaseRes)
        {
            case GachaPurchaseInfo.PurchaseResult.PurchaseOk:
                // On success the dialog is hidden, not destroyed. The result window's callback
                // later reports Other and destroys it.
                GachaResultWindow.Create(res => { m_Result.Invoke(GameConstants.WindowResult.Other); Destroy(this.gameObject); }, info, $"{GameConstants.UI_ROOT_PATH}");
                gameObject.SetActive(false);
                return;
            // エラー
            case GachaPurchaseInfo.PurchaseResult.SaleNot:
            case GachaPurchaseInfo.PurchaseResult.GachaTicketNot:
            case GachaPurchaseInfo.PurchaseResult.FreeGachaNonExecutable:
            case GachaPurchaseInfo.PurchaseResult.GetProductImpossible:
                okBtn = StringTable.GetStringTable(StringTable.TableData.CaptionGachaAcquisition_Button_Format);
                break;
            // プレイヤー情報不足
            case GachaPurchaseInfo.PurchaseResult.PointShortage:
                // MStone
                if (isTicket == false)
                {
                    okBtn = StringTable.GetStringTable(StringTable.TableData.CaptionGachaAcquisition_Button_MSTONE_BUY);
                    isCoinBuy = true;
                    // チケット
                }
                else
                {
                    okBtn = StringTable.GetStringTable(StringTable.TableData.CaptionGachaAcquisition_Button_TICKET_GET);
                }
                break;
            case GachaPurchaseInfo.PurchaseResult.GachaTicketShortage:
                okBtn = StringTable.GetStringTable(StringTable.TableData.CaptionGachaAcquisition_Button_TICKET_GET);
                break;
            case GachaPurchaseInfo.PurchaseResult.PurchaseLimitOver:
                okBtn = StringTable.GetStringTable(StringTable.TableData.Confirm_Button_ShopTop);
                break;

            case GachaPurchaseInfo.PurchaseResult.FreeGachaNot:
                okBtn = StringTable.GetStringTable(StringTable.TableData.CaptionGachaAcquisition_Button_ResultReload);
                break;
        }

        if (string.Empty.Equals(okBtn))
        {
            return;
        }



        // Error window for the failed purchase. When the user confirms, OK is reported only when
        // isCoinBuy was set (point shortage on the coin path); every other error reports Cancel.
        OkWindowExec.Create(o_res =>
        {
            if (isCoinBuy)
            {
                m_Result.Invoke(GameConstants.WindowResult.OK);
            }
            else
            {
                m_Result.Invoke(GameConstants.WindowResult.Cancel);
            }
            Destroy(this.gameObject);
        }, StringTable.GetStringTable(StringTable.TableData.ERR_TITLE_DEFAULT), okBtn, true, false);
    }

    /// <summary>
    /// 選択ボタン押下時の処理.
    /// </summary>
    public override void OnChildClick(GameObject component)
    {
        StartCoroutine(OnClickTask(component));
    }


    /// <summary>
    /// Dispatches on the clicked child's game object name, so these strings must match the object
    /// names in the prefab. An unmatched name does nothing.
    /// </summary>
    private IEnumerator OnClickTask(GameObject component)
    {
        switch (component.name)
        {
            // コイン購入
            case "Button_MStoneGacha":
                // Checked locally against the cached count. For example, with m_NowCoinNum 50 and
                // price 100, the buy-MStone prompt opens and no purchase request is made.
                if (m_NowCoinNum < m_GachaSet.price)
                {
                    OkWindowExec.Create(o_res =>
                    {
                        m_Result.Invoke(GameConstants.WindowResult.OK);
                        Destroy(this.gameObject);
                    },
                        StringTable.GetStringTable(StringTable.TableData.ERR_TITLE_DEFAULT), StringTable.GetStringTable(StringTable.TableData.CaptionGachaAcquisition_Button_MSTONE_BUY), true, false);
                    // The dialog stays hidden while the prompt is open. The prompt's callback
                    // reports OK and destroys it.
                    gameObject.SetActive(false);
                    yield break;
                }

                // The connecting indicator is shown before the request. It is deleted inside the
                // purchase callback and again after the coroutine resumes.
                CommonUtilBase.CreateConnectDialog();
                // "coin" selects the payment type for PurchaseExec. This dialog is passed as the
                // coroutine host.
                yield return GachaWindowManager.PurchaseExec(info =>
                {
                    CommonUtilBase.DeleteConnectDialog();
                    PurchaseResultExec(info, false);
                },
                m_GachaID, m_GachaSet, "coin", this);
                CommonUtilBase.DeleteConnectDialog();
                break;
            // チケット購入
            case "Button_TicketGacha":
                // The ticket count is compared against the same price field used for coins.
                if (m_NowTicket < m_GachaSet.price)
                {
                    OkWindowExec.Create(o_res =>
                    {
                        m_Result.Invoke(GameConstants.WindowResult.Cancel);
                        Destroy(this.gameObject);
                    },
                        StringTable.GetStringTable(StringTable.TableData.ERR_TITLE_DEFAULT), StringTable.GetStringTable(StringTable.TableData.CaptionGachaAcquisition_Button_TICKET_GET), true, false);
                    // Hidden until the get-ticket prompt's callback reports Cancel and destroys
                    // the dialog.
                    gameObject.SetActive(false);
                    yield break;
                }

                CommonUtilBase.CreateConnectDialog();
                // Same flow as the coin branch, but with the "ticket" payment type.
                // PurchaseResultExec is called with isTicket true.
                yield return GachaWindowManager.PurchaseExec(info =>
                {
                    CommonUtilBase.DeleteConnectDialog();
                    PurchaseResultExec(info, true);
                },
                m_GachaID, m_GachaSet, "ticket", this);
                CommonUtilBase.DeleteConnectDialog();
                break;
            // とじる.
            case "Button_Close":
                // Closing reports Cancel and destroys the dialog immediately.
                m_Result.Invoke(GameConstants.WindowResult.Cancel);
                Destroy(this.gameObject);
                break;
        }

    }

    public override void OnBackKey()
    {
        // The back key is ignored while an overlay panel exists. In that case the dialog stays
        // open and nothing is reported.
        if (OverlayUiPanelControl.isExist)
        {
            return;
        }
        m_Result.Invoke(GameConstants.WindowResult.Cancel);
        Destroy(this.gameObject);
    }

    private void SetFocus()
    {
        // Registers the MStone, ticket and close buttons, in that order, in NORMAL mode on this
        // dialog.
        m_FocusCom = UIFocusableComponent.CreateAndSetFocus(GetFocusObjList().ToArray(), UIFocusableComponent.OperationMode.NORMAL, this.gameObject);
    }

    private List<GameObject> GetFocusObjList()
    {
        var list = new List<GameObject>();
        list.Add(m_MStoneButtonLabel.transform.parent.gameObject);
        list.Add(m_TicketButtonLabel.transform.parent.gameObject);
        list.Add(m_CloseButtonLabel.transform.parent.gameObject);
        return list;
    }

    private void ColliderSet()
    {
        // The width and height come from the UI root; depth is zero.
        m_Collider.size = new Vector3(GameSystemBase.UIRootWidth, GameSystemBase.UIRootHeight, 0f);
    }

}
