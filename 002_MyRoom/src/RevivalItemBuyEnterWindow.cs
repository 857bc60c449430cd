/*
 * Shows a confirmation window while the player is dead, and on confirm revives the player by
 * claiming a matching item from system mail and using it. Create instantiates the prefab and Init
 * fills the labels, icon and frame from the item data. Update closes the window with Close once
 * the player is no longer dead, unless the online sequence is running or teardown has begun. The
 * continue button or the back key starts OnClickTask, which runs four steps in order: load system
 * mail, gain the item, find it in the inventory, then send a use request. Each outcome reports
 * through m_Result and destroys the window.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// ]wʔԃE什TffBNXɎgp鎞AYʕ\ʃNXB
/// </summary>
public class RevivalItemBuyEnterWindow : UiPanelControl
{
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
    private int m_ProductId;

    /// <summary>
    /// True while the online revive sequence runs. It stops Update's auto-close and makes the back
    /// key do nothing.
    /// </summary>
    private bool m_IsItemBuy;
    /// <summary>
    /// Set on teardown paths so that Update stops acting and does not report a result a second
    /// time.
    /// </summary>
    private bool m_isDestroy;

    public System.Action<GameConstants.WindowResult> m_Result;
    private ACShopProductData m_ItemProductData;

    /// <summary>
    /// pm̏WB/
    /// </summary>
    public static RevivalItemBuyEnterWindow Create(System.Action<GameConstants.WindowResult> res, int product_id,int product_item_id, ACShopProductData productData)
	{
		// Awake runs during instantiation, before Init. Init then sets m_Result before the first
		// Update can call it.
		var Window = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, GameConstants.REVIVAL_ITEM_BUY_ENTER_WINDOW_PATH).GetComponent<RevivalItemBuyEnterWindow>();

		Window.Init(res,product_id,product_item_id,productData);

		return Window;
	}

	protected override void Awake()
	{
		base.Awake();
		SetFocus();
	}
	
	protected virtual void Update ()
	{
		// WŜĂȂĎ
		if (!m_IsItemBuy)
		{
			if (m_isDestroy)
			{
				return;
			}

			// If the player is revived by other means while the window is open, it reports Close
			// and removes itself.
			if (PlayerController.inst.IsDead == false)
			{
				m_Result(GameConstants.WindowResult.Close);

				if (gameObject != null)
				{
					Object.Destroy(gameObject);
				}
				return;
			}
		}
	}

	private void Init(System.Action<GameConstants.WindowResult> res,int product_id, int product_item_id, ACShopProductData data)
	{
		m_Result = res;

		m_TitleLabel.text = StringTable.GetStringTable(StringTable.TableData.REVIVAL_ITEM_BUY_ENTER);

		m_EnterButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.COMMON_OK);

		m_TextLabel.text = StringTable.GetStringTable(StringTable.TableData.REVIVAL_ITEM_BUY_CONFIRM);

		m_Element = GlobalResources.GLOBAL_RESOURCES.itemData.find(product_item_id);

		AtlasResources.inst.SetItemSpriteAtlas(m_BuyItemIconTexture, m_Element.iconPath);

		// Builds the name label from the item name, a full-width left parenthesis and the count
		// text formatted with 1.
		m_BuyItemNameLabel.text = m_Element.jpName + GameConstants.LEFT_PARENTHESIS_FULL + string.Format(StringTable.GetStringTable(StringTable.TableData.CONSUME_ITEM_NUM),1);

		m_BuyItemFrameTexture.atlas = m_BuyItemIconTexture.atlas;

		// Item kinds 6 and 7 get their own frame sprites. Every other kind keeps the sprite name
		// set on the prefab.
		if (m_Element.itemKind == 6)
		{
			m_BuyItemFrameTexture.spriteName = GameConstants.QUEST_ITEM_FLAME_SPRITE_NAME;
		}
		else 
		if (m_Element.itemKind == 7)
		{
			m_BuyItemFrameTexture.spriteName = GameConstants.QUALITY_ITEM_FLAME_SPRITE_NAME;
		}

		transform.localPosition = new Vector3(0f,0f,-5f);

		m_ProductId = product_id;

		m_ItemProductData = data;
	}

	// Aʊ^ΉR[`
	private IEnumerator ReviveTask(int product_id)
	{
		// Setting the flag before the network work keeps Update and the back key away from the
		// window during every yield.
		m_IsItemBuy = true;

		yield return OnlineReviveTask();
	}

	// I^[Ώۂ̏
	private IEnumerator OnlineReviveTask()
	{
		CommonUtilBase.CreateConnectDialog();

		System.Nullable<MailInfo> mailInfo = null;

		yield return CommonApi.MailLoadListStart(
			(dst) =>
			{
				foreach (MailInfo mail in dst)
				{
					// Takes the first system mail that has attached items and whose attached item
					// number matches. If none matches, mailInfo stays null.
					if (mail.appended_item_count > 0 && mail.appended_item_no == m_Element.itemNo)
					{
						mailInfo = mail;
						break;
					}
				}
			},
			MailGroup.SYSTEM
		);

		// With no matching mail, the connect dialog is closed and an OK window is shown.
		// Dismissing it reports Sub and destroys this window.
		if (mailInfo == null)
		{
			CommonUtilBase.DeleteConnectDialog();

			OkWindowExec.Create(
				(res) =>
				{
					m_Result(GameConstants.WindowResult.Sub);
					m_isDestroy = true;
					m_IsItemBuy = false;
					Object.Destroy(gameObject);
				},
				StringTable.GetStringTable(StringTable.TableData.INFO_YES),
				StringTable.GetStringTable(StringTable.TableData.INFO_OK),
				true,
				false
			);
			yield break;
		}

		// Claims one item from the chosen mail. The result passed to the callback is ignored.
		yield return CommonApi.MailGainItemStart(
			(res) => { },
			MailGroup.SYSTEM,
			mailInfo.Value.mail_no,
			1
		);

		System.Nullable<InventoryListResponsePacket.Bag> item = null;
		// Finds the bag entry with the same item number, because the use request needs its unique
		// number.
		yield return CommonApi.GetInventoryItemListStart(
			(obj) =>
			{
				foreach (InventoryListResponsePacket.Bag list_item in obj.inBag)
				{
					if (list_item.itemNo == m_Element.itemNo)
					{
						item = list_item;
						break;
					}
				}
			}
		);

		if (item == null)
		{
			CommonUtilBase.DeleteConnectDialog();

            OkWindowExec.Create(
				(res) =>
				{
					m_Result(GameConstants.WindowResult.Sub);
					m_isDestroy = true;
					m_IsItemBuy = false;
					Object.Destroy(gameObject);
				},
				StringTable.GetStringTable(StringTable.TableData.INFO_YES),
				StringTable.GetStringTable(StringTable.TableData.INFO_OK),
				true,
				false
			);
			yield break;
		}

		// Stays OK unless the response callback writes another value.
		InventoryUseResponsePacket.Result Result = InventoryUseResponsePacket.Result.OK;

		yield return NetManager.inst.ExchangePacket<InventoryUseResponsePacket>(
			(obj) =>
			{
				Result = obj.inResult;
			},
			new InventoryUseRequestPacket(item.Value.itemUniqueNo, true)
		);

		CommonUtilBase.DeleteConnectDialog();

		// On success the player is revived first, then Close is reported and the window is
		// destroyed.
		if (Result == InventoryUseResponsePacket.Result.OK)
		{
			m_isDestroy = true;

			PlayerController.inst.Revival(true);

			m_Result(GameConstants.WindowResult.Close);
			m_IsItemBuy = false;
			Object.Destroy(gameObject);
		}
		else
		{
			// On failure an OK window is shown, and dismissing it reports CloseAll. m_IsItemBuy is
			// cleared below right away, without waiting for the dismissal.
			OkWindowExec.Create(
				(res) =>
				{
					m_isDestroy = true;
					m_Result(GameConstants.WindowResult.CloseAll);
					m_IsItemBuy = false;
					Object.Destroy(gameObject);
				},
				StringTable.GetStringTable(StringTable.TableData.INFO_YES),
				StringTable.GetStringTable(StringTable.TableData.INFO_OK),
				true,
				false
			);

			m_IsItemBuy = false;
		}
	}

	public override void OnChildClick(GameObject component)
	{
		StartCoroutine(OnClickTask(component));
	}

	/// <summary>
	/// NbNIJݏʂB
	/// </summary>
	protected virtual IEnumerator OnClickTask(GameObject component)
	{
		string buttonName = component.name;

		// Only the continue button acts. Clicks on any other child are ignored.
		if (buttonName != null && buttonName == GameConstants.CONTINUE_BUTTON_NAME)
		{
			// If the player is still dead it runs the revive sequence. Otherwise it just reports
			// Close.
			if (PlayerController.inst.IsDead)
			{
				yield return ReviveTask(m_ProductId);
			}
			else
			{
				m_isDestroy = true;
				m_Result(GameConstants.WindowResult.Close);
				Object.Destroy(gameObject);
			}

			yield break;
		}
	}

	public override void OnBackKey()
	{
		if (m_IsItemBuy)
		{
			return;
		}

		// Treats the back key as a click on the parent object of the enter button label.
		StartCoroutine(OnClickTask(m_EnterButtonLabel.transform.parent.gameObject));
	}

	/// <summary>
	/// tH[JXݒ
	/// </summary>
	private void SetFocus()
	{
		// The focus list holds only the child found under the continue button name.
		GameObject[] components = new GameObject[]
		{
			transform.Find(GameConstants.CONTINUE_BUTTON_NAME).gameObject
		};

		UIFocusableComponent.CreateAndSetFocus(components, UIFocusableComponent.OperationMode.NORMAL, gameObject);
	}
}
