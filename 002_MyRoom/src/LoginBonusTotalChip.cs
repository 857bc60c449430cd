/*
 * Drives one cell of a login-bonus calendar. The cell shows the day number, a reward icon with its
 * count, a stamp, a pulsing frame while selected, and a stamp animation. SetBonusInfo fills the
 * cell from a bonus record and the claimed-day count, and it needs the item icon that Awake
 * creates. StartLoginBonusAnimation shrinks the stamp from five times its size; when the tween
 * ends, OnTweenScaleFinish shows the effect, plays a sound and starts a 0.75-second timer, and
 * Update calls the stored callback when that timer runs out. OpenLoginBonusMessageWindow is a
 * coroutine that waits for a reward dialog to close before calling its callback.
 */
using UnityEngine;
using System.Collections;
using System;


public class LoginBonusTotalChip : MonoBehaviour
{
	readonly Color32 NON_SELECT_COLOR = new Color32(255, 255, 255, 255);
	readonly Color32 SELECT_COLOR_START = new Color32(128, 128, 0, 255);
	readonly Color32 SELECT_COLOR_END = new Color32(0, 0, 0, 255);
	/// <summary>
	/// Half-period of the frame pulse in seconds, so one full start-to-end-to-start cycle takes two
	/// seconds.
	/// </summary>
	readonly float SELECT_ANM_TIME = 1f;
	private const string NON_SELECT_SPRITE = "windowFrameBlack";
	private const string SELECT_SPRITE = "windowFrameWhite";
	[SerializeField] protected UILabel m_DayLabel;
	[SerializeField] private UILabel m_CountLabel;
	[SerializeField] private GameObject m_Icon;
	[SerializeField] private UISprite m_FrameSprite;
	[SerializeField] private TweenScale m_iconTweenScale;
	[SerializeField] private Transform m_itemIconRoot;
	private bool m_SelectEnable = false;
	private float m_SelectAnmTime = 0f;
	private LoginBonussElement m_TotalBonusInfo;
	private Vector3 m_baseIconScale;
	private GameObject m_effectObject = null;
	private bool m_is2ndCycle;
	protected int m_day;
	/// <summary>
	/// Set by StartLoginBonusAnimation and called by Update once m_effectTime counts down to zero.
	/// </summary>
	private Action m_animationEndProc;
	private float m_effectTime;

	private ItemIcon itemIcon = null;

	public virtual int Day
	{
		get{ return m_day; }
		set
		{
			if (m_DayLabel != null)
			{
				m_DayLabel.text = value.ToString();
			}
			m_day = value;
		}
	}

	public virtual int Count
	{
		set
		{
			if (m_CountLabel != null) {
				m_CountLabel.text = value.ToString ();
				// Values of 0 or 1 hide the label, so a single reward shows no count and 3 shows
				// "3".
				m_CountLabel.gameObject.SetActive (value > 1);
			}
		}
	}

	private void Awake()
	{
		// Taken before any animation changes the scale, so it is the stamp's resting size.
		m_baseIconScale = m_Icon == null ? Vector3.one : m_Icon.transform.localScale;

		itemIcon = ItemIcon.Create(m_itemIconRoot);
	}

	public virtual void SetBonusInfo(LoginBonussElement bonus, int day, int totalLoginGainCnt, bool is2ndCycle)
	{
		m_TotalBonusInfo = bonus;
		m_is2ndCycle = is2ndCycle;
		// Resets the count so its label stays hidden unless one of the reward branches below sets
		// it.
		Count = 0;
		// The stamp is shown for days up to totalLoginGainCnt; day 3 with 5 claims shows it, day 6
		// does not.
		StampIcon_SetHide(day > totalLoginGainCnt);

		if (bonus == null)
		{
			ItemIcon_SetHide(true);
			return;
		}

		int itemNo = bonus.item_no;
		int itemNum = bonus.item_num;
		int shopCoin = bonus.gain_shop_coin;
		int gachaTicket = bonus.gain_gacha_ticket;
		// Reads the four values for the current cycle; the branches use only the first positive
		// one, in the order item, shop coin, gacha ticket.
		bonus.GetBonusDetailInfo(is2ndCycle, out itemNo, out itemNum, out shopCoin, out gachaTicket);

		if (itemNo > 0)
		{
			ItemElement itemData = GlobalResources.GLOBAL_RESOURCES.itemData.find(itemNo);
			if (itemData != null)
			{
				itemIcon.SetItemInfo(itemData);
				Count = itemNum;
			}
		}
		else if (shopCoin > 0)
		{
			itemIcon.SetMagicStone();
			Count = shopCoin;
		}
		else if(gachaTicket > 0)
		{
			itemIcon.SetGachaTicket();
			Count = gachaTicket;
		}
		else
		{
			ItemIcon_SetHide(true);
		}
	}

