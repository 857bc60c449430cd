using UnityEngine;

/// <summary>
/// The pull-down of the PvP and dungeon screens: a click opens mChild, one entry (label and
/// collider) a line per item; a click on an entry, or on the pull-down while an entry is
/// highlighted, selects that item and closes the list.
/// </summary>
public class PvPopUpList : UIPopupList
{
	/// <summary>Space around the entries of the open list.</summary>
	public Vector2 padding = new Vector2(4f, 4f);

	/// <summary>The open list, null while closed.</summary>
	[System.NonSerialized]
	public GameObject mChild;

	private string m_Highlighted;

	private void OnClick()
	{
		if (mChild == null)
		{
			Open();
			return;
		}
		if (m_Highlighted != null)
		{
			selection = m_Highlighted;
		}
		Close();
	}

	private void Open()
	{
		m_Highlighted = null;
		mChild = new GameObject("Drop-down List");
		mChild.transform.SetParent(transform, false);
		float lineHeight = textLabel != null ? textLabel.transform.localScale.y : 20f;
		for (int i = 0; i < items.Count; i++)
		{
			GameObject entry = new GameObject(items[i]);
			entry.transform.SetParent(mChild.transform, false);
			entry.transform.localPosition = new Vector3(padding.x, -padding.y - (lineHeight + padding.y) * i, 0f);
			UILabel label = entry.AddComponent<UILabel>();
			label.text = items[i];
			entry.AddComponent<BoxCollider>();
			entry.AddComponent<Entry>().owner = this;
		}
	}

	private void Close()
	{
		if (mChild != null)
		{
			Destroy(mChild);
		}
		mChild = null;
		m_Highlighted = null;
	}

	/// <summary>
	/// One line of the open list: hands its clicks and hovers to the pull-down.
	/// </summary>
	private class Entry : MonoBehaviour
	{
		public PvPopUpList owner;

		private void OnClick()
		{
			owner.selection = name;
			owner.Close();
		}

		private void OnHover(bool isOver)
		{
			if (isOver)
			{
				owner.m_Highlighted = name;
			}
		}
	}
}
