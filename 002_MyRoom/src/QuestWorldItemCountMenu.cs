/*
 * Lets the player pick how many of one bag item to hand over for a quest target, between a lower
 * and upper bound. InfoUpdate fills in the item display and sets the bounds from the amount held
 * and, when a quest acceptance is given, from how many the quest still needs. Each frame, Update
 * steps the count while an up or down button is held, redraws the label and shows or hides the
 * buttons at the bounds. The count can also change by single focus-key steps or by number-pad
 * entry. OK passes the unique ID, the count and the garage flag to QuestTargetItemSelectMenu, then
 * closes this panel the same way cancel and the back key do.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class QuestWorldItemCountMenu : UiPanelControl
{
	[SerializeField]
	private UILabel m_titleLabel;

	[SerializeField]
	private UILabel m_infoLabel;

	[SerializeField]
	private UILabel m_okLabel;

	[SerializeField]
	private UILabel m_cancelLabel;

	[SerializeField]
	private UILabel m_itemNameLabel;

	[SerializeField]
	private UILabel m_itemEffectLabel;

	[SerializeField]
	private UISprite m_itemSprite;

	[SerializeField]
	private UISprite m_frameSprite;

	[SerializeField]
	private UILabel m_itemCountLabel;

	[SerializeField]
	private GameObject m_countUpBtnObject;

	[SerializeField]
	private GameObject m_countDownBtnObject;

	[SerializeField]
	private GameObject m_countKeyInputObject;

	[SerializeField]
	private GameObject m_inputCountObjectParent;

	[SerializeField]
	private UISprite m_elementIcon;

	[SerializeField]
	private UIGrid m_rankRoot;

	[SerializeField]
	private UILabel m_slashLabel;

	private ItemElement m_itemElement;

	private QuestUtilInfo.FinishItemMultiSlotInfo.BagUniqueInfo m_uniqueInfo;

	private QuestElement m_questElement;

	private QuestAcceptInfo? m_acceptQuestInfo;

	/// <summary>
	/// While true, Update leaves the count label alone so the typed entry is not overwritten every
	/// frame.
	/// </summary>
	private bool m_textInputSkip;

	private bool m_isPress;

	private float m_intervalTime;

	private float m_pressTime;

	/// <summary>
	/// Step applied on each repeat: +1 for up, -1 for down, 0 when idle.
	/// </summary>
	private int m_countDelta;

	private int m_pressCount;

	/// <summary>
	/// Lerp factor for the repeat interval; it grows by 0.2 every nine steps.
	/// </summary>
	private float m_countTime;

	private readonly float PRESS_INTERVAL_TIME = 0.25f;

	private readonly float PRESS_INTERVAL_FAST_TIME = 0.05f;

	protected ItemBarCommonParts CommonParts;

	private int m_Count = 1;

	private int m_CountMax = 999;

	private int m_CountMin = 1;

	protected override void Awake()
	{
		base.Awake();
		m_titleLabel.text = StringTable.GetStringTable((StringTable.TableData)2909);
		m_infoLabel.text = StringTable.GetStringTable((StringTable.TableData)2910);
		m_okLabel.text = StringTable.GetStringTable((StringTable.TableData)10);
		m_cancelLabel.text = StringTable.GetStringTable((StringTable.TableData)2);
		m_itemEffectLabel.text = string.Empty;
		CommonParts.GetRankIcon(m_rankRoot, m_slashLabel);
		SetFocus();
		AddRedirectComponentToChild(m_inputCountObjectParent);
	}

	private void Update()
	{
		if (m_isPress)
		{
			// ResetInfo sets the countdown to 0, so the first step fires on the first frame of a
			// hold.
			m_pressTime -= Time.deltaTime;
			if (m_pressTime < 0f)
			{
				m_pressCount++;
				// The counter is cleared when it reaches 9, so the interval speeds up every nine
				// steps. For example, 0.25s becomes 0.21s after the first nine and 0.17s after the
				// next nine. Mathf.Lerp clamps its factor at 1, so from the fifth speed-up on the
				// interval stays at 0.05s.
				if ((m_pressCount + 1) % 10 == 0)
				{
					m_pressCount = 0;
					m_countTime += 0.2f;
					m_intervalTime = Mathf.Lerp(PRESS_INTERVAL_TIME, PRESS_INTERVAL_FAST_TIME, m_countTime);
				}
				m_pressTime = m_intervalTime;
				m_Count = Mathf.Clamp(m_Count + m_countDelta, m_CountMin, m_CountMax);
			}
		}
		if (!m_textInputSkip)
		{
			m_itemCountLabel.text = m_Count.ToString();
		}
		// Checking activeInHierarchy first means each button is toggled only when its state must
		// change, not every frame.
		if (m_countUpBtnObject.activeInHierarchy && m_Count >= m_CountMax)
		{
			CommonUtilBase.SetActiveRecursively(m_countUpBtnObject, false);
		}
		else if (!m_countUpBtnObject.activeInHierarchy && m_Count < m_CountMax)
		{
			CommonUtilBase.SetActiveRecursively(m_countUpBtnObject, true);
		}
		if (m_countDownBtnObject.activeInHierarchy && m_Count <= m_CountMin)
		{
			CommonUtilBase.SetActiveRecursively(m_countDownBtnObject, false);
		}
		else if (!m_countDownBtnObject.activeInHierarchy && m_Count > m_CountMin)
		{
			CommonUtilBase.SetActiveRecursively(m_countDownBtnObject, true);
		}
		// True only when the count sits on both bounds at once, as when both are 0 because the
		// quest needs no more.
		if (m_Count >= m_CountMax && m_Count <= m_CountMin)
		{
			m_countKeyInputObject.GetComponent<Collider>().enabled = false;
		}
	}

	public void InfoUpdate(ItemElement _itemElement, QuestUtilInfo.FinishItemMultiSlotInfo.BagUniqueInfo _uniqueInfo, QuestElement _questElement, QuestAcceptInfo? _acceptQuestInfo)
	{
		m_itemElement = _itemElement;
		m_uniqueInfo = _uniqueInfo;
		m_questElement = _questElement;
		m_acceptQuestInfo = _acceptQuestInfo;
		m_itemNameLabel.text = QuestUtil.ConvertTargetItemName(m_itemElement, m_uniqueInfo);
		AtlasResources.inst.SetItemSpriteAtlas(m_itemSprite, m_itemElement.iconPath);
		if (!m_itemElement.isAvatarWeapon && !m_itemElement.isAvatarArmor)
		{
			m_frameSprite.spriteName = "txtr_item_common_frame";
		}
		else
		{
			m_frameSprite.spriteName = "txtr_item_equip_frame";
		}
		m_elementIcon.enabled = string.Empty != m_uniqueInfo.ElementIconPath;
		m_elementIcon.spriteName = m_uniqueInfo.ElementIconPath;
		CommonParts.SetInfoEx(m_uniqueInfo);
		if (m_acceptQuestInfo.HasValue)
		{
			int worldTargetItemRemainNum = QuestUtil.GetWorldTargetItemRemainNum(m_itemElement, m_questElement, m_acceptQuestInfo);
			// The upper bound is the smaller of what the quest still needs and what is held. For
			// example, if 3 are needed and 10 are held, the bound is 3, the count starts at 3 and
			// the lower bound is 1.
			m_CountMax = ((worldTargetItemRemainNum < m_uniqueInfo.ItemCount) ? worldTargetItemRemainNum : m_uniqueInfo.ItemCount);
			m_Count = m_CountMax;
			m_CountMin = ((worldTargetItemRemainNum > 0) ? 1 : 0);
		}
		else
		{
			m_CountMax = m_uniqueInfo.ItemCount;
			m_Count = m_CountMax;
			m_CountMin = 1;
		}
	}

	private void WindowClose()
	{
		// The selection menu is refreshed before this panel is destroyed, so it shows any values
		// set just before.
		QuestTargetItemSelectMenu.instance.SelectUpdate();
		UnityEngine.Object.Destroy(base.gameObject);
	}

	public void ResetInfo()
	{
		m_isPress = false;
		m_intervalTime = PRESS_INTERVAL_TIME;
		m_pressTime = 0f;
		m_countDelta = 0;
		m_countTime = 0f;
		m_pressCount = 0;
	}

	public override void OnChildClick(GameObject component)
	{
		StartCoroutine(OnClickTask(component));
	}

	private IEnumerator OnClickTask(GameObject component)
	{
		// Clicks are dispatched by child object name. A name that matches no branch does nothing.
		string text = component.name;
		if (!(component.name == "btn_back"))
		{
			if (!(text == "ui_btn_ok_l"))
			{
				if (!(text == "ui_btn_cancel_l"))
				{
					if (text == "input_box_key_area")
					{
						m_textInputSkip = true;
						// The number pad opens with the current count, up to five digits; the count is
						// taken once the player is done, and a cancelled entry keeps it.
						TouchScreenKeyboard keyboard = TouchScreenKeyboard.Open(m_Count.ToString(), TouchScreenKeyboardType.NumberPad, false, false, false, false, string.Empty, 5);
						while (keyboard.status == TouchScreenKeyboard.Status.Visible)
						{
							yield return null;
						}
						if (keyboard.done)
						{
							OnInputItemCount(keyboard.text);
						}
					}
				}
				else
				{
					WindowClose();
				}
			}
			else
			{
				QuestTargetItemSelectMenu.instance.SelectUniqueID(m_uniqueInfo.UniqueID);
				QuestTargetItemSelectMenu.instance.SelectCount(m_Count);
				QuestTargetItemSelectMenu.instance.SelectisGarage(m_uniqueInfo.isGarage);
				WindowClose();
			}
		}
		else
		{
			// The back button only stops any held repeat and leaves the panel open.
			ResetInfo();
		}
		yield return null;
	}

	public override void OnChildPress(GameObject component, bool isPressed)
	{
		StartCoroutine(OnPressTask(component, isPressed));
	}

	private IEnumerator OnPressTask(GameObject component, bool isPressed)
	{
		string text = component.name;
		if (!(text == "ui_btn_down_l"))
		{
			if (text == "ui_btn_up_l")
			{
				// A press starts repeating and a release stops it. Both go through ResetInfo, so
				// each hold starts at the slow interval.
				SetPressStatus(isPressed, 1);
			}
		}
		else
		{
			SetPressStatus(isPressed, -1);
		}
		yield return true;
	}

	private void SetPressStatus(bool _isPressed, int _countDelta)
	{
		ResetInfo();
		m_isPress = _isPressed;
		m_countDelta = _countDelta;
	}

	private void OnInputItemCount(string _message)
	{
		char[] array = _message.ToCharArray();
		if (array.Length > 0)
		{
			for (int i = 0; i < array.Length; i++)
			{
				// Any non-digit replaces the whole entry with the lower bound, so "12a" becomes
				// the minimum. Five digits at most always fit in an int.
				if ('0' > array[i] || '9' < array[i])
				{
					_message = m_CountMin.ToString();
					break;
				}
			}
			int num = int.Parse(_message);
			// Values of 0 or less become the lower bound, and values above the upper bound are cut
			// to it. For example, with a maximum of 999, "1200" gives 999. An empty entry leaves
			// the count unchanged.
			if (num > 0)
			{
				if (num > m_CountMax)
				{
					num = m_CountMax;
				}
			}
			else
			{
				num = m_CountMin;
			}
			m_Count = num;
		}
		m_textInputSkip = false;
	}

	public override void OnBackKey()
	{
		WindowClose();
	}

	private void SetFocus()
	{
		List<GameObject> list = new List<GameObject>();
		list.Add(m_countUpBtnObject.transform.Find("ui_btn_up_l").gameObject);
		list.Add(m_countDownBtnObject.transform.Find("ui_btn_down_l").gameObject);
		// The OK and cancel labels sit two levels below their button objects, so the grandparents
		// are the focus targets.
		list.Add(m_okLabel.transform.parent.transform.parent.gameObject);
		list.Add(m_cancelLabel.transform.parent.transform.parent.gameObject);
		UIFocusableComponent uIFocusableComponent = UIFocusableComponent.CreateAndSetFocus(list.ToArray(), UIFocusableComponent.OperationMode.VERTICAL, base.gameObject);
		// Here the submit key handles only the two count buttons, each press being a single step.
		uIFocusableComponent.onSubmitKeyAction = delegate(GameObject obj)
		{
			if (obj != null)
			{
				string name2 = obj.name;
				if (name2 == "ui_btn_down_l")
				{
					ClickDownButton();
				}
				else if (name2 == "ui_btn_up_l")
				{
					ClickUpButton();
				}
			}
		};
	}

	private void ClickUpButton()
	{
		// Unlike the held repeat, a single step past a bound is dropped rather than clamped,
		// leaving the count unchanged.
		int num = m_Count;
		num++;
		if (num <= m_CountMax)
		{
			m_Count = num;
		}
	}

	private void ClickDownButton()
	{
		int num = m_Count;
		num--;
		if (m_CountMin <= num)
		{
			m_Count = num;
		}
	}
}
