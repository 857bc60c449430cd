using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class FixedInputField : InputField
{
	private string saveText;
	private int textLength;
	private int anchorPos;
	private string saveCompText;

	private void Update()
	{
		// Runs only while focused, so the saved state always comes from the last focused frame.
		if (!isFocused)return;

		AdjustedText();

		// Saved after the adjustment so the next frame compares against the text as it was left.
		saveCompText = textComponent.text;
		saveText = text;
		textLength = text.Length;
		anchorPos = selectionAnchorPosition;
	}

	private void AdjustedText()
	{
		var start = Mathf.Min(selectionAnchorPosition, selectionFocusPosition);
		var end = Mathf.Max(selectionAnchorPosition, selectionFocusPosition);
		if (start > 0)
		{
			// With a selection and a changed displayed text, the text is cut before the selection,
			// the caret is moved to its end, and then the text without the selection is put back.
			if ((end > 0 && saveCompText != textComponent.text) && start != end)
			{
				var len = end - start;

				// Removes the len selected characters starting at the selection start, and leaves
				// the caret where they stood.
				var restorStr = text.Remove(start, len);
				text = restorStr.Substring(0, start);
				MoveTextEnd(false);
				text = restorStr;
			}
		}
	}

	public override void OnPointerDown(PointerEventData eventData)
	{
		ZenkakuCheck();

		base.OnPointerDown(eventData);
	}

	public override void OnDeselect(BaseEventData eventData)
	{
		ZenkakuCheck();

		base.OnDeselect(eventData);
	}

	private void ZenkakuCheck()
	{
	}
}
