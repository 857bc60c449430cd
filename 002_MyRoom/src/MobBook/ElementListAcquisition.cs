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
			get { return m_elements; }
		}

		/// <summary>
		/// Rebuilds the array on each call, in the fixed display order from NONE through DARK.
		/// </summary>
		public void Update()
		{
			m_elements	= new[]
			{
				new ElementBar.BarMetaData(ElementType.NONE),
				new ElementBar.BarMetaData(ElementType.FIRE),
				new ElementBar.BarMetaData(ElementType.WATER),
				new ElementBar.BarMetaData(ElementType.WOOD),
				new ElementBar.BarMetaData(ElementType.LIGHT),
				new ElementBar.BarMetaData(ElementType.HERO),
				new ElementBar.BarMetaData(ElementType.DARK),
			};
		}
	}
}
