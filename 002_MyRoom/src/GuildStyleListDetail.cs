/*
 * Lists the usable guild styles as selectable bars, shows the selected style's description, and
 * hands control back to the guild status view when closed. Awake loads the bar prefab, sets the
 * fixed labels, hides the panel and registers focus targets. InitInfo must then be called to build
 * one bar per usable style, select one, and queue a scrollbar position for the next Update. The
 * close button and the back key both run WindowClose, which destroys the bars, reactivates the
 * guild status panel, waits for its InitInfo and then hides this panel.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GuildStyleListDetail : UiPanelControl
{
	/////////////////////////////////////////
	// SerializeField

	[SerializeField]
	private UILabel m_titleLabel = null;
	[SerializeField]
	private UILabel m_closeButtonLabel = null;
	[SerializeField]
	private UIDraggablePanel m_styleBarPanel = null;
	[SerializeField]
	private UIGrid m_styleBarGrid = null;
	[SerializeField]
	private UIDraggablePanel m_styleDetailPanel = null;
	[SerializeField]
	private UILabel m_styleDetailLabel = null;
	[SerializeField]
	private UIScrollBar m_styleScrollBar = null;

	/// <summary>
	/// Filled by CreateBar in creation order, so an index here matches the count InitInfo keeps
	/// while building; emptied by DeleteBar.
	/// </summary>
	private List<GuildStyleBar> m_styleBarList = null;
	private GameObject m_barPrefab = null;
	private GuildStyleStatusInfo[] m_styleStatusInfo = null;
	/// <summary>
	/// Set by InitInfo and consumed once by Update, so the scrollbar is moved on the next Update
	/// after the grid has been repositioned.
	/// </summary>
	private bool m_scrollUpdate;
	private float m_scrollValue;
	private UIFocusableComponent m_FocusCom = null;
	/// <summary>
	/// Passed to every bar together with this GameObject through InfoUpdate.
	/// </summary>
	private readonly string SELECT_METHOD_NAME = "OnSelectStyle";

	/// <summary>
	/// 初期化
	/// </summary>
	protected override void Awake()
	{
		// 基本クラスのAwake関数を呼んでください
		base.Awake();

		//バー情報の生成
		{
			m_styleBarList = new List<GuildStyleBar>();
			m_barPrefab = Resources.Load("GUI/UI_Prefab/UI_Guild-Style-Bar") as GameObject;
		}

		//文字の初期化
		{
			m_titleLabel.text = StringTable.GetStringTable(StringTable.TableData.GUILD_STYLE_TABLE);
			m_closeButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.GUILD_CLOSE);
		}

		//全ウインドウをオフにしておく
		AllWindowOnOff(false);

		//フォーカスを設定
		SetFocus();
	}

	/// <summary>
	/// 更新。
	/// </summary>
	private void Update()
	{
		if(m_scrollUpdate == true)
		{
			m_scrollUpdate = false;
			m_styleScrollBar.scrollValue = m_scrollValue;

			// Forces the scrollbar to push the new value to its panel at once.
			m_styleScrollBar.ForceUpdate();
		}
	}

	public void InitInfo(int? _style_no, GuildStyleStatusInfo[] _styleStatusInfo = null)
	{
		m_styleStatusInfo = _styleStatusInfo;

		//バー情報の生成
		{
			int count = 0;
			// Stays 0 when _style_no is null or matches no shown bar, so the first bar is selected
			// by default.
			int select_count = 0;

			GuildStyleElement[] element_arr = GlobalResources.GLOBAL_RESOURCES.guildStyleData.elements;

			for(int element_now = 0;element_now < element_arr.Length;element_now++)
			{
				GuildStyleElement element = element_arr[element_now];

				//使用できないスタイルは表示しない
				if( GuildUtil.isEnableGuildStyle(element, m_styleStatusInfo) == false )
				{
					continue;
				}

				//バー作成
				if( CreateBar(element) == true )
				{
					//ついでに選択選んでいたバーの番号を検索
					if( _style_no != null )
					{
						// count only advances for bars actually created. Example: styles A, B and
						// C with B unusable and _style_no equal to C's number give select_count 1,
						// the index of C's bar.
						if( _style_no == element.style_no )
						{
							//選ぶ
							select_count = count;
						}
					}

					count++;
				}
			}

			//親の綺麗な整列
			m_styleBarGrid.Reposition();

			SelectExec(m_styleBarList[select_count]);

			if( m_styleScrollBar != null )
			{
				m_scrollUpdate = true;
				// Maps the index onto 0..1: with 5 bars and select_count 2 the value is 0.5; with
				// a single bar both bounds are 0 and the result is 0.
				m_scrollValue = Mathf.InverseLerp(0, (m_styleBarList.Count - 1), select_count);
			}

			//フォーカス対象の更新
			m_FocusCom.SetParts(GetFocusObjList(), true);
		}
	}

	/// <summary>
	/// バーの作成
	/// </summary>
	private bool CreateBar(GuildStyleElement _element)
	{
		if( m_barPrefab != null )
		{
			GameObject obj = CommonApiBase.CreatePreUI(m_barPrefab, m_styleBarGrid.transform);

			if ( obj != null )
			{
				// Lets a drag that starts on a bar scroll m_styleBarPanel.
				UIDragPanelContents contents = obj.AddComponent<UIDragPanelContents>();
				contents.draggablePanel = m_styleBarPanel;

				//情報の更新
				GuildStyleBar bar = obj.GetComponent<GuildStyleBar>();
				bar.InfoUpdate( gameObject,SELECT_METHOD_NAME, _element, null, null );

				m_styleBarList.Add(bar);
				return true;
			}

		}

		// Reached when the prefab is missing or instantiation returns null; InitInfo then leaves
		// count unchanged for that element.
		return false;
	}

	/// <summary>
	/// バーの削除
	/// </summary>
	private void DeleteBar()
	{
		if(m_styleBarList != null)
		{
			for(int i = 0;i < m_styleBarList.Count;i++ )
			{
				GameObject.DestroyImmediate(m_styleBarList[i].gameObject);
			}
			m_styleBarList.Clear();
		}
	}

	/// <summary>
	/// 選択されたとき
	/// </summary>
	private void SelectExec(GuildStyleBar _select_bar)
	{
		//今操作したものだけ選ぶ
		foreach(GuildStyleBar bar in m_styleBarList)
		{
			// Only the passed bar receives true, and every other bar is deselected.
			bar.SelectExec(_select_bar == bar);
		}

		//説明文の更新
		if(_select_bar.StyleElement != null)
		{
			m_styleDetailLabel.text = GuildUtil.CreateGuildStyleDescription(_select_bar.StyleElement,GuildUtil.GetGuildStyleStatusInfo(m_styleStatusInfo,_select_bar.StyleElement));
		}
		// Returns the description panel to its start position for the new text.
		m_styleDetailPanel.ResetPosition();
	}

	private void AllWindowOnOff(bool _b)
	{
		CommonUtilBase.SetActiveRecursively(gameObject,_b);
	}

	/// <summary>
	/// ウインドウの閉じるコルーチン
	/// </summary>
	private IEnumerator WindowClose()
	{
		DeleteBar();
		// Deactivates the status panel's children first, then reactivates the whole hierarchy
		// before its InitInfo runs.
		CommonUtilBase.SetChildActiveRecursively(GuildManager.m_inst.guildMenu.guildStatus.gameObject, false);

		GameObject go = GuildManager.m_inst.guildMenu.guildStatus.gameObject;
		CommonUtilBase.SetActiveRecursively(go, true);

		// Waits for the status panel to finish initialising before this panel hides itself.
		yield return GuildManager.m_inst.guildMenu.guildStatus.InitInfo();

		AllWindowOnOff(false);
	}

	/// <summary>
	/// ウインドウクローズ処理はコルーチンで行う
	/// </summary>
	public override void OnChildClick(GameObject component)
	{
		StartCoroutine(OnClickTask(component));
	}

	/// <summary>
	/// クリック時のメソッド
	/// </summary>
	private IEnumerator OnClickTask(GameObject component)
	{

		// Only the close button is handled; any other name goes straight to the final yield.
		switch(component.name)
		{
			case "UI_Button_close":
				{
					yield return WindowClose();
					break;
				}
		}

		yield return null;
	}

	/// <summary>
	/// バックキー時
	/// </summary>
	public override void OnBackKey()
	{
		StartCoroutine(WindowClose());
	}

	private void SetFocus()
	{
		m_FocusCom = UIFocusableComponent.CreateAndSetFocus(GetFocusObjList().ToArray(), UIFocusableComponent.OperationMode.NORMAL, gameObject);

	}

	/// <summary>
	/// フォーカスしているものを取得する
	/// </summary>
	private List<GameObject> GetFocusObjList()
	{
		List<GameObject> objList = new List<GameObject>();

		if(m_styleBarList != null)
		{
			foreach(GuildStyleBar guild_bar in m_styleBarList)
			{
				objList.Add(guild_bar.gameObject);
			}
		}

		// In Awake no bars exist yet, so this list holds only the title label and the close button
		// (its label's parent). InitInfo calls this again once the bars are built.
		objList.Add(transform.Find("TopFace/UI_Label").gameObject);
		objList.Add(m_closeButtonLabel.transform.parent.gameObject);

		return objList;
	}
}
