namespace ItemExchange
{
	/// <summary>
	/// Builds the status preview window in the steps StatusPreviewWindowDirector calls.
	/// </summary>
	public interface IStatusPreviewWindowBuilder
	{
		void CreateWindow();

		void SetOKButtonText();

		void SetCloseButtonText();

		void SetItem();

		void SetOKButtonCommand();

		void SetCloseButtonCommand();

		StatusPreviewWindow GetWindow();
	}
}