	/// <summary>
	/// Showing the stamp dims both labels and the icon to gray; hiding it restores white.
	/// </summary>
	public virtual void StampIcon_SetHide(bool _hide)
	{
		if (m_Icon != null)
			m_Icon.SetActive(!_hide);
		Color color = Color.white;
		if (_hide)
		{
			if (m_DayLabel != null)
				m_DayLabel.color = color;
			if (m_CountLabel != null)
				m_CountLabel.color = color;
		}
		else
		{
			color = Color.gray;
			if (m_DayLabel != null)
				m_DayLabel.color = color;
			if (m_CountLabel != null)
				m_CountLabel.color = color;
		}
		itemIcon.SetColor(color);
	}

	public void ItemIcon_SetHide(bool _hide)
	{
		itemIcon.SetIconEnable(!_hide);
	}

	/// <summary>
	/// Applies the same gray or white dimming as StampIcon_SetHide without touching the stamp.
	/// </summary>
	public virtual void ChangeColorImage(bool isDark)
	{
		Color color = Color.white;
		if (isDark)
		{
			color = Color.gray;
			if (m_DayLabel != null)
				m_DayLabel.color = color;
			if (m_CountLabel != null)
				m_CountLabel.color = color;
		}
		else
		{
			if (m_DayLabel != null)
				m_DayLabel.color = color;
			if (m_CountLabel != null)
				m_CountLabel.color = color;
		}
		itemIcon.SetColor(color);
	}

	public void Select_Set(bool _enable)
	{
		m_SelectEnable = _enable;
		if (_enable)
		{
			m_FrameSprite.spriteName = SELECT_SPRITE;
			m_FrameSprite.color = SELECT_COLOR_START;
			// Restarts the pulse at the start colour; Update animates the frame only while
			// m_SelectEnable is set.
			m_SelectAnmTime = 0f;
		}
		else
		{
			m_FrameSprite.spriteName = NON_SELECT_SPRITE;
			m_FrameSprite.color = NON_SELECT_COLOR;
		}
	}

	// Window表示
	public IEnumerator OpenLoginBonusMessageWindow(Action dst)
	{
		int itemNo = 0;
		int itemNum = 0;
		int shopCoin = 0;
		int gachaTicket = 0;

		if (m_TotalBonusInfo != null)
		{
			m_TotalBonusInfo.GetBonusDetailInfo(m_is2ndCycle, out itemNo, out itemNum, out shopCoin, out gachaTicket);

			// An item reward needs both a number and a count above zero before the dialog opens.
			if ((itemNo > 0 && itemNum > 0) || shopCoin > 0 || gachaTicket > 0)
			{
				OKWindowWithItemBar messageWindow = OKWindowWithItemBar.Create();
				messageWindow.SetModal();

				messageWindow.SetMsg(
					StringTable.GetStringTable(StringTable.TableData.LOGINBONUS_MESSAGE_TITLE),
					string.Empty,
					string.Format(StringTable.GetStringTable(StringTable.TableData.LOGINBONUS_MESSAGE_COMMON), m_day));

				ItemElement itemData = GlobalResources.GLOBAL_RESOURCES.itemData.find(itemNo);

				if (itemData != null)
				{
					InventoryListResponsePacket.Bag itemBag = new InventoryListResponsePacket.Bag ();
					itemBag.itemNo = itemNo;
					itemBag.itemCount = itemNum;
					messageWindow.SetItemInfo(itemBag);
				}

				if (shopCoin > 0)
				{
					messageWindow.SetShopCoinInfo(shopCoin);
				}

				if (gachaTicket > 0)
				{
					messageWindow.SetGachaTicketInfo(gachaTicket);
				}

				messageWindow.SetButtonText(StringTable.GetStringTable(StringTable.TableData.GUI_OK));

				// Polls each frame until the window reference compares equal to null.
				while (messageWindow != null)
				{
					yield return null;
				}
			}
		}

		// Runs after the dialog closes, or at once when there is no reward to show.
		dst();
	}

