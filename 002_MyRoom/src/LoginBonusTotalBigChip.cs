/*
 * Shows a larger login-bonus chip that adds an item-name label and an item-count label to the base
 * total-bonus chip. SetBonusInfo names the reward, and the two colour methods keep both labels in
 * step with the base dim state. Once the scale tween ends, the chip dims itself.
 */
using UnityEngine;

public class LoginBonusTotalBigChip : LoginBonusTotalChip
{
	[SerializeField]
	private UILabel labelItemName;

	[SerializeField]
	private UILabel labelItemCount;

	public override int Day
	{
		set
		{
			if (m_DayLabel != null)
			{
				m_DayLabel.text = string.Format(StringTable.GetStringTable(StringTable.TableData.LOGIN_BONUS_DAY), value);
			}
			// The day is stored in m_day directly, so no base Day setter logic runs here.
			m_day = value;
		}
	}

	public override int Count
	{
		set
		{
			base.Count = value;
			if (labelItemCount != null)
			{
				labelItemCount.text = string.Concat(Module.gxo<string>(2046783507u), value);
			}
		}
	}

	public override void SetBonusInfo(LoginBonussElement bonus, int day, int totalLoginGainCnt, bool is2ndCycle)
	{
		base.SetBonusInfo(bonus, day, totalLoginGainCnt, is2ndCycle);
		if (bonus == null)
		{
			return;
		}
		int itemNo = bonus.item_no;
		int num = bonus.item_num;
		int gainShopCoin = bonus.gain_shop_coin;
		int gainGachaTicket = bonus.gain_gacha_ticket;
		// Both arguments are out parameters, so the values read from bonus above are always
		// replaced by GetBonusDetailInfo.
		bonus.GetBonusDetailInfo(is2ndCycle, out itemNo, out num, out gainShopCoin, out gainGachaTicket);
		// The order sets priority: an item beats shop coin, which beats a gacha ticket. If none is
		// positive, the name label keeps its old text.
		if (itemNo > 0)
		{
			ItemElement itemElement = GlobalResources.GLOBAL_RESOURCES.itemData.find(itemNo);
			if (itemElement != null && labelItemName != null)
			{
				labelItemName.text = itemElement.jpName;
			}
		}
		else if (gainShopCoin > 0)
		{
			if (labelItemName != null)
			{
				labelItemName.text = StringTable.GetStringTable(StringTable.TableData.LOGIN_BONUS_KOUHAKU_CHIP_NAME);
			}
		}
		else if (gainGachaTicket > 0 && labelItemName != null)
		{
			labelItemName.text = StringTable.GetStringTable(StringTable.TableData.LOGIN_BONUS_GACHA_TICKET_NAME);
		}
	}

	public override void StampIcon_SetHide(bool _hide)
	{
		base.StampIcon_SetHide(_hide);
		Color color = Color.white;
		Color color2 = Color.yellow;
		if (_hide)
		{
			// When hidden, both labels turn gray; otherwise the name is white and the count
			// yellow.
			color = (color2 = Color.gray);
		}
		if (labelItemName != null)
		{
			labelItemName.color = color;
		}
		if (labelItemCount != null)
		{
			labelItemCount.color = color2;
		}
	}

	public override void ChangeColorImage(bool isDark)
	{
		base.ChangeColorImage(isDark);
		Color color = Color.white;
		Color color2 = Color.yellow;
		if (isDark)
		{
			color = (color2 = Color.gray);
		}
		if (labelItemName != null)
		{
			labelItemName.color = color;
		}
		if (labelItemCount != null)
		{
			labelItemCount.color = color2;
		}
	}

	protected override void OnTweenScaleFinish()
	{
		base.OnTweenScaleFinish();
		// Dims the chip as soon as its scale animation completes.
		ChangeColorImage(isDark: true);
	}
}
