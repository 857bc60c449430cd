// Stands in for NGUI's UITextList: a label that shows a list of added lines, keeping the newest
// (Chat) or the oldest (Text) ones up to maxEntries.
using System.Collections.Generic;
using UnityEngine;

public class UITextList : MonoBehaviour
{
	public enum Style
	{
		Text,
		Chat,
	}

	public Style style = Style.Text;
	public UILabel textLabel;
	public int maxEntries = 50;

	readonly List<string> mParagraphs = new List<string>();

	public void Clear()
	{
		mParagraphs.Clear();
		UpdateVisibleText();
	}

	public void Add(string text)
	{
		if (maxEntries > 0 && mParagraphs.Count >= maxEntries)
		{
			if (style == Style.Chat) mParagraphs.RemoveAt(0);
			else return;
		}
		mParagraphs.Add(text ?? string.Empty);
		UpdateVisibleText();
	}

	void UpdateVisibleText()
	{
		if (textLabel == null) textLabel = GetComponent<UILabel>();
		if (textLabel != null) textLabel.text = string.Join("\n", mParagraphs);
	}
}
