using UGUI;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// uGUI death dialog: the return and item buttons, the remaining-time label and the automatic
/// return countdown. The dialog that is shown (RevivalItemUseDialog) decides what each does.
/// </summary>
public abstract class ReturnHomePointDialog : UIPanel
{
	[SerializeField]
	protected Text m_MessageRemainTimeLabel;

	[SerializeField]
	protected Button m_ReturnButton;

	[SerializeField]
	protected Button m_ItemBuyButton;

	public System.Action<NetManager.ReturnType> action;

	protected FieldElement m_FieldEle;

	protected float m_AutoReturnStartTime;

	protected int m_RemainTime;

	protected bool m_IsCountStop;

	protected virtual void Awake()
	{
		m_ReturnButton.onClick.AddListener(OnClickReturnButton);
		m_ItemBuyButton.onClick.AddListener(OnClickItemBuyButton);
	}

	protected abstract void Update();

	protected abstract void OnClickItemBuyButton();

	protected abstract void OnClickReturnButton();

	/// <summary>
	/// Hides the dialog while another window (bag, shop) is over it; its countdown goes on.
	/// </summary>
	public void SetDialogVisible(bool visible)
	{
		gameObject.SetActive(visible);
	}

	public void Close(bool immediate)
	{
		if (immediate)
		{
			DestroyImmediate(gameObject);
		}
		else
		{
			Destroy(gameObject);
		}
	}

	protected void Exit()
	{
		Close(false);
	}
}
