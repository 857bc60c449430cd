/*
 * Shows one lottery in the AC shop and lets the player spin it. Create loads the window and Init
 * fills the labels and spin buttons, then starts InitTask, which reads the coin and ticket balance
 * and then the prize list before building the lineup bars. Clicks are ignored while
 * AcShopManager.Inst.IsClick is set; SpinTask raises that flag for the whole spin and lowers it
 * only after both this window's balance and the top window's balance are read again. The preview
 * window is hidden at start, and each time it is opened it is handed the lottery info and this
 * window.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// The lottery view of the AC shop: the lottery's name and explanation, one spin button per set
/// (the free lottery has a single free button), the prize lineup and the outfit preview.
/// </summary>
public class AcShopGachaWindow : UiPanelControl
{
	[SerializeField]
	private UILabel m_NameLabel;
	[SerializeField]
	private UILabel m_ExplainLabel;
	[SerializeField]
	private AcShopGachaTarnButton[] m_TarnButtons;
	[SerializeField]
	private ScrollBarPanel_lambda m_LineupPanel;
	[SerializeField]
	private GameObject m_LineupBarPrefab;
	[SerializeField]
	private AcShopPreviewWindow m_PreviewWindow;

	private GachaDetailInfo m_Info;
	private int m_NumCoin;
	private int m_NumTicket;

	/// <summary>
	/// True once the prize list has been fetched for this lottery.
	/// </summary>
	public bool IsPrizeLoaded { get; private set; }

	public static AcShopGachaWindow Create(GachaDetailInfo info)
	{
		AcShopGachaWindow component = CommonApiBase.CreateUi("Acshop/AcshopGachaWindow", "AcshopGachaWindow").GetComponent<AcShopGachaWindow>();
		component.Init(info);
		return component;
	}

	private void Init(GachaDetailInfo info)
	{
		m_Info = info;
		m_NameLabel.text = info.name;
		m_ExplainLabel.text = info.explain1;
		m_PreviewWindow.gameObject.SetActive(false);

		bool isFree = info.category_no == (byte)AcShopTopWindow.AcShopCategory.FREE_GACHA_ID;
		for (int i = 0; i < m_TarnButtons.Length; i++)
		{
			AcShopGachaTarnButton button = m_TarnButtons[i];
			// The free lottery shows only the first button, fed from the first set; otherwise
			// button i is shown when a set i exists. For example, with 4 buttons and 3 sets,
			// buttons 0 to 2 are shown and button 3 is hidden.
			bool isUse = isFree ? i == 0 : i < info.gacha_set.Length;
			// With no sets at all, every button stays hidden. This also keeps gacha_set[0] from
			// being read on an empty array.
			button.gameObject.SetActive(isUse && info.gacha_set.Length > 0);
			if (!button.gameObject.activeSelf)
			{
				continue;
			}
			AddRedirectComponentToChild(button.gameObject);
			GachaSet set = isFree ? info.gacha_set[0] : info.gacha_set[i];
			if (isFree)
			{
				button._GachaTarnType = AcShopGachaTarnButton.GachaTarnType.Free;
			}
			else
			{
				// A set that accepts coins becomes a normal button; any other set becomes a
				// ticket-only button.
				button._GachaTarnType = set.is_coin_available ? AcShopGachaTarnButton.GachaTarnType.Normal : AcShopGachaTarnButton.GachaTarnType.Ticket;
			}
			button.SetGachaSet(set);
		}
		StartCoroutine(InitTask());
	}

	private IEnumerator InitTask()
	{
		CommonUtilBase.CreateConnectDialog();
		yield return UpdateCoinTask();
		// The callback ignores the success flag. The lineup is built even after a failed fetch and
		// then lists whatever gacha_prize already held.
		yield return GetGachaPrize((res, info) => CreateLineup(), true);
		CommonUtilBase.DeleteConnectDialog();
	}

	private IEnumerator UpdateCoinTask()
	{
		// When the read fails, the cached counts keep their last values (zero before the first
		// success). These counts are what the paid-spin dialog is given.
		yield return GachaWindowManager.GetCoinInfo((coin, point, res) => {
			if (res)
			{
				m_NumCoin = coin;
				m_NumTicket = point;
			}
		}, this);
	}

	/// <summary>
	/// Fetches the prize list into the lottery info; result gets whether it succeeded and the info.
	/// </summary>
	public IEnumerator GetGachaPrize(Action<bool, GachaDetailInfo> result, bool isAll)
	{
		GachaPrize[] prizes = null;
		bool ok = false;
		yield return GachaWindowManager.GetGachaPrizeList((list, res) => {
			prizes = list;
			ok = res;
		}, m_Info.gacha_id, 1, isAll, this);
		// On failure the old prize list and IsPrizeLoaded are left as they were; the caller still
		// gets ok = false.
		if (ok)
		{
			m_Info.gacha_prize.Clear();
			m_Info.gacha_prize.AddRange(prizes);
			IsPrizeLoaded = true;
		}
		result(ok, m_Info);
	}

	private void CreateLineup()
	{
		m_LineupPanel.AllBarDestroy();
		foreach (var prize in m_Info.gacha_prize)
		{
			GameObject obj = NGUITools.AddChild(m_LineupPanel.BarRoot.gameObject, m_LineupBarPrefab);
			m_LineupPanel.AddBar(obj);
			AcShopIconBar bar = obj.GetComponent<AcShopIconBar>();
			bar._ProductType = AcShopIconBar.ProductType.Gacha;
			bar.ProductID = prize.product_id;
			bar.PrizeData = prize;
			bar.NameText = prize.product_name;
			bar.Element = GlobalResources.GLOBAL_RESOURCES.itemData.find(prize.game_id);
		}
		m_LineupPanel.BarRoot.Reposition();
		m_LineupPanel.ScrollReset();
	}

	public override void OnChildClick(GameObject component)
	{
		if (AcShopManager.Inst.IsClick)
		{
			return;
		}
		AcShopGachaTarnButton button = component.GetComponent<AcShopGachaTarnButton>();
		if (button != null)
		{
			StartCoroutine(SpinTask(button));
		}
		else if (component.name == "PreviewButton")
		{
			// The preview toggles: a click opens it when hidden and closes it when shown. It is
			// reinitialised only on opening.
			bool isOpen = !m_PreviewWindow.gameObject.activeSelf;
			m_PreviewWindow.gameObject.SetActive(isOpen);
			if (isOpen)
			{
				m_PreviewWindow.Init(m_Info, this);
				StartCoroutine(m_PreviewWindow.InfoUpdate());
			}
		}
	}

	/// <summary>
	/// A free spin is bought at once; a paid spin goes through the dialog that lets the player pay
	/// with coins or tickets. Either way the balance is read again afterwards.
	/// </summary>
	private IEnumerator SpinTask(AcShopGachaTarnButton button)
	{
		// Setting this flag makes OnChildClick ignore further clicks until the final line of this
		// coroutine.
		AcShopManager.Inst.IsClick = true;
		if (button._GachaTarnType == AcShopGachaTarnButton.GachaTarnType.Free)
		{
			GachaPurchaseInfo purchase = null;
			CommonUtilBase.CreateConnectDialog();
			// The shop manager's close confirmation repeats while this flag is up, so it is raised
			// only around the purchase request.
			AcShopManager.Inst.IsTarnedFreeGacha = true;
			yield return GachaWindowManager.PurchaseExec(info => purchase = info, m_Info.gacha_id, button._GachaSet, "free", this);
			AcShopManager.Inst.IsTarnedFreeGacha = false;
			CommonUtilBase.DeleteConnectDialog();
			if (purchase.GetPurchaseResult() == GachaPurchaseInfo.PurchaseResult.PurchaseOk)
			{
				GachaResultWindow result = GachaResultWindow.Create(res => { }, purchase, GameConstants.UI_ROOT_PATH);
				// A destroyed Unity object compares as false, so this loop waits until the result
				// window has been closed.
				while (result)
				{
					yield return null;
				}
			}
		}
		else
		{
			GachaHowToBuyDialog dialog = GachaHowToBuyDialog.Create(res => { }, m_Info.gacha_id, button._GachaSet, m_NumCoin, m_NumTicket);
			while (dialog)
			{
				yield return null;
			}
		}
		// The local counts are refreshed first because the next paid spin passes them to the
		// dialog. Then the top window's display is refreshed.
		yield return UpdateCoinTask();
		yield return AcShopManager.Inst._AcShopTopWindow.UpdateCoinInfo();
		AcShopManager.Inst.IsClick = false;
	}
}
