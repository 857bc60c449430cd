/*
 * Builds a paged list of transport destinations and lets the player pick one, confirm it, and send
 * the transport request. Awake starts Init, which hides the window and fetches cleared quests.
 * Init keeps the elements that match the NPC's field or shop and whose unlock quests are cleared,
 * then counts pages. InitBar refreshes player status and shows the first page that has bars. With
 * no bars it shows a message and closes, with one it goes straight to the submit dialog, and with
 * more it shows the window. The result callback gets true after a transport or on logout, and
 * false on cancel or error.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Torrelix.AutoGuide;

public class MainTowerTransporterLevelWindow : UiPanelControl, IAutoGuideFocusable
{
	/// <summary>
	/// Every bar gets this name, so OnChildClick tells a bar click from a button click by name
	/// alone.
	/// </summary>
	private const string LevelBarObjectName = "MainTowerTransporterLevelBar";
	private const int PAGE_BAR_MAX = 6;

	[SerializeField]
	private UILabel m_TitleLabel;

	[SerializeField]
	private UILabel m_CancelButtonLabel;

	[SerializeField]
	private UIGrid m_BarRoot;

	[SerializeField]
	private GameObject m_LeftButton;
	
	[SerializeField]
	private GameObject m_RightButton;

	private Vector4 offsetClipRange;
	private List<MainTowerTransporterLevelBar> levelBarList = new List<MainTowerTransporterLevelBar>();
	private Action<bool> action;
	private int npcFieldNo;
	private int shop_no;
	private UIFocusableComponent m_FocusCom;
	/// <summary>
	/// True while the window is hidden; OnBackKey ignores the key and MoveFocusPage waits while it
	/// is set.
	/// </summary>
	bool m_backEventSkip = false;
	/// <summary>
	/// Holds positions in the global elements array, not the elements themselves; each page takes
	/// up to six entries from this list.
	/// </summary>
	private List<int> m_transportIndices;
	private QuestClearInfo[] m_questClearInfo = null;
	/// <summary>
	/// -1 means character transport; any other value switches to item transport, which hides
	/// prices.
	/// </summary>
	private long m_UniqueItemNo = -1;
	/// <summary>
	/// Map id whose bar gets an auto-guide marker; null matches no bar.
	/// </summary>
	private int? m_autoGuideTargetFieldNo = null;

	private bool IsItemTransport
	{
		get
		{
			return this.m_UniqueItemNo != -1;
		}
	}

	int m_PageNo = 1;
	int m_MaxPage = 1;
	
	public static MainTowerTransporterLevelWindow Create()
	{
		GameObject prefabs = Resources.Load("UI/Window/MainTowerTransporterLevelWindow") as GameObject;
		GameObject go = NGUITools.AddChild(GameObject.Find(GameConstants.UI_ROOT_PATH), prefabs);
		return go.GetComponent<MainTowerTransporterLevelWindow>();
	}

	public static MainTowerTransporterLevelWindow Create(Action<bool> result, int npc_Field_No, int in_shop_no)
	{
		return Create(result, npc_Field_No, in_shop_no, -1);
	}

	/// <summary>
	/// Init reads these fields only after its first yield, so setting them right after AddChild is
	/// early enough for the filter.
	/// </summary>
	public static MainTowerTransporterLevelWindow Create(Action<bool> result ,int npc_Field_No , int in_shop_no , long uniqueItemNo)
	{
		GameObject prefabs = Resources.Load("UI/Window/MainTowerTransporterLevelWindow") as GameObject;
		GameObject go = NGUITools.AddChild(GameObject.Find(GameConstants.UI_ROOT_PATH), prefabs);
		MainTowerTransporterLevelWindow wnd = go.GetComponent<MainTowerTransporterLevelWindow>();
		wnd.m_UniqueItemNo = uniqueItemNo;
		wnd.action = result;
		wnd.npcFieldNo = npc_Field_No;
		wnd.shop_no = in_shop_no;
		return wnd;
	}

	private IEnumerator Init()
	{
		WindowOFF();

		var questClearListCor = CommonApi.QuestClearListStart(res => {
			m_questClearInfo = res.infoS;
		});
		yield return questClearListCor;

		MainTowerTransportElement[] elements = GlobalResources.GLOBAL_RESOURCES.mainTowerTransportData.elements;
		for (int i = 0; i < elements.Length; i++)
		{
			// An element is skipped only when both its map id and its shop number differ; a match
			// on either one keeps it.
			if ((elements[i].mapId != npcFieldNo) && (elements[i].shop_no != shop_no))
				continue;

			//解放クエストが未クリアなら表示しない
			if(!CheckUnlockQuestClear(elements[i]))
				continue;

			m_transportIndices.Add(i);
		}

		// Ceiling division: 13 indices give 13/6 = 2 plus 1 for the remainder, so 3 pages; 0
		// indices give 0 pages and no bars.
		m_MaxPage = m_transportIndices.Count / PAGE_BAR_MAX;
		if (m_transportIndices.Count % PAGE_BAR_MAX != 0)
			m_MaxPage++;

		yield return InitBar();

		// With zero or one bar, InitBar has already closed the window or opened the submit dialog,
		// so the window stays hidden.
		if (levelBarList.Count >= 2)
		{
			WindowON();
		}
	}

	private IEnumerator InitBar()
	{
		CommonUtilBase.CreateConnectDialog();
		yield return NetManager.inst.ExchangePacket<ChrStatResponsePacket>(obj => {
			PlayerController.inst.playerStatus.UpdateStatus(obj);
		}, new ChrStatRequestPacket());

		// Tries pages from the current one upward until one produces bars; a start index past the
		// list end yields an empty page.
		while (m_PageNo <= m_MaxPage)
		{
			yield return SetTransportLevelInfos((m_PageNo - 1) * PAGE_BAR_MAX);
			if (levelBarList.Count != 0)
				break;
			m_PageNo++;
		}

		CommonUtilBase.DeleteConnectDialog();

		if (levelBarList.Count == 0)
		{
			OkWindowExec wnd = OkWindowExec.Create(
				res => { },
				StringTable.GetStringTable(StringTable.TableData.王国へ輸送),
				StringTable.GetStringTable(StringTable.TableData.輸送先がない)
			);
			// A destroyed Unity object compares as false, so this waits until the message dialog
			// is gone before closing.
			yield return new WaitWhile(() => wnd);
			Close(false);
		}
		else if (levelBarList.Count == 1)
		{
			// isClose is true, so canceling or failing closes the whole window instead of showing
			// a list of one.
			CreateSubmitDialog(levelBarList[0], true);
		}
	}

	/// <summary>
	/// On cancel, isClose picks between closing and re-showing the list. On OK, it sends the bar's
	/// transport id and the item number. The two known errors show a message and then close or
	/// re-show; any other result closes with true. The last argument asks the dialog to show prices
	/// only for character transport.
	/// </summary>
	void CreateSubmitDialog(MainTowerTransporterLevelBar bar , bool isClose)
	{
		MainTowerTransporterSubmitDialog.Create(isOk =>
		{
			if (isOk == false)
			{
				if (isClose)
				{
					Close(false);
				}
				else
				{
					WindowON();
				}
				return;
			}
			CommonUtilBase.CreateConnectDialog();
			CommonApi.MainTowerTransportStart((apiResult) =>
			{
				CommonUtilBase.DeleteConnectDialog();
				if (apiResult == ServerApiResult.GAMEAPIRESULT_NO_SUCH_ITEMSTACK)
				{
					OkWindowExec.Create(
					a_res =>
					{
						if (isClose)
						{
							Close(false);
						}
						else
						{
							WindowON();
						}
					},
					StringTable.GetStringTable(StringTable.TableData.王国へ輸送),
					StringTable.GetStringTable(StringTable.TableData.王国へ輸送できないアイテム)
					);
				}
				else if (apiResult == ServerApiResult.GAMEAPIRESULT_TOO_LOW_MONEY)
				{

					OkWindowExec.Create(
					a_res =>
					{
						if (isClose)
						{
							Close(false);
						}
						else
						{
							WindowON();
						}
					},
				StringTable.GetStringTable(StringTable.TableData.王国へ輸送),
					StringTable.GetStringTable(StringTable.TableData.ゼニーが足りない)
				);
				}
                else
                {
					Close(true);
				}
			}, bar.TransportLevelInfo.transportId, this , m_UniqueItemNo);
		}, bar.TransportLevelInfo , !IsItemTransport);
	}

	protected override void Awake()
	{
		base.Awake();
		m_TitleLabel.text = StringTable.GetStringTable(StringTable.TableData.キャラクター輸送);
		m_CancelButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.やめる);
		m_transportIndices = new List<int>();
		StartCoroutine(Init());
	}

	private void Start()
	{
		m_LeftButton.AddComponent<UiComponentControl>().panelControll = this;
		m_RightButton.AddComponent<UiComponentControl>().panelControll = this;
	}
	
	private void Update()
	{
		// Logging out closes the window and reports true to the caller.
		if (NetManager.inst.isLogin == false)
		{
			Close(true);
		}
	}

	void WindowOFF()
	{
		m_backEventSkip = true;
		// Hides only the children, so this component and its coroutines keep running.
		CommonUtilBase.SetChildActiveRecursively(this.gameObject, false);
	}

	void WindowON()
	{
		m_backEventSkip = false;
		CommonUtilBase.SetChildActiveRecursively(this.gameObject, true);
	}

	private void Close(bool _action)
	{
		if (action != null)
		{
			action(_action);
		}
		Destroy(gameObject);
	}

	/// <summary>
	/// Elements with no unlock quest always pass. A missing quest list fails. Each id above zero
	/// must appear in the cleared list, and the second lookup runs only if the first succeeded.
	/// Example: id1=10 is cleared and id2=20 is not, so FindIndex returns -1 and the result is
	/// false.
	/// </summary>
	bool CheckUnlockQuestClear(MainTowerTransportElement element)
	{
		if (element.unlock_quest_id1 > 0 || element.unlock_quest_id2 > 0)
		{
			if (m_questClearInfo == null)
				return false;

			int index = 0;
			if(element.unlock_quest_id1 > 0)
			{
				index = Array.FindIndex(m_questClearInfo, (QuestClearInfo info) => {
					return info.quest_id == element.unlock_quest_id1;
				});
			}

			if(element.unlock_quest_id2 > 0 && index >= 0)
			{
				index = Array.FindIndex(m_questClearInfo, (QuestClearInfo info) => {
					return info.quest_id == element.unlock_quest_id2;
				});
			}

			return index >= 0;
		}
		return true;
	}

	IEnumerator SetTransportLevelInfos(int startIndex)
	{
		foreach (var bar in levelBarList)
		{
			var barGameObject = bar.gameObject;
			// Destroy takes effect at the end of the frame, so the bar is detached first to keep
			// the grid reposition from counting it.
			barGameObject.transform.parent = null;
			Destroy(barGameObject);
		}
		
		levelBarList.Clear();

		MainTowerTransportElement[] elements = GlobalResources.GLOBAL_RESOURCES.mainTowerTransportData.elements;
		// Builds at most PAGE_BAR_MAX bars starting at startIndex, and stops early at the end of
		// the filtered list.
		for ( int i = startIndex; i < startIndex + PAGE_BAR_MAX; i++)
		{
			if(i >= m_transportIndices.Count)
				break;

			var currentBarIndex = m_transportIndices[i];
			var element = elements[currentBarIndex];

			var prefabs = Resources.Load("UI/Window/MainTowerTransporterLevelBar") as GameObject;
			GameObject go = NGUITools.AddChild(m_BarRoot.gameObject, prefabs);
			go.name = LevelBarObjectName;
			levelBarList.Add( go.GetComponent<MainTowerTransporterLevelBar>());

			var isCurrentMap = element.mapId == NetManager.inst.homeFieldNo;
			var bar = go.GetComponent<MainTowerTransporterLevelBar>();
			bar.SetTransportLevelInfo(element, isCurrentMap);

			if(IsItemTransport)
			{
				bar.SetPriceLabelEnable(false);
			}

			// Routes this bar's clicks to OnChildClick.
			go.AddComponent<UiComponentControl>().panelControll = this;

			// While the target is null, the lifted comparison is false, so no marker is made.
			if (element.mapId == m_autoGuideTargetFieldNo)
			{
				var focus = Torrelix.AutoGuide.UIAutoGuideFocus.Create(go.transform);
				focus.DockPosition = Torrelix.AutoGuide.UIAutoGuideFocus.DockType.Right;
			}
		}

		// The grid lays out the new bars and the focus list is rebuilt to match them.
		this.m_BarRoot.repositionNow = true;
		SetFocus();
		yield break;
	}

	public override void OnChildClick( GameObject component  )
	{
		string name = component.name;

		if ( name == LevelBarObjectName )
		{
			MainTowerTransporterLevelBar clickedBar = component.GetComponent<MainTowerTransporterLevelBar>();

			foreach (MainTowerTransporterLevelBar bar in levelBarList)
			{
				bar.IsSelected = false;
			}
			clickedBar.IsSelected = true;

			// Passing false to the submit dialog means canceling brings this list back rather than
			// closing it.
			WindowOFF(); 
			CreateSubmitDialog( clickedBar , false );
		}
		else if ( name == "MainTowerTransporterLevelWindow_LeftButton" )
		{
			// The left button runs ShowNextPage and the right button runs ShowBackPage, as mapped
			// here.
			StartCoroutine( ShowNextPage() );
		}
		else if( name == "MainTowerTransporterLevelWindow_CancelButton" )
		{
			Close(false);
		}
		else if( name == "MainTowerTransporterLevelWindow_RightButton" )
		{
			StartCoroutine(ShowBackPage());
		}
	}

	
	/// <summary>
	/// Moves forward and wraps to page 1 past m_MaxPage. On a wrap, m_MaxPage shrinks to the page
	/// the move started from. Example: with 3 pages on page 3, the move goes to 4, which is past 3,
	/// so max becomes 3 and page 1 is shown. It repeats until a page has bars.
	/// </summary>
	IEnumerator ShowNextPage()
	{
		WindowOFF();
		CommonUtilBase.CreateConnectDialog();
		int currentPageNo = m_PageNo;
		do
		{
			m_PageNo++;
			if (m_PageNo > m_MaxPage)
			{
				m_MaxPage = currentPageNo;
				m_PageNo = 1;
			}
			yield return SetTransportLevelInfos( ( (m_PageNo -1) * PAGE_BAR_MAX ) );
		}
		while (levelBarList.Count == 0);
		CommonUtilBase.DeleteConnectDialog();
		WindowON();
	}

	/// <summary>
	/// Moves back and wraps from page 0 to m_MaxPage. After a wrap, the first page found with bars
	/// becomes the new m_MaxPage. Example: from page 1 with max 3, an empty page 3 leads to page 2,
	/// and max becomes 2.
	/// </summary>
	IEnumerator ShowBackPage()
	{
		WindowOFF();
		CommonUtilBase.CreateConnectDialog();
		bool isLooped = false;
		do
		{
			m_PageNo--;
			if( m_PageNo > 0 == false)
			{
				m_PageNo = m_MaxPage;
				isLooped = true;
			}
			yield return SetTransportLevelInfos( ( (m_PageNo -1) * PAGE_BAR_MAX ) );
			if (levelBarList.Count > 0 && isLooped)
			{
				m_MaxPage = m_PageNo;
			}
		}
		while (levelBarList.Count == 0);
		CommonUtilBase.DeleteConnectDialog();
		WindowON();
	}
	
	public override void OnBackKey()
	{
		if(m_backEventSkip == true) return;
		Close(false);
	}
	
	/// <summary>
	/// Replaces the focus component on each page rebuild and keeps the previous selection if that
	/// object still tests as alive. The cancel key moves focus to the cancel button, which is the
	/// parent of its label.
	/// </summary>
	private void SetFocus()
	{
		GameObject obj = null;
		if (m_FocusCom)
		{
			obj = m_FocusCom.selectedObject;
			Destroy(m_FocusCom.gameObject);
		}
		m_FocusCom = UIFocusableComponent.CreateAndSetFocus(GetFocusObjList().ToArray(), UIFocusableComponent.OperationMode.VERTICAL, gameObject);
		if (obj)
		{
			m_FocusCom.selectedObject = obj;
		}
		m_FocusCom.onCancelKeyAction = () => m_FocusCom.SelectObject(m_CancelButtonLabel.transform.parent.gameObject, false);
	}

	/// <summary>
	/// Focus order is the bars first, then the left, cancel and right buttons.
	/// </summary>
	List<GameObject> GetFocusObjList()
	{
		var result = new List<GameObject>();
		foreach (var barButton in levelBarList)
		{
			result.Add(barButton.gameObject);
		}
		result.Add(m_LeftButton);
		result.Add(m_CancelButtonLabel.transform.parent.gameObject);
		result.Add(m_RightButton);
		return result;
	}

	/// <summary>
	/// オートガイド用フォーカスメソッド
	/// </summary>
	/// <param name="parameter">マップID</param>
	public void SetAutoGuideFocus(System.Object parameter)
	{
		// Accepts a boxed int or any value whose text parses as an int; other input makes
		// int.Parse throw.
		m_autoGuideTargetFieldNo = parameter is int ? (int)parameter : int.Parse(parameter.ToString());
		StartCoroutine(MoveFocusPage());
	}

	/// <summary>
	/// オートガイド用ページ移動用コルーチン
	/// </summary>
	IEnumerator MoveFocusPage()
	{
		// Waits until the window is shown, that is, until loading or a page change has finished.
		while (this.m_backEventSkip)
		{
			yield return null;
		}

		var focusPageNo = this.m_PageNo;
		MainTowerTransportElement[] elements = GlobalResources.GLOBAL_RESOURCES.mainTowerTransportData.elements;
		for (var j = 0; j < m_transportIndices.Count; j++)
		{
			var index = this.m_transportIndices[j];
			var element = elements[index];
			if (element.mapId == m_autoGuideTargetFieldNo)
			{
				// List position j maps to page j/6+1; for example j=7 gives page 2.
				focusPageNo = j / PAGE_BAR_MAX + 1;
				break;
			}
		}

		// Set one past the target because ShowBackPage decrements before showing. If no element
		// matches, the current page is shown again.
		this.m_PageNo = focusPageNo + 1;
		StartCoroutine(ShowBackPage());
	}
}
