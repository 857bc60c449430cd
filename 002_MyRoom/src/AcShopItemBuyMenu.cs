/*
 * Opens a purchase flow for one item and reports to the caller whether the player ends up holding
 * it, along with the inventory bag entry for it. Create builds the menu from a UI prefab and
 * stores the callback, item number, situation code and title. On Start a coroutine first claims
 * the item from system mail if one carries it, then searches the inventory. If the item is already
 * held, a yes/no confirmation is shown. If not, a buy dialog opens, and its BUY result runs the
 * same check again. Every outcome ends in WindowClose, which calls the callback and destroys the
 * menu.
 */
using System.Collections;
using UnityEngine;

public class AcShopItemBuyMenu : MonoBehaviour {


	#region member

	private int m_item_no;
	private string m_isHavedItemTitle = string.Empty;


	private InventoryListResponsePacket.Bag m_use_bag;

	private IndividualWebItemBuyDialog.ProductSituationCodeType m_situationCodeType;

	#endregion
	private System.Action<bool, InventoryListResponsePacket.Bag> m_Result;

	public static AcShopItemBuyMenu Create(
			System.Action<bool, InventoryListResponsePacket.Bag> in_result,
			int item_no, IndividualWebItemBuyDialog.ProductSituationCodeType _situationCodeType, string isHavedItemTitle)
	{

		// The fields are assigned here, right after the prefab is created, so they are already set
		// when Unity calls Start.
		var go = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "AcShopItemBuyMenu");

		var ret = go.GetComponent<AcShopItemBuyMenu>();

		ret.m_Result = in_result;
		ret.m_item_no = item_no;
		ret.m_situationCodeType = _situationCodeType;
		ret.m_isHavedItemTitle = isHavedItemTitle;

		return ret;
	}

	private void Start()
	{
		StartCoroutine(this.InitInfo());
	}

	private IEnumerator InitInfo()
	{
		var itemNo = m_item_no;

		// A zero or negative item number is rejected before any server call, and the callback gets
		// false with a default bag.
		if (itemNo <= 0)
		{
			WindowClose(false);
			yield break;
		}

		bool isHaveItem = false;
		// The lambda writes to captured locals so the coroutine can branch once the whole check
		// has finished.
		yield return CheckHaveOpenItem((bool res, InventoryListResponsePacket.Bag bag) => {
			isHaveItem = res;
			m_use_bag = bag;
		}, itemNo);

		if (isHaveItem)
		{
			OpenItemBuying(itemNo);
		}
		else
		{
			AcShopItemBuyDialog.Create(PurchaseExecution, m_situationCodeType, itemNo);
		}
	}

    private void OpenItemBuying(int itemNo)
	{
		var victimes = GlobalResources.GLOBAL_RESOURCES.itemData.find(itemNo);
		YesNoExec.Create(HaveItemClikedCallback, m_isHavedItemTitle, StringTable.GetStringTable(StringTable.TableData.CM) + " " + victimes.jpName, true);
	}



	private void WindowClose(bool b)
	{
		// m_use_bag holds whatever the last check stored, or the default if no check ran.
		m_Result(b, m_use_bag);
		Destroy(this.gameObject);
	}

	private IEnumerator CheckHaveOpenItem(System.Action<bool, InventoryListResponsePacket.Bag> result, int itemNo)
	{
		CommonUtilBase.CreateConnectDialog();
		MailInfo? mailInfo = null;

		// Only the first system mail that carries this item with a positive count is used. One
		// unit is claimed before the inventory is read, so an item waiting in mail appears in the
		// bag.
		yield return CommonApi.MailLoadListStart((MailInfo[] dst) => {
			foreach (var mail in dst)
			{
				if ((mail.appended_item_no == itemNo) && (mail.appended_item_count > 0))
				{
					mailInfo = mail;
					break;
				}
			}
		}, MailGroup.SYSTEM);

		if (mailInfo.HasValue)
		{
			yield return CommonApi.MailGainItemStart((ServerApiResult res) => {
			}, MailGroup.SYSTEM, mailInfo.Value.mail_no, 1);
		}

		bool inBag = false;
		InventoryListResponsePacket.Bag bag = default(InventoryListResponsePacket.Bag);

		yield return CommonApi.GetInventoryItemListStart((InventoryListResponsePacket arg1) => {
			foreach (var inventoryBag in arg1.inBag)
			{
				if (inventoryBag.itemNo == itemNo)
				{
					inBag = true;
					bag = inventoryBag;
					break;
				}
			}
		});

		// Both branches close the connect dialog opened at the start, and bag stays default when
		// no entry matches.
		if (inBag)
		{
			CommonUtilBase.DeleteConnectDialog();
			result(true, bag);
		}
		else
		{
			CommonUtilBase.DeleteConnectDialog();
			result(false, bag);
		}
	}
	#region Action
	private void HaveItemClikedCallback(bool res)
	{
		switch (res)
		{
			case true:
				WindowClose(true);
				break;
			case false:
				WindowClose(false);
				return;
			default:
				return;
		}
	}

	private void PurchaseExecution(GameConstants.WindowResult res)
	{
		switch (res)
		{
			case GameConstants.WindowResult.BUY:
				// After a purchase, the same mail and inventory check confirms the item arrived,
				// and ItemCheckResult closes the menu with that answer.
				StartCoroutine(CheckHaveOpenItem(ItemCheckResult, m_item_no));
				break;
			case GameConstants.WindowResult.Cancel:
				WindowClose(false);
				break;
			case GameConstants.WindowResult.None:
				WindowClose(false);
				break;
			default:
				return;
		}
	}

	private void ItemCheckResult(bool have_item, InventoryListResponsePacket.Bag bag)
	{
		this.m_use_bag = bag;
		WindowClose(have_item);
	}

	#endregion
}
