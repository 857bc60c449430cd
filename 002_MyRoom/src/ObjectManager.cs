/*
 * Builds a list of an object's descendants whose tags are in the tag table, prunes it when
 * subtrees are removed or destroyed, and picks the nearest listed object in range with a given
 * tag. Awake must run first, since it creates the list the instance methods use.
 */
using System.Collections.Generic;
using UnityEngine;

public class ObjectManager : MonoBehaviour
{
	private List<GameObject> m_ObjectList;

	private static string[] ObjTagNames = new string[]{ "Chair" };

	public enum ObjType
	{
		Chair,
		Non
	}

	public static string GetTagName(ObjType type)
	{
		// The enum value indexes the tag table, so Non, one past the last entry, yields an empty
		// string.
		int i_Type = (int)type;
		if (0 <= i_Type && ObjTagNames.Length > i_Type)
		{
			return ObjTagNames[i_Type];
		}
		return string.Empty;
	}

	public static ObjType GetObjType(string tag_name)
	{
		// Non's value equals the number of named types, which relies on the enum order matching
		// the tag table.
		int count = (int)ObjType.Non;
		for(int i = 0; i < count; ++i)
		{
			if(ObjTagNames[i] == tag_name)
			{
				return (ObjType)i;
			}
		}
		return ObjType.Non;
	}

	private void Awake()
	{
		m_ObjectList = new List<GameObject>();
	}

	public void AddObject(GameObject map_obj)
	{
		AddHasTag(map_obj, ObjTagNames);
	}

	public void AddHasTag(GameObject root_obj, string tag)
	{
		int child_cnt = root_obj.transform.childCount;
		for (int i = 0; i < child_cnt; ++i)
		{
			GameObject obj = root_obj.transform.GetChild(i).gameObject;
			if (obj.tag == tag)
			{
				m_ObjectList.Add(obj);
			}
			AddHasTag(obj, tag);
		}
	}

	/// <summary>
	/// Only descendants are checked, never the root itself.
	/// </summary>
	public void AddHasTag(GameObject root_obj, string[] tags)
	{
		int child_cnt = root_obj.transform.childCount;
		for (int i = 0; i < child_cnt; ++i)
		{
			GameObject obj = root_obj.transform.GetChild(i).gameObject;
			string tag;
			for (int j = 0; j < tags.Length; ++j)
			{
				tag = tags[j];
				if (obj.tag == tag)
				{
					m_ObjectList.Add(obj);
				}
			}
			AddHasTag(obj, tags);
		}
	}

	public void Remove(GameObject root_object)
	{
		if (null == m_ObjectList)
		{
			return;
		}
		if (null == root_object)
		{
			return;
		}

		// Children are matched recursively, like the add, so deeper registered objects are
		// removed too.
		int loopcnt = root_object.transform.childCount - 1;
		// Both loops run backwards so RemoveAt never shifts an index still to be visited; every
		// matching entry is removed, duplicates included.
		for (int i = loopcnt; 0 <= i; --i)
		{
			GameObject obj = root_object.transform.GetChild(i).gameObject;

			int loop = m_ObjectList.Count - 1;
			for (int j = loop; 0 <= j; --j)
			{
				if (obj == m_ObjectList[j])
				{
					m_ObjectList.RemoveAt(j);
				}
			}
			Remove(obj);
		}
	}

	public void Cleanup()
	{
		if (null == m_ObjectList)
		{
			return;
		}

		int loopcnt = m_ObjectList.Count - 1;
		for (int i = loopcnt; 0 <= i; --i)
		{ 
			// Unity's bool conversion is false for destroyed objects, so this drops them.
			if (!m_ObjectList[i])
			{
				m_ObjectList.RemoveAt(i);
			}
		}
	}

	public void Reset()
	{
		m_ObjectList.Clear();
	}

	public GameObject GetNearPosObject(Vector3 in_pos, float in_dis, string tag)
	{
		GameObject rslt_obj = null;
		float abs_dis = 0.0f;
		int loopcnt = m_ObjectList.Count;
		for(int i = 0; i < loopcnt; ++i)
		{
			GameObject obj = m_ObjectList[i];
			if(null == obj)
			{
				continue;
			}

			float dist = Vector3.Distance(in_pos, obj.transform.position);
			if(dist <= in_dis)
			{
				// The tag filter applies to every in-range object, so only objects with the
				// requested tag are taken.
				if(obj.tag != tag)
				{
					continue;
				}
				// The first in-range match always wins, then only a strictly closer one replaces
				// it: objects at 1.5 and 0.8 with in_dis 2 give the 0.8 one.
				if(null == rslt_obj ||
					dist < abs_dis)
				{
					rslt_obj = obj;
					abs_dis = dist;
				}
			}
		}
		return rslt_obj;
	}

	public static Vector3 GetSitInChairPos(Transform obj_tr)
	{
		// Scale z 2, forward (0,0,1) and position origin give (0,-0.5,1).
		Vector3 offset = obj_tr.localScale.z * 0.5f * obj_tr.forward;
		offset.y -= 0.5f;

		return obj_tr.position + offset;
	}
}
