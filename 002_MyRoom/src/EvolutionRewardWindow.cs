/*
 * Shows the reward items held in the sub bag as a paged list beside an evolution bag window, and
 * lets the player receive one item through a count window or receive all of them at once.
 * InfoUpdate fetches the bag array from the server and derives the page count. When the list has
 * items, CreateExec builds up to ten bars for the current page; otherwise one disabled placeholder
 * bar is shown and the receive-all button is greyed out. The NEXT and PREV buttons and the page
 * input all go through PageUpdate, which wraps the page number and rebuilds the bars. After a
 * single or bulk receive, both this window and the linked bag window reload their contents.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 報酬ウィンドウ.
/// </summary>
public class EvolutionRewardWindow : UiPanelControl
{
	/// <summary>タイトルラベル.</summary>
	[SerializeField] private UILabel m_TitleLabel;
	/// <summary>テキストラベル.</summary>
	[SerializeField] private UILabel m_TextLabel;
	/// <summary>ページラベル.</summary>
	[SerializeField] private UILabel m_PageLabel;
	/// <summary>まとめて受けとるボタンラベル.</summary>
	[SerializeField] private UILabel m_AllAcceptButtonLabel;
	/// <summary> ページ入力欄.</summary>
	[SerializeField] private InputCheck m_PageInput;
	/// <summary>まとめて受けとるボタンオブジェクト.</summary>
	[SerializeField] private GameObject m_AllAcceptButtonObj;
	/// <summary>まとめて受けとるボタン背景.</summary>
	[SerializeField] private UISprite m_AllAcceptButtonBack;
	/// <summary>グリッド.</summary>
	[SerializeField] private UIGrid m_Grid;
	/// <summary>パネル.</summary>
	[SerializeField] private UIDraggablePanel m_DraggablePanel;

	/// <summary>バーリスト.</summary>
	private List<ItemInfoBar> m_BarList;
	/// <summary>バープレハブデータ.</summary>
	private GameObject m_BarPrefab;
	/// <summary>パネル戻しスプリング.</summary>
	private SpringPosition m_SpringPos;
	/// <summary>進化合成バグウィンドウ.</summary>
	private EvolutionBagWindow m_EvolutionBag;
	/// <summary>アイテムバッグ.</summary>
	private InventoryListResponsePacket.Bag[] m_Bags;

	/// <summary>選択処理のメソッド名.</summary>
	private readonly string SELECT_METHOD_NAME = "SelectExec";
	/// <summary>デフォルトパネル位置.</summary>
	private readonly Vector3 DEFAULT_PANEL_POS = new Vector3(-15f, 0f, -1f);
	/// <summary>デフォルトパネルクリップ領域.</summary>
	private readonly Vector4 DEFAULT_PANEL_CLIPRANGE = new Vector4(0f, 0f, 480f, 400f);
	/// <summary>白色ボタン（オフ）.</summary>
	private readonly Color32 OFF_BUTTON_COLOR = new Color32(0X51, 0X51, 0X51, 0Xff);
	/// <summary>バー最大生成数.</summary>
	private readonly int MAX_BAR_COUNT = 10;

	/// <summary>現在ページ.</summary>
	private int m_NumPage = 1;
	/// <summary>ページ最大数.</summary>
	private int m_PageMax = 1;
	/// <summary>まとめて受けとるボタンラベル初期色.</summary>
	private Color m_AllAcceptButtonLabelColor;

	/// <summary>
	/// リワードウィンドウ作成
	/// </summary>
	/// <param name="bag"></param>
	public static EvolutionRewardWindow Create(EvolutionBagWindow bag)
	{
		// The bag window is assigned right after the UI object is created; Start runs later, so
		// the reference is set before InfoUpdate uses it to build the focus list.
		EvolutionRewardWindow ret = CommonApi.CreateUi("Dungeon/WIN_REWARD", "WIN_REWARD_0").GetComponent<EvolutionRewardWindow>();

		ret.m_EvolutionBag = bag;

		return ret;
	}

	/// <summary>
	/// Awakes this instance.
	/// </summary>
	override protected void Awake()
	{
		base.Awake();

		m_BarPrefab = (GameObject)Resources.Load("BUNDLE/GUI/DOGM/EFH_item_002");
		m_BarList = new List<ItemInfoBar>();

		m_TitleLabel.text = StringTable.GetStringTable(StringTable.TableData.MAINMENU_EVOLUTION_REWARD_NUM_2972);

		m_TextLabel.text = StringTable.GetStringTable(StringTable.TableData.NOT_ACQUISITION_REWARD_NUM_2979);
		m_AllAcceptButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.ALL_ACQUISITION_NUM_3754);
		// The label's original colour is kept so it can be restored after InfoUpdate greys the
		// button out with OFF_BUTTON_COLOR.
		m_AllAcceptButtonLabelColor = m_AllAcceptButtonLabel.color;

		Vector3 panel_pos = transform.localPosition;
		// Moves the window horizontally to half the UI root width minus 265 and keeps y and z;
		// with a width of 960 the x position becomes 215.
		transform.localPosition = new Vector3(GameSystemBase.UIRootWidth * 0.5f - 265f, panel_pos.y, panel_pos.z);
	}

	/// <summary>
	/// Start this instance.
	/// </summary>
	/// <returns></returns>
	IEnumerator Start()
	{
		// The first load of the list starts here and is awaited as part of Start.
		yield return StartCoroutine(InfoUpdate());
	}

	/// <summary>
	/// 情報更新開始.
	/// </summary>
	public Coroutine infoUpdate()
	{
		// Returns the Coroutine so that a caller can yield until the reload finishes.
		return StartCoroutine(InfoUpdate());
	}

	/// <summary>
	/// 情報更新.
	/// </summary>
	IEnumerator InfoUpdate()
	{
		// Old bars are removed before waiting on the server, so the list stays empty while the
		// request is running.
		DeleteBar();

		// The callback only stores the returned bags; the capacity argument is ignored.
		yield return (CommonApi.ListupSubBagStart((InventoryListResponsePacket.Bag[] in_bags, int cap) =>
		{
			m_Bags = in_bags;
		}, InventoryType.SubBag));

		// Rounds the page count up to whole pages: 23 bags give 2 here and 3 after the remainder
		// check, 20 give exactly 2, and 0 give 0, which is then raised to 1.
		m_PageMax = m_Bags.Length / MAX_BAR_COUNT;

		if (m_Bags.Length % MAX_BAR_COUNT > 0)
		{
			m_PageMax++;
		}

		if (m_PageMax == 0)
		{
			m_PageMax = 1;
		}

		// Pulls the current page back when the list has shrunk; for example, page 3 with only 15
		// bags left becomes page 2.
		if (m_NumPage > m_PageMax)
		{
			m_NumPage = m_PageMax;
		}

		PageLabelUpdate();

		if (m_Bags.Length > 0)
		{
			m_AllAcceptButtonObj.GetComponent<Collider>().enabled = true;
			m_AllAcceptButtonBack.color = Color.white;
			m_AllAcceptButtonLabel.color = m_AllAcceptButtonLabelColor;

			CreateExec();

			UpdateFocusList();
		}
		else
		{
			// With no bags, a single bar in off mode is shown as a placeholder, and the page label
			// reads 1/1.
			GameObject obj = CommonApi.CreatePreUI(m_BarPrefab, m_Grid.transform);

			ItemInfoBar bar = obj.GetComponent<ItemInfoBar>();
			bar.SetOffMode();

			m_BarList.Add(bar);

			m_Grid.Reposition();

			// Turning off the collider stops taps on the receive-all button, and the colour change
			// shows that it is inactive.
			m_AllAcceptButtonObj.GetComponent<Collider>().enabled = false;
			m_AllAcceptButtonBack.color = OFF_BUTTON_COLOR;
			m_AllAcceptButtonLabel.color = OFF_BUTTON_COLOR;
		}
	}

	/// <summary>
	/// 生成
	/// </summary>
	private void CreateExec()
	{
		DeleteBar();

		// The loop starts at index (page - 1) * 10 and covers the smaller of ten and the remaining
		// count; page 3 of 23 bags gives a start of 20 and three bars, for indices 20 to 22.
		for (int num = (m_NumPage - 1) * MAX_BAR_COUNT, i = 0; i < (m_Bags.Length - num > MAX_BAR_COUNT ? MAX_BAR_COUNT : m_Bags.Length - num) && num + i < m_Bags.Length; i++)
		{
			GameObject obj = CommonApi.CreatePreUI(m_BarPrefab, m_Grid.transform);
			// When the prefab fails to instantiate, that entry is skipped and no bar is added to
			// the list.
			if (obj == null)
			{
				continue;
			}

			// アイテム情報
			ItemElement item = GlobalResources.GLOBAL_RESOURCES.itemData.find(m_Bags[num + i].itemNo);

			ItemInfoBar bar = obj.GetComponent<ItemInfoBar>();
			bar.WindowHalfSize = 200f;
			// Points the bar's events back at SelectExec on this object through the method name.
			bar.SetEventReceiver(gameObject, SELECT_METHOD_NAME);
			bar.SetBag(m_Bags[num + i]);
			bar.SetLabel(item.jpName, string.Empty);
			bar.SetEquipMark(false, string.Empty, Color.white, Color.white);

			// Lets a drag that starts on a bar scroll the draggable panel.
			UIDragPanelContents contents = obj.AddComponent<UIDragPanelContents>();
			contents.draggablePanel = m_DraggablePanel;

			m_BarList.Add(bar);

			m_Grid.Reposition();
		}
	}

	/// <summary>
	/// バー削除.
	/// </summary>
	private void DeleteBar()
	{
		if (m_BarList != null)
		{
			for (int i = 0; i < m_BarList.Count; i++)
			{
				// Removes each bar right away rather than at the end of the frame, so the grid
				// does not reposition new bars together with old ones that are still in place.
				DestroyImmediate(m_BarList[i].gameObject);
			}

			m_BarList.Clear();
		}
	}

	/// <summary>
	/// 選択実行.
	/// </summary>
	private void SelectExec(InventoryListResponsePacket.Bag bag)
	{
		// Only bags with a positive unique number open the count window.
		if (bag.itemUniqueNo > 0)
		{
			CommonUtilBase.SetActiveRecursively(m_EvolutionBag.gameObject, false);
			CommonUtilBase.SetActiveRecursively(gameObject, false);

			// Both windows are hidden while the count window is open and shown again on any
			// result; the list and bag reload only on EXECUTION.
			EvolutionRewardItemCountWindow.Create((GameConstants.WindowResult res) =>
			{
				CommonUtilBase.SetActiveRecursively(m_EvolutionBag.gameObject, true);
				CommonUtilBase.SetActiveRecursively(gameObject, true);
				if (res == GameConstants.WindowResult.EXECUTION)
				{
					// Both lists reload only after an executed receive, so the shown counts match
					// the server.
					StartCoroutine(InfoUpdate());
					StartCoroutine(m_EvolutionBag.Init());
				}
			}, bag);
		}
	}

	/// <summary>
	/// ページ表示のアップデート.
	/// </summary>
	private void PageLabelUpdate()
	{
		// Builds the page prefix string followed by the current and last page, such as "2/3", and
		// makes the input field show the current page.
		m_PageLabel.text = StringTable.GetStringTable(StringTable.TableData.PAGE_209) + m_NumPage + "/" + m_PageMax;
		m_PageInput.text = m_NumPage.ToString();
	}

	/// <summary>
	/// ドラッグパネルのリセット.
	/// </summary>
	public void DraggablePanelReset()
	{
		// Puts the scroll position and the clip area back to their defaults, so a new page starts
		// unscrolled.
		m_DraggablePanel.transform.localPosition = DEFAULT_PANEL_POS;
		m_DraggablePanel.panel.clipRange = DEFAULT_PANEL_CLIPRANGE;
	}

	/// <summary>
	/// ページ切り替えが行われた際の更新処理.
	/// </summary>
	/// <param name="in_page">In page.</param>
	private void PageUpdate(int in_page)
	{
		int page = 1;

		// With only one page, both page buttons and the page input have no effect here.
		if (m_PageMax <= 1)
		{
			return;
		}

		if (m_SpringPos == null)
		{
			m_SpringPos = m_DraggablePanel.GetComponent<SpringPosition>();
		}

		if (m_SpringPos != null)
		{
			// The spring is turned off so that it does not pull the panel away from the position
			// set by DraggablePanelReset.
			m_SpringPos.enabled = false;
		}

		page = in_page;

		// Page numbers wrap around: with 3 pages, NEXT on page 3 goes to 1 and PREV on page 1 goes
		// to 3.
		if (page > m_PageMax)
		{
			page = 1;
		}

		if (page < 1)
		{
			page = m_PageMax;
		}

		m_NumPage = page;

		DraggablePanelReset();

		PageLabelUpdate();

		CreateExec();
	}

	/// <summary>
	/// 子クリック通知.
	/// </summary>
	/// <param name="component">Component.</param>
	override public void OnChildClick(GameObject component)
	{
		// The button names are distinct, so at most one branch runs for each click.
		string child_name = component.name;

		if (child_name == "NEXT")
		{
			PageUpdate(m_NumPage + 1);
		}

		if (child_name == "PREV")
		{
			PageUpdate(m_NumPage - 1);
		}

		if (child_name == "UIButton_AllGet")
		{
			StartCoroutine(OnClickTask(component));
		}
	}

	/// <summary>
	/// 子タップのアクションとそれに紐づく処理.
	/// </summary>
	/// <returns>The click task.</returns>
	/// <param name="component">Component.</param>
	IEnumerator OnClickTask(GameObject component)
	{
		string name = component.name;
		if (name != null)
		{
			if (name == "UIButton_AllGet")
			{
				// Once the bulk receive ends, the callback hides both windows and opens the result
				// window with the combined message.
				yield return StartCoroutine(AllAcceptTask((string text, bool success, bool pet_get) =>
				{
					m_EvolutionBag.gameObject.SetActive(false);
					
					gameObject.SetActive(false);

					ChallengeDungeonRewardAllAcceptWindow.Create((GameConstants.WindowResult res) =>
					{
						// YES destroys the bag window, and any other answer shows it again; in
						// both cases this window returns and both lists reload.
						if (res == GameConstants.WindowResult.YES)
						{
							m_EvolutionBag.DestroyObj();
						}
						else
						{
							m_EvolutionBag.gameObject.SetActive(true);
						}

						gameObject.SetActive(true);

						StartCoroutine(InfoUpdate());
						StartCoroutine(m_EvolutionBag.Init());
					}, text, success, pet_get);
				}));
			}
			yield break;
		}
	}

	/// <summary>
	/// 全て受け取りを実行するタスク.
	/// </summary>
	/// <param name="res">Res.</param>
	IEnumerator AllAcceptTask(System.Action<string, bool, bool> res)
	{
		//通信ダイアログ表示
		CommonUtilBase.CreateConnectDialog();

		// Messages for received items and for failed items are collected in separate strings, and
		// only one of them is reported.
		string response_text_gettings = string.Empty;
		string response_text_notices = string.Empty;
		int request_count = 0;
		int gettings_count = 0;
		string message = string.Empty;
		bool pet_get = false;

		for (int count = 0; count < m_Bags.Length; count++)
		{
			InventoryListResponsePacket.Bag bag = m_Bags[count];

			// Entries with no item number or a zero count are skipped and do not add to the
			// request count.
			if (bag.itemNo > 0 && bag.itemCount > 0)
			{
				ServerApiResult s_res = ServerApiResult.None;
				// Each item is moved with its own request, and each request is awaited before the
				// next one is sent.
				yield return (CommonApi.MoveFromGarageStart((ServerApiResult obj) =>
				{
					s_res = obj;
				}, InventoryType.SubBag, bag.itemUniqueNo, bag.itemCount));

				//通信ダイアログ削除
				CommonUtilBase.DeleteConnectDialog();

				ItemElement item = GlobalResources.GLOBAL_RESOURCES.itemData.find(bag.itemNo);
				request_count++;

				message = string.Empty;

				// Pet messages leave out the count, while other items append the count between the
				// two table strings.
				if (item.isPet)
				{
					pet_get = true;

					//モンスター
					message = StringTable.GetStringTable(StringTable.TableData.CORA_DUNGEON_ACQUISITION_9166) + item.jpName + StringTable.GetStringTable(StringTable.TableData.COMMON_MONSTER_NAME_00_19332);
				}
				else
				{
					message = StringTable.GetStringTable(StringTable.TableData.CORA_DUNGEON_ACQUISITION_9166) + item.jpName + StringTable.GetStringTable(StringTable.TableData.SAFE_HOUSE_QUEST_MSG_2296) + bag.itemCount + StringTable.GetStringTable(StringTable.TableData.IN_2222);
				}

				// Only OK counts as received; any other result adds the message to the
				// failure text.
				if (s_res == ServerApiResult.GAMEAPIRESULT_OK)
				{
					//プログレス
					SceneManager.questProgressManager.SetTargetItemInfo(item.itemNo, bag.itemCount);

					gettings_count++;
					response_text_gettings += message;
				}
				else
				{
					response_text_notices += message;
				}
			}
		}

		// Any failed request makes the result use the failure text with success set to false; 5
		// requests with 4 OK report only the one failure. When no requests are made, the result is
		// success with an empty text.
		if (request_count > gettings_count)
		{
			res(response_text_notices, false, pet_get);
		}
		else
		{
			res(response_text_gettings, true, pet_get);
		}

		//通信ダイアログ削除
		CommonUtilBase.DeleteConnectDialog();
	}

	/// <summary>
	/// Raises the child submit event
	/// </summary>
	/// <param name="component">子名前</param>
	/// <returns>なし</returns>
	override public void OnChildSubmit(GameObject component)
	{
		string child_name = component.name;
		if (child_name == "PageInput")
		{
			// The typed text is converted with 1 and m_PageMax passed as its bounds, and the field
			// is rewritten with the value that was used.
			m_NumPage = CommonUtilBase.StringToInt(1, m_PageMax, m_PageInput.text);
			m_PageInput.text = m_NumPage.ToString();

			PageUpdate(m_NumPage);
		}
	}

	/// <summary>
	/// フォーカス対象リスト更新.
	/// </summary>
	private void UpdateFocusList()
	{
		List<GameObject> obj_list = new List<GameObject>();
		obj_list.AddRange(m_EvolutionBag.GetFocusObjList());
		obj_list.AddRange(GetFocusObjList());

		// The bag window's focus component receives its own objects first, followed by this
		// window's bars and controls.
		m_EvolutionBag.m_FocusCom.SetParts(obj_list, true);
	}

	/// <summary>
	/// フォーカスオブジェクトリスト取得.
	/// </summary>
	/// <returns>The focus object list.</returns>
	public List<GameObject> GetFocusObjList()
	{
		List<GameObject> ret = new List<GameObject>();

		foreach (ItemInfoBar bar in m_BarList)
		{
			ret.Add(bar.gameObject);
		}

		// After the bars, the fixed controls follow in this order: receive-all button, page input,
		// NEXT button, each found by its child name.
		ret.Add(transform.Find("UIButton_AllGet").gameObject);
		ret.Add(m_PageInput.gameObject);
		ret.Add(transform.Find("NEXT").gameObject);

		return ret;
	}
}
