using System.Globalization;

namespace UGUI
{
	/// <summary>
	/// Walks a string by text element (a surrogate pair or a character with its combining marks
	/// counts as one), like TextElementEnumerator, but can be pointed at a new string with
	/// UpdateText so one instance serves every call.
	/// </summary>
	public class TextElementEnumeratorEx
	{
		private string text;
		private int index;
		private int length;

		public TextElementEnumeratorEx(string text)
		{
			UpdateText(text);
		}

		/// <summary>
		/// The element MoveNext last stepped onto.
		/// </summary>
		public string Current
		{
			get { return text.Substring(index, length); }
		}

		/// <summary>
		/// Restarts the walk on a new string; null counts as empty.
		/// </summary>
		public void UpdateText(string text)
		{
			this.text = text ?? string.Empty;
			index = 0;
			length = 0;
		}

		public bool MoveNext()
		{
			index += length;
			if (index >= text.Length)
			{
				length = 0;
				return false;
			}
			length = StringInfo.GetNextTextElementLength(text, index);
			return true;
		}
	}
}
