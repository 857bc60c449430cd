/*
 * Text display that passes the text and colour straight through to and from one assigned UILabel.
 */
using UnityEngine;

namespace CustomButtonUtility
{
	public class TextDisplay : ITextDisplayComponent
	{

		[SerializeField] private UILabel m_label;

		public override string label_text
		{
			get
			{
				return m_label.text;
			}

			set
			{
				m_label.text = value;
			}
		}

		public override Color label_color
		{
			get
			{
				return m_label.color;
			}

			set
			{
				m_label.color = value;
			}
		}
	}

}
