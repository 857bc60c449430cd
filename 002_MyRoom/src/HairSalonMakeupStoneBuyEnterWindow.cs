/*
 * Confirmation window that shows one item and, on confirm, tries to receive it from system mail.
 * Create instantiates the prefab and calls Init, which fills the labels, icon and frame from the
 * item looked up by product_item_id. Both the OK button and the back key start
 * ClickEnterButtonTask. That task finds the first system mail carrying the item, receives one, and
 * reports OK. If no mail carries the item, it shows a notice and reports Cancel once the notice is
 * closed. m_IsItemBuy is set while the task runs, so the back key is ignored during that time.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class HairSalonMakeupStoneBuyEnterWindow : UiPanelControl
{
	private const string RESOURCE_PATH = "ui/HairSalonMenu/HairSalonMakeupStoneBuyEnterWindow";

	[SerializeField]
	private UILabel m_TitleLabel;

	[SerializeField]
	private UILabel m_EnterButtonLabel;

	[SerializeField]
	private UILabel m_TextLabel;

	[SerializeField]
	private UILabel m_BuyItemNameLabel;

	[SerializeField]
	private UISprite m_BuyItemIconTexture;

	[SerializeField]
	private UISprite m_BuyItemFrameTexture;

	private ItemElement m_Element;

	/// <summary>
	/// 商品ID.
	/// </summary>
	private int m_ProductId;
	/// <summary>
	/// 購入フラグ
	/// </summary>
	private bool m_IsItemBuy;

    private bool m_isDestroy;

    public System.Action<GameConstants.WindowResult> m_Result;

    //商品データ
    private ACShopProductData m_ItemProductData;

    public HairSalonMakeupStoneBuyEnterWindow()
    {

    }

    /// <summary>
    /// The create.
    /// </summary>
    /// <returns>The create.</returns>
    /// <param name="res">Res.</param>
    /// <param name="product_id">Product identifier.</param>
    /// <param name="product_item_id">Product item identifier.</param>
    public static HairSalonMakeupStoneBuyEnterWindow Create
        (System.Action<GameConstants.WindowResult> res, int product_id, 
         int product_item_id, ACShopProductData productData)
    {
        var component = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH,
                Module.gxo<string>(1448710698u)).GetComponent<HairSalonMakeupStoneBuyEnterWindow>();
        component.Init(res, product_id, product_item_id, productData);
        return component;
    }

    protected override void Awake()
    {
        base.Awake();
        this.SetFocus();
    }


    /// <summary>
    /// Init reads m_Element right after looking it up, so an unknown product_item_id gives a null
    /// element and a NullReferenceException.
    /// </summary>
    private void Init(System.Action<GameConstants.WindowResult> res, int product_id, int product_item_id, ACShopProductData productData)
    {
        this.m_Result = res;

        //タイトル
        this.m_TitleLabel.text = StringTable.GetStringTable((StringTable.TableData)1684);

        this.m_Element = GlobalResources.GLOBAL_RESOURCES.itemData.find(product_item_id);

        //商品内容
        this.m_TextLabel.text = StringTable.GetStringTable((StringTable.TableData)3644);

        //商品名
        this.m_BuyItemNameLabel.text = this.m_Element.jpName + Module.gxn<string>(1508547296u) + string.Format(StringTable.GetStringTable
                ((StringTable.TableData)2648), 1);
        //購入ボタン
        this.m_EnterButtonLabel.text = StringTable.GetStringTable((StringTable.TableData)10);

        // 商品アイコン
        AtlasResources.inst.SetItemSpriteAtlas(this.m_BuyItemIconTexture, this.m_Element.iconPath);

        //詳細欄のBGを設定
        this.m_BuyItemFrameTexture.atlas = this.m_BuyItemIconTexture.atlas;
        // Equip items and USE items get the same frame sprite; every other kind gets the second
        // sprite.
        if (this.m_Element.isEquipItem)
        {
            // 装備
            this.m_BuyItemFrameTexture.spriteName = Module.gxo<string>(1100951455u);
        }
        else if (this.m_Element.itemKind == (int)ItemElementBase.NewItemKind.USE)
        {
            // 所持品
            this.m_BuyItemFrameTexture.spriteName = Module.gxo<string>(1100951455u);
        }
        else
        {
            // その他
            this.m_BuyItemFrameTexture.spriteName = Module.gxp<string>(1047115924u);
        }

        this.transform.localPosition = new Vector3(0, 0, -5f);
        this.m_ProductId = product_id;
        this.m_ItemProductData = productData;

    }

    /// <summary>
    /// OKを押した時の処理
    /// </summary>
    /// <returns>The button task.</returns>
    private IEnumerator ClickEnterButtonTask()
    {
        // This is set first, so a back key press during the network waits below does not start the
        // task again.
        m_IsItemBuy = true;

        CommonUtilBase.CreateConnectDialog();

        // Nullable because MailInfo is a struct; it stays null when no mail matches.
        System.Nullable<MailInfo> mailInfo = null;
        var mailLoad = CommonApi.MailLoadListStart((dst) =>
        {
            // Only the first mail with this item number and a positive count is kept. Later
            // matches are skipped.
            for (int i = 0; i < dst.Length; i++)
            {
                var mail = dst[i];
                if (mail.appended_item_no == this.m_Element.itemNo
                    && mail.appended_item_count > 0)
                {
                    mailInfo = mail;
                    break;
                }
            }
        }, MailGroup.SYSTEM);
        yield return mailLoad;

        // mailInfo is read only after the load yield resumes, so it reflects the loaded list.
        if (mailInfo.HasValue)
        {

            //メールを受け取る
            var mailGain = CommonApi.MailGainItemStart((ServerApiResult res) =>
            {

            }, MailGroup.SYSTEM, mailInfo.Value.mail_no, 1);

            // Receives a quantity of 1 from the chosen mail, then clears the connect dialog before
            // reporting.
            yield return mailGain;

            CommonUtilBase.DeleteConnectDialog();

            this.m_isDestroy = true;
            this.m_Result(GameConstants.WindowResult.OK);
            this.m_IsItemBuy = false;

            //ダイアログを破棄する
            GameObject.Destroy(this.gameObject);
            yield break;

        }

        CommonUtilBase.DeleteConnectDialog();

        //受け取れるアイテムが無い場合の通知
        OkWindowExec.Create(delegate (bool res) 
        {
            this.m_Result(GameConstants.WindowResult.Cancel);
            this.m_isDestroy = true;

            this.m_IsItemBuy = false;
            //ダイアログを破棄する
            GameObject.Destroy(this.gameObject);

        }, StringTable.GetStringTable((StringTable.TableData)1187), StringTable.GetStringTable
                                          ((StringTable.TableData)3645), true, false);
    }

    /// <summary>
	/// 子オブジェクトがクリックされた.
	/// </summary>
	/// <param name="component">Component.</param>
	public override void OnChildClick(GameObject component)
    {
        string name = component.name;
        // OKする
        if (name == Module.gxm<string>(1157485340u))
        {
            this.StartCoroutine(this.ClickEnterButtonTask());
            return;
        }
    }

    /// <summary>
    /// バックキー
    /// </summary>
    public override void OnBackKey()
    {
        // Outside a running task, the back key does not close the window. It runs the same receive
        // task as OK.
        if (this.m_IsItemBuy)
        {
            return;
        }
        this.StartCoroutine(this.ClickEnterButtonTask());
    }

    /// <summary>
    /// Called from Awake, so focus is set before Init runs. If the named child is absent, Find
    /// returns null and accessing gameObject throws.
    /// </summary>
    private void SetFocus()
    {
        UIFocusableComponent.CreateAndSetFocus(new GameObject[]
        {
                this.transform.Find(Module.gxn<string>(2206955958u)).gameObject
        }, UIFocusableComponent.OperationMode.NORMAL, base.gameObject);
    }


}
