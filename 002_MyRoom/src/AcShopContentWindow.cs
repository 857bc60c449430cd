/*
 * Fills a scrolling list with one icon bar per lottery and product of a chosen shop category, and
 * routes each bar's click to the matching view of the top window. Create builds the UI, keeps the
 * top window and hooks the panel's bar click to ClickBar. Init then starts CreateBarTask, which
 * turns shop clicks off, clears the old bars, fetches the category's contents through GetContents
 * and adds one bar a frame. m_Gachas and m_Products hold the last built category, and ClickBar
 * looks bars up in them. IsBarCreating and the shop-wide click switch keep clicks out during a
 * rebuild.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// The content area of the AC shop top: one icon bar per lottery and product of the chosen
/// category. A lottery opens the lottery view, the monthly course its web page, any other product
/// the buy view, each through the top window.
/// </summary>
public class AcShopContentWindow : UiPanelControl
{
	/// <summary>
	/// A product whose type code equals this gets a Course bar, which opens the monthly course page
	/// instead of the buy view.
	/// </summary>
	private const string MONTHLY_COURSE_TYPE_CODE = "CG_PREMIUM";

	[SerializeField]
	private ScrollBarPanel_lambda m_ScrollBarPanel;
	[SerializeField]
	private GameObject m_BarPrefab;

	private AcShopTopWindow m_TopWindow;
	/// <summary>
	/// NON until Init picks a category.
	/// </summary>
	private AcShopTopWindow.AcShopCategory m_SelectCategory = AcShopTopWindow.AcShopCategory.NON;
	/// <summary>
	/// Refilled by GetContents on each build; ClickBar finds a lottery bar's entry here by
	/// gacha_id.
	/// </summary>
	private GachaDetailInfo[] m_Gachas = new GachaDetailInfo[0];
	private ACShopProductData[] m_Products = new ACShopProductData[0];

	/// <summary>
	/// True while the bars of a category are being built; the top window waits for it.
	/// </summary>
	public bool IsBarCreating { get; private set; }

	public AcShopTopWindow.AcShopCategory SelectCategory
	{
		get { return m_SelectCategory; }
	}

	public static AcShopContentWindow Create(AcShopTopWindow top)
	{
		AcShopContentWindow component = CommonApiBase.CreateUi("Acshop/AcshopContentWindow", "AcshopContentWindow").GetComponent<AcShopContentWindow>();
		component.m_TopWindow = top;
		// From here on, clicks on every bar the panel holds go to ClickBar.
		component.m_ScrollBarPanel.BarClickFunc = component.ClickBar;
		return component;
	}

	public void Init(AcShopTopWindow.AcShopCategory category)
	{
		m_SelectCategory = category;
		// Set before the coroutine starts, so the top window and ClickBar treat the build as
		// running at once, before its first frame.
		IsBarCreating = true;
		StartCoroutine(CreateBarTask());
	}

	/// <summary>
	/// The lotteries and the products a category shows, in that order.
	/// </summary>
	private void GetContents(AcShopTopWindow.AcShopCategory category, out GachaDetailInfo[] gachas, out ACShopProductData[] products)
	{
		GachaInfoDatas infos = AcShopManager.Inst._GachaInfoDatas;
		gachas = new GachaDetailInfo[0];
		products = new ACShopProductData[0];
		switch (category)
		{
			case AcShopTopWindow.AcShopCategory.AVA_GACHA_ID:		gachas = infos.AvatarDetails.ToArray(); break;
			case AcShopTopWindow.AcShopCategory.ITEM_GACHA_ID:		gachas = infos.ItemDetails.ToArray(); break;
			case AcShopTopWindow.AcShopCategory.PET_ID:				gachas = infos.PetDetails.ToArray(); break;
			case AcShopTopWindow.AcShopCategory.EQUIP_GACHA_ID:		gachas = infos.EquipDetails.ToArray(); break;
			case AcShopTopWindow.AcShopCategory.TICKET_GACHA_ID:	gachas = infos.GetTicketDetails(); break;
			case AcShopTopWindow.AcShopCategory.EVENT_ID:			gachas = infos.EventDetails.ToArray(); break;
			case AcShopTopWindow.AcShopCategory.VOICE_GACHA_ID:		gachas = infos.VoiceDetails.ToArray(); break;
			case AcShopTopWindow.AcShopCategory.EMOTION_GACHA_ID:	gachas = infos.EmotionDetails.ToArray(); break;
			case AcShopTopWindow.AcShopCategory.FURNITURE_GACHA_ID:	gachas = infos.GetFurnitureDetails(); break;
			// The free category shows at most the one free lottery, and nothing when there is
			// none.
			case AcShopTopWindow.AcShopCategory.FREE_GACHA_ID:
				if (infos.FreeDetailInfo != null)
				{
					gachas = new GachaDetailInfo[] { infos.FreeDetailInfo };
				}
				break;
			case AcShopTopWindow.AcShopCategory.SALE_ID:
				gachas = infos.GetCampaignDetails();
				products = AcShopManager.Inst._CampaignProductData;
				break;
			case AcShopTopWindow.AcShopCategory.BEGINNER_ID:
				gachas = infos.BeginnerDetails.ToArray();
				products = AcShopManager.Inst._BeginnerProductData;
				break;
			case AcShopTopWindow.AcShopCategory.RECOMMEND_ID:
				// Recommended products come first, then the general list; Distinct drops an entry
				// that appears in both, judged by the type's equality, so it gets only one bar.
				products = AcShopManager.Inst._RecommendProductData.Concat(AcShopManager.Inst._ProductData).Distinct().ToArray();
				break;
		}
	}

	/// <summary>
	/// Builds the bars one a frame; clicks are enabled again when the last bar is in.
	/// </summary>
	private IEnumerator CreateBarTask()
	{
		// Shop clicks stay off for the whole rebuild and come back on only after the last bar is
		// added and the scroll is reset.
		AcShopManager.Inst.SetClickOnOff(false);
		m_ScrollBarPanel.AllBarDestroy();

		GetContents(m_SelectCategory, out m_Gachas, out m_Products);

		foreach (var gacha in m_Gachas)
		{
			AcShopIconBar bar = AddBar();
			bar._ProductType = AcShopIconBar.ProductType.Gacha;
			bar.ProductID = gacha.gacha_id;
			bar.NameText = gacha.name;
			// Yielding after each bar spreads the work over frames: ten lotteries and three
			// products take thirteen frames.
			yield return null;
		}
		foreach (var product in m_Products)
		{
			AcShopIconBar bar = AddBar();
			// Only the monthly course code maps to Course; every other product type becomes a
			// plain Item bar.
			bar._ProductType = (product.product_type == MONTHLY_COURSE_TYPE_CODE) ? AcShopIconBar.ProductType.Course : AcShopIconBar.ProductType.Item;
			bar.ProductID = product.product_id;
			bar.ProductData = product;
			bar.NameText = product.name;
			// Looks up the item table row for the product's game id in the global item data.
			bar.Element = GlobalResources.GLOBAL_RESOURCES.itemData.find(product.game_id);
			yield return null;
		}
		m_ScrollBarPanel.BarRoot.Reposition();
		m_ScrollBarPanel.ScrollReset();

		IsBarCreating = false;
		// Focus is refreshed only now, so pad focus covers the bars just built.
		m_TopWindow.UpdateFocus(true);
		AcShopManager.Inst.SetClickOnOff(true);
	}

	private AcShopIconBar AddBar()
	{
		GameObject obj = NGUITools.AddChild(m_ScrollBarPanel.BarRoot.gameObject, m_BarPrefab);
		m_ScrollBarPanel.AddBar(obj);
		AcShopIconBar bar = obj.GetComponent<AcShopIconBar>();
		bar.ChangeColor(false);
		return bar;
	}

	private void ClickBar(GameObject obj)
	{
		AcShopIconBar bar = obj.GetComponent<AcShopIconBar>();
		// Ignored while bars are still being built and while the shop manager's IsClick flag is
		// set.
		if (bar == null || IsBarCreating || AcShopManager.Inst.IsClick)
		{
			return;
		}
		switch (bar._ProductType)
		{
			case AcShopIconBar.ProductType.Gacha:
				// Finds the lottery by id among the current category's lotteries; if ids repeat,
				// the first one wins.
				m_TopWindow.ContentToGacha(System.Array.Find(m_Gachas, gacha => gacha.gacha_id == bar.ProductID));
				break;
			case AcShopIconBar.ProductType.Course:
				StartCoroutine(m_TopWindow.ClickCource());
				break;
			default:
				// Passes the whole product list along with the chosen product, so the buy view
				// also gets the others in the category.
				m_TopWindow.ContentToItemBuy(m_Products, bar.ProductData);
				break;
		}
	}

	/// <summary>
	/// Keeps the bar under the pad cursor scrolled into view.
	/// </summary>
	public void SetOnScrollAction(UIFocusableComponent focus)
	{
		focus.OnCursorMoveAction = obj => {
			// Only cursor moves onto one of this panel's bars scroll the list; other focus targets
			// are ignored.
			if (m_ScrollBarPanel.BarList.Contains(obj))
			{
				m_ScrollBarPanel.MoveSelectBar(obj);
			}
		};
	}

	public List<GameObject> GetFocusObjList()
	{
		// Returns a copy, so the caller can change the list without touching the panel's own.
		return new List<GameObject>(m_ScrollBarPanel.BarList);
	}
}
