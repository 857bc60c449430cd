/*
 * Loads the exchange categories for one shop from the global category data and exposes them as
 * category bar metadata, plus a title taken from the first matching entry.
 */
namespace ItemExchange
{
	public class CategoryListAcquisition : ICategoryListAcquisition
	{
		private string m_title_text = string.Empty;

		private CategoryBar.BarMetaData[] m_categories = new CategoryBar.BarMetaData[0];

		public string title_text
		{
			get
			{
				return this.m_title_text;
			}
		}

		public CategoryBar.BarMetaData[] categories
		{
			get
			{
				return this.m_categories;
			}
		}

		public void Initialize(int shop_no)
		{
			ItemExchangeCategoryElement[] array = GlobalResources.GLOBAL_RESOURCES.itemExchangeCategoryData.FindAll(e => e.shop_no == shop_no).ToArray();
			int categoryCount = array.Length;
			this.m_categories = new CategoryBar.BarMetaData[categoryCount];
			// With no matching categories, the title keeps its previous value (empty until the
			// first call) and the array becomes empty.
			if (0 < categoryCount)
			{
				this.m_title_text = array[0].ui_title_name;
			}
			int categoryIndex = 0;
			while (categoryIndex < categoryCount)
			{
				this.m_categories[categoryIndex] = new CategoryBar.BarMetaData(array[categoryIndex]);
				categoryIndex++;
			}
		}
	}
}
