/*
 * Supplies the fixed set of element bars for the element filter: Update rebuilds an array holding
 * one entry per element type, with None first, and the elements getter returns it.
 */
namespace MobBook
{
	public class ElementListAcquisition : IElementListAcquisition
	{
		private ElementBar.BarMetaData[] m_elements;

		/// <summary>
		/// コンストラクタ
		/// </summary>
		public ElementListAcquisition(){}

		public ElementBar.BarMetaData[] elements
		{
			// Returns null until Update has been called at least once.
			get { return m_elements; }
		}

		public void Update()
		{
			m_elements	= new[]
			{
				new ElementBar.BarMetaData(ElementType.None),
				new ElementBar.BarMetaData(ElementType.Fire),
				new ElementBar.BarMetaData(ElementType.Water),
				new ElementBar.BarMetaData(ElementType.Earth),
				new ElementBar.BarMetaData(ElementType.Thunder),
				new ElementBar.BarMetaData(ElementType.Wind),
				new ElementBar.BarMetaData(ElementType.Dark),
			};
		}
	}
}
