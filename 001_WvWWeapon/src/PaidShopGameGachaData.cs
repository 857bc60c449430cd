/*
 * Loads paid-shop gacha entries keyed by id, each with a description, three image names and a
 * probability URL, and finds one by id. Outside Japanese, each of the five texts may be replaced
 * from StringTable, trying the six-digit zero-padded id first and then the plain id. For id 42
 * that is PaidShopGameGachas000042_1, then PaidShopGameGachas42_1; if neither exists, the stream
 * value stays.
 */
using Torrelix;
using System;

public class PaidShopGameGachaData : DataDicAbstract<int, PaidShopGameGachaElement>
{
	public override bool Create(byte[] bytes)
	{
		return base.Create(bytes, new Func<BinaryStreamReader, int>(this.ReadKey), new Func<BinaryStreamReader, PaidShopGameGachaElement>(this.ReadElement), new Func<PaidShopGameGachaElement, int>(this.KeyGet));
	}

	private int KeyGet(PaidShopGameGachaElement element)
	{
		return element.id;
	}

	private int ReadKey(BinaryStreamReader reader)
	{
		return reader.ReadInt();
	}

	private PaidShopGameGachaElement ReadElement(BinaryStreamReader reader)
	{
		PaidShopGameGachaElement paidShopGameGachaElement = new PaidShopGameGachaElement();
		paidShopGameGachaElement.id = reader.ReadInt();
		// The read order must match the binary layout: an int, one ReadString, then four
		// ReadShortString values.
		paidShopGameGachaElement.description = reader.ReadString();
		paidShopGameGachaElement.iconImage = reader.ReadShortString();
		paidShopGameGachaElement.ribbonImage = reader.ReadShortString();
		paidShopGameGachaElement.detailImage = reader.ReadShortString();
		paidShopGameGachaElement.probabilityUrl = reader.ReadShortString();
		if (StringTable.languageType != LanguageType.Japanese)
		{
			string text = null;
			// The || short-circuits, so the plain key is tried only when the padded key is
			// missing. For ids of six or more digits both keys are the same.
			if (StringTable.XlsDataDictionary.TryGetValue("PaidShopGameGachas" + string.Format("{0:000000}", paidShopGameGachaElement.id) + "_1", out text) || StringTable.XlsDataDictionary.TryGetValue("PaidShopGameGachas" + paidShopGameGachaElement.id + "_1", out text))
			{
				paidShopGameGachaElement.description = text;
			}
			if (StringTable.XlsDataDictionary.TryGetValue("PaidShopGameGachas" + string.Format("{0:000000}", paidShopGameGachaElement.id) + "_2", out text) || StringTable.XlsDataDictionary.TryGetValue("PaidShopGameGachas" + paidShopGameGachaElement.id + "_2", out text))
			{
				paidShopGameGachaElement.iconImage = text;
			}
			if (StringTable.XlsDataDictionary.TryGetValue("PaidShopGameGachas" + string.Format("{0:000000}", paidShopGameGachaElement.id) + "_3", out text) || StringTable.XlsDataDictionary.TryGetValue("PaidShopGameGachas" + paidShopGameGachaElement.id + "_3", out text))
			{
				paidShopGameGachaElement.ribbonImage = text;
			}
			if (StringTable.XlsDataDictionary.TryGetValue("PaidShopGameGachas" + string.Format("{0:000000}", paidShopGameGachaElement.id) + "_4", out text) || StringTable.XlsDataDictionary.TryGetValue("PaidShopGameGachas" + paidShopGameGachaElement.id + "_4", out text))
			{
				paidShopGameGachaElement.detailImage = text;
			}
			if (StringTable.XlsDataDictionary.TryGetValue("PaidShopGameGachas" + string.Format("{0:000000}", paidShopGameGachaElement.id) + "_5", out text) || StringTable.XlsDataDictionary.TryGetValue("PaidShopGameGachas" + paidShopGameGachaElement.id + "_5", out text))
			{
				paidShopGameGachaElement.probabilityUrl = text;
			}
		}
		return paidShopGameGachaElement;
	}

	public PaidShopGameGachaElement find(int id)
	{
		return this.FindInternal(id);
	}
}
