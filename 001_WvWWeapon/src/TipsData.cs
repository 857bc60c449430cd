/*
 * Loads tip texts with player level ranges and an optional image path from a versioned stream.
 * Outside Japanese, the text is replaced from StringTable when a translation exists. GetRandomTips
 * clamps the level and picks one matching tip uniformly at random. FindAll returns every matching
 * tip, or the whole array if none match.
 */
using Torrelix;
using System.Collections.Generic;
using System.Diagnostics;
using UnityEngine;

public class TipsData
{
	public int					element_count;
	public TipsElement[]		elements;

	public TipsData()
	{
		element_count = 0;
		elements = null;
	}

	public bool create(byte[] bytes, int size)
	{
		ByteArrayInputStream ist = new ByteArrayInputStream(bytes,size);
		if(ist == null) return false;
		bool ret = create(ist);
		ist=null;		
		return ret;
	}

	public bool create(InputStream ist)
	{
		dispose();

		FileDataInputStream dis = new FileDataInputStream(ist);
		short ver;
		dis.readHeader(out ver);

		element_count = dis.readInt();
		if(element_count > 0)
		{
			elements = new TipsElement[element_count];
		}

		for(int i=0;i<element_count;i++)
		{
			dis.seekElementAt(i);
			TipsElement data = elements[i] = new TipsElement();
			data.id	 = dis.readShort();
			data.text = dis.readUtf8Len2();
			// Version 0 tables leave lv_min and lv_max at 0, so only level 0 matches.
			// GetRandomTips, which clamps to at least 1, then returns an empty string.
			if(ver >= 1)
			{
				data.lv_min = dis.readShort();
				data.lv_max = dis.readShort();
			}
			if(ver >= 2)
			{
				data.image_resource_path = dis.readUtf8Len1();
			}

            string searchWord;
            // The key is "Tips" + id + "_1"; id 5 gives "Tips5_1".
            if (StringTable.languageType != LanguageType.Japanese &&
                StringTable.XlsDataDictionary.TryGetValue("Tips" + data.id + "_1", out searchWord))
            { //TIPS
                data.text = searchWord;
            }
        }
		return true;
	}

	public void dispose()
	{
		if(elements != null)
		{
			for(int i=0;i<element_count;i++)
			{
				if(elements[i] != null)
				{
					elements[i] = null;
				}
			}
			elements = null;
			element_count = 0;
		}
	}


	public string GetRandomTips(int nowPlLv)
	{
		string retTips = string.Empty;

		if(elements != null)
		{
			// A level of 0 becomes 1, and 1500 becomes 999.
			nowPlLv = Mathf.Clamp(nowPlLv, 1, 999);
			List<int> validIndexList = new List<int>();
			for(int i=0;i<elements.Length;++i)
			{
				TipsElement ele = elements[i];
				if(ele.IsMatchPlayerLevel(nowPlLv))
				{
					validIndexList.Add(i);
				}
			}

			if(validIndexList.Count > 0)
			{
				// The integer Range excludes the upper bound, so the pick is always a valid list
				// index.
				int randIndex = UnityEngine.Random.Range(0, validIndexList.Count);
				int eleIndex = validIndexList[randIndex];
				retTips = elements[eleIndex].text;
			}
		}

		return retTips;
	}

	/// <summary>
	/// Unlike GetRandomTips, this does not clamp the level.
	/// </summary>
	public TipsElement[] FindAll(int player_level)
	{
		List<TipsElement> ary = new List<TipsElement>();
		if(elements != null)
		{
			foreach(var element in elements)
			{
				if (element.IsMatchPlayerLevel(player_level))
				{
					ary.Add(element);
				}
			}

			// When nothing matches, the internal array itself is returned rather than a copy.
			if (ary.Count == 0)
				return elements;
		}

		return ary.ToArray();
	}
}

[DebuggerDisplay("Id = {id}, Text = {text}")]
public class TipsElement
{
	public TipsElement()
	{
	}
	public short		id;
	public string	text;
	public short		lv_min;
	public short		lv_max;
	public string    image_resource_path;


	/// <summary>
	/// Both bounds are inclusive: with a range of 10 to 20, levels 10 and 20 both match.
	/// </summary>
	public bool IsMatchPlayerLevel(int playerLevel)
	{
		if(playerLevel < lv_min) return false;
		if(playerLevel > lv_max) return false;

		return true;
	}
}
