/*
 * Shows a confirmation dialog and reports the user's answer through a callback. Create
 * instantiates the prefab, then stores the callback and fills in the title and description. Awake
 * sets the button captions and horizontal focus navigation. OK reports true, while Close or the
 * back key reports false, and each then destroys the window. m_IsClickDisable stops further input
 * once a button has been handled.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 交配ボタン押し時に表示する確認用ウインドウ
/// </summary>
public class GuildGuardianRaiseConfirmWindow : UiPanelControl
{
	[SerializeField]
	private UILabel m_TitleLabel;

	[SerializeField]
	private UILabel m_OKButtonLabel;

	[SerializeField]
	private UILabel m_CloseButtonLabel;

	[SerializeField]
	private ItemDescPanel m_DescPanel;

	/// <summary>
	/// Set to true at the start of click handling; it is cleared again only when the clicked child
	/// is neither button.
	/// </summary>
	private bool m_IsClickDisable = false;//ボタン操作を許可するかどうか

	private System.Action<bool> m_Result;

	private UIFocusableComponent m_FocusCom;

	/// <summary>
	/// 確認ウインドウ作成
	/// </summary>
	public static GuildGuardianRaiseConfirmWindow Create(System.Action<bool> result, string title, string desc) {
		GuildGuardianRaiseConfirmWindow window = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "Prefab/UI/Window/GuildCamp/GrntConfirmWindow").GetComponent<GuildGuardianRaiseConfirmWindow>();
		window.m_Result = result;
		window.m_TitleLabel.text = title;
		window.m_DescPanel.DescText = desc;
		return window;
	}

	/// <summary>
	/// Awake
	/// </summary>
	protected override void Awake()
	{
		base.Awake();
		this.m_OKButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.GrntRaise);
		this.m_CloseButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.Cancel);
		SetFocus();
	}

	/// <summary>
	/// 削除
	/// </summary>
	private void Delete()
	{
		GameObject.Destroy(this.gameObject);
	}

	/// <summary>
	/// Acts like the Close button, so the callback receives false.
	/// </summary>
	public override void OnBackKey() {
		if (m_IsClickDisable == false) {
			m_Result(false);
			Delete();
		}
	}

	public override void OnChildClick(GameObject component)
	{
		if (m_IsClickDisable == false) {
			// The coroutine reaches yield break with no earlier yield, so all of its work finishes
			// inside this call.
			StartCoroutine(OnClickTask(component));
		}
	}

	private IEnumerator OnClickTask(GameObject component)
	{
		m_IsClickDisable = true;
		string name = component.name;

		// Buttons are identified by GameObject name, so a renamed button in the prefab falls
		// through to the else branch.
		if (name == "BtnOK") {
			m_Result(true);
			Delete();
		} else if (name == "BtnClose") {
			m_Result(false);
			Delete();
		} else {
			m_IsClickDisable = false;
		}
		yield break;
	}

	private void SetFocus()
	{
		m_FocusCom = UIFocusableComponent.CreateAndSetFocus(GetFocusObjList().ToArray(), UIFocusableComponent.OperationMode.HORIZONTAL, this.gameObject);
	}

	private List<GameObject> GetFocusObjList()
	{
		List<GameObject> list = new List<GameObject>();
		
		// The parent of each label is used as its button, giving the focus order OK then Close.
		list.Add(m_OKButtonLabel.transform.parent.gameObject);
		list.Add(m_CloseButtonLabel.transform.parent.gameObject);
		
		return list;
	}
}
