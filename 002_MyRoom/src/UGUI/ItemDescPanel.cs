/*
 * Shows item description text in a scroll view; the setters replace the text or its Text component
 * and then reset the scrollbar, while SetTextNonScroll leaves the scroll position as it is.
 */
using UnityEngine.UI;

namespace UGUI
{
	public class ItemDescPanel : UnityEngine.MonoBehaviour
	{
		[UnityEngine.SerializeField]
		Text descText;
		[UnityEngine.SerializeField]
		Scrollbar scrollBar;
		[UnityEngine.SerializeField]
		UnityEngine.UI.ScrollRect scrollView;

		public Text Desc
		{
			get
			{
				return descText;
			}
			set
			{
				descText = value;
				ScrollReset();
			}
		}

		public string DescText
		{
			get
			{
				return descText.text;
			}
			set
			{
				descText.text = value;
				ScrollReset();
			}
		}

		private static readonly string TAG_PATH = Module.gxp<string>(1847431321u);

		public void SetTextNonScroll(string text)
		{
			descText.text = text;
		}

		public void ScrollReset()
		{
			if (scrollBar != null)
			{
				// Moves the scrollbar to its end value 1.0; the reset is skipped when no scrollbar
				// is assigned.
				scrollBar.value = 1.0f;
			}
		}
	}
}
