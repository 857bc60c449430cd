/// <summary>
/// 画面のオブジェクト名と表示用の決まった文字.
/// </summary>
public static class NDefine
{
	/// <summary>
	/// Object names looked up on screen, grouped by screen.
	/// </summary>
	public static class UI
	{
		public static class COMMON
		{
			public const string UI_BACK = "BackButton";
		}

		/// <summary>WvW の画面.</summary>
		public static class WVW
		{
			/// <summary>勢力がまだ決まっていない時の表示.</summary>
			public const string HOUR = "-";

			/// <summary>
			/// Left menu buttons are named Button1 to Button4 by position.
			/// </summary>
			public const string UI_WVW_LEFT_MENU_BUTTON1_NAME = "Button1";
			public const string UI_WVW_LEFT_MENU_BUTTON2_NAME = "Button2";
			public const string UI_WVW_LEFT_MENU_BUTTON3_NAME = "Button3";
			public const string UI_WVW_LEFT_MENU_BUTTON4_NAME = "Button4";
			public const string UI_WVW_LEFT_MENU_CLOSE_BUTTON_NAME = "CloseButton";
			public const string UI_WVW_MAIN_HELPBOOK_BUTTON_NAME = "HelpBookButton";
			/// <summary>
			/// Holds the same name as the main help book button, so both screens use the object
			/// name HelpBookButton.
			/// </summary>
			public const string UI_WVW_INFOMATION_HELPBOOK_BUTTON_NAME = "HelpBookButton";
			public const string UI_WVW_LOG_NAME = "WvWLog";
		}
	}
}
