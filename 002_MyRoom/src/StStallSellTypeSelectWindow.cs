/*
 * Runs a stall sell-type selection panel: clicks and the back key only raise flags, and Update
 * acts on at most one flag per frame before clearing all of them. Normal and premium selling write
 * a sell type to StreetStallManager and move on. The appointed-sale button either sells directly
 * for users whose course query succeeded or opens a billing page, and the shop button opens a shop
 * window. Init must run to fill labels and to query the course state, which decides how the
 * appointed-sale button looks and acts.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class StStallSellTypeSelectWindow : UiPanelControl
{
	/* definition begin */
	[SerializeField]
	GameObject m_SellButton = null;
	[SerializeField]
	GameObject m_PremiumSellButton = null;
	[SerializeField]
	GameObject m_BackButton = null;
	[SerializeField]
	private GameObject m_ShopButton = null;
	[SerializeField]
	private UILabel m_ButtonSellLabel = null;
	[SerializeField]
	private UILabel m_ButtonPremiumSellLabel = null;
	[SerializeField]
	private UILabel m_ButtonPremiumAppointSellLabel = null;
	[SerializeField]
	private UILabel m_ButtonBackLabel = null;
	[SerializeField]
	private UILabel m_LeftTitleLabel = null;
	[SerializeField]
	private UILabel m_RightTitleLabel = null;
	[SerializeField]
	private UILabel m_ShopButtonLabel = null;
	[SerializeField]
	private UISprite m_KeySprite = null;
	[SerializeField]
	ItemDescPanel m_DescPanel = null;
	/* definition end */
	bool m_IsCoruseIn = false;

	/* flag begin */
	bool m_IsSellButton = false;
	bool m_IsPremiumSellButton = false;
	bool m_IsPremiumAppointSellButton = false;
	bool m_IsBackButton = false;
	bool m_IsShopButton = false;

	protected override void Awake()
	{
		base.Awake();

		// When the shop is disabled, the shop button is destroyed and its label reference cleared,
		// so SetText and GetFocusObjList skip them.
		if (TorrelixSetting.Instance.GetDataOnPlatform().IgnoreACShop || AcShopManager.ignore_ac_shop) {
			if (null != m_ShopButton) {
				m_ShopButtonLabel = null;
				Destroy(m_ShopButton);
			}
		}

		// Focus is built in Awake, before Start or Init have filled any labels.
		SetFocus ();
	}

	// Use this for initialization
	void Start ()
	{
		SetText();
		CommonApiBase.AddDeleteUIObject(gameObject);
	}

	/// <summary>
	/// The if/else chain sets priority: if Sell and Back were both flagged in one frame, only Sell
	/// runs, and ButtonFlagInit then discards Back.
	/// </summary>
	void Update() {
		if (m_IsSellButton) {
			StreetStallManager.inst.m_SellType = StreetStallManager.SellType.NORMAL;
			StreetStallManager.inst.ChangeSellSelect(true);
		} else if (m_IsPremiumSellButton) {
			StreetStallManager.inst.m_SellType = StreetStallManager.SellType.PREMIUM;
			StreetStallManager.inst.ChangeSellSelect(true);
		} else if (m_IsPremiumAppointSellButton) {
			StartCoroutine(ClickPremiumAppointSellButton());
		} else if (m_IsBackButton) {
			StreetStallManager.inst.ChangeSellCheckItem();
		} else {
			if (m_IsShopButton) {
				StartCoroutine(ClickShopButton());
			}
		}
		ButtonFlagInit();
	}

	IEnumerator ClickShopButton(){

		if (!TorrelixSetting.Instance.GetDataOnPlatform().IgnoreACShop && (!AcShopManager.ignore_ac_shop)) {
			// The panel is shifted 5000 units along local x rather than hidden, and put back once
			// the shop window closes.
			Vector3 save_pos = gameObject.transform.localPosition;
			Vector3 shop_pos = save_pos;
			shop_pos.x += 5000f;
			gameObject.transform.localPosition = shop_pos;

			GameObject shop_window = AcShopManager.Create((res) => {
			}, AcShopTopWindow.AcShopCategory.ITEM_GACHA_ID, TorrelixSetting.Instance.GetDataOnPlatform().ACShopGachaIdAuction).gameObject;

			// This polls each frame until the shop window object is destroyed; Unity's null check
			// turns true at that point.
			while (shop_window != null) {
				yield return null;
			}

			gameObject.transform.localPosition = save_pos;
			UIManager.MainUIVisible = false;
		}
	}

	/// <summary>
	/// The coroutine yields nothing, so all of its work happens on the frame StartCoroutine is
	/// called.
	/// </summary>
	IEnumerator ClickPremiumAppointSellButton(){

		if (m_IsCoruseIn) {
			StreetStallManager.inst.m_SellType = StreetStallManager.SellType.PREMIUM_APPOINT;
			StreetStallManager.inst.ChangeSellSelect(true);
		} else if (!TorrelixSetting.Instance.GetDataOnPlatform().IgnoreACShop && (!AcShopManager.ignore_ac_shop)) {

			//STALLシェルスポットにワープ
			Vector3 save_pos = this.transform.position;
			this.transform.position = new Vector3 (save_pos.x + 5000, save_pos.y, save_pos.z);

			CommonUtilBase.StartCoroutine(ACShopWindowManager.OpenCoursePageWithBilling((res) => {

				this.transform.position = save_pos;
				// A true result means the course was bought, so the flow goes back to the first
				// selection step instead of selling here.
				if (res) {
					StreetStallManager.inst.ChangeFirstSelect();
				}
			}));
		}
		yield break;
	}

	// On child click call
	public override void OnChildClick(GameObject component)
	{
		// Matching is by the clicked GameObject's name, so renaming a button in the scene breaks
		// its action without any error.
		string name = component.name;

		if (name == "SellButton") {
			m_IsSellButton = true;
		} else if (name == "PremiumSellButton") {
			m_IsPremiumSellButton = true;
		} else if (name == "BackButton") {
			m_IsBackButton = true;
		}
		else if (name == "ShopButton") {
			m_IsShopButton = true;
		}
		else if (name == "PremiumAppointButton") {
			m_IsPremiumAppointSellButton = true;
		}

	}

	// On back key
	public override void OnBackKey()
	{
		m_IsBackButton = true;
	}


	// Instance this panel
	public void Init()
	{
		// Clearing flags first stops a click left over from an earlier display from firing on the
		// next Update.
		ButtonFlagInit();
		SetText();
		StartCoroutine(ButtonInit());
	}

	void ButtonFlagInit() {
		m_IsSellButton = false;
		m_IsPremiumSellButton = false;
		m_IsBackButton = false;
		m_IsPremiumAppointSellButton = false;
		m_IsShopButton = false;
	}

	void SetText(){

		ItemElement ItemData = null;
		// The premium button is enabled only when the ticket item is found and the count is above
		// zero. For example, a count of 3 shows "×3" with 2 remaining; otherwise its collider is
		// disabled and the label is greyed.
		if (StreetStallManager.inst.PremiumTicketItemNo.HasValue) {
			ItemData = GlobalResources.GLOBAL_RESOURCES.itemData.find( StreetStallManager.inst.PremiumTicketItemNo.Value );
		}

		m_ButtonSellLabel.text = StringTable.GetStringTable( StringTable.TableData.Street_45 );
		m_ButtonPremiumSellLabel.text = StringTable.GetStringTable( StringTable.TableData.Street_46 );
		if (null != ItemData && 0 < StreetStallManager.inst.PremiumTicketCount) {
			m_ButtonPremiumSellLabel.text = m_ButtonPremiumSellLabel.text + "(" + ItemData.jpName + "×" + StreetStallManager.inst.PremiumTicketCount + "個:残り" + (StreetStallManager.inst.PremiumTicketCount-1).ToString();
			m_ButtonPremiumSellLabel.color = Color.white;
			// The collider sits on the label's parent, the actual button object.
			m_ButtonPremiumSellLabel.transform.parent.gameObject.GetComponent<Collider>().enabled = true;
		} else {
			m_ButtonPremiumSellLabel.transform.parent.gameObject.GetComponent<Collider>().enabled = false;
			m_ButtonPremiumSellLabel.text = m_ButtonPremiumSellLabel.text + string.Format("{0}", StringTable.GetStringTable(StringTable.TableData.Street_87));
			m_ButtonPremiumSellLabel.color = Color.gray;
		}

		m_ButtonBackLabel.text = StringTable.GetStringTable( StringTable.TableData.Street_63 );
		if (null != m_ShopButtonLabel) {
			m_ShopButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.ACShop_107);
		}

		m_LeftTitleLabel.text = StringTable.GetStringTable(StringTable.TableData.Street_74);
		m_RightTitleLabel.text = StringTable.GetStringTable(StringTable.TableData.Street_72);

		m_DescPanel.DescText = StringTable.GetStringTable(StringTable.TableData.Street_73);

	}

	IEnumerator ButtonInit() {

		// Hidden while the connect dialog is up, so it can't be clicked before m_IsCoruseIn is
		// known.
		m_ButtonPremiumAppointSellLabel.transform.parent.gameObject.SetActive(false);
		CommonUtilBase.CreateConnectDialog();

		int courseType = 0;
		yield return MyPageCourseInfo.GetEnableCourseType_1Day((ret) =>
			{
				courseType = ret;
			}, AccountInfo.inst.user_course_types);

		CommonUtilBase.DeleteConnectDialog();

		m_IsCoruseIn = MyPageCourseInfo.IsCourseType_(courseType);

		// There are three outcomes: shop disabled hides the button; no course shows it with the
		// key sprite, leading to billing; course active shows it without the key and sells
		// directly.
		if (TorrelixSetting.Instance.GetDataOnPlatform().IgnoreACShop || AcShopManager.ignore_ac_shop) {
			m_ButtonPremiumAppointSellLabel.transform.parent.gameObject.SetActive(false);
		} else if (!m_IsCoruseIn) {
			m_ButtonPremiumAppointSellLabel.transform.parent.gameObject.SetActive(true);
			m_ButtonPremiumAppointSellLabel.text = StringTable.GetStringTable(StringTable.TableData.Street_85);
			m_KeySprite.enabled = true;
		} else {
			m_ButtonPremiumAppointSellLabel.transform.parent.gameObject.SetActive(true);
			m_ButtonPremiumAppointSellLabel.text = StringTable.GetStringTable(StringTable.TableData.Street_86);
			m_KeySprite.enabled = false;
		}
	}

	/// <summary>
	/// フォーカス設定
	/// </summary>
	void SetFocus()
	{
		UIFocusableComponent.CreateAndSetFocus(GetFocusObjList().ToArray(), UIFocusableComponent.OperationMode.NORMAL, gameObject);
	}

	/// <summary>
	/// フォーカスするオブジェクトのリストを返す
	/// </summary>
	/// <returns></returns>
	List<GameObject> GetFocusObjList()
	{
		List<GameObject> list = new List<GameObject>();
		list.Add(m_SellButton);
		list.Add(m_PremiumSellButton);
		list.Add(m_BackButton);
		list.AddRange(m_DescPanel.GetFocusObjList());
		// The appointed-sale button's parent is added even while ButtonInit keeps it inactive.
		list.Add (m_ButtonPremiumAppointSellLabel.transform.parent.gameObject);

		if (null != m_ShopButton)
			list.Add(m_ShopButton);

		return list;
	}
}
