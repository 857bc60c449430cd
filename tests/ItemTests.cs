using System;
using System.Reflection;
using UnityEngine;
using Xunit;

/// <summary>
/// The item screens' lists: a ScrollBarPanelInfo reuses a few bars for a long list, and its grid
/// tells which item row the first bar shows as the list scrolls.
/// </summary>
[Collection("Engine")]
public class ItemTests
{
	// Stands for what a prefab's serialized data would set on a private [SerializeField].
	static void SetField(object target, string name, object value)
	{
		for (var t = target.GetType(); t != null; t = t.BaseType)
		{
			var f = t.GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);
			if (f != null) { f.SetValue(target, value); return; }
		}
		throw new MissingFieldException(target.GetType().Name, name);
	}

	static GameObject Child(GameObject parent, string name)
	{
		var go = new GameObject(name);
		go.transform.SetParent(parent.transform, false);
		return go;
	}

	[Fact]
	public void ScrolledListReportsItsTopRowOnceAndPutsTheBarsOnIt()
	{
		var go = new GameObject("ItemTestScrollPanel");
		go.SetActive(false);
		try
		{
			var panel = go.AddComponent<ScrollBarPanelInfo>();
			var back = Child(go, "Back").AddComponent<UISprite>();
			back.transform.localScale = new Vector3(300f, 300f, 1f);
			var drag = Child(go, "Drag");
			drag.AddComponent<UIPanel>();
			var grid = Child(drag, "Grid").AddComponent<UIFakeGrid>();
			grid.arrangement = UIGrid.Arrangement.Vertical;
			grid.cellHeight = 100f;
			var bars = new GameObject[4];
			for (int i = 0; i < bars.Length; i++) bars[i] = Child(grid.gameObject, "bar" + i);
			// The spacer spans the whole list: 10 items of 100.
			var space = Child(grid.gameObject, "BarSpacer");
			space.transform.localScale = new Vector3(1f, 1000f, 1f);
			grid.barSpace = space.transform;
			var scrollBar = Child(go, "ScrollBar").AddComponent<UIScrollBar>();
			SetField(panel, "m_BackSprite", back);
			SetField(panel, "m_BarRoot", grid);
			SetField(panel, "m_DraggablePanel", drag.AddComponent<UIDraggablePanel>());
			SetField(panel, "m_ScrollBar", scrollBar);
			go.SetActive(true);

			var reported = new System.Collections.Generic.List<int>();
			panel.BarScrollFunc = top => reported.Add(top);
			EngineLoop.Step();

			// Half way down 10 items shown by 4 bars: rows 3 to 6.
			scrollBar.scrollValue = 0.5f;
			EngineLoop.Step();
			EngineLoop.Step();
			Assert.Equal(new[] { 3 }, reported);
			Assert.Equal(-300f, bars[0].transform.localPosition.y);
			Assert.Equal(-600f, bars[3].transform.localPosition.y);

			// At the end the last bar shows the last item.
			scrollBar.scrollValue = 1f;
			EngineLoop.Step();
			Assert.Equal(new[] { 3, 6 }, reported);
			Assert.Equal(-900f, bars[3].transform.localPosition.y);
		}
		finally
		{
			UnityEngine.Object.DestroyImmediate(go);
		}
	}

	[Fact]
	public void ItemDescriptionListsEachRandomStatusByNameAndSkipsZeroes()
	{
		var statuses = new[]
		{
			new InventoryListResponsePacket.AdditionalStatus_New { status_type = InventoryListResponsePacket.RandomStatusType.STATUS_TYPE_STR, status_value = 5 },
			new InventoryListResponsePacket.AdditionalStatus_New { status_type = InventoryListResponsePacket.RandomStatusType.STATUS_TYPE_HP, status_value = 0 },
			new InventoryListResponsePacket.AdditionalStatus_New { status_type = InventoryListResponsePacket.RandomStatusType.STATUS_TYPE_DEF, status_value = -3 },
		};
		string str = StringTable.GetStringTable((StringTable.TableData)1282);
		string def = StringTable.GetStringTable((StringTable.TableData)1289);

		Assert.Equal("+" + str + "+5%<br><br>+" + def + "-3%<br><br>", ItemDescription.SetRandomStatusDesc(statuses));
		Assert.Equal(string.Empty, ItemDescription.SetRandomStatusDesc(null));
	}
}
