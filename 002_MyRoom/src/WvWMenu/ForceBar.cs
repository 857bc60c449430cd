/*
 * Shows one force's name, its formatted daily point text and a horizontal bar whose local X scale
 * is the maximum size times a rate.
 */
using UnityEngine;

namespace WvWMenu
{
	public class ForceBar : MonoBehaviour
	{
		[SerializeField]
		private UILabel m_name_label;
		[SerializeField]
		private UISprite m_bar_sprite;
		[SerializeField]
		private UILabel m_point_label;
		[SerializeField]
		private float m_max_bar_size;

		public void SetNameText(string text)
		{
			m_name_label.text = text;
		}

		public void SetPoint(int point)
		{
			m_point_label.text = string.Format(StringTable.GetStringTable(StringTable.TableData.WVW_DailyPoint), point);
		}

		public void SetBarLength(float rate)
		{
			float len = m_max_bar_size * rate;
			// A rate of zero or below, or a NaN, gives a small positive width such as 0.001 rather
			// than zero. For example, with a maximum of 200, rate 0.5 gives 100 and rate 0 gives
			// 0.001.
			if(!(len > 0f)) len = 0.001f;
			m_bar_sprite.transform.SetLocalScaleX(len);
		}
	}
}
