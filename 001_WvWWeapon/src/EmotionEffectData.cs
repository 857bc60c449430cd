/*
 * Groups emotion effect records by id and picks one at random from a group, using each record's
 * weight. create clears the table, then appends every record to the list for its id in file order,
 * creating the list on the first occurrence of that id.
 */
using System.Collections.Generic;

public class EmotionEffectData
{
	public CompactDictionary<int, List<EmotionEffectElement>> m_elements = new CompactDictionary<int, List<EmotionEffectElement>>();

	/**
	 * [コンストラクタ]
	 */
	public EmotionEffectData()
	{
	}

	/**
	 * データを作成.
	 */
	public bool create(byte[] bytes, int size)
	{
		ByteArrayInputStream bais = new ByteArrayInputStream(bytes, size);
		if(bais == null){ return false; }

		bool result = create(bais);

		bais = null;
		return result;
	}

	/**
	 * データを作成.
	 */
	public bool create(InputStream ist)
	{
		dispose();

		FileDataInputStream fdis = new FileDataInputStream(ist);
	
		short version;
		fdis.readHeader(out version);

		int element_count = fdis.readInt();

		for(int i= 0;i < element_count;i++)
		{
			fdis.seekElementAt(i);

			List<EmotionEffectElement> elementList;

			int id = fdis.readInt();
			if (m_elements.ContainsKey(id))
			{
				// 該当keyが登録済み
				elementList = m_elements[id];
			}
			else
			{
				// 該当keyが未登録
				elementList = new List<EmotionEffectElement>();
				m_elements.Add(id, elementList);
			}

			var	element = new EmotionEffectElement();
			
			element.id				= id;
			element.effect_id		= fdis.readUtf8Len1();
			element.play_time		= fdis.readFloat();
			element.probability		= fdis.readFloat();
			
			elementList.Add(element);
		}

		return true;
	}

	/**
	 * 解放.
	 */
	public void dispose()
	{
		foreach(KeyValuePair<int, List<EmotionEffectElement>> pair in m_elements.GetEnumerable()) {
			pair.Value.Clear();
		}
		m_elements.Clear();
	}

	/// <summary>
	/// ランダムにエフェクトを抽出
	/// </summary>
	public EmotionEffectElement GetRandomEffect(int id, int random_value)
	{
		if (!m_elements.ContainsKey(id))
		{
			return null;
		}
		List<EmotionEffectElement> list = m_elements[id];
		// 確率を小数点以下6ケタとして扱い、合計で100万になるよう端数を調整(Avaの扱いに近い形で処理)
		int probability = random_value % 1000000 + 1;

		// For a non-negative random_value the draw runs from 1 to 1000000, and each weight is
		// scaled by 10000. E.g. weights 30 and 70 remove 300000 and 700000, so random_value 450000
		// draws 450001, leaves 150001 after the first, and picks the second.
		foreach(EmotionEffectElement element in list)
		{
			probability -= (int)(element.probability * 10000); // Excel上では確立の値を小数点以下4ケタまでしかもたせない
			if (probability <= 0)
			{
				return element;
			}
		}
		// null results when the weights for this id total less than the draw.
		return null;
	}
}

public class EmotionEffectElement
{
	public int id;
	public string effect_id;
	public float play_time;
	public float probability;
}
