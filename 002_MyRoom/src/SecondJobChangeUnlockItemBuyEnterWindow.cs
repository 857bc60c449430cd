/*
 * Asks the user to confirm getting one unlock item and then collects it from system mail rather
 * than buying it directly. Init fills the title, text, name, icon and frame from the item data for
 * product_item_id and stores the callback. Either btn_yes or the Back key runs
 * ClickEnterButtonTask. That task loads the system mail list and looks for a mail carrying this
 * item. If it finds one, it claims one item from it and reports OK. If not, it shows a notice and
 * reports Close. In both cases the window destroys itself after reporting.
 */
using System;
using System.Collections;
using UnityEngine;

public class SecondJobChangeUnlockItemBuyEnterWindow : UiPanelControl
{

	private const string RESOURCE_PATH = "ui/SecondJobChangeMenu/SecondJobChangeUnlockItemBuyEnterWindow";

	[SerializeField]
	private UILabel m_TitleLabel;           // タイトル

	//ボタン上のラベル
	[SerializeField]
	private UILabel m_EnterButtonLabel;     // 購入する

	[SerializeField]
	private UILabel m_TextLabel;

	//購入するアイテム名
	[SerializeField]
	private UILabel m_BuyItemNameLabel;

	//購入するアイテム画像
	[SerializeField]
	private UISprite m_BuyItemIconTexture;

	//購入するアイテムフレーム
	[SerializeField]
	private UISprite m_BuyItemFrameTexture;

	/// <summary>
	/// Looked up in Init; the mail search compares its itemNo with each mail's appended_item_no.
	/// </summary>
	protected ItemElement m_Element;

	//製品ID
	protected int m_ProductId;
	/// <summary>
	/// True from the start of ClickEnterButtonTask until just before the window is destroyed;
	/// OnBackKey checks it.
	/// </summary>
	private bool m_IsItemBuy;

	private bool m_isDestroy;

	protected System.Action<GameConstants.WindowResult> m_Result;

	private ACShopProductData m_ItemProductData;

	//インスタンスを生成する.
	public static SecondJobChangeUnlockItemBuyEnterWindow Create(System.Action<GameConstants.WindowResult> res, int product_id, int product_item_id, ACShopProductData productData)
	{
		var transform = (CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "SecondJobChangeMenu/SecondJobChangeUnlockItemBuyEnterWindow")).GetComponent<SecondJobChangeUnlockItemBuyEnterWindow>();

		transform.Init(res, product_id, product_item_id, productData);

