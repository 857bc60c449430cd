/*
 * Builds rectangular trigger areas from switch-action data for the current field, then on each
 * CheckCondition call tests the player's position against them. An area the player enters is taken
 * out of the list and its switch id is passed to the caller's callback, unless that switch's
 * action is still playing. When a gimmick reports its action finished through
 * ActionFinishCallback, the id is queued and the area is rebuilt at the start of the next
 * CheckCondition.
 */
using System.Collections.Generic;
using UnityEngine;

public class SwitchConditionManager
{
	List<SwitchActionArea> m_areas = new List<SwitchActionArea>();	//発動エリア
	SwitchActionManager m_action_manager = new SwitchActionManager();
	/// <summary>
	/// Switch ids waiting to have their areas rebuilt; filled by ActionFinishCallback and emptied
	/// only inside CheckCondition.
	/// </summary>
	List<int> m_area_create_tasks = new List<int>();

	protected SwitchActionArea[] areas
    {
		get { return m_areas.ToArray(); }
	}

	public virtual void SetMapNo(int map_no)
	{
		m_areas.Clear();

		// The action manager is replaced too, so actions registered through AddAction for the
		// previous map are dropped.
		m_action_manager = new SwitchActionManager();

		SwitchActionElement[] data_list = GlobalResources.GLOBAL_RESOURCES.switchActionData.FindInMapNo(map_no);

		foreach(SwitchActionElement data in data_list)
		{
			AddArea(data);
		}
	}

	public virtual void CheckCondition(System.Action<int> hit_action)
	{
		//エリア生成タスクを消化
		if (m_area_create_tasks.Count > 0)
        {
			foreach (int id in m_area_create_tasks)
			{
				SwitchActionElement element = GlobalResources.GLOBAL_RESOURCES.switchActionData.find(id);
				AddArea(element);
			}
			m_area_create_tasks.Clear();
		}

		//進入判定
		Vector3 position = PlayerController.inst.transform.position;
		// Walking from the end lets RemoveAt(i) run without shifting the indices still to be
		// visited.
		int i = m_areas.Count - 1;
		while (0 <= i)
		{
			if (!m_areas[i].InArea(position))
			{
				//次の要素へ
				i--;
				continue;
			}

			//要素発動中ならスキップ
			if (m_action_manager.IsPlayingAction(m_areas[i].switch_id))
			{
				i--;
				continue;
			}

			//エリアリストから削除
			int id = m_areas[i].switch_id;
			// The area is removed before the callback, so entering it again does nothing until
			// ActionFinishCallback re-queues its id.
			m_areas.RemoveAt(i);

			//エリアが発動したので、エリアの配置や有効状態が変化した場合の処理を行う
			hit_action(id);

			i--;
		}
	}

	public void AddAction(int id, ISwitchAction action)
	{
		m_action_manager.AddAction(id, action);
	}

	//エリア開放のために呼ぶ関数
	public void ClearActionInActionStart(int id)
	{
		SwitchActionElement[] elements = GlobalResources.GLOBAL_RESOURCES.switchActionData.FindInClearSwitchID(id);
		if (elements == null)
		{
			return;
		}

		foreach(SwitchActionElement element in elements)
		{
			m_action_manager.ClearAction(element.id);
		}
	}

	//ギミック側はスイッチ解除後にこれを呼びたくなる
	public void ActionFinishCallback(int id)
	{
		SwitchActionElement element = GlobalResources.GLOBAL_RESOURCES.switchActionData.find(id);

		//スイッチ
		if (element != null)
		{
			//ループでないならスイッチ発火アクション削除
			if (!element.loop)
			{
				// Looping switches keep their action registered; both kinds get their area queued
				// for rebuilding.
				m_action_manager.RemoveAction(id);
			}

			//エリア生成タスクへ
			m_area_create_tasks.Add(id);
		}
	}

	public virtual SwitchActionArea AddArea(SwitchActionElement element)
	{
		// Only elements with switch_condition 1 get an area; the map filter below uses the current
		// channel field, not the map_no given to SetMapNo.
		if (element.switch_condition != 1)
		{
			//エリア発生条件を満たさない
			return null;
		}

		if (element.map_no != NetManager.inst.channelFieldNo)
		{
			//該当エリアではない
			return null;
		}

		//既に存在していたら弾く
		int i = m_areas.Count - 1;
		while (0 <= i)
		{
			if (m_areas[i].switch_id == element.id)
			{
				return null;
			}

			i--;
		}

		Vector3 left;
		Vector3 right;
		element.GetSwitchArea(out left, out right);

		SwitchActionArea area = new SwitchActionArea();
		area.switch_id = element.id;
		area.left_bottom = left;
		area.right_top = right;

		m_areas.Add(area);
		return area;
	}
}
