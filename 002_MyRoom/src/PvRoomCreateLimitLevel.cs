/*
 * Holds the minimum and maximum level allowed for a room being created, edited through two text
 * inputs. Start fills both bounds and their outer limits. A call to ReincarnationCountMode sets a
 * flag, and the next Update switches the range to reincarnation counts that start at 0. Each
 * submit handler checks its text for digits only and clamps the value into the outer limits. It
 * also keeps the player's own value inside the range, and moves the other bound if the two would
 * cross.
 */
using UnityEngine;

public class PvRoomCreateLimitLevel : MonoBehaviour
{
	private enum ClickInputKind : int
	{
		LEVEL_LOW,
		LEVEL_HIGH
	}

	[SerializeField]
	private UILabel m_LimitLabel;

	private int m_MyLevel;

	public UIInput m_LowLevelInput;

	public UIInput m_HighLevelInput;

	public int m_lowLv;

	public int m_HighLv;

	[SerializeField]
	private GameObject m_highLevelBackObj;

	[SerializeField]
	private Collider m_highLevelCollider;

	[SerializeField]
	private GameObject m_lowLevelBackObj;

	[SerializeField]
	private Collider m_lowLevelCollider;

	private PvRoomCreateLimitLevel.ClickInputKind m_ClickInputKind;

	/// <summary>
	/// Set by ReincarnationCountMode, consumed and cleared by the next Update.
	/// </summary>
	private bool changeReincarnationMode;

	/// <summary>
	/// Outer limits that submitted values are clamped into, distinct from the chosen bounds m_lowLv
	/// and m_HighLv.
	/// </summary>
	private int m_limitLowLv;

	private int m_limitHighLv;

	// Use this for initialization
	private void Start()
	{
		this.m_LimitLabel.text = StringTable.GetStringTable(StringTable.TableData.S_2069);
		this.m_MyLevel = PvRoomWindowManager.inst.PlayerLevel;
		this.m_lowLv = PvRuleElement.DEFAULT_LOW_LIMIT_LEVEL;
		this.m_LowLevelInput.label.text = this.m_lowLv.ToString();
		this.m_limitLowLv = PvRuleElement.DEFAULT_LOW_LIMIT_LEVEL;
		this.m_HighLv = ReincarnationUtilBase.GetMaxLevelFromReinCountMax();
		this.m_HighLevelInput.label.text = this.m_HighLv.ToString();
		this.m_limitHighLv = ReincarnationUtilBase.GetMaxLevelFromReinCountMax();
	}

	private void Update()
	{
		int num;
		ConstElement constElement;
		if (this.changeReincarnationMode)
		{
			// In this mode the values are reincarnation counts, so the player's count replaces
			// their level in the range checks.
			this.m_MyLevel = PlayerController.inst.playerStatus.reincarnationCount;
			this.m_LimitLabel.text = StringTable.GetStringTable(StringTable.TableData.S_2084);
			this.m_limitLowLv = 0;
			this.m_lowLv = 0;
			this.m_LowLevelInput.label.text = this.m_lowLv.ToString();
			constElement = GlobalResources.GLOBAL_RESOURCES.constData.Find(GameConstants.REINCARNATION_COUNT_MAX);
			if (constElement != null)
			{
				// Only the first entry of the constant is used; 8 applies when the constant is
				// absent.
				num = int.Parse(constElement.value[0]);
			}
			else
			{
				num = 8;
			}
			this.m_limitHighLv = num;
			this.m_HighLv = num;
			this.m_HighLevelInput.label.text = this.m_HighLv.ToString();
			this.changeReincarnationMode = false;
		}
	}

	private void SubmitHighLevel()
	{
		char[] array = this.m_HighLevelInput.text.ToCharArray();
		// Empty input restores the last accepted high bound.
		if (array.Length == 0)
		{
			this.m_HighLevelInput.text = this.m_HighLv.ToString();
			return;
		}
		bool flag = true;
		for (int i = 0; i < array.Length; i++)
		{
			// Any non-digit, including a minus sign, resets the text to the outer limit and leaves
			// m_HighLv unchanged.
			if ('0' > array[i] || '9' < array[i])
			{
				this.m_HighLevelInput.text = this.m_limitHighLv.ToString();
				flag = false;
				break;
			}
		}
		if (flag)
		{
			// A digit string past int range is taken as int.MaxValue and clamped below.
			int highLevel;
			if (!int.TryParse(this.m_HighLevelInput.text, out highLevel))
			{
				highLevel = int.MaxValue;
			}
			// Example with limits 1 to 100 and player level 30: entering "20" clamps to 20, is
			// raised to 30, and a low bound showing 40 is pulled down to 30.
			highLevel = Mathf.Clamp(highLevel, this.m_limitLowLv, this.m_limitHighLv);
			if (highLevel < this.m_MyLevel)
			{
				highLevel = this.m_MyLevel;
			}
			// The current low bound is read from the low input's label text.
			int lowLevel = int.Parse(this.m_LowLevelInput.label.text);
			if (highLevel < lowLevel)
			{
				this.m_LowLevelInput.text = highLevel.ToString();
				this.m_lowLv = highLevel;
			}
			this.m_HighLv = highLevel;
			this.m_HighLevelInput.text = highLevel.ToString();
		}
	}

	private void SubmitLowLevel()
	{
		char[] array = this.m_LowLevelInput.text.ToCharArray();
		if (array.Length == 0)
		{
			this.m_LowLevelInput.text = this.m_lowLv.ToString();
			return;
		}
		bool flag = true;
		for (int i = 0; i < array.Length; i++)
		{
			if ('0' > array[i] || '9' < array[i])
			{
				this.m_LowLevelInput.text = this.m_limitLowLv.ToString();
				flag = false;
				break;
			}
		}
		if (flag)
		{
			// A digit string past int range is taken as int.MaxValue and clamped below.
			int lowLevel;
			if (!int.TryParse(this.m_LowLevelInput.text, out lowLevel))
			{
				lowLevel = int.MaxValue;
			}
			lowLevel = Mathf.Clamp(lowLevel, this.m_limitLowLv, this.m_limitHighLv);
			// The low bound is capped at the player's value so the player stays within the range.
			if (this.m_MyLevel < lowLevel)
			{
				lowLevel = this.m_MyLevel;
			}
			int highLevel = int.Parse(this.m_HighLevelInput.label.text);
			if (highLevel < lowLevel)
			{
				// Raises the high bound when the new low bound would exceed it.
				this.m_HighLevelInput.text = lowLevel.ToString();
				this.m_HighLv = lowLevel;
			}
			this.m_lowLv = lowLevel;
			this.m_LowLevelInput.text = lowLevel.ToString();
		}
	}

	/// <summary>
	/// Hides both input backgrounds and disables their colliders, skipping any reference left
	/// unassigned.
	/// </summary>
	public void DisableInputUI()
	{
		if (this.m_highLevelBackObj != null)
		{
			this.m_highLevelBackObj.SetActive(false);
		}
		if (this.m_highLevelCollider != null)
		{
			this.m_highLevelCollider.enabled = false;
		}
		if (this.m_lowLevelBackObj != null)
		{
			this.m_lowLevelBackObj.SetActive(false);
		}
		if (this.m_lowLevelCollider != null)
		{
			this.m_lowLevelCollider.enabled = false;
		}
	}

	public void ReincarnationCountMode()
	{
		// The switch itself happens on the next Update.
		this.changeReincarnationMode = true;
	}
}
