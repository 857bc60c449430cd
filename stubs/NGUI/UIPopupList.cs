// Stands in for NGUI's UIPopupList: a list of items of which one is selected, shown on its label
// and reported on change. A click opens its list beside it ("Drop-down List", under its parent: a
// label and collider a line per item); a press on a line selects that item and closes the list, a
// click while it is open closes it.
using System.Collections.Generic;
using UnityEngine;

public class UIPopupList : MonoBehaviour
{
	public delegate void OnSelectionChange(string item);

	public static UIPopupList current;

	public List<string> items = new List<string>();
	public UILabel textLabel;
	public GameObject eventReceiver;
	public string functionName = "OnSelectionChange";
	public OnSelectionChange onSelectionChange;

	[SerializeField] string mSelectedItem;
	GameObject mChild;

	public string selection
	{
		get { return mSelectedItem; }
		set
		{
			if (mSelectedItem == value) return;
			mSelectedItem = value;
			if (textLabel != null) textLabel.text = value;
			current = this;
			if (onSelectionChange != null) onSelectionChange(value);
			if (eventReceiver != null && !string.IsNullOrEmpty(functionName))
			{
				eventReceiver.SendMessage(functionName, value, SendMessageOptions.DontRequireReceiver);
			}
			current = null;
		}
	}

	void Start()
	{
		if (string.IsNullOrEmpty(mSelectedItem))
		{
			if (items.Count > 0) selection = items[0];
		}
		else
		{
			string s = mSelectedItem;
			mSelectedItem = null;
			selection = s;
		}
	}

	void OnClick()
	{
		if (mChild != null)
		{
			Close();
			return;
		}
		if (!enabled || items.Count == 0) return;
		mChild = new GameObject("Drop-down List");
		mChild.transform.SetParent(transform.parent, false);
		mChild.transform.localPosition = transform.localPosition;
		foreach (string item in items)
		{
			UILabel label = NGUITools.AddChild(mChild).AddComponent<UILabel>();
			label.name = "Label";
			label.text = item;
			label.transform.localPosition = new Vector3(0f, -20f * mChild.transform.childCount, 0f);
			NGUITools.AddWidgetCollider(label.gameObject);
			label.gameObject.AddComponent<Item>().owner = this;
		}
	}

	void Close()
	{
		Destroy(mChild);
		mChild = null;
	}

	// A line of the open list: a press on it selects its item (its label's text).
	class Item : MonoBehaviour
	{
		public UIPopupList owner;

		void OnPress(bool isPressed)
		{
			if (!isPressed || owner.mChild == null) return;
			owner.selection = GetComponent<UILabel>().text;
			owner.Close();
		}
	}
}
