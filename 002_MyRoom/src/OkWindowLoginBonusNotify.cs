/*
 * Shows a login bonus notice with two item bars, one for today's bonus and one for the next.
 * Create builds the window from its prefab and stores both bonuses and their cycle flags. Start
 * then fills each bar from that stored state. The back key reports true to the stored callback and
 * destroys the window.
 */
using UnityEngine;

public class OkWindowLoginBonusNotify : OkWindowExec {
	// プレハブの名前.
	private const string PrefabName = "OkWindowLoginBonusNotify";

	[SerializeField] UILabel m_nextBonusMessage;
	[SerializeField] DispItemBarBase m_nowLoginBonusItemBar;
	[SerializeField] DispItemBarBase m_nextLoginBonusItemBar;
	[SerializeField] UILabel m_loginDayLabel;

	LoginBonussElement m_nowBonus;
	LoginBonussElement m_nextBonus;
	bool m_nowBonusIs2ndCycle;
	bool m_nextBonusIs2ndCycle;

	public static OkWindowLoginBonusNotify Create( System.Action<bool> res, string title
												 , string message, string nextBonusMessage
												 , LoginBonussElement nowBonus, LoginBonussElement nextBonus
												 , string loginDayMessage
												 , bool nowBonusIs2ndCycle, bool nextBonusIs2ndCycle
												 )
	{
		// Everything Start reads is stored here, so it is in place before Start runs, which Unity
		// does no earlier than the next frame update.
		var window = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, OkWindowLoginBonusNotify.PrefabName).GetComponent<OkWindowLoginBonusNotify>();
		window.result = res;
		window.m_nowBonus = nowBonus;
		window.m_nextBonus = nextBonus;
		window.SetLabel(title, message);
		window.m_nextBonusMessage.text = nextBonusMessage;
		window.m_loginDayLabel.text = loginDayMessage;
		window.m_nowBonusIs2ndCycle = nowBonusIs2ndCycle;
		window.m_nextBonusIs2ndCycle = nextBonusIs2ndCycle;

		// Only the local z is changed, to -600; the x and y the window got from its placement are
		// kept.
		var localPos = window.transform.localPosition;
		window.transform.localPosition = new Vector3( localPos.x, localPos.y, -600f );

		return window;
	}

	protected override void Awake() {
		base.Awake();
	}

	private void Start() {
		SetDispItemInfo( m_nowLoginBonusItemBar, m_nowBonus, m_nowBonusIs2ndCycle );
		SetDispItemInfo( m_nextLoginBonusItemBar, m_nextBonus, m_nextBonusIs2ndCycle );
	}

	void SetDispItemInfo( DispItemBarBase dispItemBar, LoginBonussElement bonus, bool is2ndCycle ) {
		// The bar is cleared first, so a null bonus, or one with no item, coin or ticket, shows as
		// an empty bar.
		dispItemBar.ItemNone();

		// The bonus passed for this bar is tested, so a missing bonus leaves the bar empty.
		if ( bonus == null )
			return;

		int itemNo = bonus.item_no;
		int itemNum = bonus.item_num;
		int gainShopCoin = bonus.gain_shop_coin;
		int gainGachaTicket = bonus.gain_gacha_ticket;
		// The element hands back the values of the cycle the flag names.
		bonus.GetBonusDetailInfo( is2ndCycle, out itemNo, out itemNum, out gainShopCoin, out gainGachaTicket );

		var itemIconInfo = new InventoryListResponsePacket.Bag();
		itemIconInfo.itemNo    = itemNo;
		itemIconInfo.itemCount = itemNum;
		// An item wins only if its number is positive and the item data knows it; otherwise shop
		// coins, then gacha tickets. For example, item 0, coins 0 and tickets 3 gives a gacha
		// ticket bar showing 3.
		if ( itemNo > 0 && GlobalResources.GLOBAL_RESOURCES.itemData.find(itemNo) != null )
			dispItemBar.SetItemInfo( itemIconInfo );
		else if ( gainShopCoin > 0 )
			dispItemBar.SetShopCoinInfo( gainShopCoin );
		else if ( gainGachaTicket > 0 )
			dispItemBar.SetGachaTicketInfo( gainGachaTicket );
	}

	public override void OnBackKey() {
		if ( result != null )
			result(true);
		// The callback runs before the object is destroyed, and is skipped when none was given.
		Destroy( gameObject );
	}
}
