/*
 * Shows an NPC menu with close, quest and talk buttons, taking all label texts from the string
 * table in Awake. Clicks run as a coroutine, since the quest and talk branches wait on another
 * window. They hide this menu with WindowOFF, wait for that window to go away, then destroy the
 * menu. While the menu is hidden, the back key is ignored.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class QuestNpcMenu : UiPanelControl
{
	[SerializeField]
	private UILabel m_titleLabel;

	[SerializeField]
	private UILabel m_closeButtonLabel;

	[SerializeField]
	private UILabel m_questButtonLabel;

	[SerializeField]
	private UILabel m_talkButtonLabel;

	/// <summary>
	/// True while the menu is hidden, so OnBackKey cannot destroy it while a child window is open.
	/// </summary>
	private bool m_backEventSkip;

	protected override void Awake()
	{
		base.Awake();

		m_titleLabel.text = StringTable.GetStringTable(StringTable.TableData.QUEST_BASE_WORD_TITLE);
		m_closeButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.QUEST_BASE_WORD_CLOSE);
		m_questButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.QUEST_BASE_WORD_QUEST);
		m_talkButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.QUEST_BASE_WORD_TALK);
	}

	public void WindowOFF()
	{
		m_backEventSkip = true;
		CommonUtilBase.SetChildActiveRecursively(this.gameObject, false);
	}

	public void WindowON()
	{
		m_backEventSkip = false;
		CommonUtilBase.SetChildActiveRecursively(this.gameObject, true);
	}

	IEnumerator NPCTalk(string _msg)
	{
		UGUI.PagedMessageWindow nav = UGUI.PagedMessageWindow.Create(null, 0f);
		nav.SetMessageInfo(_msg);
		this.WindowOFF();
		// A destroyed Unity object converts to false, so this waits until the message window has
		// been closed and destroyed.
		yield return new WaitUntil(() => (bool)nav == false);
		this.WindowON();
	}

	private void WindowClose()
	{
		Destroy(this.gameObject);
	}

	public override void OnChildClick(GameObject component)
	{
		StartCoroutine(OnClickTask(component));
	}

	IEnumerator OnClickTask(GameObject component)
	{
		if (component.name == "CloseButton")
		{
			WindowClose();
		}
		else if (component.name == "QuestButton")
		{
			this.WindowOFF();
			var dialog = QuestUtil.CreateNPCQuestMenu(new int[1]);

			// Polls every frame until the quest menu reference compares equal to null, then closes
			// this NPC menu instead of showing it again.
			yield return new WaitUntil(() => dialog == null);

			WindowClose();
		}
		else if (component.name == "TalkButton")
		{
			// Runs the talk inline so the menu is destroyed only after the message window has
			// closed.
			yield return StartCoroutine(NPCTalk(StringTable.GetStringTable(StringTable.TableData.QUEST_GIVER_NPCUNKOWN_TALK)));

			WindowClose();
		}
	}

	public override void OnBackKey()
	{
		if (m_backEventSkip) return;
		WindowClose();
	}
}
