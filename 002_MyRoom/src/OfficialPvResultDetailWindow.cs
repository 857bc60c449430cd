/*
 * Builds a scrollable window of score rows for players on the local player's team. Create
 * instantiates the window from a UI resource, and Awake prepares the row list, loads the row
 * prefab and sets the title. InfoUpdate is a coroutine: it shows a connecting dialog, waits for
 * the room-player request, adds rows to the grid, then lays them out and removes the dialog.
 * GetFocusObjList returns the rows built so far.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class OfficialPvResultDetailWindow : UiPanelControl
{
	[SerializeField]
	private UILabel TitleLabel;

	[SerializeField]
	private UIGrid Grid;

	[SerializeField]
	private UIDraggablePanel DraggablePanel;

	private List<GameObject> barList;

	private GameObject barPrefab;

	public static OfficialPvResultDetailWindow Create()
	{
		OfficialPvResultDetailWindow component = CommonApiBase.CreateUi("Window/Official/OfficialPvResultDetailWindow", "OfficialPvResultDetailWindow").GetComponent<OfficialPvResultDetailWindow>();
		return component;
	}

	protected override void Awake()
	{
		base.Awake();
		barList = new List<GameObject>();
		barPrefab = (GameObject)Resources.Load("Windows/Prefab/PvResultBar");
		TitleLabel.text = StringTable.GetStringTable(StringTable.TableData.TDC_SCORE_DETAIL_TITLE);
	}

	public IEnumerator InfoUpdate()
	{
		CommonUtilBase.CreateConnectDialog();
		PvpRoomPalyerInfo[] playerInfos = null;
		yield return CommonApi.PvpGetRoomPlayerDetailStart(delegate(PvpRoomPalyerInfo[] infos)
		{
			// The loop below reads this array only after the request has finished.
			playerInfos = infos;
		});
		for (int i = 0; i < playerInfos.Length; i++)
		{
			// Players on other teams get no row.
			if (playerInfos[i].team_type == PlayerController.inst.fieldPlayer.teamType)
			{
				GameObject gameObject = CommonApiBase.CreatePreUI(barPrefab, Grid.transform);
				if (gameObject != null)
				{
					barList.Add(gameObject);
					// Dragging a row then scrolls the panel, not just the row.
					gameObject.AddComponent<UIDragPanelContents>().draggablePanel = DraggablePanel;
					OfficialPvResultBar component = gameObject.GetComponent<OfficialPvResultBar>();
					component.SetInfo(playerInfos[i].name, playerInfos[i].score, 210f);
					// Only the local player's own row is tinted.
					if (playerInfos[i].character_no == PlayerController.inst.fieldPlayer.playerNo)
					{
						component.SetMyInfoColor();
					}
				}
			}
		}
		// Lays out the grid once, after all rows have been added.
		Grid.Reposition();
		CommonUtilBase.DeleteConnectDialog();
	}

	public List<GameObject> GetFocusObjList()
	{
		// A new list, so callers can change it without altering barList.
		List<GameObject> list = new List<GameObject>();
		using (List<GameObject>.Enumerator enumerator = barList.GetEnumerator())
		{
			while (enumerator.MoveNext())
			{
				GameObject current = enumerator.Current;
				list.Add(current);
			}
		}
		return list;
	}
}
