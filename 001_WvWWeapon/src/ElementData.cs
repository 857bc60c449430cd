/*
 * Holds the elemental affinity table, one entry per attacking and defending element pair, and
 * supplies the damage multiplier for a pair. Create hands DataListAbstract the key reader, the
 * element reader and the key builder. Lookups go through FindInternal by attacking element and
 * then filter by defending element.
 */
using Torrelix;

/**
 * 属性相性.
 */
public class ElementData : DataListAbstract<int, ElementDataElement>
{
	/**
	 * [コンストラクタ]
	 */
	public ElementData()
	{
	}

	/**
	 * データを作成.
	 */
	public override bool Create(byte[] bytes)
	{
		return Create(bytes, ReadKey, ReadElement, KeyGet);
	}

	private int KeyGet(ElementDataElement element)
	{
		// Packs the attack element into the high byte, e.g. attack 2 and defense 3 give (2 << 8) +
		// 3 = 515.
		return (element.atk_element_no << 8) + element.def_element_no;
	}

	private int ReadKey(BinaryStreamReader reader)
	{
		return reader.ReadShort();
	}

	private ElementDataElement ReadElement(BinaryStreamReader reader)
	{
		return new ElementDataElement()
		{
			atk_element_no	= reader.ReadByte(),
			def_element_no	= reader.ReadByte(),
			damage_rate		= reader.ReadFloat(),
			recover_rate	= reader.ReadFloat()
		};
	}

	/**
	 * 要素を探して返却.
	 */
	public ElementDataElement find(byte _atk_element_no, byte _def_element_no)
	{
		var list = FindInternal(_atk_element_no);

		// List.Find returns the first entry with the defending element, or null when none matches.
		return list.Find((item) => item.def_element_no == _def_element_no);
	}

	/**
	 * 属性相性からダメージ倍率を取得
	 */
	public float get_damage_rate(byte _atk_element_no, byte _def_element_no)
	{
		ElementDataElement element = find(_atk_element_no, _def_element_no);

		// A missing pair gives 1.0, so damage is left unchanged; e.g. an entry with damage_rate
		// 1.5 returns 1.5. recover_rate is not used here.
		return element != null ? element.damage_rate : 1.0f;
	}
}

/**
 * 属性相性データ情報.
 */
public class ElementDataElement
{
	///////////////////////////////////////////////////////////
	// 定数.
	///////////////////////////////////////////////////////////
	public const byte ELEMENT_NO_DEFAULT	= 0;	// 属性値なし

	///////////////////////////////////////////////////////////
	// 変数.
	///////////////////////////////////////////////////////////
	public byte			atk_element_no;		// 攻撃属性
	public byte			def_element_no;		// 被攻撃属性
	public float		damage_rate;		// 属性ダメージ補正
	public float		recover_rate;		// 属性回復量補正

	/**
	 * [コンストラクタ]
	 */
	public ElementDataElement()
	{
		atk_element_no	= ELEMENT_NO_DEFAULT;
		def_element_no	= ELEMENT_NO_DEFAULT;
		damage_rate	= 1.0f;
		recover_rate	= 1.0f;
	}

	/**
	 * 文字列表現で返却.
	 */
	public override string ToString()
	{
		string strWork = string.Empty;
		strWork += string.Format("atk_element:{0} def_element:{1} damage_rate:{2} recover_rate:{3}\n",
								 atk_element_no, def_element_no, damage_rate, recover_rate);
		return strWork;
	}
}
