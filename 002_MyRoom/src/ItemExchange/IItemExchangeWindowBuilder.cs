namespace ItemExchange
{
	/// <summary>
	/// Builds the exchange window in the steps ItemExchangeWindowDirector calls.
	/// </summary>
	public interface IItemExchangeWindowBuilder
	{
		void CreateWindow();

		void SetItemListAcquisition();

		void SetItemExchangeManager();

		void SetTitleText();

		void SetCategories();

		void SetCloseButtonCommand();

		void SetHelpBookElement();

		ItemExchangeWindow GetWindow();
	}
}
