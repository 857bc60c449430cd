/*
 * Shows an achievement reward result panel. Create instantiates the
 * AchieveAllGain/BD_AchieveAllGainResult prefab under the UI root. It fills the title, scrolling
 * description and message through properties that write straight into serialized labels, and
 * stores a close callback. Awake labels the OK button from the string table and gives it focus. A
 * click on the child named BT_OK and the back key both take the same close path: the stored
 * callback runs first, then the panel's GameObject is destroyed.
 */
using System;
using UnityEngine;

public class AchieveAllGainResultMenu : UiPanelControl
{
	#region property表示プロパティ
	public string TitleText
	{
		get
		{
			return this.m_TitleLabel.text;
		}
		set
		{
			this.m_TitleLabel.text = value;
		}
	}

	public string MsgText
	{
		get
		{
			return this.m_MsgLabel.text;
		}
		set
		{
			this.m_MsgLabel.text = value;
		}
	}

	public string ItemDescPanelText
	{
		get
		{
			return this.m_ScrollLabelPanel.DescText;
		}
		set
		{
			this.m_ScrollLabelPanel.DescText = value;
		}
	}

	public string OKLabelText
	{
		get
		{
			return this.m_OKButtonLabel.text;
		}
		set
		{
			this.m_OKButtonLabel.text = value;
		}
	}
	#endregion

	#region Event Actions
	/// <summary>
	/// Runs once when the panel closes, before the panel is destroyed. Create sets it, and it must
	/// not be null, because ClickOKButton invokes it without a check.
	/// </summary>
	public Action DestroyAction
	{
		get;
		set;
	}
	public static AchieveAllGainResultMenu Create(Action dst,
		string title, 
		string scrollLabel, 
		string msg)
	{
		var comp = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "AchieveAllGain/BD_AchieveAllGainResult", false);
		#region prop
		var result = comp.GetComponent<AchieveAllGainResultMenu>();
		result.TitleText = title;
		result.ItemDescPanelText = scrollLabel;
		result.MsgText = msg;
		#endregion
		result.DestroyAction = dst;
		return result;
	}
	// Event receive

	#region Monobehavior
	protected override void Awake()
	{
		base.Awake();
		// init UI
		this.m_OKButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.UI_COMMON_OK_BTN);
		// start focus
		this.SetFocus();
	}

	public override void OnChildClick(GameObject component)
	{
		string name = component.name;
		if (name != null)
		{
			if (name == "BT_OK")
			{
				this.ClickOKButton();
			}
		}
	}

	#endregion
	#endregion

	#region Implimenting OnBackKey
	public override void OnBackKey()
	{
		this.ClickOKButton();
	}
	#endregion

	#region Private logic methods(独自処理)
	private void ClickOKButton()
	{
		DestroyAction();
		UnityEngine.Object.Destroy(base.gameObject);
	}
	/// <summary>
	/// 初期フォーカスセット
	/// </summary>
	private void SetFocus()
	{
		// Focus goes to the parent of the OK label, which is the object holding that label, as the
		// only focusable entry, with horizontal navigation.
		UIFocusableComponent.CreateAndSetFocus(new GameObject[] { this.m_OKButtonLabel.transform.parent.gameObject }, UIFocusableComponent.OperationMode.HORIZONTAL, base.gameObject);
	}
	#endregion

	#region Unity GUI Members
	[SerializeField]
	private UILabel m_TitleLabel;
	[SerializeField]
	private UILabel m_MsgLabel;
	[SerializeField]
	private ItemDescPanel m_ScrollLabelPanel;
	[SerializeField]
	private UILabel m_OKButtonLabel;
	#endregion
}
