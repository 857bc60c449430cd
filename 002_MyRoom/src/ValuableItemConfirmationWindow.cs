/*
 * Plain state holder for the confirmation dialog. It keeps the text fields and a result callback
 * behind getters and setters, plus an item-name list that only SetItemNameText can build. It has
 * no Unity dependency; the NGUI view writes into it and reads the values back for its labels.
 */
using System;

public class ValuableItemConfirmationWindow : IValuableItemConfirmationWindow
{
	private string m_title_text;

	private string m_header_text;

	private string m_item_name_text;

	private string m_white_message_text;

	private string m_red_message_text;

	private string m_cancel_button_text;

	private string m_ok_button_text;

	private Action<ValuableItemConfirmationResult> m_call_back;

	public string title_text
	{
		get{ return m_title_text; }
		set{ m_title_text = value; }
	}

	public string header_text
	{
		get{ return m_header_text; }
		set{ m_header_text = value; }
	}

	public string white_message_text
	{
		get{ return m_white_message_text; }
		set{ m_white_message_text = value; }
	}

	public string red_message_text
	{
		get{ return m_red_message_text; }
		set{ m_red_message_text = value; }
	}

	public string cancel_button_text
	{
		get{ return m_cancel_button_text; }
		set{ m_cancel_button_text = value; }
	}

	public string ok_button_text
	{
		get{ return m_ok_button_text; }
		set{ m_ok_button_text = value; }
	}

	public Action<ValuableItemConfirmationResult> call_back
	{
		get{ return m_call_back; }
		set{ m_call_back = value; }
	}

	/// <summary>
	/// Read-only; only SetItemNameText sets it.
	/// </summary>
	public string item_name_text
	{
		get{ return m_item_name_text; }
	}

	public void SetItemNameText( FullItemInfo[] items  )
	{
		// Reset first so that repeated calls replace the text instead of appending to it; an empty
		// array yields an empty string.
		m_item_name_text = string.Empty;

		foreach( var item in items )
		{
			var item_element = GlobalResources.GLOBAL_RESOURCES.itemData.find( item.item_no );

			// Items missing from itemData are skipped without any output.
			if( item_element == null ) continue;

			// Each entry formats the master jpName and the item's amount with the table's format
			// string; entries are joined with nothing added here.
			m_item_name_text += string.Format( StringTable.GetStringTable( StringTable.TableData.kValuableItemConfirmationWindowItemOutputFormat ), item_element.jpName, item.item_amount );
		}
	}
}
