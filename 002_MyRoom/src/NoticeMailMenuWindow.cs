using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Lists the notices from the game masters (MailGroup.Notice), ten a page, and opens the tapped
/// one in NoticeMailWindow, or NoticeAttachMailWindow when it carries an item. Closing reports to
/// the caller and destroys the window.
/// </summary>
public class NoticeMailMenuWindow : UiPanelControl
{
	private const int MAX_BAR_COUNT = 10;

	[SerializeField]
	private UILabel m_TitleLabel;

	[SerializeField]
	private UILabel m_CloseButtonLabel;

	[SerializeField]
	private ScrollBarPanel_lambda m_ScrollBarPanel;

	[SerializeField]
	private BarPageControl m_BarPageCtrl;

	private List<MailListBar> m_BarList = new List<MailListBar>();

	private MailInfo[] m_MailList = new MailInfo[0];

	private NoneBar m_noneBar;

	private Action<GameConstants.WindowResult> m_Result;

	private UIFocusableComponent m_FocusCom;

	/// <summary>
	/// Hides the main UI while the window is open; closing shows it again.
	/// </summary>
	public static NoticeMailMenuWindow Create(Action<GameConstants.WindowResult> result)
	{
		UIManager.MainUIVisible = false;
		NoticeMailMenuWindow window = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "NoticeMailMenuWindow").GetComponent<NoticeMailMenuWindow>();
		window.m_Result = result;
		return window;
	}

	protected override void Awake()
	{
		base.Awake();
		m_TitleLabel.text = StringTable.GetStringTable(StringTable.TableData.TABLE_MAIL_WINDOW_TITLE);
		m_CloseButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.Common_Back);
		m_BarPageCtrl.UpdateFunc = delegate(int page)
		{
			UpdateBar(page, true);
		};
		m_ScrollBarPanel.BarClickFunc = ClickBar;
		GameObject barPrefab = Resources.Load("Prefab/UI/Menu/MailMenu/prefab_w_MailList") as GameObject;
		for (int i = 0; i < MAX_BAR_COUNT; i++)
		{
			MailListBar bar = CommonApiBase.CreatePreUI(barPrefab, m_ScrollBarPanel.BarRoot.transform).GetComponent<MailListBar>();
			m_ScrollBarPanel.AddBar(bar.gameObject);
			bar.gameObject.SetActive(false);
			m_BarList.Add(bar);
		}
		UIGrid barRoot = m_ScrollBarPanel.BarRoot;
		m_noneBar = NoneBar.Create(barRoot.transform, barRoot.cellWidth, barRoot.cellHeight, StringTable.GetStringTable(StringTable.TableData.Mail_NoMail));
		m_noneBar.gameObject.SetActive(false);
		m_FocusCom = UIFocusableComponent.CreateAndSetFocus(GetFocusObjList(), UIFocusableComponent.OperationMode.VERTICAL, gameObject);
	}

	private IEnumerator Start()
	{
		yield return MailUpdate(true);
	}

	/// <summary>
	/// Reloads the notices with the mail box's one-request load (the paged load serves only the
	/// friend and guild boxes).
	/// </summary>
	private IEnumerator MailUpdate(bool is_ScrollReset)
	{
		CommonUtilBase.CreateConnectDialog();
		yield return MailMenuWindow.GetMailList(delegate(MailInfo[] dest, MailGroup group)
		{
			m_MailList = dest;
		}, MailGroup.Notice);
		m_BarPageCtrl.CalcMaxPage(m_MailList.Length, MAX_BAR_COUNT);
		UpdateBar(m_BarPageCtrl.NowPage, is_ScrollReset);
		CommonUtilBase.DeleteConnectDialog();
	}

	/// <summary>
	/// Page 1 shows mails 0 to 9; bars past the end are hidden.
	/// </summary>
	private void UpdateBar(int nowPage, bool is_ScrollReset)
	{
		int start = (nowPage - 1) * MAX_BAR_COUNT;
		for (int i = 0; i < MAX_BAR_COUNT; i++)
		{
			if (start + i < m_MailList.Length)
			{
				m_BarList[i].MailInfo = m_MailList[start + i];
				m_BarList[i].gameObject.SetActive(true);
			}
			else
			{
				m_BarList[i].gameObject.SetActive(false);
			}
		}
		m_ScrollBarPanel.BarRoot.Reposition();
		if (is_ScrollReset)
		{
			m_ScrollBarPanel.ScrollReset();
		}
		m_noneBar.gameObject.SetActive(m_MailList.Length <= 0);
		m_FocusCom.SetParts(GetFocusObjList(), true);
	}

	/// <summary>
	/// Hides this window while the notice is open; the notice reports back through ResultExec.
	/// </summary>
	private void ClickBar(GameObject obj)
	{
		MailListBar bar = obj.GetComponent<MailListBar>();
		if (bar == null)
		{
			return;
		}
		MailInfo mailInfo = bar.MailInfo;
		gameObject.SetActive(false);
		if (mailInfo.appended_item_no > 0)
		{
			NoticeAttachMailWindow.AttachCreate(ResultExec, mailInfo);
		}
		else
		{
			NoticeMailWindow.Create(ResultExec, mailInfo);
		}
	}

	/// <summary>
	/// Close reports to the caller and destroys the window; Update reloads from page 1,
	/// InfoUpdate reloads keeping the page.
	/// </summary>
	private void ResultExec(MailMenuWindow.Result res)
	{
		switch (res)
		{
		case MailMenuWindow.Result.Close:
			if (m_Result != null)
			{
				m_Result(GameConstants.WindowResult.Close);
			}
			UIManager.MainUIVisible = true;
			Destroy(gameObject);
			break;
		case MailMenuWindow.Result.Back:
			gameObject.SetActive(true);
			break;
		case MailMenuWindow.Result.InfoUpdate:
			gameObject.SetActive(true);
			StartCoroutine(MailUpdate(false));
			break;
		case MailMenuWindow.Result.Update:
			gameObject.SetActive(true);
			m_BarPageCtrl.NowPage = 1;
			StartCoroutine(MailUpdate(true));
			break;
		}
	}

	public override void OnChildClick(GameObject component)
	{
		if (component.name == m_CloseButtonLabel.transform.parent.name)
		{
			ResultExec(MailMenuWindow.Result.Close);
		}
	}

	public override void OnBackKey()
	{
		ResultExec(MailMenuWindow.Result.Close);
	}

	private List<GameObject> GetFocusObjList()
	{
		List<GameObject> list = new List<GameObject>();
		foreach (MailListBar bar in m_BarList)
		{
			if (bar.gameObject.activeSelf)
			{
				list.Add(bar.gameObject);
			}
		}
		list.Add(m_CloseButtonLabel.transform.parent.gameObject);
		return list;
	}
}
