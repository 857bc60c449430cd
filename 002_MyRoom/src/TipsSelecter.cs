/*
 * Keeps the tips for a player level and walks them as a ring from a random start. Next and Prev
 * move the cursor, while GetNext and GetPrev only peek at the neighbour. Until SetElements finds
 * any tips, every call returns null.
 */
using UnityEngine;

public class TipsSelecter
{
	private TipsElement[]
		m_elements = new TipsElement[0];
	private int
		m_element_count;
	private int
		m_index;

	public void
	SetElements(
		int player_level
	)
	{
		m_elements = GlobalResources.GLOBAL_RESOURCES.tipsData.FindAll( player_level );

		m_element_count = m_elements.Length;

		if( m_element_count < 1 )
		{
			m_index = 0;
		}
		else
		{
			// Random.Range excludes its int maximum, and the modulo maps the result onto a valid
			// start index.
			m_index = Random.Range( 0, int.MaxValue ) % m_element_count;
		}
	}

	public TipsElement
	Next()
	{
		if( m_element_count < 1 )
		{
			return null;
		}

		// Wraps past the end, e.g. count 3 and index 2 gives 0.
		m_index = ( m_index + 1 ) % m_element_count;

		return m_elements[m_index];
	}

	public TipsElement
	GetNext()
	{
		int
			index;

		if( m_element_count < 1 )
		{
			return null;
		}

		index = ( m_index + 1 ) % m_element_count;

		return m_elements[index];
	}

	public TipsElement
	Prev()
	{
		if( m_element_count < 1 )
		{
			return null;
		}

		// Adding the count keeps the left side non-negative, e.g. index 0 with count 3 gives (0 +
		// 3 - 1) % 3 = 2.
		m_index = ( m_index + m_element_count - 1 ) % m_element_count;

		return m_elements[m_index];
	}

	public TipsElement
	GetPrev()
	{
		int
			index;

		if( m_element_count < 1 )
		{
			return null;
		}

		index = ( m_index + m_element_count - 1 ) % m_element_count;

		return m_elements[index];
	}
}
