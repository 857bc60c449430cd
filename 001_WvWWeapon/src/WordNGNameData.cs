/*
 * Loads the banned-name table from a binary file and answers whether a given name contains any
 * banned string. Each row is a UTF-8 string; for non-Japanese languages it is replaced from the
 * string table when a key for that row exists. find is a linear substring scan over the rows.
 */
using Torrelix;
using System.Runtime.CompilerServices;
using UnityEngine;

/// <summary>
/// 禁止名称テーブル.
/// </summary>
public class WordNGNameData
{
	//! エレメント数.
	public int element_count;
	//! エレメント内容.
	public WordNGNameElement[] elements;
	
	/// <summary>
	/// コンストラクタ.
	/// </summary>
	public WordNGNameData()
	{
		this.element_count = 0;
		this.elements = null;
	}
	
	/// <summary>
	/// 禁止名称テーブルデータを、バイト配列から初期化します.
	/// </summary>
	/// <param name="bytes">バイト配列.</param>
	/// <param name="size">バイト配列数.</param>
	/// <returns>成功なら、true.失敗なら、false.</returns>
	public bool create(byte[] bytes, int size)
	{
		ByteArrayInputStream bais = new ByteArrayInputStream(bytes, size);
		if (bais == null) {
			return false;
		}
		
		bool ret = create(bais);
		bais = null;
		return ret;
	}
	
	/// <summary>
	/// 禁止名称テーブルデータを、ストリームから初期化します.
	/// </summary>
	/// <param name="ist">ストリーム.</param>
	/// <returns>成功なら、true.失敗なら、false.</returns>
	public bool create(InputStream ist)
	{
		dispose();
		
		FileDataInputStream dis = new FileDataInputStream(ist);
		dis.readHeader();
		
		// This is the row count; elements is allocated only for a positive count.
		element_count = dis.readInt();
		if (element_count > 0) {
			this.elements = new WordNGNameElement[element_count];
		}
		
		for(int i = 0; i < element_count; ++i) {
			dis.seekElementAt(i);
			WordNGNameElement element = elements[i] = new WordNGNameElement();
			
			element.NGName = dis.readUtf8Len1();
			// 禁止名称文字列
			if (StringTable.languageType != LanguageType.Japanese)
			{
				string stringTableXLS;
				// Keys use the 1-based row number, first zero-padded to four digits and then
				// unpadded. For example, row index 11 tries "WordNGNames0012_1" and then
				// "WordNGNames12_1". The second lookup runs only if the first fails.
				if( ( StringTable.XlsDataDictionary.TryGetValue("WordNGNames" + string.Format("{0:0000}", i + 1) + "_1", out stringTableXLS ) ) ||
					( StringTable.XlsDataDictionary.TryGetValue("WordNGNames" + (i+1).ToString() + "_1", out stringTableXLS ) ) )
				{
					element.NGName = stringTableXLS;
				}
			}
		}
		
		return true;	
	}
	
	/// <summary>
	/// 解放.
	/// </summary>
	public void dispose()
	{
		if (this.elements != null) {
			for(int i = 0; i < this.element_count; ++i) {
				if (this.elements[i] != null) {
					this.elements[i] = null;
				}
			}
			this.elements = null;
			this.element_count = 0;
		}
	}
	
	/// <summary>
	/// NGネーム検索.
	/// </summary>
	/// <param name="name">ネームの文字列</param>
	public bool find(string name)
	{
		for (int i = 0; i < element_count; ++i)
		{
			// Uses a substring match: it returns true for any name that contains a banned string
			// anywhere, not only for an exact match.
			if (name.Contains(elements[i].NGName))
			{
				return true;
			}
		}
		return false;
	}
}
