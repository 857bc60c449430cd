using UGUI;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Death dialog (uGUI): revive or return, with a countdown to an automatic return. The revival
/// item dialog builds on it.
/// </summary>
public class ReturnHomePointDialog : UGUI.UIPanel
{
	/// <summary>Seconds before the automatic return when no DEATH_WAIT_SECOND constant is set.</summary>
	protected const float AUTO_RETURN_WAIT_TIME = 180f;

	[SerializeField]
	protected Button m_ItemBuyButton;

	[SerializeField]
	protected Button m_ReturnButton;

	[SerializeField]
	protected Text m_ItemBuyButtonLabel;

	[SerializeField]
	protected Text m_ReturnButtonLabel;

	[SerializeField]
	protected Text m_Message1Label;

	[SerializeField]
	protected Text m_Message2Label;

	[SerializeField]
	protected Text m_MessageRemainTimeLabel;

	public System.Action<NetManager.ReturnType> action;

	protected FieldElement m_FieldEle;

	protected float m_AutoReturnStartTime;

	protected bool m_IsCountStop;

	protected int m_RemainTime;

	protected virtual void Awake()
	{
		m_ItemBuyButton.onClick.AddListener(OnClickItemBuyButton);
		m_ReturnButton.onClick.AddListener(OnClickReturnButton);
		m_AutoReturnStartTime = Time.time + AUTO_RETURN_WAIT_TIME;
	}

	/// <summary>
	/// Closes once the player lives again; otherwise counts down and returns when the time is up.
	/// </summary>
	protected virtual void Update()
	{
		if (!PlayerController.inst.IsDead)
		{
			Exit();
			return;
		}
		if (m_IsCountStop)
		{
			return;
		}
		m_RemainTime = Mathf.Max(0, (int)(m_AutoReturnStartTime - Time.time));
		m_MessageRemainTimeLabel.text = string.Format(StringTable.GetStringTable(StringTable.TableData.COUNT_DOWN_RETURN_FIELD), m_RemainTime.ToString());
		if (m_AutoReturnStartTime < Time.time)
		{
			action(NetManager.ReturnType.Return);
			Exit();
		}
	}

	/// <summary>Revive on the spot.</summary>
	protected virtual void OnClickItemBuyButton()
	{
		if (PlayerController.inst.IsDead)
		{
			action(NetManager.ReturnType.Revive);
		}
		Exit();
	}

	/// <summary>Return to the home point.</summary>
	protected virtual void OnClickReturnButton()
	{
		if (PlayerController.inst.IsDead)
		{
			action(NetManager.ReturnType.Return);
		}
		Exit();
	}

	/// <summary>The back key stays with the dialog (its choice is made by its buttons), not the HUD behind it.</summary>
	public override bool OnBackKey()
	{
		return true;
	}

	protected void Exit()
	{
		Destroy(gameObject);
	}

	/// <summary>Closes the dialog; with notify the owner hears Retry.</summary>
	public void Close(bool notify)
	{
		if (notify && action != null)
		{
			action(NetManager.ReturnType.Retry);
		}
		Exit();
	}

	/// <summary>Hiding stops the countdown; showing resumes it from the seconds left.</summary>
	public void SetDialogVisible(bool visible)
	{
		if (visible)
		{
			m_AutoReturnStartTime = Time.time + m_RemainTime;
		}
		m_IsCountStop = !visible;
		gameObject.SetActive(visible);
	}
}
