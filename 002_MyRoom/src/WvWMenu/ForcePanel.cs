/*
 * Groups the red, blue and green force bars under one title. It scales each bar against the
 * largest of the three scores, so the leader always fills the full width.
 */
using UnityEngine;

namespace WvWMenu
{
	public class ForcePanel : MonoBehaviour
	{
		[SerializeField]
		private UILabel m_name_label;
		[SerializeField]
		private ForceBar m_red_bar;
		[SerializeField]
		private ForceBar m_blue_bar;
		[SerializeField]
		private ForceBar m_green_bar;

		/// <summary>
		/// The bar names are fixed here. Only the panel title is set from outside.
		/// </summary>
		private void Start()
		{
			m_red_bar.SetNameText(StringTable.GetStringTable(StringTable.TableData.WVW_8F012));
			m_blue_bar.SetNameText(StringTable.GetStringTable(StringTable.TableData.WVW_8F013));
			m_green_bar.SetNameText(StringTable.GetStringTable(StringTable.TableData.WVW_8F014));
		}

		public void SetNameText(string text)
		{
			m_name_label.text = text;
		}

		public void SetPoint(int red, int blue, int green)
		{
			m_red_bar.SetPoint(red);
			m_blue_bar.SetPoint(blue);
			m_green_bar.SetPoint(green);

			// For example, red 40, blue 80 and green 20 give max 80 and rates 0.5, 1 and 0.25. If
			// all three are 0, the divisor becomes 1, so each rate is 0 rather than NaN.
			float max = Mathf.Max(red, blue, green);
			if(max == 0f) max = 1f;

			m_red_bar.SetBarLength(red / max);
			m_blue_bar.SetBarLength(blue / max);
			m_green_bar.SetBarLength(green / max);
		}
		
	}
}
