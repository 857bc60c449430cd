/*
 * Places a map's field objects and keeps their visibility in step with server time and cached
 * quest clear states. ResetFieldObjects runs as a coroutine: it removes the previous objects,
 * fetches uncached quest results, then loads assets, putting visible objects in fieldObjectList
 * and hidden candidates in mightObjectList. Update, called repeatedly afterwards, deletes expired
 * objects and reveals candidates whose conditions are met. onAdd fires each time an object is
 * placed or revealed.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class FieldObjectManager
{
	public class UpdateEvent : UnityEngine.Events.UnityEvent<FieldObjectController> {}

	/// <summary>
	/// Objects currently visible in the scene.
	/// </summary>
	List<FieldObjectController>	fieldObjectList = new List<FieldObjectController>();

	/// <summary>
	/// Quest id to cleared flag; it survives map resets and is emptied only by ClearQuestCache.
	/// </summary>
	CompactDictionary<int,bool>				m_quest_clear_states = new CompactDictionary<int, bool>();
	FieldObjectAppearConditionsController[]	m_might_objects = new FieldObjectAppearConditionsController[0];
	/// <summary>
	/// Candidates waiting for their time or quest condition; their controller stays null until the
	/// hidden asset has loaded.
	/// </summary>
	List<FieldObjectAppearConditionsController>	mightObjectList = new List<FieldObjectAppearConditionsController>();

	UpdateEvent		_onAdd = new UpdateEvent();

	public	virtual	UpdateEvent	onAdd
	{
		get
		{
			return	_onAdd;
		}
	}

	public	void	ClearQuestCache()
	{
		m_quest_clear_states.Clear();
	}

	/// <summary>
	/// Destroys the scene objects of both lists before emptying them; cached quest states are kept.
	/// </summary>
	void	ClearObjectData()
	{
		for (int i = 0;i < fieldObjectList.Count;i++)
		{
			if (fieldObjectList[i] != null)
			{
				fieldObjectList[i].Delete();
			}
		}
		for (int i = 0;i < mightObjectList.Count;i++)
		{
			if (mightObjectList[i] != null)
			{
				if (mightObjectList[i].controller != null)
				{
					mightObjectList[i].controller.Delete();
				}
			}
		}

		fieldObjectList.Clear();
		mightObjectList.Clear();
	}

	public	IEnumerator	ResetFieldObjects(int map_no)
	{
		ClearObjectData();

		// The map's objects whose display window has not ended: those inside it now are placed,
		// those whose window is still to come may appear later.
		DateTime	now = SceneManager.serverTimeManager.SeverTime;
		var	data = GlobalResources.GLOBAL_RESOURCES.fieldObjectData.FindAll(
			element => element.field_no == map_no && !element.IsPastEndTime(now)
		);

		// Distinct makes each quest checked at most once, even when several objects share it.
		int[]	quest_ids = data.Where(element => element.quest_id != 0).Select(element => element.quest_id).Distinct().ToArray();
		for (int i = 0;i < quest_ids.Length;i++)
		{
			int	quest_id = quest_ids[i];

			// Only quests missing from the cache are queried, so a state set through SetQuestState
			// takes precedence over a server check.
			if (!m_quest_clear_states.ContainsKey(quest_id))
			{
				yield return CommonApi.QuestClearCheckStart(
					(int check_result) => {
						// An OK check result is stored as cleared; any other value counts as not
						// cleared.
						m_quest_clear_states.Add(quest_id,check_result == (int)ServerApiResult.GAMEAPIRESULT_OK);
					},
					quest_id
				);
			}
		}

		var	fields = new List<FieldObjectElement>();
		// Objects inside their time window now; those whose window is still ahead are handled in
		// the next loop.
		var	placements = data.Where(element => element.IsCelarTimeCondition(now)).ToArray();

		for (int i = 0;i < placements.Length;i++)
		{
			var	element = placements[i];

			//	条件なしなら、クリア待ちする必要ないのでそのまま作っちゃえ
			if (element.quest_id == 0)
			{
				fields.Add(element);
				continue;
			}

			// The lookup relies on the check loop above having added every quest id in data.
			bool	quest_clear_state = m_quest_clear_states[element.quest_id];

			if (element.IsClearQuestStateCondition(element.quest_id,quest_clear_state).Value)
			{
				fields.Add(element);
				continue;
			}

			// When the element's own check fails, the outcome of SetQuestState decides between
			// placing the object now and keeping it as a hidden candidate.
			var controller = new FieldObjectAppearConditionsController();
			controller.element = element;

			if (controller.SetQuestState(element.quest_id,quest_clear_state))
			{
				fields.Add(element);
			}
			else
			{
				mightObjectList.Add(controller);
			}
		}

		// Objects whose time window is still ahead; those with a quest are tracked only when
		// SetQuestState returns true.
		var	might_objects = data.Where(element => !element.IsCelarTimeCondition(now)).ToArray();
		for (int i = 0;i < might_objects.Length;i++)
		{
			var	element = might_objects[i];
			var controller = new FieldObjectAppearConditionsController();
			controller.element = element;

			if (element.quest_id != 0)
			{
				bool	quest_clear_state = m_quest_clear_states[element.quest_id];

				if (!controller.SetQuestState(element.quest_id,quest_clear_state))
				{
					continue;
				}
			}

			mightObjectList.Add(controller);
		}

		List<Coroutine>	low_coroutine = new List<Coroutine>();
		string	low_suffix = SceneManager.inst.LowSuffix_Map;

		for (int i = 0;i < fields.Count;i++)
		{
			low_coroutine.Add(ArrangementObject(fields[i],low_suffix));
		}

		for (int i = mightObjectList.Count - 1;i >= 0;i--)
		{
			var	element = mightObjectList[i];
			low_coroutine.Add(ArrangementHideObject(element,low_suffix));
		}

		// Every load is started before any is awaited, so they run side by side; the coroutine
		// ends once all have finished.
		for (int i = 0;i < low_coroutine.Count;i++)
		{
			yield return low_coroutine[i];
		}
	}

	/// <summary>
	/// All lists are walked backwards so RemoveAt does not shift entries that have not been visited
	/// yet.
	/// </summary>
	public	void	Update()
	{
		for (int i = fieldObjectList.Count - 1;i >= 0;i--)
		{
			if (fieldObjectList[i].element.IsPastEndTime(SceneManager.serverTimeManager.SeverTime))
			{
				fieldObjectList[i].Delete();

				fieldObjectList.RemoveAt(i);
			}
		}

		for (int i = mightObjectList.Count - 1;i >= 0;i--)
		{
			var	element = mightObjectList[i];
			// Until the hidden asset has loaded, controller is null and the entry is skipped.
			if (element.controller == null)
			{
				continue;
			}
			// SetNowTime returns false once the end time has passed, so the candidate is deleted
			// without ever being shown.
			if (element.SetNowTime(SceneManager.serverTimeManager.SeverTime))
			{
				// A candidate that is still inside its window but fails a condition stays in the
				// list and is checked again on the next call.
				if (element.is_clear_conditions)
				{
					var	segment = element.controller;
					segment.Appear();

					fieldObjectList.Add(segment);
					onAdd.Invoke(segment);

					mightObjectList.RemoveAt(i);
				}
			}
			else
			{
				element.controller.Delete();

				mightObjectList.RemoveAt(i);
			}
		}
	}

	//	クエストクリア上書き
	public	void	SetQuestState(int quest_id,bool is_cleard)
	{
		// Overwrites or adds the cached result, so a later ResetFieldObjects will not query this
		// quest again.
		if (m_quest_clear_states.ContainsKey(quest_id))
		{
			m_quest_clear_states[quest_id] = is_cleard;
		}
		else
		{
			m_quest_clear_states.Add(quest_id,is_cleard);
		}

		for (int i = mightObjectList.Count - 1;i >= 0;i--)
		{
			// Candidates for which SetQuestState returns true are deleted and dropped; their
			// hidden object is deleted only if it has finished loading.
			if(mightObjectList[i].SetQuestState(quest_id,is_cleard))
			{
				if (mightObjectList[i].controller != null)
				{
					mightObjectList[i].controller.Delete();
				}

				mightObjectList.RemoveAt(i);
			}
		}
	}

	/// <summary>
	/// Loads the asset at high priority, unloading it on scene load, and places the object visibly;
	/// a null resource places nothing.
	/// </summary>
	private	Coroutine	ArrangementObject(FieldObjectElement target,string low_suffix)
	{
		return	AssetBundleManager.LoadResourceStart(
			(string result_message,UnityEngine.Object resource) => {
				if (resource != null)
				{
					var	segment = FieldObjectController.Create(
						resource,
						target
					);

					fieldObjectList.Add(segment);
					onAdd.Invoke(segment);
				}
			},
			target.resource_path + low_suffix,
			AssetBundleManager.UnloadTiming.SceneLoad,
			AssetBundleManager.LOAD_PRIORITY.HIGH
		);
	}

	/// <summary>
	/// Loads with the default timing and priority and attaches a hidden object to the candidate; a
	/// null resource leaves controller null, so Update skips that entry.
	/// </summary>
	private	Coroutine	ArrangementHideObject(FieldObjectAppearConditionsController target,string low_suffix)
	{
		return	AssetBundleManager.LoadResourceStart(
			(string result_message,UnityEngine.Object resource) => {
				if (resource != null)
				{
					var	segment = FieldObjectController.Create(
						resource,
						target.element
					);
					segment.Hide();

					target.controller = segment;
				}
			},
			target.element.resource_path + low_suffix
		);
	}
}
