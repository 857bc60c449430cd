/*
 * Axis-aligned box tied to a switch id. InArea tests whether a point lies inside it, with the
 * bounds inclusive on all three axes.
 */
using UnityEngine;

public class SwitchActionArea
{
	// 発動イベント
	int m_switch_id;
	public int switch_id{get{return m_switch_id;}set{m_switch_id = value;}}
	// 領域の左下座標
	Vector3 m_left_bottom;
	public Vector3 left_bottom{get{return m_left_bottom;}set{m_left_bottom = value;}}
	// 領域の右上座標
	Vector3 m_right_top;
	public Vector3 right_top{get{return m_right_top;}set{m_right_top = value;}}
	
	public bool InArea(Vector3 position)
	{
		// This assumes left_bottom holds the smaller value on every axis. For example, with box
		// (0,0,0)–(2,2,2), the point (2,1,0) is inside. If any left_bottom component exceeds
		// right_top's, no point matches.
		return 	m_left_bottom.x <= position.x && m_right_top.x >= position.x &&
				m_left_bottom.y <= position.y && m_right_top.y >= position.y &&
				m_left_bottom.z <= position.z && m_right_top.z >= position.z;
	}
}