		return transform;
	}

	protected override void Awake()
	{
		base.Awake();
		// Puts focus on btn_yes, so key navigation starts on the confirm button.
		SetFocus();
	}

	//初期化
	private void Init(System.Action<GameConstants.WindowResult> res, int product_id, int product_item_id, ACShopProductData productData)
	{
		m_Result = res;

		//タイトル設定
		m_TitleLabel.text = StringTable.GetStringTable(StringTable.TableData.RareCandy_Data_14);

		//決定ボタン設定
		m_EnterButtonLabel.text = StringTable.GetStringTable (StringTable.TableData.COMMON_DO_ENTER);

		m_TextLabel.text = StringTable.GetStringTable(StringTable.TableData.Second_JobChange_10_02);

		// 購入アイテム名称設定
		m_Element = GlobalResources.GLOBAL_RESOURCES.itemData.find(product_item_id);

		// The name is built from the item name, the article string and the count string formatted
		// with 1, because exactly one item is claimed.
		m_BuyItemNameLabel.text = m_Element.jpName + StringTable.GetStringTable(StringTable.TableData.Common_Article) + string.Format(StringTable.GetStringTable(StringTable.TableData.Common_1_Item), 1);
		AtlasResources.inst.SetItemSpriteAtlas(m_BuyItemIconTexture, m_Element.iconPath);

		// The frame uses the icon's atlas, so both frame sprite names below must exist in that
		// atlas.
		m_BuyItemFrameTexture.atlas = m_BuyItemIconTexture.atlas;

		// Manual books use a different frame sprite from every other item kind.
		if (m_Element.itemKind == (int)ItemElementBase.NewItemKind.ManualBook)
		{
			m_BuyItemFrameTexture.spriteName = "know_frame_mitem01";
		}
		else
		{
			m_BuyItemFrameTexture.spriteName = "know_frame_etcitem02";
		}

		this.transform.localPosition = new Vector3 (0, 0, -5);

		//製品IDを保存
		m_ProductId = product_id;

		m_ItemProductData = productData;
	}

	//決定処理
	IEnumerator ClickEnterButtonTask()
	{
		m_IsItemBuy = true;

		CommonUtilBase.CreateConnectDialog();

		MailInfo? mailInfo = null;

		// Scans the mails in order and keeps the first one that has items attached and whose item
		// number matches. If none match, mailInfo stays null.
		Action <MailInfo[]> onClickMailList = dst => {
			int dst_loop = 0;

			foreach (var data in dst)
			{
				if (data.appended_item_count > 0)
				{
					//商品IDと等しい
					if (data.appended_item_no == m_Element.itemNo)
					{
						mailInfo = data;
						break;// 同一のものが見つかった段階で検索終了
					}
				}

				dst_loop++;

				if (dst_loop >= dst.Length)
				{
					break;
				}
			}
		};

		//メール一覧の取得
		var response = CommonApi.MailLoadListStart(onClickMailList, MailGroup.SYSTEM);

		// The null check below relies on this callback having run by the time the request
		// finishes.
		yield return response;

		// With no matching mail the notice is shown and the task ends here; Close is reported
		// and the object destroyed from the notice callback.
		if (mailInfo == null)
		{
			CommonUtilBase.DeleteConnectDialog();

			//ダイアログ表示
			OkWindowExec.Create((bool res) =>
			{
				m_Result(GameConstants.WindowResult.Close);

				m_isDestroy = true;

				m_IsItemBuy = false;

				Destroy(gameObject);
			}, StringTable.GetStringTable(StringTable.TableData.COMMON_INFO_NOTICE), StringTable.GetStringTable(StringTable.TableData.Common_App01_22), true, false);

			yield break;
		}
		else
		{
			// Claims a count of 1 from the found mail. The ServerApiResult is ignored, so OK is
			// reported once the request finishes.
			var item_receive_response = CommonApi.MailGainItemStart((ServerApiResult res) => {
			}, MailGroup.SYSTEM, mailInfo.Value.mail_no, 1);

			yield return item_receive_response;
		}

		CommonUtilBase.DeleteConnectDialog();

		m_isDestroy = true;

		//購入ウィンドウを閉じる
		m_Result(GameConstants.WindowResult.OK);

		m_IsItemBuy = false;

		Destroy(gameObject);
	}



	//子オブジェクトクリック時の動作

	public override void OnChildClick(GameObject component)
	{
		string buttonName = component.name;

		// Only a child named btn_yes starts the task; clicks on any other child do nothing.
		if (buttonName != null && buttonName == "btn_yes")
		{
			StartCoroutine(ClickEnterButtonTask());
		}
	}

	//Backキーを押した時の動作.
	public override void OnBackKey()
	{
		//アイテムを購入しない場合
		if (!m_IsItemBuy)
		{
			// The Back key runs the same claim task instead of cancelling, and it is ignored while
			// a task is already running.
			StartCoroutine(ClickEnterButtonTask());
		}
	}

	private void SetFocus()
	{
		// The path must match the prefab's hierarchy; otherwise Find returns null and reading
		// gameObject throws.
		UIFocusableComponent.CreateAndSetFocus(new GameObject[] { transform.Find("dialogbox (1)/btn_yes").gameObject }, UIFocusableComponent.OperationMode.NORMAL, gameObject);
	}
}
