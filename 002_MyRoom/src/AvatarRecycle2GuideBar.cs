/*
 * Shows a guide bar label, filled from the string table in Awake and replaceable through
 * name_label_text.
 */
using UnityEngine;

public class AvatarRecycle2GuideBar : MonoBehaviour
{
	[SerializeField]private UILabel m_name_label;

	public string name_label_text { set { m_name_label.text = value; } }

	private void Awake()
	{
		m_name_label.text = StringTable.GetStringTable((StringTable.TableData)2321);
	}
}