	private void Update()
	{
		if (m_SelectEnable)
		{
			// Worked values: time 0 gives ratio 0, the start colour; 0.5 gives 0.5; 1 gives 1, the
			// end colour; 1.5 gives 0.5 again.
			float ratio = Mathf.PingPong(m_SelectAnmTime, SELECT_ANM_TIME) / SELECT_ANM_TIME;

			m_FrameSprite.color = Color.Lerp(SELECT_COLOR_START, SELECT_COLOR_END, ratio);

			m_SelectAnmTime += Time.deltaTime;
		}

		if (m_effectTime > 0.0f)
		{
			m_effectTime -= Time.deltaTime;
			if (m_effectTime <= 0.0f)
			{
				// Clamping to zero makes the outer test fail afterwards, so the callback fires
				// once per timer.
				m_effectTime = 0.0f;
				if (m_animationEndProc != null)
				{
					m_animationEndProc();
				}
			}
		}
	}

	public void StartLoginBonusAnimation(Action animationEndProc)
	{
		if (m_Icon != null)
		{
			if (m_iconTweenScale != null)
			{
				m_effectObject = EffectManager.GetLoginBonusStampEffectObject();
				if (m_effectObject != null)
				{
					// エフェクトを出す前に、まず全部非表示にしておく。
					m_effectObject.SetActive(false);
					// The effect is parented to the chip at the stamp's position; the layer is set
					// only on it and its direct children.
					m_effectObject.transform.parent = transform;
					m_effectObject.transform.localScale = Vector3.one;
					m_effectObject.transform.localPosition = m_Icon.transform.localPosition;
					m_effectObject.layer = TorrelixLayerMask.inst.UI;

					Transform childTransform = null;
					for (int i = 0; i < m_effectObject.transform.childCount; i++)
					{
						childTransform = m_effectObject.transform.GetChild(i);
						childTransform.gameObject.layer = TorrelixLayerMask.inst.UI;
					}
				}

				m_Icon.gameObject.SetActive(true);

				// 演出
				Vector3 iconArigeScale = m_baseIconScale * 5.0f;
				Vector3 iconNormalScale = m_baseIconScale;

				AnimationCurve animationCurve = m_iconTweenScale.animationCurve;
				m_Icon.transform.localScale = iconArigeScale;

				// The tween reports its end by method name to OnTweenScaleFinish on this
				// GameObject.
				m_iconTweenScale.eventReceiver = this.gameObject;
				m_iconTweenScale.callWhenFinished = "OnTweenScaleFinish";
				m_iconTweenScale.animationCurve = animationCurve;
				TweenScale.Begin(m_iconTweenScale.gameObject, 0.25f, iconNormalScale);

				m_animationEndProc = animationEndProc;
				return;
			}
		}

		// Without a stamp or a tween, the callback runs immediately instead of after the
		// animation.
		if (animationEndProc != null)
		{
			animationEndProc();
		}
	}

	protected virtual void OnTweenScaleFinish()
	{
		if (m_effectObject != null)
		{
			m_effectObject.SetActive(true);
		}
		UISoundManager.PlaySound(UISoundManager.SoundType.LoginBonus);
		// Update counts this down and then invokes m_animationEndProc.
		m_effectTime = 0.75f;
	}
}
