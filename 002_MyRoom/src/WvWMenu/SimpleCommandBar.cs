/*
 * A list bar that shows a command's index and name. Setting MetaData casts the value to
 * BarMetaData, which throws for any other type, and then refreshes both labels.
 */
using System;
using UnityEngine;

namespace WvWMenu {
public class SimpleCommandBar : HighlightBarBase {
	[SerializeField]
	private UILabel	m_index_label = null;
	[SerializeField]
	private UILabel	m_name_label = null;

	private BarMetaData	m_meta_data;

	public override System.Object MetaData {
		get {
			return m_meta_data;
		}
		set {
			m_meta_data = (BarMetaData)value;
			m_index_label.text = m_meta_data.index.ToString ();
			m_name_label.text = m_meta_data.name;
		}
	}

	/// <summary>
	/// The window passes index to the command manager and shows name in the confirmation dialog.
	/// </summary>
	public class BarMetaData {
		public int	index;
		public string	name;

		public BarMetaData ()
		{}

		public BarMetaData (int index, string name)
		{
			this.index = index;
			this.name = name;
		}
	}
}
} // WvWMenu
