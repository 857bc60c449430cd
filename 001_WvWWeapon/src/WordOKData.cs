/*
 * Loads the table of alphabet strings that are allowed to repeat from a binary file and answers
 * whether a given string is one of them. Each row is a UTF-8 string, replaced from the string
 * table for non-Japanese languages when a key for that row exists. find compares whole strings,
 * unlike the substring check WordNGNameData.find uses.
 */
using Torrelix;
using System.Runtime.CompilerServices;
using UnityEngine;

/// <summary>
/// 重複許可アルファベット.
/// </summary>
public class WordOKData
{
	
	//! エレメント数.
	public int element_count;
	//! エレメント内容.
	public WordOKElement[] elements;
	
	/// <summary>
	/// コンストラクタ.
	/// </summary>
	public WordOKData()
	{
		this.element_count = 0;
		this.elements = null;
	}
	
	/// <summary>
	/// 重複許可アルファベットデータを、バイト配列から初期化します.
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
	/// 重複許可アルファベットデータを、ストリームから初期化します.
	/// </summary>
	/// <param name="ist">ストリーム.</param>
	/// <returns>成功なら、true.失敗なら、false.</returns>
	public bool create(InputStream ist)
	{
		dispose();
		
		FileDataInputStream dis = new FileDataInputStream(ist);
		dis.readHeader();
		
		// This is the row count; elements is allocated only for a positive count, so a zero count
		// leaves find returning false.
		element_count = dis.readInt();
		if (element_count > 0) {
			this.elements = new WordOKElement[element_count];
		}
		
		for(int i = 0; i < element_count; ++i) {
			dis.seekElementAt(i);
			WordOKElement element = elements[i] = new WordOKElement();
			
			element.OKWord = dis.readUtf8Len1();
			// 重複許可アルファベット文字列
			if (StringTable.languageType != LanguageType.Japanese)
			{
				string stringTableXLS;
				// Keys use the 1-based row number, padded first and unpadded second. For example,
				// row index 0 tries "WordOKs0001_1" and then "WordOKs1_1". The second lookup runs
				// only if the first fails.
				if( ( StringTable.XlsDataDictionary.TryGetValue("WordOKs" + string.Format("{0:0000}", i + 1) + "_1", out stringTableXLS ) ) ||
					( StringTable.XlsDataDictionary.TryGetValue("WordOKs" + (i + 1).ToString() + "_1", out stringTableXLS ) ) )
				{
					element.OKWord = stringTableXLS;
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
	/// 重複許可アルファベット検索.
	/// </summary>
	/// <param name="name">アルファベットの文字列</param>
	public bool find(string name)
	{
		for (int i = 0; i < element_count; ++i)
		{
			// Uses exact, case-sensitive ordinal equality, so a partial match returns false.
			if (elements[i].OKWord == name)
			{
				return true;
			}
		}
		return false;
	}
}
