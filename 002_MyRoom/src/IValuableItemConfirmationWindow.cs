using System;

/// <summary>
/// The valuable item confirmation window: its texts, the items it lists and the callback it answers.
/// </summary>
public interface IValuableItemConfirmationWindow
{
	string title_text { set; }

	string header_text { set; }

	string white_message_text { set; }

	string red_message_text { set; }

	string cancel_button_text { set; }

	string ok_button_text { set; }

	Action<ValuableItemConfirmationResult> call_back { set; }

	void SetItemNameText( FullItemInfo[] items );
}
